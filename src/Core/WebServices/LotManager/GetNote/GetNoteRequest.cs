using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// GetNote request sent to the back office.
    /// </summary>
    public class GetNoteRequest : BaseRequest<GetNoteRequestPayload>
    {
    }
}
