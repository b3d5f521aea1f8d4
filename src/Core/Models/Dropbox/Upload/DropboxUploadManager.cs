/*
 * Runs as a background task that, on each timer expiry or tickle, walks a folder and uploads its
 * files one at a time through a DropboxFileUpload state machine. Each file uses the
 * DropboxBackgroundModel resolved from TinyIoC, with its FilePath set to that file, and each
 * successful upload publishes a FileUploaded message. After the pass, the task lists the folder
 * again to count what is still pending. It then publishes an UploadComplete summary and records an
 * app event with the uploaded, pending and temporary counts.
 */
using BririDex.Shared.Core.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Dropbox.Upload
{
    /// <summary>
    /// The generic argument is the parameter type that the base hands to PerformTask.
    /// </summary>
    public class DropboxUploadManager : BaseBackgroundTask<DropboxUploadManager.UploadType>
    {
        /// <summary>
        /// Timeout is the value set as DelayParameter, and Tickle is the value that Tickle()
        /// queues. PerformTask treats both the same apart from logging.
        /// </summary>
        public enum UploadType
        {
            Timeout,
            Tickle
        }
        /// <summary>
        /// Given in seconds; the constructor multiplies it by 1000, which gives DelayInterval =
        /// 120000.
        /// </summary>
        protected const int RETRY_INTERVAL = 120; // Seconds;
        protected string m_sFolderPath;

        /// <summary>
        /// The folder path is stored once and searched on every pass.
        /// </summary>
        public DropboxUploadManager(string sFolderPath) :
            base("DropboxUploadManager")
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:DropboxUploadManager]");

            // Save Ref
            m_sFolderPath = sFolderPath;

            // Set Base Parameters
            DelayInterval = RETRY_INTERVAL * 1000;
            DelayParameter = UploadType.Timeout;
        }

        /// <summary>
        /// Hides the base Start with a public method that forwards to it unchanged, passing the
        /// default of true through as bImmediateDelayExpiration.
        /// </summary>
        public new bool Start(bool bImmediateDelayExpiration = true)
        {
            return base.Start(bImmediateDelayExpiration);
        }

        /// <summary>
        /// Public pass-through to the base PleaseStop.
        /// </summary>
        public new bool PleaseStop()
        {
            return base.PleaseStop();
        }

        /// <summary>
        /// Hands the base a one-item list holding Tickle, so PerformTask receives
        /// UploadType.Tickle.
        /// </summary>
        public bool Tickle()
        {
            return Tickle(new List<UploadType> { UploadType.Tickle });
        }  
      
        /// <summary>
        /// Counts the files whose names match *_TG*, and returns 0 when the list is null or the
        /// search throws. The count is only reported in the app event and is not used to choose
        /// work.
        /// </summary>
        protected int CountTemporaryFiles()
        {
            int iCount = 0;

            try
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:CountTemporaryFiles]");

                var sSearchPath = m_sFolderPath;
                var oFileSystemManager = new BririDex.Shared.Core.FileSystem.FileSystemManager();

                // Get the list of files in the given folder
                var oFileList = oFileSystemManager.GetFolderFileList(sSearchPath, "*_TG*");

                if (oFileList != null)
                {
                    iCount = oFileList.Count;
                }
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:CountTemporaryFiles] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:CountTemporaryFiles] iTemporaryCount=" + iCount);
            return iCount;
        }

        /// <summary>
        /// Lists the folder with the pattern * and passes the *_TG* pattern as a further argument.
        /// Unlike CountTemporaryFiles, this method has no try, so a failure here propagates to the
        /// caller.
        /// </summary>
        protected List<FileInfo> ReturnFilesList()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:ReturnFilesList]");

            var sSearchPath = m_sFolderPath;
            var oFileSystemManager = new BririDex.Shared.Core.FileSystem.FileSystemManager();

            // Get the list of files in the given folder
            var oFileList = oFileSystemManager.GetFolderFileList(sSearchPath, "*", "*_TG*");

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:ReturnFilesList] Complete");
            return oFileList;
        }

        /// <summary>
        /// Returns true only when the listing and the whole loop finish without an exception. The
        /// summary message and the app event are produced in either case. The Upload calls are
        /// awaited one after another rather than run side by side.
        /// </summary>
        public async Task<bool> UploadAll()
        {
            bool bSuccess = false;
            int iSuccessFileCount = 0;
            int iPendingFileCount = 0;
            int iTemporaryFileCount = 0;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll]");

            try
            {
                // Count Temporary Files
                iTemporaryFileCount = CountTemporaryFiles();

                // Get List Of Files
                var oFileList = ReturnFilesList();

                // Process List
                foreach (var oFile in oFileList)
                {
                    // The app's one model is resolved; its FilePath, kept per flow, is set before
                    // this file's state machine starts, which keeps it.
                    var oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    oDropboxModel.FilePath = oFile.FullName;

                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] FileName = " + oFile.FullName);
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] Run Machine...");
                    var oFileUpload = new DropboxFileUpload(oFile.FullName, oDropboxModel);                                      
                    // Waits up to the three minutes that DropboxFileUpload allows. A false result
                    // only leaves the file out of the success count.
                    var bUploaded = await oFileUpload.Upload();
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] ...Machine Complete");

                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] bUploaded=" + bUploaded.ToString());

                    // Success?
                    if (bUploaded)
                    {
                        iSuccessFileCount++;

                        BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] Publish event");

                        // Fire event
                        var oMessage = new Core.Messenger.CloudStorageEventMessage()
                        {
                            CloudStorageEvent = Core.Messenger.CloudStorageEvent.FileUploaded
                        };

                        // Published without an await, so the loop goes straight on to the next
                        // file.
                        oMessage.PublishAsync();
                    }
                }

                bSuccess = true;
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] ERROR= " + e.Message);
            }

            // Get Count
            try
            {
                // Get List Of Files
                var oFileList = ReturnFilesList();

                // Pending Count
                iPendingFileCount = oFileList.Count;
            }
            catch (Exception)
            {
                // Ignore
            }

            // Fire event
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] Publish Summary. iSuccessFileCount=" + iSuccessFileCount + ", iPendingFileCount=" + iPendingFileCount);

            // Fire event
            var oCompleteMessage = new Core.Messenger.CloudStorageEventMessage()
            {
                CloudStorageEvent = Core.Messenger.CloudStorageEvent.UploadComplete,
                Summary = new Core.Messenger.CloudStorageEventMessage.UploadSummary()
                {
                    SuccessCount = iSuccessFileCount,
                    PendingCount = iPendingFileCount
                }
            };

            // Example: with 5 files listed, 3 of them uploaded and 2 listed again afterwards, the
            // summary carries SuccessCount 3 and PendingCount 2. If the second listing throws,
            // PendingCount stays 0.
            oCompleteMessage.PublishAsync();

            // Log
            var oAppEventModel = new Core.Models.AppEvents.AppEventModel();
            await oAppEventModel.Add("Dropbox Upload",
                "Uploaded=" + iSuccessFileCount + ",  Pending=" + iPendingFileCount + ",  Temporary=" + iTemporaryFileCount,
                Database.Common.AppEvents.AppEventCategoryType.CloudStorage,
                Database.Common.AppEvents.AppEventPriorityType.Informative);

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:UploadAll] Success " + bSuccess.ToString());
            return bSuccess;
        }      

        /// <summary>
        /// Ignores oParameter apart from logging, and returns true even when UploadAll reports
        /// false.
        /// </summary>
        protected override async Task<bool> PerformTask(UploadType oParameter, bool bQueueEmpty)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:PerformTask] Now=" + DateTime.Now.ToString("O"));
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:PerformTask] oParameter=" + oParameter);

            // Upload All
            var bUpload = await UploadAll();
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxUploadManager:PerformTask] bUpload=" + bUpload.ToString());

            // Always True!
            return true;
        }
    }
}
