using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using System.Threading.Tasks;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Base of the app's fragments: the Android life cycle calls the Uf* hooks. UfPrepareForm makes
    /// the view, UfInitializeForm runs once the fragment's View is set, UfPopulateForm on every
    /// resume; the options menu comes from GetActionBarMenu when HasActionBarMenu says so.
    /// </summary>
    public class BaseFragment : Android.Support.V4.App.Fragment
    {
        public override void OnCreate(Bundle oBundle)
        {
            base.OnCreate(oBundle);
            Logger.Trace("[BaseFragment:OnCreate] " + GetType().Name);
            SetHasOptionsMenu(HasActionBarMenu());
        }

        public override View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            return UfPrepareForm(oInflater, oContainer, oBundle);
        }

        public override void OnViewCreated(View oView, Bundle oBundle)
        {
            base.OnViewCreated(oView, oBundle);
            UfInitializeForm(oView, oBundle);
        }

        public override async void OnResume()
        {
            base.OnResume();
            Logger.Trace("[BaseFragment:OnResume] " + GetType().Name);
            await UfPopulateForm();
        }

        public override void OnCreateOptionsMenu(IMenu oMenu, MenuInflater oInflater)
        {
            oInflater.Inflate(GetActionBarMenu(), oMenu);
            base.OnCreateOptionsMenu(oMenu, oInflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem oItem)
        {
            return HandleActionBarMenu(oItem) || base.OnOptionsItemSelected(oItem);
        }

        /// <summary>
        /// Makes the fragment's view (usually by inflating its layout).
        /// </summary>
        public virtual View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            return null;
        }

        /// <summary>
        /// Sets up the view once; View is already set when this runs.
        /// </summary>
        public virtual void UfInitializeForm(View oView, Bundle oBundle)
        {
        }

        /// <summary>
        /// Fills the view; runs on every resume, on the UI thread.
        /// </summary>
        public virtual async Task UfPopulateForm()
        {
        }

        /// <summary>
        /// True when the fragment adds the menu of GetActionBarMenu to the options menu.
        /// </summary>
        protected virtual bool HasActionBarMenu()
        {
            return false;
        }

        /// <summary>
        /// The menu resource of the fragment's options menu items.
        /// </summary>
        protected virtual int GetActionBarMenu()
        {
            return 0;
        }

        /// <summary>
        /// Handles a tap on an options menu item; true when handled.
        /// </summary>
        protected virtual bool HandleActionBarMenu(IMenuItem oItem)
        {
            return false;
        }
    }
}
