// Stand-in for the back office's AppSessionService/HandleGPS: the position a device posts for its
// session is kept in the "gpsPositions" collection (latitude and longitude as the OTA texts posted,
// the fix's time as posted, and the time it arrived).
// A post without a fix (empty latitude and longitude) is accepted and stores nothing.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Ranger.Server.Routes
{
    public class GpsRoutes : IRouteModule
    {
        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("General/AppSessionService/HandleGPS", HandleGPS);
        }

        private static JObject HandleGPS(ServiceCall oCall)
        {
            oCall.RequireSession();
            string sLatitude = oCall.String("Latitude") ?? "";
            string sLongitude = oCall.String("Longitude") ?? "";
            if (sLatitude.Length == 0 && sLongitude.Length == 0)
            {
                return null;
            }
            if (!double.TryParse(sLatitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double dLatitude) || Math.Abs(dLatitude) > 90
                || !double.TryParse(sLongitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double dLongitude) || Math.Abs(dLongitude) > 180)
            {
                throw new ServiceError(2301, "Invalid position " + sLatitude + "," + sLongitude);
            }
            oCall.Store.Collection("gpsPositions").Add(new JObject()
            {
                ["gpsPositionID"] = oCall.Store.NextId("gpsPositions", "gpsPositionID"),
                ["sessionID"] = oCall.Session["SessionID"],
                ["latitude"] = sLatitude,
                ["longitude"] = sLongitude,
                ["gpsTime"] = oCall.Value("GpsTime"),
                ["receivedTime"] = DateTime.UtcNow,
            });
            return null;
        }
    }
}
