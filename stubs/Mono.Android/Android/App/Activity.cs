// Stand-in for Android.App.Activity (Mono.Android): one screen. The AndroidHost drives its life
// cycle (OnCreate -> OnStart -> OnResume; OnPause -> OnStop -> OnDestroy) on its UI thread and
// dispatches each step to the fragments its layout attached.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the app.
    /// </summary>
    public class Activity : Context
    {
        private View m_oContentView;

        public Application Application => AndroidHost.Current.Application;

        public ActionBar ActionBar { get; } = new ActionBar();

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public MenuInflater MenuInflater => new MenuInflater();

        public bool IsDestroyed { get; private set; }

        internal List<Android.Support.V4.App.Fragment> Fragments { get; } = new List<Android.Support.V4.App.Fragment>();

        internal View ContentView => m_oContentView;

        internal Menu OptionsMenu { get; private set; }

        internal bool IsStarted { get; private set; }

        internal bool IsResumed { get; private set; }

        /// <summary>
        /// Inflates the layout resource as this activity's whole screen.
        /// </summary>
        public void SetContentView(int iLayoutResID)
        {
            m_oContentView = LayoutInflater.Inflate(iLayoutResID, null, false);
        }

        public View FindViewById(int iId)
        {
            return m_oContentView?.FindViewById(iId);
        }

        public T FindViewById<T>(int iId) where T : View
        {
            return (T)FindViewById(iId);
        }

        /// <summary>
        /// Runs the action on the UI thread: at once when called there, otherwise queued.
        /// </summary>
        public void RunOnUiThread(Action fnAction)
        {
            AndroidHost.Current.RunOnUiThread(fnAction);
        }

        /// <summary>
        /// Starts another app's activity (such as the camera); AndroidHost.DeliverResult later brings
        /// its result to OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent oIntent, int iRequestCode)
        {
            AndroidHost.Current.StartForResult(this, oIntent, iRequestCode);
        }

        /// <summary>
        /// Closes this activity (from any thread); the UI thread then pauses, stops and destroys it.
        /// </summary>
        public void Finish()
        {
            AndroidHost.Current?.RunOnUiThread(() => AndroidHost.Current.Remove(this));
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu oMenu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem oItem)
        {
            return false;
        }

        protected internal virtual void OnActivityResult(int iRequestCode, Result eResultCode, Intent oData)
        {
        }

        protected internal virtual void OnCreate(Bundle oSavedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Creates the fragment of a layout's &lt;fragment&gt; element, runs it up to the activity's
        /// state and returns its view.
        /// </summary>
        internal View AttachFragment(Android.Support.V4.App.Fragment oFragment, ViewGroup oParent, int iId)
        {
            oFragment.Activity = this as Android.Support.V4.App.FragmentActivity;
            Fragments.Add(oFragment);
            oFragment.OnCreate(null);
            View oView = oFragment.OnCreateView(LayoutInflater, oParent, null) ?? new ViewGroup(this);
            oView.Fragment = oFragment;
            if (iId != 0)
            {
                oView.Id = iId;
            }
            oFragment.View = oView;
            oFragment.OnViewCreated(oView, null);
            if (IsStarted)
            {
                oFragment.OnStart();
            }
            if (IsResumed)
            {
                oFragment.OnResume();
            }
            return oView;
        }

        private void EachFragment(Action<Android.Support.V4.App.Fragment> fnStep)
        {
            foreach (Android.Support.V4.App.Fragment oFragment in Fragments.ToArray())
            {
                fnStep(oFragment);
            }
        }

        internal void PerformStart()
        {
            OnStart();
            IsStarted = true;
            EachFragment(f => f.OnStart());
        }

        /// <summary>
        /// Resumes the activity and its fragments; on the first resume the options menu is made
        /// (the activity's, then that of each fragment that asked for one).
        /// </summary>
        internal void PerformResume()
        {
            OnResume();
            IsResumed = true;
            EachFragment(f => f.OnResume());
            if (OptionsMenu == null)
            {
                Menu oMenu = new Menu();
                OnCreateOptionsMenu(oMenu);
                EachFragment(f => { if (f.MenuEnabled) f.OnCreateOptionsMenu(oMenu, MenuInflater); });
                OptionsMenu = oMenu;
            }
        }

        internal void PerformPause()
        {
            EachFragment(f => f.OnPause());
            IsResumed = false;
            OnPause();
        }

        internal void PerformStop()
        {
            EachFragment(f => f.OnStop());
            IsStarted = false;
            OnStop();
        }

        internal void PerformDestroy()
        {
            EachFragment(f => f.OnDestroy());
            OnDestroy();
            IsDestroyed = true;
        }
    }
}
