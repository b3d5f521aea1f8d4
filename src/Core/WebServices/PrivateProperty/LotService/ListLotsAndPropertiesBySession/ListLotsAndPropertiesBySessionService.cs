/*
 * Couples ListLotsAndPropertiesBySessionRequest with BaseService. Its single constructor passes
 * the request to the base unchanged, and the class adds no behaviour of its own.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// ListLotsAndPropertiesBySession web service, posted to PrivateProperty/LotService/ListLotsAndPropertiesBySession.
    /// </summary>
    public class ListLotsAndPropertiesBySessionService : BaseService<ListLotsAndPropertiesBySessionRequest>
    {
        public ListLotsAndPropertiesBySessionService(ListLotsAndPropertiesBySessionRequest oRequest) : base(oRequest)
        {
        }
    }
}
