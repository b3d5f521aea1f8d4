// Stand-in for Android.Content.PM.ConfigChanges (Mono.Android).
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Configuration changes an activity handles itself.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
