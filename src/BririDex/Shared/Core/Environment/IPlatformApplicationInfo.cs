namespace BririDex.Shared.Core.Environment
{
    /// <summary>
    /// The names of the app and its company as the platform gives them; registered once at the
    /// app's start.
    /// </summary>
    public interface IPlatformApplicationInfo
    {
        string AppShortName { get; }

        string CompanyName { get; }

        string CompanyShortName { get; }

        /// <summary>
        /// The back-office system the app works against (for example "TEST").
        /// </summary>
        string HostSystem { get; }
    }
}
