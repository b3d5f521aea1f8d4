// Stand-in for Android.OS.Handler (Mono.Android): posts work to the UI thread's queue, from any thread.
using System;
using Android.App;

namespace Android.OS
{
    /// <summary>
    /// Runs actions on the thread of its looper (the UI thread).
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        public Handler(Looper oLooper)
        {
        }

        /// <summary>
        /// Queues the action on the UI thread; false when the app no longer runs.
        /// </summary>
        public bool Post(Action fnAction)
        {
            AndroidHost oHost = AndroidHost.Current;
            oHost?.Post(fnAction);
            return oHost != null;
        }
    }
}
