using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// The back office's answer to AddNote.
    /// </summary>
    public class AddNoteResponse : BaseResponse<AddNoteResponsePayload>
    {
    }
}
