/*
 * Ties SaveInventoryCheckRequest to the generic BaseService; the class adds nothing beyond this
 * constructor.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// SaveInventoryCheck web service, posted to LotManager/SaveInventoryCheck.
    /// </summary>
    public class SaveInventoryCheckService : BaseService<SaveInventoryCheckRequest>
    {
        /// <summary>
        /// Passes the request to the base constructor and keeps no copy of its own.
        /// </summary>
        public SaveInventoryCheckService(SaveInventoryCheckRequest oRequest) : base(oRequest)
        {
        }
    }
}
