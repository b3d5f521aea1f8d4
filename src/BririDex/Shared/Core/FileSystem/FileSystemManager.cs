/*
 * Works out Android storage paths (the external storage root and the app's own external files
 * directory), lists the files in one folder that match a wildcard search pattern minus an optional
 * wildcard exclusion, and writes text files. The methods share no state and can be called in any
 * order. The one-argument list overload passes "*" and no exclusion to the three-argument
 * overload. Listing and writing never throw: bad input, missing folders and I/O errors are only
 * traced, and callers get an empty list or false instead.
 */
using Android.App;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Security.Authentication;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.App;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BririDex.Shared.Core.FileSystem
{
    public class FileSystemManager
    {
        /// <summary>
        /// Holds no fields, so any instance behaves the same and the constructor only traces.
        /// </summary>
        public FileSystemManager()
        {
            Logger.Trace("[FileSystemManager:FileSystemManager]");
        }

        /// <summary>
        /// Returns the PUBLIC Folder of the Specific Platform
        /// </summary>
        /// <returns></returns>
        public string GetRootFolderPath()
        {
            string sRootFolderPath = null;

            // http://stackoverflow.com/questions/10871108/android-how-to-create-a-folder-in-sdcard
            sRootFolderPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

            Logger.Trace("[FileSystemManager:GetRootFolder] sRootFolderPath=" + sRootFolderPath);
            return sRootFolderPath;
        }

        /// <summary>
        /// Returns the Application Data Folder, incase we need to save off Files / Binaries
        /// </summary>
        /// <returns></returns>
        public String GetApplicationDataFolderPath()
        {
            String sApplicationDataPath = null;
            // GetExternalFilesDir(null) asks for the app's top-level directory on external storage
            // rather than a named subfolder such as pictures.
            sApplicationDataPath = Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;

            Logger.Trace("[FileSystemManager:GetApplicationDataFolderPath] sApplicationDataPath=" + sApplicationDataPath);
            return sApplicationDataPath;
        }

        /// <summary>
        /// Returns the List of files at a specified folder 
        /// </summary>
        /// <param name="sFolderPath"></param>
        /// <returns></returns>
        public List<FileInfo> GetFolderFileList(String sFolderPath)
        {
            // "*" matches every file and a null exclusion skips the exclusion filter, so this
            // returns all files directly in the folder.
            return GetFolderFileList(sFolderPath, "*", null);
        }

        /// <summary>
        /// Returns the List of files at a specified folder with the specified search pattern.
        /// </summary>
        /// <param name="sFolderPath"></param>
        /// <param name="sSearchPattern"></param>
        /// <returns></returns>
        public List<FileInfo> GetFolderFileList(String sFolderPath, String sSearchPattern, String sExclusionPattern = null)
        {
            // Created before any check so that every path out of the method returns a list, which
            // is empty when the path is invalid, nothing matches or an exception is caught.
            List<FileInfo> oResult = new List<FileInfo>();

            // Safe Guard against an invalid search
            if (sSearchPattern == null || sSearchPattern.Length == 0)
            {
                // A null or empty pattern is widened to "*" so the search lists every file rather
                // than failing.
                sSearchPattern = "*";
            }

            // Validate Folder Path and Search Pattern
            if (sFolderPath != null && sFolderPath.Length > 0)
            {
                Logger.Trace("[FileSystemManager:GetFolderFileList] sFolderPath=" + sFolderPath);
                Logger.Trace("[FileSystemManager:GetFolderFileList] sSearchPattern=" + sSearchPattern);
                Logger.Trace("[FileSystemManager:GetFolderFileList] sExclusionPattern=" + StringUtilities.ForceString(sExclusionPattern, "NULL!!"));
                try
                {
                    DirectoryInfo oDirectoryInfo = new DirectoryInfo(sFolderPath);
                    // GetFiles with only a pattern searches the top directory only, so files in
                    // subfolders are never returned; a missing folder throws and ends up in the
                    // catch below.
                    FileInfo[] oFileInfos = oDirectoryInfo.GetFiles(sSearchPattern);
                    if (oFileInfos != null && oFileInfos.Length > 0)
                    {
                        Logger.Trace("[FileSystemManager:GetFolderFileList] After Matches oFileInfos=" + String.Concat(oFileInfos.Select(o => o + ",")));
                        Logger.Trace("[FileSystemManager:GetFolderFileList] After Matches oFileInfos.Length=" + oFileInfos.Length);

                        // Check if we want to remove files as well
                        if (sExclusionPattern != null)
                        {
                            // The exclusion is tested against the file Name only, not the full
                            // path, and any file that MatchesWildcard reports as matching is
                            // dropped; with search "*.txt" and an exclusion matching "tmp1.txt", a
                            // folder holding a.txt and tmp1.txt yields only a.txt.
                            oFileInfos = oFileInfos.Where(f => f.Name.MatchesWildcard(sExclusionPattern) == false).ToArray();
                        }

                        // Checked again because the exclusion can remove every match found by the
                        // search.
                        if (oFileInfos != null && oFileInfos.Length > 0)
                        {
                            Logger.Trace("[FileSystemManager:GetFolderFileList] After Exclusions oFileInfos=" + String.Concat(oFileInfos.Select(o => o + ",")));
                            Logger.Trace("[FileSystemManager:GetFolderFileList] After Exclusions oFileInfos.Length=" + oFileInfos.Length);
                            foreach (FileInfo oFileInfo in oFileInfos)
                            {
                                oResult.Add(oFileInfo);
                                Logger.Trace("[FileSystemManager:GetFolderFileList] oFileInfo.FullName= " + oFileInfo.FullName);
                            }
                        }
                        else
                        {
                            Logger.Trace("[FileSystemManager:GetFolderFileList] No items after Exclusion");
                        }
                    }
                    else
                    {
                        Logger.Trace("[FileSystemManager:GetFolderFileList] No items after Search");
                    }
                }
                catch (Exception oException)
                {
                    // The exception is only traced, so the caller cannot tell a failed listing
                    // from an empty folder.
                    Logger.Trace("[FileSystemManager:GetFolderFileList] ERROR = " + oException.Message);
                }
            }
            else
            {
                Logger.Trace("[FileSystemManager:GetFolderFileList] Invalid Folder Path");
            }
            Logger.Trace("[FileSystemManager:GetFolderFileList] oResult=" + String.Concat(oResult.Select(o => o + ",")));
            return oResult;
        }

        /// <summary>
        /// Generates a File (PLATFORM SPECIFIC)
        /// </summary>
        /// <param name="sFolderPath"></param>
        /// <param name="sFileName"></param>
        /// <param name="sData"></param>
        /// <returns></returns>
        public bool CreateTextFile(String sFolderPath, String sFileName, String sData)
        {
            // Stays false when either path part is null or the write throws.
            bool bSuccess = false;
            try
            {
                if (sFolderPath != null && sFileName != null)
                {
                    // WriteAllText creates the file or overwrites an existing one but does not
                    // create the folder, so a missing folder throws, is caught below and yields
                    // false.
                    System.IO.File.WriteAllText(Path.Combine(sFolderPath, sFileName), sData);
                    bSuccess = true;
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[FileSystemManager:CreateTextFile] EXCEPTION E=" + e);
            }
            Logger.Trace("[FileSystemManager:CreateTextFile] bSuccess=" + bSuccess);
            return bSuccess;
        }
    }
}
