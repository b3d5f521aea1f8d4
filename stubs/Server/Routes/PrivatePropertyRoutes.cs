// Stand-in for the back office's private-property LotService lists: the properties and lots a
// session may patrol (those of its company, from the "properties" and "propertyLots" collections
// of seed/privateproperty.json), and per lot the number of its violations (the "violations"
// collection) in the WAITING and in the OPPORTUN (opportunity) status.
using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    public class PrivatePropertyRoutes : IRouteModule
    {
        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("PrivateProperty/LotService/ListLotsAndPropertiesBySession", ListLotsAndProperties);
            oRouter.Service("PrivateProperty/LotService/ListLotCountsBySession", ListLotCounts);
        }

        /// <summary>
        /// The lots of the session's company and the properties they belong to.
        /// </summary>
        private static JObject ListLotsAndProperties(ServiceCall oCall)
        {
            List<JObject> oLots = SessionLots(oCall);
            HashSet<long> oPropertyIDs = new HashSet<long>(oLots.Select(l => (long)l["propertyID"]));
            return new JObject()
            {
                ["Properties"] = new JArray(oCall.Store.Collection("properties").OfType<JObject>().Where(p => oPropertyIDs.Contains((long)p["propertyID"]))),
                ["Lots"] = new JArray(oLots),
            };
        }

        /// <summary>
        /// For each of the session's lots, its violations (not deleted) in WAITING and in OPPORTUN.
        /// </summary>
        private static JObject ListLotCounts(ServiceCall oCall)
        {
            List<JObject> oViolations = oCall.Store.Collection("violations").OfType<JObject>().Where(v => !((bool?)v["isDeleted"] ?? false)).ToList();
            JArray oCounts = new JArray();
            foreach (JObject oLot in SessionLots(oCall))
            {
                long lCompanyLotID = (long)oLot["companyLotID"];
                oCounts.Add(new JObject()
                {
                    ["companyLotID"] = lCompanyLotID,
                    ["waitingViolations"] = oViolations.Count(v => (long)v["companyLotID"] == lCompanyLotID && (string)v["status"] == "WAITING"),
                    ["opportunityViolations"] = oViolations.Count(v => (long)v["companyLotID"] == lCompanyLotID && (string)v["status"] == "OPPORTUN"),
                });
            }
            return new JObject() { ["LotsWithWaitingCounts"] = oCounts };
        }

        private static List<JObject> SessionLots(ServiceCall oCall)
        {
            oCall.RequireSession();
            long lCompanyID = (long)oCall.Session["CompanyID"];
            return oCall.Store.Collection("propertyLots").OfType<JObject>().Where(l => (long)l["companyID"] == lCompanyID).ToList();
        }
    }
}
