using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.Session
{
    /// <summary>
    /// The saved session of the signed-in driver.
    /// </summary>
    public class SessionModel : RangerModel
    {
        /// <summary>
        /// True when a saved session exists (SessionID &gt; 0); it then publishes the Login event
        /// that starts the background models.
        /// </summary>
        public async Task<bool> CheckLogin()
        {
            long lSessionID = await GetConfigurationValue<long>("SessionID");
            bool bLoggedIn = lSessionID > 0;
            Logger.Trace("[SessionModel:CheckLogin] lSessionID=" + lSessionID + ", bLoggedIn=" + bLoggedIn);
            if (bLoggedIn)
            {
                await new SessionEventMessage() { SessionEvent = SessionEvent.Login }.PublishAsync();
            }
            return bLoggedIn;
        }
    }
}
