using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// GetByID web service, posted to PrivateProperty/PatrolJobService/GetByID.
    /// </summary>
    public class GetByIDService : BaseService<GetByIDRequest>
    {
        public GetByIDService(GetByIDRequest oRequest) : base(oRequest)
        {
        }
    }
}
