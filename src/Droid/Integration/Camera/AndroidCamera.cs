/*
 * Takes a photo with the system camera into a new file in the upload folder, then gives that file
 * to the Dropbox model for upload. Launch gets a file name for the photo type from
 * DropboxBackgroundModel, creates the file through a new AndroidLocalFileSystem, stores its path
 * and starts the capture activity. The hosting activity must forward its OnActivityResult here. On
 * Ok it publishes a FileCreated message and queues the stored path, and it clears the path
 * whenever the request code matches. That path is the only state linking the two calls, so only
 * one capture can be pending.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Droid.FileSystem;
using System;
using TinyIoC;

namespace QuameFen.Shared.Droid.Integration.Camera
{
    public class AndroidCamera
    {
        /// <summary>
        /// Full path of the pending capture; it is set by a successful Launch and cleared by a
        /// matching OnActivityResult.
        /// </summary>
        protected string m_sFilename;
        /// <summary>
        /// OnActivityResult ignores any other request code and returns false.
        /// </summary>
        protected int ANDROID_CAMERA_REQUEST_CODE = 1000;

        public AndroidCamera()
        {
            Logger.Trace("[AndroidCamera:AndroidCamera]");
        }

        public bool LaunchJobPhoto(Activity oActivity)
        {
            return Launch(oActivity, CloudFileName.CloudFileNameTypeEnum.JOB_PHOTO);
        }

        public bool LaunchViolationPhoto(Activity oActivity)
        {
            return Launch(oActivity, CloudFileName.CloudFileNameTypeEnum.VIOLATION_PHOTO);
        }

        public bool Launch(Activity oActivity, CloudFileName.CloudFileNameTypeEnum eCloudFileType = CloudFileName.CloudFileNameTypeEnum.JOB_PHOTO)
        {
            bool bResult = false;
            Java.IO.File oFile = null;

            Logger.Trace("[AndroidCamera:Launch]");

            try
            {
                // A second Launch before the result only logs this warning and then replaces the
                // pending path, so the first capture is never queued.
                if (m_sFilename != null)
                {
                    Logger.Trace("[AndroidCamera:Launch] WARNING - SIMULTANEOUS REQUESTS TO THE CAMERA ARE NOT SUPPORTED");
                }

                // Create the Intent for Image Capture
                Intent oIntent = new Intent(MediaStore.ActionImageCapture);

                DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                // A new instance is built rather than the registered one; its constructor creates
                // the folders again, which CreateFolder skips when they exist.
                AndroidLocalFileSystem oLocalFileSystem = new AndroidLocalFileSystem();
                Logger.Trace("[AndroidCamera:Launch] LocalFileSystem model created");

                // Create the Directory and Filename for the Captured image file
                string sFileName = oDropboxModel.GenerateFileName(eCloudFileType);
                Logger.Trace("[AndroidCamera:Launch] sFileName=" + StringUtilities.ForceString(sFileName));
                // CreateImageFile passes the name through string.Format with a new Guid as
                // argument {0}, and it can return null after an internal error, in which case the
                // next line throws and Launch returns false.
                oFile = oLocalFileSystem.CreateImageFile(sFileName);
                Logger.Trace("[AndroidCamera:Launch] Java file populated");

                Logger.Trace("[AndroidCamera:Launch] oFile.AbsolutePath=" + oFile.AbsolutePath);
                // True once CreateImageFile has recorded a non-empty path.
                if (oLocalFileSystem.IsFileSet())
                {
                    Logger.Trace("[AndroidCamera:Launch] oFile=" + oFile);

                    // Track the created file (its full path), which the camera writes and OnActivityResult queues
                    m_sFilename = oLocalFileSystem.FilePath;

                    // The output to the filename
                    oIntent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(oFile));

                    // Invoke the camera and tell it that we are expecting a response using the specified Request Code
                    oActivity.StartActivityForResult(oIntent, ANDROID_CAMERA_REQUEST_CODE);

                    bResult = true;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[AndroidCamera:Launch] ERROR = " + oException.Message);
            }
            return bResult;
        }

        public bool OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
        {
            bool bSuccess = false;
            Logger.Trace("[AndroidCamera:OnActivityResult]");

            if (iRequestCode == ANDROID_CAMERA_REQUEST_CODE)
            {
                if (oResultCode == Result.Ok)
                {
                    Logger.Trace("[AndroidCamera:OnActivityResult] Process Camera Results");

                    // Trigger a Request to the Job Dropbox Model
                    new CloudStorageEventMessage { CloudStorageEvent = CloudStorageEvent.FileCreated }.PublishAsync();

                    // This is where you resize and upload the image
                    bool bUpload = DropboxUpload();
                    Logger.Trace("[AndroidCamera:OnActivityResult] bUpload=" + bUpload);
                }
                // Clear Out Current Data
                m_sFilename = null;

                // True means the request code was this camera's, not that a photo was taken.
                bSuccess = true;
            }
            Logger.Trace("[AndroidCamera:OnActivityResult] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected bool DropboxUpload()
        {
            bool bSuccess = false;
            Logger.Trace("[AndroidCamera:DropboxUpload]");

            // Verify this folder exists
            string sUploadFolderName = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;

            DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            if (oDropboxModel != null)
            {
                // Kick the Dropbox Uploader
                oDropboxModel.TickleUploader();

                // Null when nothing is pending, for example when Launch failed before storing a
                // path; no file is queued and false is returned.
                if (m_sFilename != null)
                {
                    Logger.Trace("[AndroidCamera:DropboxUpload] m_sFilename=" + m_sFilename);
                    // Add the File To the Dropbox Upload Array
                    oDropboxModel.AddImageToArray(m_sFilename);
                    bSuccess = true;
                }
            }
            Logger.Trace("[AndroidCamera:DropboxUpload] bSuccess=" + bSuccess);
            return bSuccess;
        }
    }
}
