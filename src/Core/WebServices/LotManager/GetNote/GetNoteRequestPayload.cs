using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// GetNote request: the storage job whose notes are listed.
    /// </summary>
    public class GetNoteRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }
    }
}
