// Stand-in for the back office's lot inventory services (LotManager/ListInventory, Discharge,
// ListInventoryChecks, SaveInventoryCheck, SaveInventoryCheckVehicle, ListInventoryCheckVehicles).
// Each answer is computed from the store's storageJobs, storageLots, inventoryChecks and
// inventoryCheckVehicles collections for the caller's company.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Ranger.Server.Routes
{
    public class InventoryRoutes : IRouteModule
    {
        /// <summary>
        /// The app's OTA date text (QuameFen.Shared.Core.Extensions.DateTimeExtensions.OTA_DATE_FORMAT).
        /// </summary>
        private const string OTA_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("LotManager/ListInventory", ListInventory);
            oRouter.Service("LotManager/Discharge", Discharge);
            oRouter.Service("LotManager/ListInventoryChecks", ListInventoryChecks);
            oRouter.Service("LotManager/SaveInventoryCheck", SaveInventoryCheck);
            oRouter.Service("LotManager/SaveInventoryCheckVehicle", SaveInventoryCheckVehicle);
            oRouter.Service("LotManager/ListInventoryCheckVehicles", ListInventoryCheckVehicles);
        }

        #region Storage jobs
        /// <summary>
        /// The company's pending and active jobs, each list only when asked for, narrowed by every
        /// non-empty filter (and to dischargeable jobs when asked).
        /// </summary>
        private static JObject ListInventory(ServiceCall oCall)
        {
            long lCompanyID = CompanyID(oCall);
            List<JObject> oJobs = oCall.Store.Collection("storageJobs").OfType<JObject>()
                .Where(j => (long?)j["CompanyID"] == lCompanyID && Matches(oCall, j))
                .OrderBy(j => (long)j["JobID"]).ToList();
            return new JObject()
            {
                ["PendingJobs"] = new JArray(oJobs.Where(j => IsTrue(oCall, "ShowPending") && (string)j["Status"] == "PENDING")),
                ["ActiveJobs"] = new JArray(oJobs.Where(j => IsTrue(oCall, "ShowActive") && (string)j["Status"] == "ACTIVE")),
            };
        }

        private static bool Matches(ServiceCall oCall, JObject oJob)
        {
            string sVIN = ((string)oJob["VIN"] ?? "").ToUpperInvariant();
            string sDescription = string.Join(" ", oJob["Year"], oJob["Make"], oJob["Model"], oJob["Color"]).ToUpperInvariant();
            return (!IsTrue(oCall, "ShowDischargeableOnly") || (bool?)oJob["Dischargeable"] == true)
                && Filter(oCall, "JobID", s => s == ((long)oJob["JobID"]).ToString())
                && Filter(oCall, "Barcode", s => s == ((string)oJob["Barcode"] ?? "").ToUpperInvariant())
                && Filter(oCall, "VehicleDescription", s => s.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(w => sDescription.Contains(w)))
                && Filter(oCall, "VehicleLicense", s => ((string)oJob["LicensePlate"] ?? "").ToUpperInvariant().Contains(s))
                && Filter(oCall, "VehicleVINLast4", s => sVIN.EndsWith(s))
                && Filter(oCall, "VehicleVIN", s => s == sVIN);
        }

        /// <summary>
        /// True when the filter is empty or the trimmed, upper-cased value passes the test.
        /// </summary>
        private static bool Filter(ServiceCall oCall, string sName, Func<string, bool> fnTest)
        {
            string sValue = (oCall.String(sName) ?? "").Trim().ToUpperInvariant();
            return sValue.Length == 0 || fnTest(sValue);
        }

        /// <summary>
        /// Releases an active, dischargeable job of the company with the comment; it then leaves
        /// the pending, active and dischargeable lists.
        /// </summary>
        private static JObject Discharge(ServiceCall oCall)
        {
            long lJobID = oCall.Long("JobID");
            JObject oJob = oCall.Store.Collection("storageJobs").OfType<JObject>()
                .FirstOrDefault(j => (long)j["JobID"] == lJobID && (long?)j["CompanyID"] == CompanyID(oCall))
                ?? throw new ServiceError(2001, "Storage job " + lJobID + " not found");
            if ((string)oJob["Status"] != "ACTIVE" || (bool?)oJob["Dischargeable"] != true)
            {
                throw new ServiceError(2002, "Storage job " + lJobID + " cannot be discharged");
            }
            oJob["Status"] = "DISCHARGED";
            oJob["DischargeComments"] = oCall.String("Comments") ?? "";
            oJob["DischargedBy"] = oCall.Session["UserName"];
            oJob["DischargedDate"] = DateTime.Now;
            return null;
        }
        #endregion Storage jobs

        #region Inventory checks
        /// <summary>
        /// The company's checks that are not deleted (and, without history, not closed), each with
        /// its lots; an open check's ClosedDate is DateTime.MinValue.
        /// </summary>
        private static JObject ListInventoryChecks(ServiceCall oCall)
        {
            JArray oLots = oCall.Store.Collection("storageLots");
            IEnumerable<JObject> oChecks = oCall.Store.Collection("inventoryChecks").OfType<JObject>()
                .Where(c => (long)c["CompanyID"] == CompanyID(oCall) && (bool?)c["IsDeleted"] != true
                    && (IsTrue(oCall, "IncludeHistory") || IsOpen(c)));
            return new JObject()
            {
                ["InventoryChecks"] = new JArray(oChecks.Select(c => new JObject()
                {
                    ["ID"] = c["ID"],
                    ["CompanyID"] = c["CompanyID"],
                    ["Description"] = c["Description"],
                    ["CreatedUsername"] = c["CreatedUsername"],
                    ["CreatedDate"] = c["CreatedDate"],
                    ["ClosedUsername"] = c["ClosedUsername"] ?? "",
                    ["ClosedDate"] = IsOpen(c) ? (JToken)DateTime.MinValue : c["ClosedDate"],
                    ["IsDeleted"] = c["IsDeleted"] ?? false,
                    ["Lots"] = new JArray(c["LotIDs"].Select(l => new JObject()
                    {
                        ["ID"] = l,
                        ["Description"] = oLots.OfType<JObject>().FirstOrDefault(o => (long)o["ID"] == (long)l)?["Description"]
                    })),
                })),
            };
        }

        /// <summary>
        /// A null ID creates an open check of the company (description and at least one of its
        /// lots required); an ID updates that check, keeping its lots when none are sent, and a
        /// ClosedDate closes it.
        /// </summary>
        private static JObject SaveInventoryCheck(ServiceCall oCall)
        {
            string sDescription = (oCall.String("Description") ?? "").Trim();
            List<long> oLotIDs = (oCall.Value("Lots") as JArray ?? new JArray()).Select(l => (long)l["ID"]).ToList();
            if (oLotIDs.Any(l => !IsCompanyLot(oCall, l)))
            {
                throw new ServiceError(2102, "Invalid lot " + oLotIDs.First(l => !IsCompanyLot(oCall, l)));
            }
            JObject oCheck;
            if (oCall.Long("ID") < 0)
            {
                if (sDescription.Length == 0 || oLotIDs.Count == 0)
                {
                    throw new ServiceError(2101, "A new inventory check needs a description and one or more lots");
                }
                oCheck = new JObject()
                {
                    ["ID"] = oCall.Store.NextId("inventoryChecks", "ID"),
                    ["CompanyID"] = CompanyID(oCall),
                    ["CreatedUsername"] = oCall.Session["UserName"],
                    ["IsDeleted"] = false,
                };
                oCall.Store.Collection("inventoryChecks").Add(oCheck);
            }
            else
            {
                oCheck = FindCheck(oCall, oCall.Long("ID"));
            }
            if (sDescription.Length > 0)
            {
                oCheck["Description"] = sDescription;
            }
            if (oLotIDs.Count > 0)
            {
                oCheck["LotIDs"] = new JArray(oLotIDs);
            }
            oCheck["CreatedDate"] = OtaDate(oCall, "CreatedDate") ?? (DateTime?)oCheck["CreatedDate"] ?? DateTime.Now;
            oCheck["IsDeleted"] = IsTrue(oCall, "IsDeleted");
            DateTime? dtClosed = OtaDate(oCall, "ClosedDate");
            if (dtClosed.HasValue)
            {
                oCheck["ClosedDate"] = dtClosed.Value;
                oCheck["ClosedUsername"] = oCall.Session["UserName"];
            }
            return null;
        }

        /// <summary>
        /// Records a vehicle seen on an open check of the company, in one of the check's lots.
        /// </summary>
        private static JObject SaveInventoryCheckVehicle(ServiceCall oCall)
        {
            JObject oCheck = FindCheck(oCall, oCall.Long("InventoryCheckID"));
            if (!IsOpen(oCheck))
            {
                throw new ServiceError(2104, "Inventory check " + oCheck["ID"] + " is closed");
            }
            long lLotID = oCall.Long("LotID");
            if (!oCheck["LotIDs"].Any(l => (long)l == lLotID))
            {
                throw new ServiceError(2105, "Lot " + lLotID + " is not part of inventory check " + oCheck["ID"]);
            }
            oCall.Store.Collection("inventoryCheckVehicles").Add(new JObject()
            {
                ["InventoryCheckID"] = oCheck["ID"],
                ["JobID"] = oCall.Long("JobID"),
                ["LotID"] = lLotID,
                ["LotRow"] = oCall.String("LotRow") ?? "",
                ["LotSlot"] = oCall.String("LotSlot") ?? "",
                ["CreatedDate"] = OtaText(oCall, "CreatedDate"),
                ["Latitude"] = oCall.String("Latitude") ?? "",
                ["Longitude"] = oCall.String("Longitude") ?? "",
                ["GpsTime"] = OtaText(oCall, "GpsTime"),
                ["Username"] = oCall.Session["UserName"],
            });
            return null;
        }

        /// <summary>
        /// The vehicles recorded on one check of the company.
        /// </summary>
        private static JObject ListInventoryCheckVehicles(ServiceCall oCall)
        {
            JObject oCheck = FindCheck(oCall, oCall.Long("InventoryCheckID"));
            return new JObject()
            {
                ["InventoryCheckVehicles"] = new JArray(oCall.Store.Collection("inventoryCheckVehicles").OfType<JObject>()
                    .Where(v => (long)v["InventoryCheckID"] == (long)oCheck["ID"])),
            };
        }

        private static JObject FindCheck(ServiceCall oCall, long lCheckID)
        {
            return oCall.Store.Collection("inventoryChecks").OfType<JObject>()
                .FirstOrDefault(c => (long)c["ID"] == lCheckID && (long)c["CompanyID"] == CompanyID(oCall) && (bool?)c["IsDeleted"] != true)
                ?? throw new ServiceError(2103, "Inventory check " + lCheckID + " not found");
        }

        private static bool IsOpen(JObject oCheck)
        {
            return oCheck["ClosedDate"] == null || oCheck["ClosedDate"].Type == JTokenType.Null;
        }

        private static bool IsCompanyLot(ServiceCall oCall, long lLotID)
        {
            return oCall.Store.Collection("storageLots").OfType<JObject>().Any(l => (long)l["ID"] == lLotID && (long)l["CompanyID"] == CompanyID(oCall));
        }
        #endregion Inventory checks

        #region Request values
        private static long CompanyID(ServiceCall oCall)
        {
            return (long)oCall.Session["CompanyID"];
        }

        private static bool IsTrue(ServiceCall oCall, string sName)
        {
            return (bool?)oCall.Value(sName) == true;
        }

        /// <summary>
        /// An OTA date of the request; null when it is empty. The JSON reader may already have
        /// turned the text into a date.
        /// </summary>
        private static DateTime? OtaDate(ServiceCall oCall, string sName)
        {
            JToken oValue = oCall.Value(sName);
            if (oValue == null || oValue.Type == JTokenType.Null || (oValue.Type == JTokenType.String && ((string)oValue).Length == 0))
            {
                return null;
            }
            if (oValue.Type == JTokenType.Date)
            {
                return (DateTime)oValue;
            }
            if (!DateTime.TryParseExact((string)oValue, OTA_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dtValue))
            {
                throw new ServiceError(2106, sName + " is not a date: " + oValue);
            }
            return dtValue;
        }

        private static string OtaText(ServiceCall oCall, string sName)
        {
            DateTime? dtValue = OtaDate(oCall, sName);
            return dtValue.HasValue ? dtValue.Value.ToString(OTA_DATE_FORMAT, CultureInfo.InvariantCulture) : "";
        }
        #endregion Request values
    }
}
