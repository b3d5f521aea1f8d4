// Stand-in for Android.Content.PM.PackageManager (Mono.Android): the only installed package is the
// app the AndroidHost runs, as its AndroidManifest.xml declares it.
using System;
using Android.App;

namespace Android.Content.PM
{
    /// <summary>
    /// Facts about installed packages.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        private readonly AppPackage m_oPackage;

        internal PackageManager(AppPackage oPackage)
        {
            m_oPackage = oPackage;
        }

        /// <summary>
        /// The name and versionName of the package; throws NameNotFoundException for any other name.
        /// </summary>
        public PackageInfo GetPackageInfo(string sPackageName, PackageInfoFlags eFlags)
        {
            if (sPackageName != m_oPackage.PackageName)
            {
                throw new NameNotFoundException(sPackageName);
            }
            return new PackageInfo { PackageName = m_oPackage.PackageName, VersionName = m_oPackage.VersionName };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string sName) : base(sName)
            {
            }
        }
    }
}
