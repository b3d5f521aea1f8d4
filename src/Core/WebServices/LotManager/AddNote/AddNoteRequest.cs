using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// AddNote request sent to the back office.
    /// </summary>
    public class AddNoteRequest : BaseRequest<AddNoteRequestPayload>
    {
    }
}
