/*
 * Runs the lot-manager models end to end against a running BackOffice server and checks both the
 * returned ExecuteResult and the server's JSON store. Each test starts the server, then calls
 * SelectJob, which builds a fresh data folder holding a session and the selected StorageJobID. The
 * note, hold, history and condition models take no job argument and act on that job. The save
 * models take an explicit JobID in their request, and Job reads that job back from the server
 * store. The make/model test uses only the local table and starts no server.
 */
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.Models.LotManager;
using QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.AddNote;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.Description;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.History;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.Hold;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.Location;
using QuameFen.Shared.Core.Models.LotManager.Vehicle.Note;

namespace Ranger.Tests
{
    /// <summary>
    /// The stored-vehicle jobs through the real models against the back-office stand-in, on the
    /// storage jobs of stubs/Server/seed/lotmanager.json.
    /// </summary>
    public class LotManagerTests
    {
        /// <summary>
        /// Each call discards earlier configuration and session by creating a new data folder. The
        /// error test relies on this to switch session and job between calls. lSessionID defaults
        /// to 1001, the session that the server's results are attributed to.
        /// </summary>
        private static async Task SelectJob(long lJobID, long lSessionID = 1001)
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession(lSessionID);
            // Models that take no job argument read this key, so they act on lJobID.
            await new ConfigurationDataModel().Set("StorageJobID", lJobID);
        }

        private static JObject Job(BackOffice oServer, long lJobID)
        {
            // Single throws if the job ID is missing from the store or appears twice, so a wrong
            // ID fails the test at once.
            return oServer.Store.Collection("storageJobs").OfType<JObject>().Single(j => (long)j["JobID"] == lJobID);
        }

        [Fact]
        public async Task Notes_AddedNoteIsListedAfterTheJobsNotes()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);

            ExecuteResult oAdd = await new AddNoteModel().Execute("Owner called about pickup");
            ExecuteResult<List<NoteResult>> oNotes = await new NoteModel().Execute();

            Assert.True(oAdd.Success);
            Assert.True(oNotes.Success);
            // The added note comes after the one note already on job 5001, and is attributed to
            // the stored session's user.
            Assert.Equal(new[] { "Keys left with the lot office.", "Owner called about pickup" }, oNotes.Result.Select(n => n.Text));
            Assert.Equal("Jo Driver", oNotes.Result[1].Fullname);
        }

        [Fact]
        public async Task Holds_ListsTheJobsHolds()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5002);

            ExecuteResult<List<HoldResult>> oHolds = await new HoldModel().Execute();

            Assert.True(oHolds.Success);
            HoldResult oHold = Assert.Single(oHolds.Result);
            // Three fields are compared as one tuple; the L suffix on 5002 keeps that element a
            // long so the tuple types match JobID.
            Assert.Equal(("ACTIVE", "905", 5002L), (oHold.Status, oHold.CreateBadgeNumber, oHold.JobID));
        }

        [Fact]
        public async Task History_GainsAnEntryForEachChange()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);
            // The note is added before reading, so its history entry follows the job's existing
            // one.
            await new AddNoteModel().Execute("Checked tyres");

            ExecuteResult<List<HistoryResult>> oHistory = await new HistoryModel().Execute();

            Assert.True(oHistory.Success);
            Assert.Equal(new[] { "Vehicle stored in lot", "Note added" }, oHistory.Result.Select(h => h.TransactionDescription));
            // KeyVal holds the job ID as a string, while TransactionSessionID is a long.
            Assert.Equal(("jdriver", 1001L, "5001"), (oHistory.Result[1].Username, oHistory.Result[1].TransactionSessionID, oHistory.Result[1].KeyVal));
        }

        [Fact]
        public async Task Condition_EditCreatesOrUpdatesAndListShowsAllItems()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);
            ConditionModel oModel = new ConditionModel();
            // The list is read before editing so the update can target an existing item's ID.
            List<ConditionResult> oBefore = (await oModel.ExecuteList()).Result;

            // An empty ID string makes ExecuteEdit create a new item; an existing ID updates that
            // item in place.
            ExecuteResult oCreate = await oModel.ExecuteEdit("", "Rear Door", "Major", "Crease");
            ExecuteResult oUpdate = await oModel.ExecuteEdit(oBefore[0].ID.ToString(), "Front Bumper", "Moderate", "Cracked");
            ExecuteResult<List<ConditionResult>> oAfter = await oModel.ExecuteList();

            // Of the two existing items the second is already deleted, yet it still appears
            // afterwards. Traced: oBefore[0] becomes Front Bumper, the deleted Hood stays, and
            // Rear Door is appended as item 3.
            Assert.Equal(new[] { false, true }, oBefore.Select(c => c.IsDeleted));
            Assert.True(oCreate.Success && oUpdate.Success && oAfter.Success);
            Assert.Equal(new[] { "Front Bumper:Moderate:Cracked", "Hood:Dent:Entered by mistake", "Rear Door:Major:Crease" },
                oAfter.Result.Select(c => c.Section + ":" + c.DamageLevel + ":" + c.Notes));
            Assert.Equal(3, oAfter.Result[2].ID);
        }

        [Fact]
        public async Task ConditionSummary_SavedOntoTheJob_LevelOutOfRangeRefused()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);
            ConditionSummaryModel oModel = new ConditionSummaryModel();

            // The request names job 5003, so the summary lands there even though 5001 is the
            // selected job.
            ExecuteResult<bool> oSaved = await oModel.ExecuteSave(new SaveConditionSummaryRequest() { JobID = 5003, DetailedAssessmentComplete = true, DrivableType = "Not Drivable", OverallDamageLevel = 60 });
            // A level of 101 is refused with the server's message, while 60 is accepted.
            ExecuteResult<bool> oRefused = await oModel.ExecuteSave(new SaveConditionSummaryRequest() { JobID = 5003, OverallDamageLevel = 101 });

            Assert.True(oSaved.Success);
            JObject oSummary = (JObject)Job(oServer, 5003)["ConditionSummary"];
            // The summary is nested under ConditionSummary, with the completion flag stored as
            // DetailedAssessmentCompleteFlag.
            Assert.Equal((true, "Not Drivable", 60L), ((bool)oSummary["DetailedAssessmentCompleteFlag"], (string)oSummary["DrivableType"], (long)oSummary["OverallDamageLevel"]));
            Assert.False(oRefused.Success);
            Assert.Equal("Invalid Damage Level", oRefused.ErrorMessage);
        }

        [Fact]
        public async Task Description_SavedOntoTheJob()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);

            ExecuteResult oResult = await new DescriptionModel().ExecuteSave(new UpdateDescriptionRequest()
            {
                JobID = 5003, Barcode = "LS-005003", Year = "2013", Color = "Gray", Make = "Toyota", Model = "Camry",
                VIN = "4T1BF1FK5CU154321", LicensePlate = "DFG7713", LicensePlateState = "OK",
            });

            Assert.True(oResult.Success);
            JObject oJob = Job(oServer, 5003);
            // LotID is not part of the request; it stays at 12, so a description save leaves the
            // job's location alone.
            Assert.Equal(("LS-005003", "2013", "Gray", 12L), ((string)oJob["Barcode"], (string)oJob["Year"], (string)oJob["Color"], (long)oJob["LotID"]));
        }

        [Fact]
        public async Task Location_MovesThePendingVehicleIntoTheLot()
        {
            await using BackOffice oServer = await BackOffice.Start();
            await SelectJob(5001);
            // The history entry appended by the location save carries this user name.
            await new ConfigurationDataModel().Set("UserName", "jdriver");

            ExecuteResult<bool> oResult = await new LocationModel().ExecuteSave(new UpdateLocationRequest() { JobID = 5003, LotID = 11, Row = "D", Slot = "4" });

            Assert.True(oResult.Success);
            JObject oJob = Job(oServer, 5003);
            // Placing the vehicle in lot 11 also changes its status to ACTIVE.
            Assert.Equal((11L, "D", "4", "ACTIVE"), ((long)oJob["LotID"], (string)oJob["Row"], (string)oJob["Slot"], (string)oJob["Status"]));
            // Last is the entry this save appended.
            JToken oEntry = oJob["History"].Last;
            Assert.Equal(("jdriver", "Location updated by mobile user: lot 11, row D, slot 4"), ((string)oEntry["Username"], (string)oEntry["TransactionDescription"]));
        }

        [Fact]
        public async Task Errors_ServerMessageOnRefusal_CommunicationFailureWhenServerStopped()
        {
            // The server is not held with await using, because it is disposed partway through to
            // reach the failure path.
            BackOffice oServer = await BackOffice.Start();
            // Job 5001 exists, so the refusal comes from session 9999 and carries ErrorCode 1001
            // and the server's message.
            await SelectJob(5001, 9999);
            ExecuteResult<List<NoteResult>> oWrongSession = await new NoteModel().Execute();
            // Job 4242 does not exist in the server's data.
            await SelectJob(4242);
            ExecuteResult<List<HoldResult>> oUnknownJob = await new HoldModel().Execute();
            await SelectJob(5001);
            ExecuteResult oEmptyNote = await new AddNoteModel().Execute("");
            // After disposal no request reaches the server, so the model reports Communication
            // Failure and leaves Result null.
            await oServer.DisposeAsync();
            ExecuteResult<List<HistoryResult>> oStopped = await new HistoryModel().Execute();

            Assert.Equal((false, 1001, "Invalid Session"), (oWrongSession.Success, oWrongSession.ErrorCode, oWrongSession.ErrorMessage));
            Assert.Equal((false, "Storage job 4242 not found"), (oUnknownJob.Success, oUnknownJob.ErrorMessage));
            Assert.Equal((false, "Note text is required"), (oEmptyNote.Success, oEmptyNote.ErrorMessage));
            Assert.Equal((false, "Communication Failure", null), (oStopped.Success, oStopped.ErrorMessage, oStopped.Result));
        }

        [Fact]
        public async Task MakesAndModels_ComeFromTheLocalTableWithForcedEntriesSorted()
        {
            TestEnvironment.NewDataFolder();
            VehicleMakeModelDataModel oTable = new VehicleMakeModelDataModel();
            // Stored trimmed; a null list adds nothing, and an entry without a model fails the batch.
            Assert.True(await oTable.Populate(new List<MakeAndModelDataObject>() { new MakeAndModelDataObject() { Make = " Toyota", Model = "Camry " }, new MakeAndModelDataObject() { Make = "Honda", Model = "Civic" }, new MakeAndModelDataObject() { Make = "Toyota ", Model = "Tacoma" } }));
            Assert.True(await oTable.Populate(null));
            Assert.False(await oTable.Populate(new List<MakeAndModelDataObject>() { new MakeAndModelDataObject() { Make = "Kia" } }));
            VehicleMakeModelModel oModel = new VehicleMakeModelModel();

            // Three stored rows give two makes: after trimming, both Toyota rows name the same
            // make, and the result is sorted.
            Assert.Equal(new[] { "Honda", "Toyota" }, await oModel.GetMakes());
            // The forced list and forced make join the stored ones and are sorted together, giving
            // Any, Dodge, Honda, Toyota.
            Assert.Equal(new[] { "Any", "Dodge", "Honda", "Toyota" }, await oModel.GetMakes(new List<string>() { "Any" }, "Dodge"));
            // A forced make matching a stored one, ignoring case and spaces, adds no duplicate.
            Assert.Equal(new[] { "Honda", "Toyota" }, await oModel.GetMakes(null, " toyota "));
            // A forced model joins Toyota's stored models in sorted order.
            Assert.Equal(new[] { "Camry", "Corolla", "Tacoma" }, await oModel.GetModels("Toyota", null, "Corolla"));
            // A null make, or Kia, whose failed batch stored nothing, gives an empty list.
            Assert.Empty(await oModel.GetModels(null));
            Assert.Empty(await oModel.GetModels("Kia"));
        }
    }
}
