using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// GetNote web service, posted to LotManager/GetNote.
    /// </summary>
    public class GetNoteService : BaseService<GetNoteRequest>
    {
        public GetNoteService(GetNoteRequest oRequest) : base(oRequest)
        {
        }
    }
}
