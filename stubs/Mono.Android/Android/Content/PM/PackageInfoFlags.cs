// Stand-in for Android.Content.PM.PackageInfoFlags (Mono.Android).
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Extra facts asked of GetPackageInfo (none are supported; the app passes 0).
    /// </summary>
    [Flags]
    public enum PackageInfoFlags
    {
    }
}
