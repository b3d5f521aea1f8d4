/*
 * Tests the violation model of the Android app against an in-process back office server. Each test
 * runs on a new data folder and server, with a stored session, driver settings and patrol 801 on
 * lot 501. A test changes local rows through ViolationModel and checks those rows at once. The
 * outbox changes are then sent either after the Login event, with TestEnvironment.WaitFor polling
 * until the server's store shows them, or directly through SendMessage. Helpers read and edit the
 * server's JSON store only while holding its lock, so they never race the server's own handlers.
 */
using Android.App;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Messenger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using Ranger.Server.SignalR;

namespace Ranger.Tests
{
    /// <summary>
    /// xUnit runs InitializeAsync before each test of this instance and DisposeAsync after it, so
    /// no server, host or database outlives a test.
    /// </summary>
    public class ViolationTests : IAsyncLifetime
    {
        private readonly ViolationModel m_oModel = new ViolationModel();
        /// <summary>
        /// Both are null until InitializeAsync sets them, and DisposeAsync relies on that having
        /// happened.
        /// </summary>
        private BackOffice m_oServer;
        private AndroidHost m_oHost;

        [Fact]
        public async Task CreateViolation_IsStoredOfflineAtOnce_ThenTheLocalRowCarriesTheServersId()
        {
            await LoginAndConnect();

            // The back office is kept busy (its store locked) while the driver records the violation.
            (bool bCreated, Violation oOffline) = await Task.Run(() =>
            {
                // The work is blocked with Result and Wait because C# forbids await inside a lock.
                // Task.Run keeps that blocking on a pool thread rather than the test's own
                // context.
                lock (m_oServer.Store.Lock)
                {
                    bool bSuccess = Create("NEW1234", 1, "by the gate").Result.Success;
                    Violation oRow = m_oModel.GetViolations().Result.Single();
                    m_oModel.SetSelectedViolation(oRow).Wait();
                    return (bSuccess, oRow);
                }
            });
            Assert.True(bCreated);
            // The offline row has no server ID yet, status NEW, the patrol job taken from the
            // PPPatrolJobID setting, and a description joined from year, colour, make and model.
            Assert.Equal((0L, "NEW", 801L, "2019 Red Kia Soul"), (oOffline.ViolationID, oOffline.Status, oOffline.PatrolJobID, oOffline.VehicleDescription));

            // WaitForViolation polls until some row has a non-zero ID, which is the row after the
            // server has answered the create.
            Violation oStored = await WaitForViolation(v => v.ViolationID != 0);
            JObject oCreated = ServerViolation(oStored.ViolationID);
            // The server's clientToken equals the local OfflineID, which is how the create is
            // matched to its local row.
            Assert.Equal((oOffline.OfflineID, "by the gate", 801L, "NEW1234"), ((string)oCreated["clientToken"], (string)oCreated["driverNotes"], (long)oCreated["patrolJobID"], (string)oCreated["license"]));
            // After the answer the row is WAITING and keeps its old offline ID in
            // HistoricalOfflineID.
            Assert.Equal(("WAITING", oOffline.OfflineID, "2019 Red Kia Soul"), (oStored.Status, oStored.HistoricalOfflineID, oStored.VehicleDescription));
            // Single proves the offline row was replaced rather than joined by a second row.
            Assert.Single(await m_oModel.GetViolations());
            // The selection made while offline moves to the new server ID.
            await TestEnvironment.WaitFor(async () => (await m_oModel.GetViolation())?.ViolationID == oStored.ViolationID);
            await Alerted(a => a.Title == "Violation Added");
        }

        [Fact]
        public async Task CreateViolation_DisallowedByTheServer_RemovesTheOfflineViolation_AndRaisesViolationNotCreated()
        {
            // Nothing is logged in yet, so the create is only stored and queued here.
            Assert.True((await Create("PRM1000")).Success);
            Assert.Single(await m_oModel.GetViolations());

            await Login();

            // The alert carries the server's refusal reason word for word after the fixed prefix.
            await Alerted(a => a.Title == "Violation not Created"
                && a.Message == "Violation could not be created.\n\nReason: Vehicle PRM1000 holds a permit for Elm Plaza North (Suite 210)");
            Assert.Empty(await m_oModel.GetViolations());
            // The refused create leaves the outbox instead of staying there to be retried.
            await TestEnvironment.WaitFor(async () => (await Queued()).Count == 0);
            // The server's violation collection is expected to still hold 7 rows after the
            // refusal.
            Assert.Equal(7, m_oServer.Store.Collection("violations").Count);
        }

        [Fact]
        public async Task CreatedSender_CountsARepeatAsSent_DropsARefusedCreate_RetriesWithoutServer()
        {
            await Create("NEW1234");
            OutboxMessage oCreate = (await Queued()).Last();
            // SendMessage is called directly here, so the message's result is seen without the
            // outbox loop.
            Assert.True(await m_oModel.SendMessage(oCreate));
            // The server knows the clientToken now: error 30, a repeat, counts as sent and keeps the row.
            Assert.True(await m_oModel.SendMessage(oCreate));
            Assert.Single(await m_oModel.GetViolations());

            // Type 99 is unknown for lot 501. The server refuses the create, yet SendMessage
            // returns true, so the message is dropped rather than retried.
            await Create("NEW9999", 99);
            Assert.True(await m_oModel.SendMessage((await Queued()).Last()));
            // The NEW9999 row was removed, leaving only the NEW1234 row.
            Assert.Single(await m_oModel.GetViolations());
            await Alerted(a => a.Message.EndsWith("Reason: Unknown violation type 99 for lot 501 (404)"));

            await Create("NEW5555");
            // Pointing the host URL at this loopback port makes the request fail. SendMessage
            // returns false so the message stays queued, and both local rows (NEW1234 and NEW5555)
            // remain.
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            Assert.False(await m_oModel.SendMessage((await Queued()).Last()));
            Assert.Equal(2, (await m_oModel.GetViolations()).Count);
        }

        [Fact]
        public async Task UpdateViolationStatus_ChangesTheLocalRowAtOnce_AndTheServersThroughTheOutbox()
        {
            await LoadLot();

            // The status and notes are written locally before any login, so the server cannot have
            // sent them.
            Assert.True(await m_oModel.UpdateViolationStatus(await m_oModel.GetViolation(9002), "CANCELLED", "owner moved it"));
            Violation oLocal = await m_oModel.GetViolation(9002);
            Assert.Equal(("CANCELLED", "owner moved it"), (oLocal.Status, oLocal.DriverNotes));
            await Login();

            await TestEnvironment.WaitFor(async () => (string)ServerViolation(9002)["status"] == "CANCELLED");
            // The statusTime values are compared after ToUniversalTime, so the local value and the
            // server's must be the same instant.
            Assert.Equal(("owner moved it", oLocal.StatusTime.Value.ToUniversalTime()), ((string)ServerViolation(9002)["driverNotes"], (DateTime)ServerViolation(9002)["statusTime"]));
        }

        [Fact]
        public async Task UpdateTowJobStatus_KeepsEveryFieldLocally_AndSendsTheFeeTicketAndLotOnlyWithTheirStatus()
        {
            await LoadLot();

            // The first update is status 1005 with fee 35.00, lot 503 and ticket TK9. All four are
            // kept on the local row.
            Assert.True(await m_oModel.UpdateTowJobStatus(await m_oModel.GetViolation(9001), 1005, "35.00", 503, "TK9", "dropped"));
            Violation oLocal = await m_oModel.GetViolation(9001);
            Assert.Equal((1005L, "35.00", 503L, "TK9"), (oLocal.TowJobStatusID, oLocal.TowJobDroppedFee, oLocal.TowJobLotID, oLocal.TowJobTicketNumber));
            // The second update is 1018 with fee 40.00. The server keeps 35.00 and lot 503 and has
            // no ticket, so the fee was sent only with 1005 and the ticket with neither status.
            Assert.True(await m_oModel.UpdateTowJobStatus(oLocal, 1018, "40.00", 503, "TK9", "moved"));
            await Login();

            await TestEnvironment.WaitFor(async () => (long)ServerViolation(9001)["towJobStatusID"] == 1018);
            JObject oServed = ServerViolation(9001);
            Assert.Equal(("35.00", 503L, null, "moved"), ((string)oServed["towJobDroppedFee"], (long)oServed["towJobLotID"], (string)oServed["towJobTicketNumber"], (string)oServed["driverNotes"]));
            // The sender refreshes the local row with each status the server answers, 1018 last.
            await TestEnvironment.WaitFor(async () => (await m_oModel.GetViolation(9001)).TowJobStatusID == 1018);
        }

        [Fact]
        public async Task UpdateViolationDetail_ChangesTheLocalRowAtOnce_AndTheServersThroughTheOutbox()
        {
            await LoadLot();

            // The description is rebuilt from year, colour, make and model as "2017 Black Honda
            // Accord".
            Assert.True((await m_oModel.UpdateViolationDetail(await m_oModel.GetViolation(9002), "2017", "Black", "Honda", "Accord", "1HGCM82633A004352", "BXR5522", "OK", "C-77")).Success);
            Violation oLocal = await m_oModel.GetViolation(9002);
            Assert.Equal(("2017 Black Honda Accord", "BXR5522", "C-77"), (oLocal.VehicleDescription, oLocal.License, oLocal.CaseNumber));
            await Login();

            await TestEnvironment.WaitFor(async () => (string)ServerViolation(9002)["license"] == "BXR5522");
            JObject oServed = ServerViolation(9002);
            Assert.Equal(("1HGCM82633A004352", "OK", "C-77", "Accord"), ((string)oServed["vin"], (string)oServed["licenseState"], (string)oServed["caseNumber"], (string)oServed["vehicleModel"]));
        }

        [Fact]
        public async Task SaveDocumentReference_IsRecordedOnceOnTheServer_ARepeatCountsAsSent()
        {
            const string sPath = "/7/Violations/9002/Photo_V9002_a.jpg";
            // The second identical call also returns true. The server stores the path once.
            Assert.True(await m_oModel.SaveDocumentReference("camera", sPath, 9002, 1001, "Photo", "Front"));
            Assert.True(await m_oModel.SaveDocumentReference("camera", sPath, 9002, 1001, "Photo", "Front"));
            // A null source is refused at once, so that path never reaches the server.
            Assert.False(await m_oModel.SaveDocumentReference(null, "/7/Violations/9002/b.jpg", 9002, 1001, "", ""));
            await Login();

            await TestEnvironment.WaitFor(async () => (await Queued()).Count == 0);
            JObject oDocument = (JObject)Assert.Single(m_oServer.Store.Collection("violationDocuments"));
            // The source "camera" arrives on the server as location 1, and the type "Photo" is not
            // checked here.
            Assert.Equal((9002L, 1L, sPath, "Front"), ((long)oDocument["violationID"], (long)oDocument["location"], (string)oDocument["path"], (string)oDocument["label"]));
            // Recording a document also sets the violation's documentsAvailableFlag.
            Assert.True((bool)ServerViolation(9002)["documentsAvailableFlag"]);
        }

        [Fact]
        public async Task Selection_IsStoredAndAnnounced_GetViolationReadsIt_AndClearEndsIt()
        {
            await LoadLot();
            TaskCompletionSource<ViolationEventMessage> oSelected = new TaskCompletionSource<ViolationEventMessage>();
            // The subscription is made before selecting, so the Selected event cannot be published
            // unseen.
            BaseMessage.Subscribe<ViolationEventMessage>(m => oSelected.TrySetResult(m), m => m.ViolationEvent == ViolationEvent.Selected);

            Assert.True(await m_oModel.SetSelectedViolation(await m_oModel.GetViolation(9003)));
            // Selecting null returns false and leaves 9003 selected, as the next assertion shows.
            Assert.False(await m_oModel.SetSelectedViolation(null));

            Assert.Equal(("TTX9087", "OPPORTUN"), ((await m_oModel.GetViolation()).License, (await m_oModel.GetViolation()).Status));
            // The five-second limit makes a missing event fail the test instead of hanging it.
            Assert.Equal(9003, (await oSelected.Task.WaitAsync(TimeSpan.FromSeconds(5))).ViolationID);
            Assert.True(await m_oModel.ClearSelectedViolation());
            Assert.Null(await m_oModel.GetViolation());
        }

        [Fact]
        public async Task GetViolations_ListsTheLotNewestFirst_UntilTheSortOrderIsToggled()
        {
            await LoadLot();
            await Create("NEW1234");

            // Order() sorts the IDs so that this assertion checks which rows are listed, not their
            // order.
            Assert.Equal(new long[] { 0, 9001, 9002, 9003, 9004 }, (await m_oModel.GetViolations()).Select(v => v.ViolationID).Order());
            // The row created after the load is the newest, so it comes first while sorting is
            // newest first.
            Assert.Equal(0L, (await m_oModel.GetViolations())[0].ViolationID);
            await m_oModel.ToggleViolationListSortOrder();
            Assert.Equal(0L, (await m_oModel.GetViolations()).Last().ViolationID);
            // Lot 502 was never loaded in this test, so it has no rows.
            Assert.Empty(await m_oModel.GetViolations(502));
        }

        [Fact]
        public async Task ListDeviceConfig_StoresTheLotsTypesViolationsAndOpportunities_ButNotAnotherCompanysLot()
        {
            await LoadLot();
            // Loading lot 502 adds its types and violation 9005 but does not change the lot that
            // GetViolations uses by default.
            Assert.True((await m_oModel.ExecuteListDeviceConfigBySessionAndLot(502)).Success);

            Assert.Equal(new[] { "Fire Lane", "No Permit" }, (await m_oModel.GetViolationTypes()).Select(t => t.Description));
            Assert.Equal(new[] { "No Permit", "Reserved Space" }, (await m_oModel.GetViolationTypes(502)).Select(t => t.Description));
            Assert.Equal(new long[] { 9001, 9002, 9003, 9004 }, (await m_oModel.GetViolations()).Select(v => v.ViolationID).Order());
            // 9005 can be read by ID although the default list leaves it out.
            Assert.Equal(("PLM3302", "OPPORTUN", "2016 Blue Ford Focus"), ((await m_oModel.GetViolation(9005)).License, (await m_oModel.GetViolation(9005)).Status, (await m_oModel.GetViolation(9001)).VehicleDescription));

            var oRefused = await m_oModel.ExecuteListDeviceConfigBySessionAndLot(504);
            // The server answers lot 504 with 404, which comes back as a failed result with that
            // error code.
            Assert.Equal((false, 404), (oRefused.Success, oRefused.ErrorCode));
        }

        [Fact]
        public async Task GetViolationSummary_CountsViolationsOpportunitiesAndWaitingPerLot()
        {
            await LoadLot();

            // There are three inputs: patrol 801 on the loaded lot 501, a null item, and a patrol
            // on lot 503 with nothing loaded.
            var oSummaries = await m_oModel.GetViolationSummary(new List<Patrol>() { await new PatrolModel().GetPatrol(801), null, new Patrol() { CompanyLotID = 503 } });

            // One per item in input order; a null item gives zeros, and no list an empty summary.
            Assert.Equal(new[] { (4, 1, 2, true), (0, 0, 0, false), (0, 0, 0, false) }, oSummaries.Select(s => (s.ViolationCount, s.OpportunityCount, s.WaitingCount, s.Assigned)));
            Assert.Equal(503, oSummaries[2].Item.CompanyLotID);
            Assert.Empty(await m_oModel.GetViolationSummary<Patrol>(null));
        }

        [Fact]
        public async Task EnqueueViolationUpdated_RefreshesTheLocalRowFromTheServer()
        {
            await LoadLot();
            // The server's row is now TOWED while the local row still holds its old status.
            Change(9002, "status", "TOWED");
            await Login();

            // This only queues the refresh. The fetch happens when the queued message is sent.
            Assert.True(await m_oModel.EnqueueViolationUpdated(9002));

            await TestEnvironment.WaitFor(async () => (await m_oModel.GetViolation(9002)).Status == "TOWED");
            await Alerted(a => a.Title == "Violation Updated" && a.Message.Contains("Violation ID: 9002"));
        }

        [Fact]
        public async Task UpdatedSender_DeletesRemoved_IgnoresOtherDriversAndUnknown_RetriesWithoutServer()
        {
            await LoadLot();
            // The server now marks 9004 deleted while the device still has it.
            Change(9004, "isDeleted", true);

            Assert.True(await m_oModel.SendMessage(Updated(9004)));
            Assert.Null(await m_oModel.GetViolation(9004));
            // 9005 is on lot 502: no patrol of this driver there, and no local row.
            Assert.True(await m_oModel.SendMessage(Updated(9005)));
            Assert.Null(await m_oModel.GetViolation(9005));
            // An unknown ID is counted as sent, so it is dropped rather than retried.
            Assert.True(await m_oModel.SendMessage(Updated(123456)));
            await Alerted(a => a.Title == "Violation Deleted" && a.Message.Contains("Violation ID: 9004"));

            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            // With no server reachable, the update is reported as not sent and stays queued.
            Assert.False(await m_oModel.SendMessage(Updated(9002)));
        }

        [Fact]
        public async Task Senders_ReportNotSent_WhatTheServerRefuses_AndUnknownTypes()
        {
            // No login happens here, so each message goes only through the direct SendMessage
            // call.
            Assert.False(await m_oModel.SendMessage(Message(new ViolationStatusUpdateOutboxMessage() { violationID = 0, sessionID = 1001, status = "CANCELLED" }, 0)));
            Assert.False(await m_oModel.SendMessage(Message(new ViolationDetailUpdateOutboxMessage() { violationID = 404 }, 404)));
            Assert.False(await m_oModel.SendMessage(Message(new ViolationSaveDocumentReferenceOutboxMessage() { violationID = 404, sessionID = 1001, path = "/a.jpg", location = 1 }, 404)));
            Assert.False(await m_oModel.SendMessage(Message(new ViolationTowJobStatusUpdateOutboxMessage() { violationID = 9001, sessionID = 1001, towJobStatusID = 4321 }, 9001)));
            // A type the senders do not handle is reported as not sent.
            Assert.False(await m_oModel.SendMessage(Message(new ViolationOutboxContext(), 0)));
            // The refused tow status 4321 was not applied, and the server keeps 1001.
            Assert.Equal(1001L, (long)ServerViolation(9001)["towJobStatusID"]);
        }

        [Fact]
        public async Task IsViolationAssignedToDifferentDriver_OnlyWhenBothDriverAndTruckDiffer()
        {
            await LoadLot();
            await m_oModel.SetSelectedViolation(await m_oModel.GetViolation(9001));
            ConfigurationDataModel oConfig = new ConfigurationDataModel();

            // The settings still hold D17 and T42 from InitializeAsync.
            Assert.False(await m_oModel.IsViolationAssignedToDifferentDriver());
            await oConfig.Set("DriverNumber", "D99");
            // Changing only the driver is not enough to count as a different driver.
            Assert.False(await m_oModel.IsViolationAssignedToDifferentDriver());
            await oConfig.Set("TruckNumber", "T99");
            Assert.True(await m_oModel.IsViolationAssignedToDifferentDriver());
            // The explicit violation argument is checked instead of the selected one.
            Assert.False(await m_oModel.IsViolationAssignedToDifferentDriver(await m_oModel.GetViolation(9002)));
        }

        [Fact]
        public async Task IsTowJobStatusUpdatable_ForAppUsersOnWaitingViolations()
        {
            await LoadLot();

            Assert.True(await m_oModel.IsTowJobStatusUpdatable(await m_oModel.GetViolation(9001)));
            // 9003 is the opportunity seen in the selection test, not a waiting violation.
            Assert.False(await m_oModel.IsTowJobStatusUpdatable(await m_oModel.GetViolation(9003)));
            // SessionCredentialsType is 1 after InitializeAsync. Setting it to 0 makes even 9001
            // not updatable.
            await new ConfigurationDataModel().Set("SessionCredentialsType", 0);
            Assert.False(await m_oModel.IsTowJobStatusUpdatable(await m_oModel.GetViolation(9001)));
        }

        [Fact]
        public async Task SessionClosed_RemovesTheLocalViolationsAndTypes()
        {
            await LoadLot();

            Assert.True(await m_oModel.SessionClosed());

            Assert.Empty(await m_oModel.GetViolations());
            Assert.Empty(await m_oModel.GetViolationTypes());
        }

        /// <summary>
        /// A fresh database and server, the app started, the session and the settings the login and
        /// lot screens leave, and patrol 801 (lot 501) stored as its push would store it.
        /// </summary>
        public async Task InitializeAsync()
        {
            // The data folder is created first, so the session and settings written next go into
            // the new database.
            TestEnvironment.NewDataFolder();
            m_oServer = await BackOffice.Start();
            await TestEnvironment.StoreSession();
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            await oConfig.Set("PPCompanyLotID", 501L);
            await oConfig.Set("PPPatrolJobID", 801L);
            await oConfig.Set("DriverNumber", "D17");
            // The settings are all written before the host starts.
            await oConfig.Set("TruckNumber", "T42");
            await oConfig.Set("SessionCredentialsType", 1);
            m_oHost = AndroidHost.Start();
            // The patrol is stored through its own outbox sender, the same path a pushed patrol
            // takes.
            Assert.True(await new PatrolModel().SendMessage(Message(new PatrolAssignedOutboxMessage() { ID = 801 }, 0)));
        }

        public async Task DisposeAsync()
        {
            // The host is stopped before the server it talks to.
            m_oHost.Dispose();
            await m_oServer.DisposeAsync();
        }

        private async Task LoadLot()
        {
            // Lot 501 is the PPCompanyLotID setting and patrol 801's lot, so its rows count as the
            // current lot.
            Assert.True((await m_oModel.ExecuteListDeviceConfigBySessionAndLot(501)).Success);
        }

        private static Task Login()
        {
            // This only publishes the event and does not wait for anything the login triggers.
            return new SessionEventMessage() { SessionEvent = SessionEvent.Login }.PublishAsync();
        }

        /// <summary>
        /// Logs in and waits until the device's push connection is up (the first push that reaches
        /// it, a patrol update, is the only one sent).
        /// </summary>
        private async Task LoginAndConnect()
        {
            await Login();
            // Each poll pushes to session 1001 and succeeds once Send reports a positive count.
            await TestEnvironment.WaitFor(async () => PushHub.Of(m_oServer.Store).Send(1001, "PrivatePropertySpotterJobUpdated", "801") > 0);
        }

        private static OutboxMessage Message(object oMessage, long lViolationID)
        {
            // The full type name is what the senders use to pick a handler, and ContextJson is
            // built by hand with only ViolationID.
            return new OutboxMessage() { MessageTypeName = oMessage.GetType().FullName, MessageJson = JsonConvert.SerializeObject(oMessage), ContextJson = "{\"ViolationID\":" + lViolationID + "}" };
        }

        private static OutboxMessage Updated(long lViolationID)
        {
            return Message(new ViolationUpdatedOutboxMessage() { ID = lViolationID }, lViolationID);
        }

        private Task<ExecuteResult> Create(string sPlate, long lTypeID = 1, string sNotes = "")
        {
            // Every violation made here is a 2019 Red Kia Soul from TX with an empty VIN and the
            // description "No Permit". Only the plate, type ID and notes vary.
            return m_oModel.CreateViolation("2019", "Red", "Kia", "Soul", sPlate, "TX", "", lTypeID, "No Permit", sNotes);
        }

        private static Task<List<OutboxMessage>> Queued()
        {
            // These are the messages still in the device's outbox, read from the local database.
            return new OutboxDataModel().QueryMessages();
        }

        private static Task Alerted(Func<AppAlert, bool> fnCondition)
        {
            // A test succeeds once any stored alert matches, whatever other alerts exist.
            return TestEnvironment.WaitFor(async () => (await new AppAlertModel().GetAppAlerts()).Any(fnCondition));
        }

        private JObject ServerViolation(long lViolationID)
        {
            lock (m_oServer.Store.Lock)
            {
                // Single throws unless exactly one row has the ID. DeepClone returns a copy, so
                // the caller can read it after the lock is released.
                return (JObject)m_oServer.Store.Collection("violations").OfType<JObject>().Single(v => (long)v["violationID"] == lViolationID).DeepClone();
            }
        }

        /// <summary>
        /// Changes the server's copy without telling the device.
        /// </summary>
        private void Change(long lViolationID, string sField, JToken oValue)
        {
            lock (m_oServer.Store.Lock)
            {
                // The edit goes straight into the store, so nothing tells the device about it.
                m_oServer.Store.Collection("violations").OfType<JObject>().Single(v => (long)v["violationID"] == lViolationID)[sField] = oValue;
            }
        }

        private static async Task<Violation> WaitForViolation(Func<Violation, bool> fnCondition)
        {
            Violation oFound = null;
            // The lambda assigns the match as it tests it, and a new ViolationModel reads the
            // database on each poll.
            await TestEnvironment.WaitFor(async () => (oFound = (await new ViolationModel().GetViolations()).FirstOrDefault(fnCondition)) != null);
            return oFound;
        }
    }
}
