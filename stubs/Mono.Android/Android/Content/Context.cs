// Stand-in for Android.Content.Context (Mono.Android): resources and package facts come from the
// manifest and resources the running AndroidHost loaded.
using System.IO;
using Android.App;

namespace Android.Content
{
    /// <summary>
    /// Access to the app's resources, package and folders.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        protected Context()
        {
        }

        protected Context(System.IntPtr oHandle, Android.Runtime.JniHandleOwnership eTransfer) : base(oHandle, eTransfer)
        {
        }

        public Android.Content.Res.Resources Resources => new Android.Content.Res.Resources(AndroidHost.Current.Package);

        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager(AndroidHost.Current.Package);

        public string PackageName => AndroidHost.Current.Package.PackageName;

        /// <summary>
        /// The string resource with this id (from values/strings.xml).
        /// </summary>
        public string GetString(int iResId)
        {
            return Resources.GetString(iResId);
        }

        /// <summary>
        /// The app's folder on external storage (Android/data/&lt;package&gt;/files[/type]), created when missing.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string sType)
        {
            string sFolder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android", "data", PackageName, "files", sType ?? "");
            Directory.CreateDirectory(sFolder);
            return new Java.IO.File(sFolder);
        }
    }
}
