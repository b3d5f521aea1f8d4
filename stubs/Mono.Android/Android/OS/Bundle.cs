// Stand-in for Android.OS.Bundle (Mono.Android): saved state; the host never restores state, so it is always null.
namespace Android.OS
{
    /// <summary>
    /// Saved instance state (passed as null by the host).
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }
}
