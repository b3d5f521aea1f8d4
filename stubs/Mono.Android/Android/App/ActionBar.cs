// Stand-in for Android.App.ActionBar (Mono.Android): its title shows in the host's screen dump.
namespace Android.App
{
    /// <summary>
    /// The bar at the top of an activity.
    /// </summary>
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar()
        {
        }

        public string Title { get; set; }
    }
}
