// Stand-in for the back office's LotManager services on a stored vehicle (a storage job): notes,
// holds, transaction history, condition items and summary, description and location. Each reads
// and changes the "storageJobs" collection of the store (seed/lotmanager.json); a change made
// through these services also adds an entry to the job's history.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    public class LotManagerRoutes : IRouteModule
    {
        #region Constants
        private const string DATE_FORMAT = "MM/dd/yyyy hh:mm tt";
        private const int EXCERPT_LENGTH = 40;
        #endregion

        public void Map(ServiceRouter oRouter)
        {
            oRouter.Service("LotManager/GetNote", c => Items(FindJob(c, c.Long("JobID")), "Notes"));
            oRouter.Service("LotManager/GetHold", c => Items(FindJob(c, c.Long("JobID")), "Holds"));
            oRouter.Service("LotManager/GetTransactionHistory", c => Items(FindJob(c, c.Long("JobID")), "History"));
            oRouter.Service("LotManager/ListCondition", c => Items(FindJob(c, c.Long("JobID")), "ConditionItems"));
            oRouter.Service("LotManager/AddNote", AddNote);
            oRouter.Service("LotManager/EditConditionItem", EditConditionItem);
            oRouter.Service("LotManager/EditVehicleConditionSummary", EditConditionSummary);
            oRouter.Service("LotManager/SaveJob", SaveJob);
            oRouter.Service("LotManager/SaveLocation", SaveLocation);
        }

        /// <summary>
        /// Appends the note to the job, written by the session's user.
        /// </summary>
        private static JObject AddNote(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall, oCall.Long("JobID"));
            string sText = oCall.String("NoteText");
            if (string.IsNullOrWhiteSpace(sText))
            {
                throw new ServiceError(2004, "Note text is required");
            }
            DateTime dtNow = DateTime.Now;
            List(oJob, "Notes").Add(new JObject()
            {
                ["ID"] = NextItemId(oCall.Store, "Notes", "ID"),
                ["Type"] = "Note",
                ["Text"] = sText,
                ["Username"] = oCall.Session["UserName"],
                ["Fullname"] = oCall.Session["FullName"],
                ["Timestamp"] = dtNow,
                ["TimestampTzAdjusted"] = Format(dtNow),
                ["Excerpt"] = sText.Length > EXCERPT_LENGTH ? sText.Substring(0, EXCERPT_LENGTH) + "..." : sText,
            });
            AddHistory(oCall, oJob, "Note added");
            return null;
        }

        /// <summary>
        /// Creates a condition item when the ID is empty (or not above 0), otherwise updates the
        /// job's item with that ID.
        /// </summary>
        private static JObject EditConditionItem(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall, oCall.Long("JobID"));
            long lID = oCall.Long("ID");
            JObject oItem;
            if (lID <= 0)
            {
                DateTime dtNow = DateTime.Now;
                oItem = new JObject()
                {
                    ["ID"] = lID = NextItemId(oCall.Store, "ConditionItems", "ID"),
                    ["JobID"] = oJob["JobID"],
                    ["CreatedTime"] = dtNow.ToString("s", CultureInfo.InvariantCulture),
                    ["CreatedTimeFormatted"] = Format(dtNow),
                    ["CreatedTimeFormattedTzAdjusted"] = Format(dtNow),
                    ["IsDeleted"] = false,
                };
                List(oJob, "ConditionItems").Add(oItem);
            }
            else
            {
                oItem = List(oJob, "ConditionItems").OfType<JObject>().FirstOrDefault(i => (long)i["ID"] == lID)
                    ?? throw new ServiceError(2002, "Condition item " + lID + " not found on job " + oJob["JobID"]);
            }
            oItem["Section"] = oCall.String("Section");
            oItem["DamageLevel"] = oCall.String("DamageLevel");
            oItem["Notes"] = oCall.String("Notes");
            oItem["LastModifiedBy"] = oCall.Session["UserName"];
            AddHistory(oCall, oJob, "Condition item " + lID + " (" + oItem["Section"] + ") saved");
            return null;
        }

        /// <summary>
        /// Stores the vehicle's overall condition on the job; the damage level must be 0..100.
        /// </summary>
        private static JObject EditConditionSummary(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall, oCall.Long("JobID"));
            long lLevel = oCall.Long("OverallDamageLevel");
            if (lLevel < 0 || lLevel > 100)
            {
                throw new ServiceError(2003, "Invalid Damage Level");
            }
            oJob["ConditionSummary"] = new JObject()
            {
                ["DetailedAssessmentCompleteFlag"] = oCall.Value("DetailedAssessmentCompleteFlag"),
                ["DrivableType"] = oCall.String("DrivableType"),
                ["OverallDamageLevel"] = lLevel,
                ["Comments"] = oCall.String("Comments"),
            };
            AddHistory(oCall, oJob, "Condition summary saved");
            return null;
        }

        /// <summary>
        /// Updates the vehicle's description; the lot only when one is named. The app always sends
        /// Notes empty (notes have their own service), so it is not stored.
        /// </summary>
        private static JObject SaveJob(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall, oCall.Long("JobID"));
            foreach (string sField in new[] { "Barcode", "Year", "Color", "Make", "Model", "VIN", "LicensePlate", "LicensePlateState" })
            {
                oJob[sField] = oCall.String(sField);
            }
            if (oCall.Long("LotID") > 0)
            {
                oJob["LotID"] = oCall.Long("LotID");
            }
            AddHistory(oCall, oJob, "Description saved");
            return null;
        }

        /// <summary>
        /// Moves the vehicle to the row and slot, and to the lot when one is named (a pending
        /// vehicle placed in a lot becomes active); the barcode only when one is given. The history
        /// entry carries the app's comment and the session's user.
        /// </summary>
        private static JObject SaveLocation(ServiceCall oCall)
        {
            JObject oJob = FindJob(oCall, oCall.Long("JobID"));
            long lLotID = oCall.Long("LotID");
            if (lLotID > 0)
            {
                oJob["LotID"] = lLotID;
                oJob["Status"] = "ACTIVE";
            }
            oJob["Row"] = oCall.String("Row");
            oJob["Slot"] = oCall.String("Slot");
            if (!string.IsNullOrEmpty(oCall.String("Barcode")))
            {
                oJob["Barcode"] = oCall.String("Barcode");
            }
            AddHistory(oCall, oJob, oCall.String("Comment") + ": lot " + oJob["LotID"] + ", row " + oJob["Row"] + ", slot " + oJob["Slot"]);
            return null;
        }

        /// <summary>
        /// The storage job with the ID, if it belongs to the session's company.
        /// </summary>
        private static JObject FindJob(ServiceCall oCall, long lJobID)
        {
            return oCall.Store.Collection("storageJobs").OfType<JObject>()
                .FirstOrDefault(j => (long)j["JobID"] == lJobID && (long)j["CompanyID"] == (long)oCall.Session["CompanyID"])
                ?? throw new ServiceError(2001, "Storage job " + lJobID + " not found");
        }

        private static JObject Items(JObject oJob, string sList)
        {
            return new JObject() { ["Items"] = List(oJob, sList).DeepClone() };
        }

        /// <summary>
        /// The job's list of that name, created empty when missing.
        /// </summary>
        private static JArray List(JObject oJob, string sList)
        {
            if (!(oJob[sList] is JArray oList))
            {
                oJob[sList] = oList = new JArray();
            }
            return oList;
        }

        /// <summary>
        /// The next free ID among every job's entries of that list.
        /// </summary>
        private static long NextItemId(Store oStore, string sList, string sIdField)
        {
            return oStore.Collection("storageJobs").OfType<JObject>().SelectMany(j => List(j, sList)).OfType<JObject>()
                .Select(o => (long?)o[sIdField] ?? 0).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>
        /// Records the change in the job's history, made by the session's user.
        /// </summary>
        private static void AddHistory(ServiceCall oCall, JObject oJob, string sDescription)
        {
            DateTime dtNow = DateTime.Now;
            List(oJob, "History").Add(new JObject()
            {
                ["MessageID"] = NextItemId(oCall.Store, "History", "MessageID"),
                ["KeyVal"] = oJob["JobID"].ToString(),
                ["Username"] = oCall.Session["UserName"],
                ["Fullname"] = oCall.Session["FullName"],
                ["Timestamp"] = dtNow,
                ["TransactionSessionID"] = oCall.Session["SessionID"],
                ["TruckNumber"] = oCall.Session["TruckNumber"],
                ["DriverName"] = oCall.Session["FullName"],
                ["DriverNumber"] = oCall.Session["DriverNumber"],
                ["VIN"] = oJob["VIN"],
                ["DriverID"] = -1,
                ["CurrentMileage"] = -1,
                ["Odometer"] = -1,
                ["Status"] = oJob["Status"],
                ["TransactionDescription"] = sDescription,
                ["StatusTime"] = dtNow.ToString("s", CultureInfo.InvariantCulture),
                ["StatusTimeFormatted"] = Format(dtNow),
                ["TimestampFormatted"] = Format(dtNow),
                ["TimestampFormattedTzAdjusted"] = Format(dtNow),
            });
        }

        private static string Format(DateTime dtValue)
        {
            return dtValue.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
