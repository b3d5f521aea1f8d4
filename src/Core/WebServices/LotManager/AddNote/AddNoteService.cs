using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// AddNote web service, posted to LotManager/AddNote.
    /// </summary>
    public class AddNoteService : BaseService<AddNoteRequest>
    {
        public AddNoteService(AddNoteRequest oRequest) : base(oRequest)
        {
        }
    }
}
