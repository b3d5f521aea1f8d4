/*
 * Drives the lot manager models (vehicle search, selection, discharge and inventory checks)
 * against the in-process back office, checking both model results and the server's stored JSON.
 * Each test starts the server first. StoreSessionAndLots then builds a fresh database holding the
 * session and the company lot list taken from the server store. Models report outcomes through
 * result objects carrying Success, ErrorCode and ErrorMessage, and server rejections arrive in
 * ErrorMessage. The last tests feed a GPS track file through the geolocation manager and check
 * request validation.
 */
using Android.App;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.LotManager;
using QuameFen.Shared.Core.Models.LotManager.Discharge;
using QuameFen.Shared.Core.Models.LotManager.InventoryCheck;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration;
using TinyIoC;

namespace Ranger.Tests
{
    /// <summary>
    /// Vehicle search and selection, discharge and inventory checks against the stand-in server,
    /// on the storage jobs and checks of seed/inventory.json.
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// A fresh database with session 1001 and the company's lots stored as the login would.
        /// </summary>
        private static async Task StoreSessionAndLots(BackOffice oServer)
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            Lots oLots = new Lots();
            // Only storage lots with CompanyID 7 are kept, each wrapped in a Lot and stored under
            // LotList.
            oLots.AddRange(oServer.Store.Collection("storageLots").Where(l => (long)l["CompanyID"] == 7)
                .Select(l => new Lot(new LotDataObject() { ID = (long)l["ID"], Description = (string)l["Description"] })));
            await new ConfigurationDataModel().Set("LotList", oLots);
        }

        /// <summary>
        /// Asserts success, showing the error message when it fails, and returns only the job IDs
        /// in result order.
        /// </summary>
        private static async Task<List<long>> Search(SearchQuery oQuery)
        {
            var oResult = await new SearchModel().ExecuteSearch(oQuery);
            Assert.True(oResult.Success, oResult.ErrorMessage);
            return oResult.Result.Select(r => r.JobID).ToList();
        }

        [Fact]
        public async Task ExecuteSearch_ListsPendingFirstAndAppliesEachFilter()
        {
            await using var oServer = await BackOffice.Start();
            await StoreSessionAndLots(oServer);

            // Both lists are requested. VIN ending 8517 matches pending job 503 and active job
            // 501, and the pending one comes first.
            var oResult = await new SearchModel().ExecuteSearch(new SearchQuery() { ShowPending = true, ShowActive = true, VehicleVINLast4 = "8517" });
            Assert.Equal(new long[] { 503, 501 }, oResult.Result.Select(r => r.JobID));
            // The results carry the lot description and the master job ID for each job.
            Assert.Equal("North Yard", oResult.Result[1].LotDescription);
            Assert.Equal(9501, oResult.Result[1].MasterJobID);

            // Each of these filters alone narrows the active list to one job.
            Assert.Equal(new long[] { 502 }, await Search(new SearchQuery() { ShowActive = true, VehicleBarcode = "lt0502" }));
            Assert.Equal(new long[] { 504 }, await Search(new SearchQuery() { ShowActive = true, VehicleDescription = "white malibu" }));
            Assert.Equal(new long[] { 502 }, await Search(new SearchQuery() { ShowActive = true, VehicleLicense = "JRW" }));
            Assert.Equal(new long[] { 501 }, await Search(new SearchQuery() { ShowActive = true, VehicleVIN = "1FTFW1EF5EKE58517" }));
            Assert.Equal(new long[] { 503 }, await Search(new SearchQuery() { ShowPending = true, ShowActive = true, JobID = "503" }));
            // Pending only, active only, other company's and discharged jobs are left out.
            Assert.Empty(await Search(new SearchQuery() { ShowActive = true, JobID = "503" }));
            Assert.Empty(await Search(new SearchQuery() { ShowPending = true, ShowActive = true, JobID = "505" }));
            Assert.Empty(await Search(new SearchQuery() { ShowPending = true, ShowActive = true, JobID = "506" }));
            // An empty query (or none) asks for neither list.
            Assert.Empty(await Search(new SearchQuery()));
            Assert.Empty(await Search(null));
        }

        [Fact]
        public async Task SelectedVehicle_IsStoredPublishedRefreshedAndInvalidated()
        {
            await using var oServer = await BackOffice.Start();
            await StoreSessionAndLots(oServer);
            SearchModel oModel = new SearchModel();
            var oSelected = new TaskCompletionSource<JobEventMessage>();
            // The filter lets only the selection of job 504 complete the source.
            JobEventMessage.Subscribe<JobEventMessage>(m => oSelected.TrySetResult(m), m => m.JobEvent == JobEvent.Selected && m.StorageJobID == 504);

            StorageJobSummary oJob = (await oModel.ExecuteSearch(new SearchQuery() { ShowActive = true, JobID = "504" })).Result.Single();
            // Selecting a job stores its IDs in configuration and publishes a Selected message
            // carrying the master and tow job IDs.
            await oModel.UISearchResultSelectedHandler(oJob);
            JobEventMessage oMessage = await oSelected.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal((9504L, 8504L), (oMessage.MasterJobID, oMessage.TowJobID));
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            Assert.Equal((504L, 9504L, 8504L), (await oConfig.Get<long>("StorageJobID"), await oConfig.Get<long>("MasterJobID"), await oConfig.Get<long>("TowJobID")));
            Assert.Equal("LT0504", (await oModel.GetSelectedVehicle()).Barcode);

            // Someone moves the vehicle; a refresh picks the new place up.
            oServer.Store.Collection("storageJobs").OfType<JObject>().Single(j => (long)j["JobID"] == 504)["Row"] = "F";
            Assert.True((await oModel.ExecuteRefresh()).Success);
            Assert.Equal("F", (await oModel.GetSelectedVehicle()).Row);

            // Calling with no argument reads the flag and clears it, while passing false reads it
            // without clearing, giving true, true, then false.
            Assert.False(oModel.IsSelectedVehicleInvalidated());
            oModel.InvalidateSelectedVehicle();
            Assert.True(oModel.IsSelectedVehicleInvalidated(false));
            Assert.True(oModel.IsSelectedVehicleInvalidated());
            Assert.False(oModel.IsSelectedVehicleInvalidated());

            // A job the back office does not know, then no selection at all.
            await oModel.UISearchResultSelectedHandler(new StorageJobSummary() { JobID = 999 });
            Assert.Equal("Refresh Failed. Job Search Failed.", (await oModel.ExecuteRefresh()).ErrorMessage);
            // A null selection clears the stored vehicle, and refresh then reports that no job is
            // selected.
            await oModel.UISearchResultSelectedHandler(null);
            Assert.Null(await oModel.GetSelectedVehicle());
            Assert.Equal("Refresh Failed. No Job Selected.", (await oModel.ExecuteRefresh()).ErrorMessage);
        }

        [Fact]
        public async Task Discharge_ListsDischargeableJobsAndRemovesADischargedOne()
        {
            await using var oServer = await BackOffice.Start();
            await StoreSessionAndLots(oServer);
            DischargeModel oModel = new DischargeModel();

            // Only dischargeable jobs are listed: 501 and 504 are, 502 and 503 are not.
            List<long> oJobIDs = (await oModel.ExecuteSearch()).Result.Select(r => r.JobID).ToList();
            Assert.Contains(501, oJobIDs);
            Assert.Contains(504, oJobIDs);
            Assert.DoesNotContain(502, oJobIDs);
            Assert.DoesNotContain(503, oJobIDs);

            // A null comment arrives on the server as an empty DischargeComments value, as checked
            // below.
            Assert.True((await oModel.ExecuteDischarge(501, null)).Success);
            // The discharged job drops out of both the discharge list and the search.
            Assert.DoesNotContain(501, (await oModel.ExecuteSearch()).Result.Select(r => r.JobID));
            Assert.Empty(await Search(new SearchQuery() { ShowPending = true, ShowActive = true, JobID = "501" }));
            Assert.Equal("", (string)oServer.Store.Collection("storageJobs").Single(j => (long)j["JobID"] == 501)["DischargeComments"]);

            var oWrongJob = await oModel.ExecuteDischarge(999, "released");
            Assert.False(oWrongJob.Success);
            // The server's error code and message are passed through unchanged.
            Assert.Equal((2001, "Storage job 999 not found"), (oWrongJob.ErrorCode, oWrongJob.ErrorMessage));
            Assert.Equal("Storage job 502 cannot be discharged", (await oModel.ExecuteDischarge(502, "x")).ErrorMessage);
        }

        [Fact]
        public async Task InventoryCheck_CreateSelectRecordListAndClose()
        {
            await using var oServer = await BackOffice.Start();
            await StoreSessionAndLots(oServer);
            InventoryCheckModel oModel = new InventoryCheckModel();

            // Exactly one open check is listed, with its lots.
            SearchResult oOpen = (await oModel.ExecuteSearch()).Result.Single();
            Assert.Equal((601L, "Weekly count"), (oOpen.InventoryCheckID, oOpen.Description));
            Assert.Equal(new[] { "North Yard", "South Yard" }, oOpen.Lots.Select(l => l.Description));

            // Creating closes the open check and opens the new one with its lots.
            Assert.True((await oModel.ExecuteCreateInventoryCheck(new CreateCheckRequest() { Description = "Night count", Lots = new List<long> { 31, 33 } })).Success);
            SearchResult oCheck = (await oModel.ExecuteSearch()).Result.Single();
            Assert.Equal("Night count", oCheck.Description);
            Assert.Equal(new long[] { 31, 33 }, oCheck.Lots.Select(l => l.ID));
            // The old check 601 was closed by the session's user and keeps its two lots.
            JObject oClosed = oServer.Store.Collection("inventoryChecks").OfType<JObject>().Single(c => (long)c["ID"] == 601);
            Assert.Equal("jdriver", (string)oClosed["ClosedUsername"]);
            Assert.Equal(2, oClosed["LotIDs"].Count());

            // With no check selected the back office rejects the vehicle.
            SaveVehicleRequest oVehicle = new SaveVehicleRequest() { JobID = 504, LotID = 33, LotRow = "B", LotSlot = "7" };
            // Before any check is selected the model sends ID -1, which the server reports as not
            // found.
            Assert.Equal("Inventory check -1 not found", (await oModel.ExecuteSaveInventoryCheckVehicle(oVehicle)).ErrorMessage);
            // Selecting returns true and makes this the check that vehicles are saved to.
            Assert.True(await oModel.UISearchResultSelectedHandler(oCheck));
            Assert.Equal(oCheck.InventoryCheckID, (await oModel.GetSelectedInventoryCheck()).InventoryCheckID);
            Assert.True((await oModel.ExecuteSaveInventoryCheckVehicle(oVehicle)).Success);
            // A null request returns a failed result rather than throwing.
            Assert.False((await oModel.ExecuteSaveInventoryCheckVehicle(null)).Success);

            // The listed vehicles are only logged.
            StringWriter oLog = new StringWriter();
            TextWriter oStdErr = Console.Error;
            // Redirects stderr to capture the logged list and restores it in finally, so later
            // tests keep normal output.
            Console.SetError(oLog);
            try
            {
                Assert.True((await oModel.ExecuteListInventoryCheckVehicles(oCheck.InventoryCheckID)).Success);
            }
            finally
            {
                Console.SetError(oStdErr);
            }
            // No geolocation manager is registered, so the position texts are empty.
            Assert.Contains("oVehicle=InventoryCheckVehicleDataObject{InventoryCheckID=" + oCheck.InventoryCheckID + ",JobID=504,LotID=33,LotRow=B,LotSlot=7,", oLog.ToString());
            Assert.Contains("Latitude=,Longitude=,GpsTime=,Username=jdriver}", oLog.ToString());
            Assert.Equal("Inventory check 999 not found", (await oModel.ExecuteListInventoryCheckVehicles(999)).ErrorMessage);

            // Closing all checks leaves none open, and saving to the closed check is then refused.
            Assert.True((await oModel.ExecuteCloseAllInventoryChecks()).Success);
            Assert.Empty((await oModel.ExecuteSearch()).Result);
            Assert.Equal("Inventory check " + oCheck.InventoryCheckID + " is closed", (await oModel.ExecuteSaveInventoryCheckVehicle(oVehicle)).ErrorMessage);

            // The model does not validate: a missing description reaches the back office, which refuses it.
            var oNoDescription = await oModel.ExecuteCreateInventoryCheck(new CreateCheckRequest() { Lots = new List<long> { 31 } });
            Assert.Equal((false, 2101), (oNoDescription.Success, oNoDescription.ErrorCode));
            // Saving with ID -1 creates a new check; the created-date string given here becomes
            // the check's CreatedDate, as read back next.
            Assert.True((await oModel.ExecuteSaveInventoryCheck(-1, "Spot check", "2026-12-14T18:05:09", "", new List<long> { 32 })).Success);
            Assert.Equal(new DateTime(2026, 12, 14, 18, 5, 9), (await oModel.ExecuteSearch()).Result.Single().CreatedDate);
        }

        [Fact]
        public async Task InventoryCheckVehicle_CarriesTheDevicesLastGpsFix()
        {
            await using var oServer = await BackOffice.Start();
            await StoreSessionAndLots(oServer);
            // A one-line track file of latitude and longitude in the data folder; RANGER_GPS_TRACK
            // points the geolocation manager at it.
            string sTrack = Path.Combine(Environment.GetEnvironmentVariable("RANGER_DATA_FOLDER"), "track.csv");
            File.WriteAllText(sTrack, "32.776900,-96.796800\n");
            Environment.SetEnvironmentVariable("RANGER_GPS_TRACK", sTrack);
            try
            {
                using AndroidHost oHost = AndroidHost.Start();
                IGeolocationManager oGps = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                ((GeolocationManager)oGps).MinimumTimeForPositionChanged = TimeSpan.FromMilliseconds(100);
                oGps.StartListening();
                // Waits for the first fix, then stops listening, so the position used below no
                // longer changes.
                await TestEnvironment.WaitFor(async () => oGps.LastPosition != null);
                oGps.StopListening();
                InventoryCheckModel oModel = new InventoryCheckModel();
                Assert.True(await oModel.UISearchResultSelectedHandler((await oModel.ExecuteSearch()).Result.Single()));

                Assert.True((await oModel.ExecuteSaveInventoryCheckVehicle(new SaveVehicleRequest() { JobID = 504, LotID = 31, LotRow = "A", LotSlot = "1" })).Success);
                JObject oRecorded = oServer.Store.Collection("inventoryCheckVehicles").OfType<JObject>().Last();
                // The saved vehicle carries the track's coordinates as text, exactly as written in
                // the file, plus a GPS time.
                Assert.Equal(("32.776900", "-96.796800", 504L), ((string)oRecorded["Latitude"], (string)oRecorded["Longitude"], (long)oRecorded["JobID"]));
                Assert.NotEqual("", (string)oRecorded["GpsTime"]);
            }
            finally
            {
                // Clears the track setting and registers a new GeolocationManager, so later tests
                // do not get this test's position.
                Environment.SetEnvironmentVariable("RANGER_GPS_TRACK", null);
                TinyIoCContainer.Current.Register<IGeolocationManager>(new GeolocationManager());
            }
        }

        [Fact]
        public void Validate_RejectsMissingDescriptionNoLotsAndInvalidLot()
        {
            // Validate throws ArgumentException for each broken rule and returns null when all
            // rules pass.
            Assert.Equal("No Description", Assert.Throws<ArgumentException>(() => new CreateCheckRequest() { Lots = new List<long> { 31 } }.Validate()).Message);
            Assert.Equal("One or more lots must be selected", Assert.Throws<ArgumentException>(() => new CreateCheckRequest() { Description = "Count" }.Validate()).Message);
            Assert.Null(new CreateCheckRequest() { Description = "Count", Lots = new List<long> { 31 } }.Validate());
            // SaveVehicleRequest needs a LotID: without one it throws Invalid Lot, and with one
            // but no JobID it passes.
            Assert.Equal("Invalid Lot", Assert.Throws<ArgumentException>(() => new SaveVehicleRequest() { JobID = 504 }.Validate()).Message);
            Assert.Null(new SaveVehicleRequest() { LotID = 31 }.Validate());
        }
    }
}
