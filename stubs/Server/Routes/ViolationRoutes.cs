// Stand-in for the back office's private-property ViolationService and the device configuration of
// a lot (LotService.ListDeviceConfigBySessionAndLot). Violations live in the "violations"
// collection, the lots' violation types in "violationTypes" (each names its companyLotIDs), the
// permits that exempt a plate on a lot in "lotPermits", tow job status names in "towJobStatuses"
// (seed/privateproperty.json) and the documents recorded for violations in "violationDocuments".
// After a violation is created or changed the sessions concerned get the push
// PrivatePropertyViolationUpdated <violationID>.
using Newtonsoft.Json.Linq;
using Ranger.Server.SignalR;

namespace Ranger.Server
{
    public class ViolationRoutes : IRouteModule
    {
        public const string OPPORTUNITY_STATUS = "OPPORTUN";

        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("PrivateProperty/LotService/ListDeviceConfigBySessionAndLot", ListDeviceConfig);
            oRouter.Service("PrivateProperty/ViolationService/Save", Save);
            oRouter.Service("PrivateProperty/ViolationService/SaveStatus", SaveStatus);
            oRouter.Service("PrivateProperty/ViolationService/GetViolationByID", oCall => new JObject()
            {
                ["Violations"] = new JArray(Violations(oCall.Store).Where(v => (long)v["violationID"] == oCall.Long("ID")).Select(Answer))
            });
            oRouter.Service("PrivateProperty/ViolationService/HandleTowJobStatus", HandleTowJobStatus);
            oRouter.Service("PrivateProperty/ViolationService/Update", Update);
            oRouter.Service("PrivateProperty/ViolationService/SaveDocumentReference", SaveDocumentReference);
        }

        /// <summary>
        /// Pushes PrivatePropertyViolationUpdated to the sessions concerned by the violation: the
        /// session that recorded it and the sessions of its company; their IDs.
        /// </summary>
        public static List<long> PushViolationUpdated(Store oStore, JObject oViolation)
        {
            long? lCompanyID = (long?)oViolation["companyID"];
            List<long> oSessionIDs = oStore.Collection("sessions").OfType<JObject>()
                .Where(s => (long)s["CompanyID"] == lCompanyID || (long)s["SessionID"] == (long?)oViolation["sessionID"])
                .Select(s => (long)s["SessionID"]).ToList();
            oSessionIDs.ForEach(l => PushHub.Of(oStore).Send(l, "PrivatePropertyViolationUpdated", ((long)oViolation["violationID"]).ToString()));
            return oSessionIDs;
        }

        /// <summary>
        /// The lot's violation types, its current violations and its opportunities (OPPORTUN ones).
        /// </summary>
        private static JObject ListDeviceConfig(ServiceCall oCall)
        {
            long lCompanyLotID = SessionLot(oCall, oCall.Long("companyLotID"))["companyLotID"].Value<long>();
            JArray oTypes = new JArray();
            foreach (JObject oType in oCall.Store.Collection("violationTypes").OfType<JObject>().Where(t => t["companyLotIDs"].Values<long>().Contains(lCompanyLotID)))
            {
                JObject oAnswer = (JObject)oType.DeepClone();
                oAnswer.Remove("companyLotIDs");
                oAnswer["lotCount"] = oType["companyLotIDs"].Count().ToString();
                oTypes.Add(oAnswer);
            }
            List<JObject> oCurrent = Violations(oCall.Store).Where(v => (long)v["companyLotID"] == lCompanyLotID && !(bool)v["isDeleted"]).ToList();
            return new JObject()
            {
                ["ViolationTypes"] = oTypes,
                ["Violations"] = new JArray(oCurrent.Where(v => (string)v["status"] != OPPORTUNITY_STATUS).Select(Answer)),
                ["Opportunities"] = new JArray(oCurrent.Where(v => (string)v["status"] == OPPORTUNITY_STATUS).Select(Answer)),
            };
        }

        /// <summary>
        /// Creates the violation (WAITING) on a lot of the session's company. A repeated clientToken
        /// is error 30; a plate holding a permit for the lot is refused with Context.Status DISALLOWED.
        /// </summary>
        private static JObject Save(ServiceCall oCall)
        {
            string sToken = oCall.String("clientToken");
            if (!string.IsNullOrEmpty(sToken) && Violations(oCall.Store).Any(v => (string)v["clientToken"] == sToken))
            {
                throw new ServiceError(30, "A violation with clientToken " + sToken + " exists already");
            }
            JObject oLot = SessionLot(oCall, oCall.Long("companyLotID"));
            long lCompanyLotID = (long)oLot["companyLotID"];
            JObject oType = oCall.Store.Collection("violationTypes").OfType<JObject>()
                .FirstOrDefault(t => (long)t["violationTypeID"] == oCall.Long("violationTypeID") && t["companyLotIDs"].Values<long>().Contains(lCompanyLotID))
                ?? throw new ServiceError(404, "Unknown violation type " + oCall.Long("violationTypeID") + " for lot " + lCompanyLotID);
            string sLicense = (oCall.String("license") ?? "").Trim();
            JObject oPermit = oCall.Store.Collection("lotPermits").OfType<JObject>().FirstOrDefault(p => (long)p["companyLotID"] == lCompanyLotID
                && string.Equals((string)p["license"], sLicense, StringComparison.OrdinalIgnoreCase) && string.Equals((string)p["licenseState"], (oCall.String("licenseState") ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            if (oPermit != null)
            {
                return new JObject()
                {
                    ["Context"] = new JObject() { ["Status"] = "DISALLOWED" },
                    ["Display"] = new JArray("Vehicle " + sLicense + " holds a permit for " + oLot["name"] + " (" + oPermit["holder"] + ")"),
                };
            }
            DateTime dtStatusTime = UtcTime(oCall, "statusTime");
            JObject oViolation = new JObject()
            {
                ["violationID"] = oCall.Store.NextId("violations", "violationID"),
                ["clientToken"] = sToken,
                ["violationTypeID"] = oType["violationTypeID"],
                ["patrolJobID"] = Math.Max(0, oCall.Long("patrolJobID")),
                ["companyID"] = oLot["companyID"],
                ["companyLotID"] = lCompanyLotID,
                ["vehicleID"] = 0,
                ["sessionID"] = oCall.Session["SessionID"],
                ["disallowmentRuleID"] = 0,
                ["towJobID"] = 0,
                ["towJobStatusID"] = 0,
                ["username"] = oCall.Session["UserName"],
                ["space"] = oCall.String("space"),
                ["category"] = oType["category"],
                ["driverNotes"] = oCall.String("driverNotes"),
                ["address1"] = oLot["physicalAddress1"],
                ["city"] = oLot["physicalCity"],
                ["state"] = ((string)oLot["physicalState"]).Trim(),
                ["zip"] = oLot["physicalZip"],
                ["vehicleYear"] = oCall.String("vehicleYear"),
                ["vehicleColor"] = oCall.String("vehicleColor"),
                ["vehicleMake"] = oCall.String("vehicleMake"),
                ["vehicleModel"] = oCall.String("vehicleModel"),
                ["vin"] = oCall.String("vin"),
                ["license"] = sLicense,
                ["licenseState"] = oCall.String("licenseState"),
                ["status"] = "WAITING",
                ["statusTime"] = dtStatusTime,
                ["createdDate"] = dtStatusTime,
                ["lotName"] = oLot["name"],
                ["violationDescription"] = oType["description"],
                ["isDeleted"] = false,
                ["GPS"] = new JObject() { ["Latitude"] = oLot["physicalLatitude"], ["Longitude"] = oLot["physicalLongitude"], ["GpsTime"] = dtStatusTime },
            };
            oCall.Store.Collection("violations").Add(oViolation);
            PushViolationUpdated(oCall.Store, oViolation);
            return new JObject()
            {
                ["Context"] = new JObject() { ["Status"] = oViolation["status"] },
                ["Display"] = new JArray("Violation " + oViolation["violationID"] + " recorded on " + oLot["name"]),
            };
        }

        /// <summary>
        /// Sets the violation's status at the given time and keeps the driver's notes.
        /// </summary>
        private static JObject SaveStatus(ServiceCall oCall)
        {
            JObject oViolation = FindViolation(oCall);
            oViolation["status"] = oCall.String("status");
            oViolation["statusTime"] = UtcTime(oCall, "statusTime");
            oViolation["driverNotes"] = oCall.String("driverNotes") ?? (string)oViolation["driverNotes"];
            PushViolationUpdated(oCall.Store, oViolation);
            return null;
        }

        /// <summary>
        /// Applies a tow job status (with the fee, ticket number or lot that go with it) to the
        /// violation's tow job, opened for the session's driver when there is none; answers the
        /// resulting status.
        /// </summary>
        private static JObject HandleTowJobStatus(ServiceCall oCall)
        {
            JObject oViolation = FindViolation(oCall);
            if ((long)oViolation["towJobID"] == 0 && oCall.Session != null)
            {
                // The first status of a violation without a tow job opens one for the session's driver.
                oViolation["towJobID"] = Violations(oCall.Store).Max(v => (long)v["towJobID"]) + 1;
                oViolation["towJobAssignedDriverNumber"] = oCall.Session["DriverNumber"];
                oViolation["towJobAssignedDriverName"] = oCall.Session["FullName"];
                oViolation["towJobAssignedTruckNumber"] = oCall.Session["TruckNumber"];
            }
            long lStatusID = oCall.Long("towJobStatusID");
            JObject oStatus = oCall.Store.Collection("towJobStatuses").OfType<JObject>().FirstOrDefault(s => (long)s["towJobStatusID"] == lStatusID)
                ?? throw new ServiceError(404, "Unknown tow job status " + lStatusID);
            DateTime dtStatusTime = UtcTime(oCall, "towJobStatusTime");
            oViolation["towJobStatusID"] = lStatusID;
            oViolation["towJobStatus"] = oStatus["description"];
            oViolation["towJobStatusTime"] = dtStatusTime;
            foreach (string sField in new[] { "towJobDroppedFee", "towJobTicketNumber", "towJobLotID" })
            {
                if (oCall.Value(sField) is JToken oValue && oValue.Type != JTokenType.Null)
                {
                    oViolation[sField] = oValue.DeepClone();
                }
            }
            oViolation["driverNotes"] = oCall.String("DriverNotes") ?? (string)oViolation["driverNotes"];
            PushViolationUpdated(oCall.Store, oViolation);
            return new JObject() { ["Status"] = new JObject() { ["StatusID"] = lStatusID, ["StatusTime"] = dtStatusTime } };
        }

        /// <summary>
        /// Changes the violation's vehicle, space, notes and case number (timed when it changes).
        /// </summary>
        private static JObject Update(ServiceCall oCall)
        {
            JObject oViolation = FindViolation(oCall);
            if (oCall.String("caseNumber") != (string)oViolation["caseNumber"])
            {
                oViolation["caseNumberTime"] = DateTime.UtcNow;
            }
            foreach (string sField in new[] { "vehicleYear", "vehicleColor", "vehicleMake", "vehicleModel", "vin", "license", "licenseState", "caseNumber", "space", "driverNotes" })
            {
                oViolation[sField] = oCall.String(sField);
            }
            PushViolationUpdated(oCall.Store, oViolation);
            return null;
        }

        /// <summary>
        /// Records a document (location and path) for the violation once; a repeat is refused with
        /// "Document already exists".
        /// </summary>
        private static JObject SaveDocumentReference(ServiceCall oCall)
        {
            JObject oViolation = FindViolation(oCall);
            JArray oDocuments = oCall.Store.Collection("violationDocuments");
            if (oDocuments.OfType<JObject>().Any(d => (long)d["violationID"] == (long)oViolation["violationID"] && (long)d["location"] == oCall.Long("location") && (string)d["path"] == oCall.String("path")))
            {
                throw new ServiceError(409, "Document already exists: " + oCall.String("path"));
            }
            oDocuments.Add(new JObject()
            {
                ["documentID"] = oCall.Store.NextId("violationDocuments", "documentID"),
                ["violationID"] = oViolation["violationID"],
                ["sessionID"] = oCall.Session["SessionID"],
                ["location"] = oCall.Long("location"),
                ["path"] = oCall.String("path"),
                ["description"] = oCall.String("description"),
                ["label"] = oCall.String("label"),
                ["createdTime"] = DateTime.UtcNow,
            });
            oViolation["documentsAvailableFlag"] = true;
            PushViolationUpdated(oCall.Store, oViolation);
            return null;
        }

        /// <summary>
        /// The violation as answered: with its vehicle description (year, color, make and model).
        /// </summary>
        private static JObject Answer(JObject oViolation)
        {
            JObject oAnswer = (JObject)oViolation.DeepClone();
            oAnswer["vehicleDescription"] = string.Join(" ", new[] { "vehicleYear", "vehicleColor", "vehicleMake", "vehicleModel" }
                .Select(s => ((string)oViolation[s] ?? "").Trim()).Where(s => s.Length > 0));
            return oAnswer;
        }

        private static IEnumerable<JObject> Violations(Store oStore)
        {
            return oStore.Collection("violations").OfType<JObject>();
        }

        public static JObject FindViolation(ServiceCall oCall)
        {
            long lViolationID = oCall.Long("violationID");
            return Violations(oCall.Store).FirstOrDefault(v => (long)v["violationID"] == lViolationID)
                ?? throw new ServiceError(404, "Unknown violation " + lViolationID);
        }

        /// <summary>
        /// The lot with the company lot ID when it belongs to the session's company.
        /// </summary>
        public static JObject SessionLot(ServiceCall oCall, long lCompanyLotID)
        {
            oCall.RequireSession();
            return oCall.Store.Collection("propertyLots").OfType<JObject>()
                .FirstOrDefault(l => (long)l["companyLotID"] == lCompanyLotID && (long)l["companyID"] == (long)oCall.Session["CompanyID"])
                ?? throw new ServiceError(404, "Lot " + lCompanyLotID + " is not one of the session's lots");
        }

        /// <summary>
        /// The request's time as UTC (the device sends its local time with its offset).
        /// </summary>
        public static DateTime UtcTime(ServiceCall oCall, string sName)
        {
            JToken oValue = oCall.Value(sName);
            return oValue == null || oValue.Type == JTokenType.Null ? DateTime.UtcNow : ((DateTime)oValue).ToUniversalTime();
        }
    }
}
