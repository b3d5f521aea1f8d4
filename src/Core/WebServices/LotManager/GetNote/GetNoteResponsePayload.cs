using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// GetNote answer: the error information and Items.
    /// </summary>
    public class GetNoteResponsePayload : BaseResponsePayload
    {
        public List<NoteDataObject> Items { get; set; }
    }
}
