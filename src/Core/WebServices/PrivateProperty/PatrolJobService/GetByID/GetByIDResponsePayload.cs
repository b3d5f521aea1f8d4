using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// GetByID answer: the patrol job.
    /// </summary>
    public class GetByIDResponsePayload : BaseResponsePayload
    {
        public PatrolJobDataObject PatrolJob { get; set; }
    }
}
