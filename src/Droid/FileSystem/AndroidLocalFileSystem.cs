using Android.Graphics;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.App;
using QuameFen.Shared.Core.FileSystem;
using System;
using System.IO;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using File = Java.IO.File;
using FileMode = System.IO.FileMode;
using String = System.String;

namespace QuameFen.Shared.Droid.FileSystem
{
    /// <summary>
    /// Android Specific File System Abstraction Implementation of the Interface
    /// </summary>
    public class AndroidLocalFileSystem : ILocalFileSystem
    {
        /// <summary>
        /// All three folder paths end with a separator and are set in the constructor.
        /// </summary>
        public String UploadFolderName { get; protected set; }

        public String DownloadFolderName { get; protected set; }

        public string LogFolderName { get; protected set; }

        private File m_oFile;
        public File oFile
        {
            get { return m_oFile; }
            set { m_oFile = value; }
        }

        private string m_sFilePath = String.Empty;
        public string FilePath
        {
            get { return m_sFilePath; }
            set { m_sFilePath = value; }
        }

        /// <summary>
        /// Every new instance creates the Upload, Download and Log folders on external storage if
        /// they are missing.
        /// </summary>
        public AndroidLocalFileSystem()
        {
            GenerateSpecialFolders();
        }

        /// <summary>
        /// Initializes the log folder based on the application
        /// </summary>
        /// <returns></returns>
        public bool GenerateSpecialFolders()
        {
            bool bSuccess = true;

            // Setup Paths
            ApplicationInfo oApplicationInfo = new ApplicationInfo(null);   // We are Android, we don't worry about the context

            if (oApplicationInfo != null)
            {
                // Create a folder, in the users emulate legato, so that all customers reside in a 'partitioned' folder
                UploadFolderName = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + File.Separator + oApplicationInfo.CompanyShortName + File.Separator + oApplicationInfo.AppShortName + File.Separator + "Upload" + File.Separator;
                DownloadFolderName = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + File.Separator + oApplicationInfo.CompanyShortName + File.Separator + oApplicationInfo.AppShortName + File.Separator + "Download" + File.Separator;
                LogFolderName = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + File.Separator + oApplicationInfo.CompanyShortName + File.Separator + oApplicationInfo.AppShortName + File.Separator + "Log" + File.Separator;

                // Create the Folders
                bSuccess = CreateFolder(UploadFolderName);
                bSuccess = CreateFolder(DownloadFolderName) && bSuccess;
                bSuccess = CreateFolder(LogFolderName) && bSuccess;
            }
            Logger.Trace("[AndroidLocalFileSystem:GenerateSpecialFolders] UploadFolderName='" + StringUtilities.ForceString(UploadFolderName) + "'");
            Logger.Trace("[AndroidLocalFileSystem:GenerateSpecialFolders] DownloadFolderName='" + StringUtilities.ForceString(DownloadFolderName) + "'");

            return bSuccess;
        }

        /// <summary>
        /// Creates the specified folder, if it doesn't exist
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        protected bool CreateFolder(string sPath)
        {
            // http://stackoverflow.com/questions/10871108/android-how-to-create-a-folder-in-sdcard
            Logger.Trace("[AndroidLocalFileSystem:CreateFolder] sPath=" + StringUtilities.ForceString(sPath));

            bool bSuccess = true;
            File f = new File(sPath);
            if (!f.Exists())
            {
                bSuccess = f.Mkdirs();
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns a Java File Object suitable to the Camera
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public File CreateImageFile(string sFileName)
        {
            Logger.Trace("[AndroidLocalFileSystem:CreateImageFile]");
            try
            {
                File mediaStorageDir = new File(UploadFolderName);
                // This location works best if you want the created images to be shared
                // between applications and persist after your app has been uninstalled.

                // Create the storage directory if it does not exist
                if (!mediaStorageDir.Exists())
                {
                    if (!mediaStorageDir.Mkdirs())
                    {
                        Debug.WriteLine("AndroidLocalFileSystem- failed to create directory: " + mediaStorageDir.AbsolutePath);
                    }
                }

                // sFileName is used as a composite format string, so a {0} in it becomes a new
                // Guid and a name without braces is kept as is. A stray brace throws
                // FormatException, which is caught below.
                m_oFile = new File(mediaStorageDir, string.Format(sFileName, Guid.NewGuid()));
                // IsFileSet depends on this path. It stays empty if anything above throws.
                m_sFilePath = m_oFile.AbsolutePath;
                Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] Absolute File = " + m_oFile.AbsoluteFile);
                Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] m_sFilePath = " + m_sFilePath);
            }
            catch (Exception oException)
            {
                Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] ERROR = " + oException.Message);
            }
            return oFile;
        }

        /// <summary>
        /// Returns false for a null name, for a name that already contains a separator, or when the
        /// file exists, because CreateNew throws. PNG is lossless, so the quality of 100 has no
        /// effect.
        /// </summary>
        public bool CreateImageFile(string sFileName, Bitmap oBitmap)
        {
            bool bSuccess = false;
            Logger.Trace("[AndroidLocalFileSystem:CreateImageFile:2]");

            try
            {
                if (sFileName != null)
                {
                    if (sFileName.IndexOf(File.Separator) < 0)
                    {
                        File mediaStorageDir = new File(UploadFolderName);
                        // This location works best if you want the created images to be shared
                        // between applications and persist after your app has been uninstalled.

                        // Create the storage directory if it does not exist
                        if (!mediaStorageDir.Exists())
                        {
                            if (!mediaStorageDir.Mkdirs())
                            {
                                Debug.WriteLine("failed to create directory");
                            }
                        }

                        // Augment the Filename with the real-folder path
                        sFileName = UploadFolderName + File.Separator + sFileName;

                        // Create the new file
                        using (FileStream oFileStream = new FileStream(sFileName, FileMode.CreateNew))
                        {
                            // Compress and Persist
                            oBitmap.Compress(Bitmap.CompressFormat.Png, 100, oFileStream);
                        }
                        bSuccess = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] EXCEPTION E=" + e);
            }
            Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// True once CreateImageFile on this instance has recorded a path.
        /// </summary>
        public bool IsFileSet()
        {
            bool bSuccess = false;
            Logger.Trace("[AndroidLocalFileSystem:IsFileSet]");
            if (m_sFilePath != String.Empty)
            {
                bSuccess = true;
            }

            Logger.Trace("[AndroidLocalFileSystem:IsFileSet] Success = " + bSuccess);
            return bSuccess;
        }

    }
}
