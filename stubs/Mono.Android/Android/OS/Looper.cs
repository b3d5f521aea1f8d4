// Stand-in for Android.OS.Looper (Mono.Android): only the main (UI) thread's looper.
namespace Android.OS
{
    /// <summary>
    /// A thread's message loop; the host's UI thread is the only one here.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private Looper()
        {
        }

        /// <summary>
        /// The looper of the app's UI thread.
        /// </summary>
        public static Looper MainLooper { get; } = new Looper();
    }
}
