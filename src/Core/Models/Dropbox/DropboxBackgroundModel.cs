using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.FileSystem;
using BririDex.Shared.Core.Messenger;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Dropbox.Thumbnails;
using QuameFen.Shared.Core.Models.Dropbox.Upload;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Dropbox
{
    /// <summary>
    /// The app's photos in cloud storage. Photo names carry what they belong to: "_J&lt;jobID&gt;",
    /// "_V&lt;violationID&gt;", or "_T&lt;offlineID&gt;" for a violation not yet known to the server
    /// (offline ids start with G, so those names hold "_TG" and are not uploaded until renamed).
    /// While a session is logged in, one uploader per app sends the upload folder's photos; one
    /// instance of the model is registered at the app's start.
    /// </summary>
    public class DropboxBackgroundModel : RangerBackgroundModel
    {
        #region Constants
        protected const string JOB_MARKER = "_J";
        protected const string VIOLATION_MARKER = "_V";
        protected const string OFFLINE_MARKER = "_T";
        #endregion

        #region Members
        // One uploader for the app, whichever instance the session event reached.
        private static readonly object s_oLock = new object();
        private static DropboxUploadManager s_oUploadManager;
        // The uploader sets FilePath on the registered instance for each file and then starts that
        // file's machine; kept per async flow, a machine still running after its wait timed out
        // keeps its own file while the uploader moves on to the next one.
        private readonly AsyncLocal<string> m_oFilePath = new AsyncLocal<string>();
        private List<ThumbnailUrl> m_oThumbnailUrls = new List<ThumbnailUrl>();
        #endregion

        public DropboxBackgroundModel()
        {
            Logger.Trace("[DropboxBackgroundModel:DropboxBackgroundModel]");
            DropNetLoader.Logger = new CloudStorageLogger();
        }

        /// <summary>
        /// The file the next UploadImage and DeleteImage act on.
        /// </summary>
        public string FilePath
        {
            get { return m_oFilePath.Value; }
            set { m_oFilePath.Value = value; }
        }

        /// <summary>
        /// The photos of the selected job and violation, as of the last RefreshThumbnailUrls and
        /// the photos added since.
        /// </summary>
        public List<ThumbnailUrl> ThumbnailUrls
        {
            get { lock (s_oLock) { return new List<ThumbnailUrl>(m_oThumbnailUrls); } }
        }

        /// <summary>
        /// Login starts the uploader on the upload folder and logout stops it.
        /// </summary>
        protected override bool SubscribeToMessengerEvents()
        {
            BaseMessage.Subscribe<SessionEventMessage>(d =>
            {
                Logger.Trace("[DropboxBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
                StartUploader();
            }, f => f.SessionEvent == SessionEvent.Login);

            BaseMessage.Subscribe<SessionEventMessage>(d =>
            {
                Logger.Trace("[DropboxBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
                StopUploader();
            }, f => f.SessionEvent == SessionEvent.Logout);

            Logger.Trace("[DropboxBackgroundModel:SubscribeToMessengerEvents] bSuccess=True");
            return true;
        }

        /// <summary>
        /// Starts the uploader unless it runs already; its first pass runs at once.
        /// </summary>
        protected bool StartUploader()
        {
            bool bSuccess = false;
            lock (s_oLock)
            {
                ILocalFileSystem oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
                if (s_oUploadManager == null && oLocalFileSystem != null)
                {
                    s_oUploadManager = new DropboxUploadManager(oLocalFileSystem.UploadFolderName);
                    bSuccess = s_oUploadManager.Start(true);
                }
            }
            Logger.Trace("[DropboxBackgroundModel:StartUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected bool StopUploader()
        {
            bool bSuccess = false;
            lock (s_oLock)
            {
                if (s_oUploadManager != null)
                {
                    bSuccess = s_oUploadManager.PleaseStop();
                    s_oUploadManager = null;
                }
            }
            Logger.Trace("[DropboxBackgroundModel:StopUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Has the uploader look at the upload folder now; false when it is not running.
        /// </summary>
        public bool TickleUploader()
        {
            bool bSuccess = false;
            lock (s_oLock)
            {
                if (s_oUploadManager != null)
                {
                    bSuccess = s_oUploadManager.Tickle();
                }
            }
            Logger.Trace("[DropboxBackgroundModel:TickleUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// True when a session is stored: its company and session are the store's credentials.
        /// </summary>
        public async Task<bool> Login()
        {
            bool bSuccess = await GetConfigurationValue<long>("SessionID") > 0 && await GetConfigurationValue<long>("CompanyID") > 0;
            Logger.Trace("[DropboxBackgroundModel:Login] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Stores FilePath in the folder of the job or violation its name names.
        /// </summary>
        public async Task<bool> UploadImage()
        {
            bool bSuccess = false;
            string sFilePath = FilePath;
            Logger.Trace("[DropboxBackgroundModel:UploadImage] sFilePath=" + sFilePath);
            DropNetInitializer oInitializer = await CreateInitializer(Path.GetFileName(sFilePath));
            if (oInitializer != null)
            {
                bSuccess = await new DropNetLoader(oInitializer).UploadFile(sFilePath);
            }
            Logger.Trace("[DropboxBackgroundModel:UploadImage] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Deletes the local file FilePath (once uploaded); true when it is gone.
        /// </summary>
        public bool DeleteImage()
        {
            bool bSuccess = false;
            string sFilePath = FilePath;
            try
            {
                File.Delete(sFilePath);
                bSuccess = !File.Exists(sFilePath);
            }
            catch (Exception e)
            {
                Logger.Trace("[DropboxBackgroundModel:DeleteImage] EXCEPTION e=" + e.Message);
            }
            Logger.Trace("[DropboxBackgroundModel:DeleteImage] sFilePath=" + sFilePath + ", bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Records an uploaded file with the back office: a violation photo as a document
        /// reference of its violation (sent through the outbox). A job photo needs no record; the
        /// job's photos are listed from the store.
        /// </summary>
        public async Task<bool> Execute(string sSource, string sFileName, string sDescription, string sLabel)
        {
            bool bSuccess = false;
            Logger.Trace("[DropboxBackgroundModel:Execute] sFileName=" + sFileName);
            DropNetInitializer oInitializer = await CreateInitializer(sFileName);
            if (oInitializer != null && oInitializer.FileType == CloudFileName.CloudFileNameTypeEnum.VIOLATION_PHOTO)
            {
                string sPath = new DropNetLoader(oInitializer).FolderPath + "/" + sFileName;
                long lViolationID = long.Parse(oInitializer.ViolationID);
                long lSessionID = oInitializer.SessionID;
                bSuccess = await new QuameFen.Shared.Core.Models.PrivateProperty.Violations.ViolationModel().SaveDocumentReference(sSource, sPath, lViolationID, lSessionID, sDescription, sLabel);
            }
            else if (oInitializer != null)
            {
                bSuccess = true;
            }
            Logger.Trace("[DropboxBackgroundModel:Execute] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// A photo name for the selected job (StorageJobID) or violation (PPViolationID, or
        /// PPOfflineID while it is offline), with {0} where the file system puts a unique part.
        /// Null when nothing of that kind is selected.
        /// </summary>
        public string GenerateFileName(CloudFileName.CloudFileNameTypeEnum eCloudFileType)
        {
            string sFileName = Task.Run(async () =>
            {
                string sMarker = null;
                if (eCloudFileType == CloudFileName.CloudFileNameTypeEnum.JOB_PHOTO)
                {
                    long lJobID = await GetConfigurationValue<long>("StorageJobID");
                    sMarker = lJobID > 0 ? JOB_MARKER + lJobID : null;
                }
                else
                {
                    long lViolationID = await GetConfigurationValue<long>("PPViolationID");
                    string sOfflineID = await GetConfigurationValue<string>("PPOfflineID");
                    sMarker = lViolationID > 0 ? VIOLATION_MARKER + lViolationID : !string.IsNullOrEmpty(sOfflineID) ? OFFLINE_MARKER + sOfflineID : null;
                }
                return sMarker == null ? null : "Photo" + sMarker + "_{0}.jpg";
            }).GetAwaiter().GetResult();
            Logger.Trace("[DropboxBackgroundModel:GenerateFileName] sFileName=" + sFileName);
            return sFileName;
        }

        /// <summary>
        /// Shows a new photo (a name in the upload folder, or a path) among the thumbnails before
        /// the next refresh.
        /// </summary>
        public bool AddImageToArray(string sFileName)
        {
            Logger.Trace("[DropboxBackgroundModel:AddImageToArray] sFileName=" + sFileName);
            ILocalFileSystem oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            if (sFileName == null || (oLocalFileSystem == null && !Path.IsPathRooted(sFileName)))
            {
                return false;
            }
            string sPath = Path.IsPathRooted(sFileName) ? sFileName : Path.Combine(oLocalFileSystem.UploadFolderName, sFileName);
            lock (s_oLock)
            {
                m_oThumbnailUrls.Add(new ThumbnailUrl(ThumbnailUrlType.File, sPath));
            }
            return true;
        }

        /// <summary>
        /// Renames the upload folder's photos of the offline violation to its server id, so they
        /// can be uploaded; the number renamed (0 for an empty offline id or no server id).
        /// </summary>
        public int RenameFilesForOfflineViolation(string sHistoricalOfflineID, long lViolationID)
        {
            int iCount = 0;
            Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation] sHistoricalOfflineID=" + sHistoricalOfflineID + ", lViolationID=" + lViolationID);
            ILocalFileSystem oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            if (!string.IsNullOrEmpty(sHistoricalOfflineID) && lViolationID > 0 && oLocalFileSystem != null)
            {
                string sOfflineMarker = OFFLINE_MARKER + sHistoricalOfflineID;
                foreach (FileInfo oFile in new FileSystemManager().GetFolderFileList(oLocalFileSystem.UploadFolderName, "*" + sOfflineMarker + "*"))
                {
                    try
                    {
                        oFile.MoveTo(Path.Combine(oFile.DirectoryName, oFile.Name.Replace(sOfflineMarker, VIOLATION_MARKER + lViolationID)));
                        iCount++;
                    }
                    catch (Exception e)
                    {
                        Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation] EXCEPTION e=" + e.Message);
                    }
                }
            }
            Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation] iCount=" + iCount);
            return iCount;
        }

        /// <summary>
        /// Gathers the stored and the local photos of the selected job and violation (and of the
        /// violation's offline id) into ThumbnailUrls.
        /// </summary>
        public async Task RefreshThumbnailUrls()
        {
            Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls]");
            if (TinyIoCContainer.Current.Resolve<ILocalFileSystem>() == null)
            {
                Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls] No ILocalFileSystem registered");
                return;
            }
            TaskCompletionSource<bool> oCompletion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            DropboxThumbnailRequest oRequest = new DropboxThumbnailRequest(oCompletion, CancellationToken.None);
            oRequest.DropNetInitializer = new DropNetInitializer()
            {
                CompanyID = await GetConfigurationValue<long>("CompanyID"),
                SessionID = await GetConfigurationValue<long>("SessionID")
            };
            long lJobID = await GetConfigurationValue<long>("StorageJobID");
            long lViolationID = await GetConfigurationValue<long>("PPViolationID");
            string sOfflineID = await GetConfigurationValue<string>("PPOfflineID");
            oRequest.JobIds = lJobID > 0 ? new List<string>() { lJobID.ToString() } : null;
            oRequest.ViolationIds = lViolationID > 0 ? new List<string>() { lViolationID.ToString() } : null;
            oRequest.TemporaryIds = !string.IsNullOrEmpty(sOfflineID) ? new List<string>() { sOfflineID } : null;
            oRequest.CompletionCallback = (bSuccess, oUrls) =>
            {
                if (bSuccess)
                {
                    lock (s_oLock)
                    {
                        m_oThumbnailUrls = new List<ThumbnailUrl>(oUrls);
                    }
                }
                oCompletion.TrySetResult(bSuccess);
            };
            new DropboxThumbnailGenerator().Load(oRequest);
            bool bLoaded = await oCompletion.Task;
            Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls] bLoaded=" + bLoaded + ", oRequest=" + oRequest);
        }

        /// <summary>
        /// The store folder of a photo, from the job or violation its name names, and the stored
        /// session; null for a name that names neither.
        /// </summary>
        protected async Task<DropNetInitializer> CreateInitializer(string sFileName)
        {
            Match oMatch = Regex.Match(sFileName ?? "", "(" + JOB_MARKER + "|" + VIOLATION_MARKER + @")(\d+)");
            if (!oMatch.Success)
            {
                return null;
            }
            bool bJob = oMatch.Groups[1].Value == JOB_MARKER;
            return new DropNetInitializer()
            {
                CompanyID = await GetConfigurationValue<long>("CompanyID"),
                SessionID = await GetConfigurationValue<long>("SessionID"),
                FileType = bJob ? CloudFileName.CloudFileNameTypeEnum.JOB_PHOTO : CloudFileName.CloudFileNameTypeEnum.VIOLATION_PHOTO,
                JobID = bJob ? oMatch.Groups[2].Value : null,
                ViolationID = bJob ? null : oMatch.Groups[2].Value
            };
        }
    }
}
