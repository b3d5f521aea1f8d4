// Stand-in for Android.Content.PM.PackageInfo (Mono.Android): read from AndroidManifest.xml.
namespace Android.Content.PM
{
    /// <summary>
    /// An installed package's name and version.
    /// </summary>
    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }
    }
}
