using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// The back office's answer to GetNote.
    /// </summary>
    public class GetNoteResponse : BaseResponse<GetNoteResponsePayload>
    {
    }
}
