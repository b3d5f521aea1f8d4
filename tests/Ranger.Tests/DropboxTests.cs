/*
 * Checks the photo upload path end to end against the in-process back office and a folder-backed
 * file store. Photos written to the app's upload folder are copied into the store, sorted into
 * Jobs or Violations folders by the ID in their name, and then removed locally. Each test calls
 * Setup for a fresh database, a stored session, and fresh store and external-storage folders
 * passed through environment variables. It then starts BackOffice and AndroidHost before resolving
 * models from TinyIoC. Thumbnail URL gathering and parsing are covered too, as is the renaming of
 * offline violation photos once a server ID is known.
 */
using Android.App;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Dropbox.Thumbnails;
using QuameFen.Shared.Core.Models.Dropbox.Upload;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.FileSystem;
using TinyIoC;

namespace Ranger.Tests
{
    public class DropboxTests
    {
        [Fact]
        public async Task Uploader_SendsWaitingPhotosButNotTemporaryOnes_OnLoginAndWhenTickled_AndLogsTheCounts()
        {
            string sStore = await Setup();
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = AndroidHost.Start();
            // Name prefixes drive routing: J42 goes to Jobs/42 and V55 to Violations/55, while
            // TGoff, an offline violation photo, counts as temporary and stays local.
            string sUpload = Upload();
            File.WriteAllText(sUpload + "Photo_J42_a.jpg", "job photo");
            File.WriteAllText(sUpload + "Photo_V55_b.jpg", "violation photo");
            File.WriteAllText(sUpload + "Photo_TGoff_c.jpg", "offline photo");
            List<CloudStorageEventMessage.UploadSummary> oSummaries = new List<CloudStorageEventMessage.UploadSummary>();
            // Collects the summary from every completed upload run. The lock guards the list
            // because messages may arrive on another thread.
            CloudStorageEventMessage.Subscribe<CloudStorageEventMessage>(m => { lock (oSummaries) oSummaries.Add(m.Summary); }, m => m.CloudStorageEvent == CloudStorageEvent.UploadComplete);
            try
            {
                // Checking the login starts an upload run, so the test waits for that run's log
                // entry rather than for this call.
                await new SessionModel().CheckLogin();
                await TestEnvironment.WaitFor(async () => (await DropboxEvents()).Count == 1);

                Assert.Equal("job photo", File.ReadAllText(Path.Combine(sStore, "7", "Jobs", "42", "Photo_J42_a.jpg")));
                Assert.Equal("violation photo", File.ReadAllText(Path.Combine(sStore, "7", "Violations", "55", "Photo_V55_b.jpg")));
                Assert.Equal(new[] { "Photo_TGoff_c.jpg" }, Directory.GetFiles(sUpload).Select(Path.GetFileName));
                // Two files were sent, none are pending, and the one temporary photo was left
                // behind.
                Assert.Equal("Uploaded=2,  Pending=0,  Temporary=1", (await DropboxEvents())[0].Description);

                File.WriteAllText(sUpload + "Photo_V55_d.jpg", "another");
                // TickleUploader returns true when it starts another run, and that run picks up
                // the new photo.
                Assert.True(TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>().TickleUploader());
                await TestEnvironment.WaitFor(async () => (await DropboxEvents()).Count == 2);

                Assert.True(File.Exists(Path.Combine(sStore, "7", "Violations", "55", "Photo_V55_d.jpg")));
                // Index 0 is now the newer entry, so the event list comes newest first.
                Assert.Equal("Uploaded=1,  Pending=0,  Temporary=1", (await DropboxEvents())[0].Description);
                lock (oSummaries)
                {
                    // There is one summary per run, in publish order, and they match the logged
                    // counts.
                    Assert.Equal(new[] { (2, 0), (1, 0) }, oSummaries.Select(s => (s.SuccessCount, s.PendingCount)));
                }
            }
            finally
            {
                // Publishes a logout so the session started by CheckLogin ends even when an
                // assertion fails.
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        [Fact]
        public async Task FileUpload_StoresOneFileAndDeletesItLocally_ButKeepsItWhenTheStoreRefusesTheSession()
        {
            string sStore = await Setup();
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = AndroidHost.Start();
            DropboxBackgroundModel oModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            string sFile = Upload() + "Photo_J42_one.jpg";
            File.WriteAllText(sFile, "one");

            oModel.FilePath = sFile;
            // Upload returns true once the file is stored, and the local copy is then deleted.
            Assert.True(await new DropboxFileUpload(sFile, oModel).Upload());

            Assert.False(File.Exists(sFile));
            Assert.Equal("one", File.ReadAllText(Path.Combine(sStore, "7", "Jobs", "42", "Photo_J42_one.jpg")));

            // Stores a different session, which the back office refuses. The upload then returns
            // false, and both the local file and the stored copy stay unchanged.
            await TestEnvironment.StoreSession(9999);
            File.WriteAllText(sFile, "two");
            Assert.False(await new DropboxFileUpload(sFile, oModel).Upload());
            Assert.True(File.Exists(sFile));
            Assert.Equal("one", File.ReadAllText(Path.Combine(sStore, "7", "Jobs", "42", "Photo_J42_one.jpg")));
        }

        [Fact]
        public async Task RefreshThumbnailUrls_GathersStoredAndLocalPhotosOfTheSelectedJobAndViolation()
        {
            string sStore = await Setup();
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = AndroidHost.Start();
            string sUpload = Upload();
            Directory.CreateDirectory(Path.Combine(sStore, "7", "Jobs", "42"));
            Directory.CreateDirectory(Path.Combine(sStore, "7", "Violations", "55"));
            File.WriteAllText(Path.Combine(sStore, "7", "Jobs", "42", "Photo_J42_s.jpg"), "");
            File.WriteAllText(Path.Combine(sStore, "7", "Violations", "55", "Photo_V55_s.jpg"), "");
            // The local names cover job 42, violation 55 and offline ID Goff, plus near misses:
            // V56, J420, V550 and TGoff2 must not be gathered, so each ID is matched exactly
            // rather than as a prefix.
            foreach (string sName in new[] { "Photo_J42_l.jpg", "Photo_V55_l.jpg", "Photo_TGoff_l.jpg", "Photo_V56_l.jpg", "Photo_J420_l.jpg", "Photo_V550_l.jpg", "Photo_TGoff2_l.jpg" })
            {
                File.WriteAllText(sUpload + sName, "");
            }
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            await oConfig.Set("StorageJobID", 42L);
            await oConfig.Set("PPViolationID", 55L);
            // These three configuration keys select which job, violation and offline photos are
            // gathered.
            await oConfig.Set("PPOfflineID", "Goff");
            DropboxBackgroundModel oModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

            // Waits at most 20 seconds, so a hung refresh fails the test instead of blocking it.
            await oModel.RefreshThumbnailUrls().WaitAsync(TimeSpan.FromSeconds(20));
            // AddImageToArray appends a local file URL for the new photo after the gathered ones.
            Assert.True(oModel.AddImageToArray("Photo_V55_new.jpg"));

            string sLocal = "file://" + sUpload;
            // Each group's stored photos come first as dropthumb URLs, then its local files as
            // file URLs. Offline photos follow the violation's photos.
            Assert.Equal(new[] { "dropthumb:///7/Jobs/42/Photo_J42_s.jpg", sLocal + "Photo_J42_l.jpg", "dropthumb:///7/Violations/55/Photo_V55_s.jpg",
                sLocal + "Photo_V55_l.jpg", sLocal + "Photo_TGoff_l.jpg", sLocal + "Photo_V55_new.jpg" }, oModel.ThumbnailUrls.Select(u => u.ToString()));

            // A request with IDs but no store credentials fails through the callback.
            TaskCompletionSource<(bool, List<ThumbnailUrl>)> oFailed = new TaskCompletionSource<(bool, List<ThumbnailUrl>)>();
            new DropboxThumbnailGenerator().Load(new DropboxThumbnailRequest() { JobIds = new List<string>() { "42" }, CompletionCallback = (bSuccess, oUrls) => oFailed.TrySetResult((bSuccess, oUrls)) });
            Assert.Equal((false, null), await oFailed.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        }

        [Theory]
        [InlineData("dropthumb:///7/Jobs/42/a.jpg", ThumbnailUrlType.Dropbox, "/7/Jobs/42/a.jpg")]
        [InlineData("file:///sd/Upload/b.jpg", ThumbnailUrlType.File, "/sd/Upload/b.jpg")]
        [InlineData("http://host/c.jpg", ThumbnailUrlType.Unknown, "host/c.jpg")]
        [InlineData("file://a://b", ThumbnailUrlType.Unknown, "")]
        [InlineData(null, ThumbnailUrlType.Unknown, "")]
        public void ThumbnailUrl_ParsesItsSchemeAndPath(string sUrl, ThumbnailUrlType eType, string sPath)
        {
            ThumbnailUrl oUrl = new ThumbnailUrl(sUrl);

            Assert.Equal((eType, sPath), (oUrl.Type, oUrl.Path));
        }

        [Fact]
        public async Task OfflineViolationPhoto_IsNamedForItsOfflineId_ThenRenamedToItsServerId()
        {
            await Setup();
            using AndroidHost oHost = AndroidHost.Start();
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            // Violation ID 0 together with an offline ID makes the photo name carry the offline
            // ID, giving TG1f below.
            await oConfig.Set("PPViolationID", 0L);
            await oConfig.Set("PPOfflineID", "G1f");
            DropboxBackgroundModel oModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            AndroidLocalFileSystem oFileSystem = new AndroidLocalFileSystem();

            // CreateImageFile creates the generated name in the upload folder and keeps its full
            // path in FilePath.
            Assert.NotNull(oFileSystem.CreateImageFile(oModel.GenerateFileName(CloudFileName.CloudFileNameTypeEnum.VIOLATION_PHOTO)));
            File.WriteAllText(oFileSystem.FilePath, "camera");
            Assert.Equal(new[] { oFileSystem.FilePath }, Directory.GetFiles(Upload()));
            // The name is Photo_T, then the offline ID, then a 36-character GUID. The GUID part is
            // kept to check the rename.
            Assert.Matches("^Photo_TG1f_[0-9a-f-]{36}\\.jpg$", Path.GetFileName(oFileSystem.FilePath));
            string sGuid = Path.GetFileName(oFileSystem.FilePath).Split("_TG1f_")[1];

            // An empty offline ID or a zero server ID renames nothing; the valid pair renames the
            // one photo.
            Assert.Equal(0, oModel.RenameFilesForOfflineViolation("", 55));
            Assert.Equal(0, oModel.RenameFilesForOfflineViolation("G1f", 0));
            Assert.Equal(1, oModel.RenameFilesForOfflineViolation("G1f", 55));

            // Only the prefix changes to the server ID; the GUID part is kept.
            Assert.Equal(new[] { "Photo_V55_" + sGuid }, Directory.GetFiles(Upload()).Select(Path.GetFileName));
        }

        /// <summary>
        /// A fresh database with the session, a fresh file store and a fresh external storage.
        /// </summary>
        private static async Task<string> Setup()
        {
            // The store and external storage are new GUID-named folders under the temp directory,
            // so no test sees another's files.
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            string sStore = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("RANGER_FILE_STORE", sStore);
            Environment.SetEnvironmentVariable("RANGER_EXTERNAL_STORAGE", Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N")));
            return sStore;
        }

        private static string Upload()
        {
            // Callers append file names to this path directly, which relies on it ending with a
            // separator.
            return TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;
        }

        private static async Task<List<AppEvent>> DropboxEvents()
        {
            // Reads the app event log at verbose priority and keeps only upload-run entries.
            return (await new AppEventModel().GetAppEvents(AppEventPriorityType.Verbose)).Where(e => e.Subject == "Dropbox Upload").ToList();
        }
    }
}
