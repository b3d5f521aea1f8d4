using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using TinyIoC;

namespace BririDex.Shared.Core.Environment
{
    /// <summary>
    /// The app's names, read from the IPlatformApplicationInfo registered at the start; every name
    /// is null when none is registered.
    /// </summary>
    public class ApplicationInfo
    {
        /// <summary>
        /// The context is for platforms that need one to read the names; Android passes null.
        /// </summary>
        public ApplicationInfo(object oContext)
        {
            IPlatformApplicationInfo oPlatform = TinyIoCContainer.Current.Resolve<IPlatformApplicationInfo>();
            if (oPlatform == null)
            {
                Logger.Trace("[ApplicationInfo:ApplicationInfo] No IPlatformApplicationInfo registered");
                return;
            }
            AppShortName = oPlatform.AppShortName;
            CompanyName = oPlatform.CompanyName;
            CompanyShortName = oPlatform.CompanyShortName;
            HostSystem = oPlatform.HostSystem;
        }

        public string AppShortName { get; }

        public string CompanyName { get; }

        public string CompanyShortName { get; }

        public string HostSystem { get; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
