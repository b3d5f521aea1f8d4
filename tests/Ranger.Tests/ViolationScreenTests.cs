using System.Text.RegularExpressions;
using Android.App;
using Android.Graphics;
using Android.Widget;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.FileSystem;
using QuameFen.Shared.Droid.Integration.Camera;
using QuameFen.Shared.Droid.UI.PrivateProperty.Common;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail;
using TinyIoC;

namespace Ranger.Tests
{
    /// <summary>
    /// The violation category screen, the violation type spinner, the camera and the local folders,
    /// run through the real activity on the Android stand-in.
    /// </summary>
    public class ViolationScreenTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        [Fact]
        public async Task CategoryScreen_TitlesTheSelectedViolationsVehicle_OrNoVehicleDescription_AndBackFinishes()
        {
            await using BackOffice oServer = await Setup();
            using AndroidHost oHost = AndroidHost.Start();
            ViolationModel oModel = new ViolationModel();
            Assert.True((await oModel.ExecuteListDeviceConfigBySessionAndLot(501)).Success);
            // Creates a violation offline with only plate XYZ1, state TX and type 1, No Permit. In
            // the local store it has ViolationID 0, which is how the next line finds it.
            Assert.True((await oModel.CreateViolation("", " ", null, "", "XYZ1", "TX", "", 1, "No Permit", "")).Success);
            Violation oOffline = (await oModel.GetViolations(501)).Single(v => v.ViolationID == 0);

            // Violation 9002 has year, color, make and model, so the title lists them. The offline
            // violation has no vehicle fields and gets the fallback text.
            foreach ((Violation oSelected, string sTitle) in new[] { (await oModel.GetViolation(9002), "Category - 2016 Blue Honda Civic"), (oOffline, "Category - No Vehicle Description") })
            {
                Assert.True(await oModel.SetSelectedViolation(oSelected));
                Activity oActivity = oHost.StartActivity(typeof(RangerCategoryActivity));
                // The trailing newline makes the title match exactly rather than as a prefix.
                Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("title: " + sTitle + "\n"), Timeout), oHost.DumpScreen());
                // Back must finish the activity before the next case opens a new one.
                oHost.Back();
                Assert.True(oHost.WaitForFinish(oActivity, Timeout));
            }
        }

        [Fact]
        public async Task ViolationTypeSpinner_ListsTheLotsTypes_PlaceholderFirstWhenAsked_SelectsTheMatch_SecondCallChangesNothing()
        {
            await using BackOffice oServer = await Setup();
            using AndroidHost oHost = AndroidHost.Start();
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(502)).Success);
            // Lot 501's types are listed after lot 502's, and 501 is the current lot, so the
            // spinner shows 501's types.
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(501)).Success);
            Activity oActivity = oHost.StartActivity(typeof(RangerCategoryActivity));

            // Lot 501's types by description; the placeholder shifts the match (No Permit, ID 1) to row 2
            foreach ((bool bBlank, long lMatch, string[] sRows, int iSelected) in new[] {
                (true, 1L, new[] { " <Violation Type> ", "Fire Lane", "No Permit" }, 2),
                (false, 3L, new[] { "Fire Lane", "No Permit" }, 0) })
            {
                // Each case uses a new spinner and manager, so state from the first case cannot
                // leak into the second. Without the placeholder, type 3 matches Fire Lane at row
                // 0.
                Spinner oSpinner = new Spinner(oActivity);
                RangerViolationTypeListManager oManager = new RangerViolationTypeListManager((Android.Support.V4.App.FragmentActivity)oActivity, oSpinner, bBlank);

                // Populate returns true when it fills the spinner, but the adapter is set later on
                // the UI thread, hence the wait.
                Assert.True(await oManager.Populate(new ViolationType { ViolationTypeID = lMatch }));
                Assert.True(oHost.WaitFor(() => oSpinner.Adapter != null, Timeout));
                // Each row's text is read by building its view from the adapter.
                Assert.Equal(sRows, Enumerable.Range(0, oSpinner.Adapter.Count).Select(i => ((TextView)oSpinner.Adapter.GetView(i, null, oSpinner)).Text));
                Assert.Equal(iSelected, oSpinner.SelectedItemPosition);

                ISpinnerAdapter oAdapter = oSpinner.Adapter;
                // A second Populate on the same manager returns false, even for another type ID,
                // and leaves the adapter and selection as they were.
                Assert.False(await oManager.Populate(new ViolationType { ViolationTypeID = 2 }));
                oHost.WaitFor(() => true, Timeout); // lets the UI thread run anything posted
                Assert.Same(oAdapter, oSpinner.Adapter);
                Assert.Equal(iSelected, oSpinner.SelectedItemPosition);
            }
        }

        [Fact]
        public async Task Camera_OkQueuesTheCreatedPhotoAndTicklesTheUploader_CanceledQueuesNothing_NoJobSelectedStartsNoCamera()
        {
            await using BackOffice oServer = await Setup();
            // The file store folder from Setup is where the server puts uploaded photos.
            string sStore = Environment.GetEnvironmentVariable("RANGER_FILE_STORE");
            using AndroidHost oHost = AndroidHost.Start();
            try
            {
                ViolationModel oModel = new ViolationModel();
                Assert.True((await oModel.ExecuteListDeviceConfigBySessionAndLot(501)).Success);
                // Violation 9001 is selected, so the photo is named and stored for it.
                Assert.True(await oModel.SetSelectedViolation(await oModel.GetViolation(9001)));
                await new SessionModel().CheckLogin();
                Activity oActivity = oHost.StartActivity(typeof(RangerCategoryActivity));
                AndroidCamera oCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
                DropboxBackgroundModel oDropbox = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                string sUpload = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;

                // No patrol job is selected, so the job photo launch returns false and no capture
                // request appears on screen.
                Assert.False(oCamera.LaunchJobPhoto(oActivity));
                Assert.DoesNotContain("waiting for result", oHost.DumpScreen());

                Assert.True(oCamera.LaunchViolationPhoto(oActivity));
                // Reads the output file that the pending capture request names.
                string sPhoto = WaitingPhoto(oHost);
                // A canceled capture leaves no file and queues nothing.
                oHost.DeliverResult(Result.Canceled);
                Assert.False(File.Exists(sPhoto));
                Assert.Empty(oDropbox.ThumbnailUrls);

                // The next launch names a new file; Ok: the camera wrote it, it is queued and uploaded at once
                Assert.True(oCamera.LaunchViolationPhoto(oActivity));
                sPhoto = WaitingPhoto(oHost);
                // The photo goes in the upload folder, named Photo_V, the violation ID, an
                // underscore and a GUID.
                Assert.Equal(sUpload.TrimEnd('/'), Path.GetDirectoryName(sPhoto));
                Assert.Matches("^Photo_V9001_[0-9a-f-]{36}\\.jpg$", Path.GetFileName(sPhoto));
                oHost.DeliverResult(Result.Ok);
                // Only this photo's path is in the queue.
                Assert.Equal(new[] { sPhoto }, oDropbox.ThumbnailUrls.Select(t => t.Path));
                // The server keeps the photo under 7/Violations/9001 in the file store.
                string sStored = Path.Combine(sStore, "7", "Violations", "9001", Path.GetFileName(sPhoto));
                // The upload moves the file: it appears in the store and leaves the upload folder.
                Assert.True(oHost.WaitFor(() => File.Exists(sStored) && !File.Exists(sPhoto), Timeout));
                // The first two bytes, FF D8, are the JPEG start-of-image marker.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(sStored).Take(2));

                // The upload is recorded on the violation, whose update is pushed back to the app
                Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("notice: Violation Updated") && Task.Run(new OutboxDataModel().QueryMessages).Result.Count == 0, Timeout));
                // The server holds exactly one document record, and its path ends with the photo's
                // file name.
                Assert.EndsWith("/" + Path.GetFileName(sPhoto), (string)Assert.Single(oServer.Store.Collection("violationDocuments"))["path"]);
            }
            finally
            {
                // Logout is published in finally, so the session ends even when an assert fails.
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        [Fact]
        public void LocalFileSystem_MakesUploadDownloadAndLogFolders_WritesAPngOnce_RefusesAnExistingOrPathName()
        {
            TestEnvironment.NewDataFolder();
            string sCard = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
            // Points the SD card at a new temp folder before the host starts, because the folders
            // are made during startup.
            Environment.SetEnvironmentVariable("RANGER_EXTERNAL_STORAGE", sCard);
            using AndroidHost oHost = AndroidHost.Start();
            AndroidLocalFileSystem oFiles = (AndroidLocalFileSystem)TinyIoCContainer.Current.Resolve<ILocalFileSystem>();

            string sApp = Path.Combine(sCard, "QuameFen", "Ranger");
            // Startup creates exactly the Download, Log and Upload folders under the app folder.
            Assert.Equal(new[] { "Download", "Log", "Upload" }, Directory.GetDirectories(sApp).Select(Path.GetFileName).OrderBy(s => s));
            // The folder names end with a slash.
            Assert.Equal((sApp + "/Upload/", sApp + "/Download/", sApp + "/Log/"), (oFiles.UploadFolderName, oFiles.DownloadFolderName, oFiles.LogFolderName));

            // A 4×3 bitmap is written into the upload folder as a PNG. The first four bytes, 137
            // 80 78 71, start the PNG signature.
            Assert.True(oFiles.CreateImageFile("sign.png", Bitmap.CreateBitmap(4, 3, Bitmap.Config.Argb8888)));
            byte[] oPng = File.ReadAllBytes(Path.Combine(sApp, "Upload", "sign.png"));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, oPng.Take(4));
            // A second write to the same name returns false and leaves the first file's bytes
            // unchanged.
            Assert.False(oFiles.CreateImageFile("sign.png", Bitmap.CreateBitmap(8, 8, Bitmap.Config.Argb8888)));
            Assert.Equal(oPng, File.ReadAllBytes(Path.Combine(sApp, "Upload", "sign.png")));
            // A name containing a path separator is refused, and so is null.
            Assert.False(oFiles.CreateImageFile("sub/sign2.png", Bitmap.CreateBitmap(4, 3, Bitmap.Config.Argb8888)));
            Assert.False(oFiles.CreateImageFile(null, Bitmap.CreateBitmap(4, 3, Bitmap.Config.Argb8888)));
            // After all the refused writes, only the first file exists.
            Assert.Equal(new[] { "sign.png" }, Directory.GetFiles(Path.Combine(sApp, "Upload")).Select(Path.GetFileName));
            // Leaves no file for the uploader of a later session
            File.Delete(Path.Combine(sApp, "Upload", "sign.png"));
        }

        /// <summary>
        /// A fresh database, SD card and file store, the stored session and the stand-in server; lot
        /// 501 is the current lot.
        /// </summary>
        private static async Task<BackOffice> Setup()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            // The SD card and file store each get a new GUID-named temp folder, so tests never
            // share files.
            Environment.SetEnvironmentVariable("RANGER_EXTERNAL_STORAGE", Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("RANGER_FILE_STORE", Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N")));
            // Lot 501 is made the current lot before the server starts.
            await new ConfigurationDataModel().Set("PPCompanyLotID", 501L);
            return await BackOffice.Start();
        }

        /// <summary>
        /// The file the camera the screen waits for is to write.
        /// </summary>
        private static string WaitingPhoto(AndroidHost oHost)
        {
            Match oMatch = Regex.Match(oHost.DumpScreen(), "waiting for result: android.media.action.IMAGE_CAPTURE output=file://(\\S+) \\(request 1000\\)");
            // Fails with the whole dump when no capture request is waiting.
            Assert.True(oMatch.Success, oHost.DumpScreen());
            return oMatch.Groups[1].Value;
        }
    }
}
