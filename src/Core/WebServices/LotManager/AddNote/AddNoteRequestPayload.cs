using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// AddNote request: the note text to append to the storage job.
    /// </summary>
    public class AddNoteRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string NoteText { get; set; }
    }
}
