// Stand-in for the back office's AppEvents service: an event log entry uploaded from a device is
// kept in the "appEvents" collection with the session's user and the time it arrived.
using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    public class AppEventRoutes : IRouteModule
    {
        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("AppEvents/Add", Add);
        }

        private static JObject Add(ServiceCall oCall)
        {
            oCall.RequireSession();
            oCall.Store.Collection("appEvents").Add(new JObject()
            {
                ["appEventID"] = oCall.Store.NextId("appEvents", "appEventID"),
                ["sessionID"] = oCall.Session["SessionID"],
                ["username"] = oCall.Session["UserName"],
                ["subject"] = oCall.String("Subject"),
                ["description"] = oCall.String("Description"),
                ["receivedTime"] = DateTime.UtcNow,
            });
            return null;
        }
    }
}
