/*
 * Supplies application and company names on Android through IPlatformApplicationInfo. All four
 * properties start null and have protected setters, so only a subclass can fill them.
 */
using Android.Content;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Droid.Environment
{
    /// <summary>
    /// The Android application info: an app's subclass sets the names, typically from its string
    /// resources.
    /// </summary>
    public class AndroidApplicationInfo : IPlatformApplicationInfo
    {
        /// <summary>
        /// The context is used only to trace its package name; nothing from it is kept.
        /// </summary>
        public AndroidApplicationInfo(Context oContext)
        {
            Logger.Trace("[AndroidApplicationInfo:AndroidApplicationInfo] PackageName=" + oContext.PackageName);
        }

        public string AppShortName { get; protected set; }

        public string CompanyName { get; protected set; }

        public string CompanyShortName { get; protected set; }

        public string HostSystem { get; protected set; }

        /// <summary>
        /// Renders the object through StringUtilities.GetProperties.
        /// </summary>
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
