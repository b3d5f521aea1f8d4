// Stand-in for Android.App.ActivityAttribute (Mono.Android): the host reads Label for the action bar title.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Declares an activity's manifest settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
