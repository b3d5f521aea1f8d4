using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// AddNote answer: the error information.
    /// </summary>
    public class AddNoteResponsePayload : BaseResponsePayload
    {
    }
}
