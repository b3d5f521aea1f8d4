// Stand-in for Android.Support.V4.App.FragmentActivity (Xamarin.Android.Support.v4): an activity
// that hosts support fragments.
namespace Android.Support.V4.App
{
    /// <summary>
    /// An activity whose layout may hold fragments.
    /// </summary>
    public class FragmentActivity : Android.App.Activity
    {
    }
}
