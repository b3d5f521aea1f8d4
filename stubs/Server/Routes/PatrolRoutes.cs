// Stand-in for the back office's private-property PatrolJobService and the dispatcher's patrol
// assignment: patrol jobs live in the "patrolJobs" collection (seed/patrols.json, fields named like
// the device's Patrol row); a job concerns the session in its AssignedSessionID. BackOffice/AssignPatrol
// (the dispatcher's screen) assigns, unassigns or changes a job and pushes
// PrivatePropertySpotterJobAssigned/Unassigned/Updated <PatrolJobID> to the sessions concerned.
using Newtonsoft.Json.Linq;
using Ranger.Server.SignalR;

namespace Ranger.Server
{
    public class PatrolRoutes : IRouteModule
    {
        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("PrivateProperty/PatrolJobService/GetByID", oCall => new JObject() { ["PatrolJob"] = FindJob(oCall.Store, oCall.Long("ID")) });
            oRouter.Service("PrivateProperty/PatrolJobService/SaveStatus", SaveStatus);
            oRouter.Service("PrivateProperty/PatrolJobService/SaveFromSession", SaveFromSession);
            oRouter.Service("BackOffice/AssignPatrol", AssignPatrol);
        }

        /// <summary>
        /// The driver's status for a job assigned to the session, at the given time.
        /// </summary>
        private static JObject SaveStatus(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall.Store, oCall.Long("patrolJobID"));
            if ((long)oJob["AssignedSessionID"] != (long?)oCall.Session?["SessionID"])
            {
                throw new ServiceError(409, "Patrol job " + oJob["PatrolJobID"] + " is not assigned to session " + oCall.Session?["SessionID"]);
            }
            oJob["Status"] = oCall.String("status");
            oJob["StatusTime"] = ViolationRoutes.UtcTime(oCall, "statusTime");
            return null;
        }

        /// <summary>
        /// The driver asks to patrol a lot of the session's company: the session's job for the lot,
        /// else an unassigned one, else a new job for the lot, is assigned to the session and pushed.
        /// </summary>
        private static JObject SaveFromSession(ServiceCall oCall)
        {
            JObject oLot = ViolationRoutes.SessionLot(oCall, oCall.Long("companyLotID"));
            long lSessionID = (long)oCall.Session["SessionID"];
            List<JObject> oLotJobs = Jobs(oCall.Store).Where(j => (long)j["CompanyLotID"] == (long)oLot["companyLotID"] && !(bool)j["IsDeleted"]).ToList();
            JObject oJob = oLotJobs.FirstOrDefault(j => (long)j["AssignedSessionID"] == lSessionID) ?? oLotJobs.FirstOrDefault(j => (long)j["AssignedSessionID"] == 0);
            if (oJob == null)
            {
                oJob = new JObject()
                {
                    ["PatrolJobID"] = oCall.Store.NextId("patrolJobs", "PatrolJobID"),
                    ["CompanyID"] = oLot["companyID"],
                    ["CompanyLotID"] = oLot["companyLotID"],
                    ["LotID"] = oLot["id"],
                    ["LotName"] = oLot["name"],
                    ["PropertyName"] = oLot["propertyName"],
                    ["AcctID"] = oLot["acctID"],
                    ["CreateTime"] = DateTime.UtcNow,
                    ["Reason"] = "Requested by driver",
                    ["Username"] = oCall.Session["UserName"],
                    ["Zone"] = oLot["zone"],
                    ["AssignedSessionID"] = 0L,
                    ["IsDeleted"] = false,
                    ["PatrolFlag"] = oLot["patrolFlag"],
                    ["PatrolPriority"] = oLot["patrolPriority"],
                    ["PhysicalAddress1"] = oLot["physicalAddress1"],
                    ["PhysicalCity"] = oLot["physicalCity"],
                    ["PhysicalState"] = ((string)oLot["physicalState"]).Trim(),
                    ["PhysicalZip"] = oLot["physicalZip"],
                    ["PhysicalLatitude"] = oLot["physicalLatitude"],
                    ["PhysicalLongitude"] = oLot["physicalLongitude"],
                };
                oCall.Store.Collection("patrolJobs").Add(oJob);
            }
            Assign(oCall.Store, oJob, oCall.Session);
            return null;
        }

        /// <summary>
        /// The dispatcher changes a job: any fields given besides patrolJobID and SessionID are set on
        /// it, and it is assigned to SessionID (unassigned when none is given). A session that loses
        /// the job is told Unassigned, one that gains it Assigned, and one that keeps it Updated.
        /// </summary>
        private static JObject AssignPatrol(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall.Store, oCall.Long("patrolJobID"));
            foreach (JProperty oField in oCall.Payload.Properties().Where(p => !new[] { "patrolJobID", "SessionID" }.Contains(p.Name, StringComparer.OrdinalIgnoreCase)))
            {
                JProperty oStored = oJob.Properties().FirstOrDefault(p => string.Equals(p.Name, oField.Name, StringComparison.OrdinalIgnoreCase));
                oJob[oStored?.Name ?? oField.Name] = oField.Value.DeepClone();
            }
            return new JObject() { ["Pushed"] = Assign(oCall.Store, oJob, oCall.Session) };
        }

        /// <summary>
        /// Assigns the job to the session (null: unassigns it) and pushes the change to the sessions
        /// concerned; the pushes made, as "MessageType SessionID".
        /// </summary>
        private static JArray Assign(Store oStore, JObject oJob, JObject oSession)
        {
            long lOldSessionID = (long)oJob["AssignedSessionID"];
            long lNewSessionID = oSession == null ? 0 : (long)oSession["SessionID"];
            oJob["AssignedSessionID"] = lNewSessionID;
            oJob["AssignedUsername"] = oSession == null ? "" : oSession["UserName"];
            oJob["AssignmentStatus"] = oSession == null ? "UNASSIGNED" : "ASSIGNED";
            List<(string, long)> oPushes = new List<(string, long)>();
            if (lOldSessionID != lNewSessionID)
            {
                oJob["Status"] = oSession == null ? "NEW" : "ASSIGNED";
                oJob["StatusTime"] = DateTime.UtcNow;
                oPushes.Add(("PrivatePropertySpotterJobUnassigned", lOldSessionID));
                oPushes.Add(("PrivatePropertySpotterJobAssigned", lNewSessionID));
            }
            else
            {
                oPushes.Add(("PrivatePropertySpotterJobUpdated", lNewSessionID));
            }
            JArray oPushed = new JArray();
            foreach ((string sMessageType, long lSessionID) in oPushes.Where(p => p.Item2 != 0))
            {
                PushHub.Of(oStore).Send(lSessionID, sMessageType, ((long)oJob["PatrolJobID"]).ToString());
                oPushed.Add(sMessageType + " " + lSessionID);
            }
            return oPushed;
        }

        private static IEnumerable<JObject> Jobs(Store oStore)
        {
            return oStore.Collection("patrolJobs").OfType<JObject>();
        }

        private static JObject FindJob(Store oStore, long lPatrolJobID)
        {
            return Jobs(oStore).FirstOrDefault(j => (long)j["PatrolJobID"] == lPatrolJobID)
                ?? throw new ServiceError(404, "Unknown patrol job " + lPatrolJobID);
        }
    }
}
