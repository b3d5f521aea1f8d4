/*
 * Binds ListLotCountsBySessionRequest to BaseService. The constructor just hands the request to
 * the base, and nothing more is declared here.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// ListLotCountsBySession web service, posted to PrivateProperty/LotService/ListLotCountsBySession.
    /// </summary>
    public class ListLotCountsBySessionService : BaseService<ListLotCountsBySessionRequest>
    {
        public ListLotCountsBySessionService(ListLotCountsBySessionRequest oRequest) : base(oRequest)
        {
        }
    }
}
