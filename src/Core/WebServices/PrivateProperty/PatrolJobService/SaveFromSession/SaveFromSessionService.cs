/*
 * Ties SaveFromSessionRequest to BaseService. Only a pass-through constructor is declared, so all
 * behaviour comes from the base.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
    /// <summary>
    /// SaveFromSession web service, posted to PrivateProperty/PatrolJobService/SaveFromSession.
    /// </summary>
    public class SaveFromSessionService : BaseService<SaveFromSessionRequest>
    {
        public SaveFromSessionService(SaveFromSessionRequest oRequest) : base(oRequest)
        {
        }
    }
}
