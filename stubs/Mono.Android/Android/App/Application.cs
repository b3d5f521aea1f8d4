// Stand-in for Android.App.Application (Mono.Android): the AndroidHost creates the class the
// manifest names and calls OnCreate before any activity starts.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// The app's process-wide object.
    /// </summary>
    public class Application : Context
    {
        public Application()
        {
        }

        protected Application(IntPtr oHandle, JniHandleOwnership eTransfer) : base(oHandle, eTransfer)
        {
        }

        /// <summary>
        /// The running app's application object.
        /// </summary>
        public static Context Context => AndroidHost.Current?.Application;

        public virtual void OnCreate()
        {
        }
    }
}
