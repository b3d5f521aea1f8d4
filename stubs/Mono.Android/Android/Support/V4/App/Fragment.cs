// Stand-in for Android.Support.V4.App.Fragment (Xamarin.Android.Support.v4): a part of a screen
// with its own view. A layout's <fragment class="..."/> creates it; the activity then runs it
// through OnCreate -> OnCreateView -> OnViewCreated -> OnStart -> OnResume and back through
// OnPause -> OnStop -> OnDestroy, and asks it for its options menu items when it asked for a menu.
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    /// <summary>
    /// A part of an activity's screen.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public View View { get; internal set; }

        internal bool MenuEnabled { get; private set; }

        /// <summary>
        /// Asks for OnCreateOptionsMenu and OnOptionsItemSelected calls.
        /// </summary>
        public void SetHasOptionsMenu(bool bHasMenu)
        {
            MenuEnabled = bHasMenu;
        }

        public virtual void OnCreate(Bundle oSavedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oSavedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(View oView, Bundle oSavedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu oMenu, MenuInflater oInflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem oItem)
        {
            return false;
        }
    }
}
