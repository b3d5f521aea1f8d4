// Stand-in for Android.OS.Environment (Mono.Android): the shared external storage ("SD card") is a
// folder named by the setting RANGER_EXTERNAL_STORAGE (default: ranger-sdcard in the temp folder).
using System.IO;

namespace Android.OS
{
    /// <summary>
    /// The device's storage folders.
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// The root of the shared external storage; created when missing, as a mounted card would exist.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string sFolder = System.Environment.GetEnvironmentVariable("RANGER_EXTERNAL_STORAGE");
                if (string.IsNullOrEmpty(sFolder))
                {
                    sFolder = Path.Combine(Path.GetTempPath(), "ranger-sdcard");
                }
                Directory.CreateDirectory(sFolder);
                return new Java.IO.File(Path.GetFullPath(sFolder));
            }
        }
    }
}
