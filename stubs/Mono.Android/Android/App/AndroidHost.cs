// Part of the Mono.Android stand-in (no SDK counterpart): does the Android OS's part of running the
// app. It reads AndroidManifest.xml and the Resources folder from the app's folder, runs a UI thread
// (with a SynchronizationContext, so awaits in UI code come back to it), creates the application
// class the manifest names and calls OnCreate, starts activities and drives their life cycle,
// passes taps (list row, menu item, dialog button, back) and results of other apps' activities,
// and prints the screen as text. One app runs at a time (Current).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// The Android OS as far as one running app needs it.
    /// </summary>
    public sealed class AndroidHost : IDisposable
    {
        private readonly BlockingCollection<Action> m_oQueue = new BlockingCollection<Action>();
        private readonly Thread m_oUiThread;
        private readonly List<Activity> m_oStack = new List<Activity>();
        private readonly List<AlertDialog> m_oDialogs = new List<AlertDialog>();
        private readonly List<string> m_oNotices = new List<string>();
        private readonly List<string> m_oErrors = new List<string>();
        private Activity m_oWaitingActivity;
        private Intent m_oWaitingIntent;
        private int m_iWaitingRequestCode;

        private AndroidHost(string sAppFolder)
        {
            Package = new AppPackage(sAppFolder);
            m_oUiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            m_oUiThread.Start();
        }

        /// <summary>
        /// The running app, or null.
        /// </summary>
        public static AndroidHost Current { get; private set; }

        public Application Application { get; private set; }

        /// <summary>
        /// The activity on screen, or null.
        /// </summary>
        public Activity TopActivity => m_oStack.LastOrDefault();

        internal AppPackage Package { get; }

        /// <summary>
        /// Starts the app of the folder (default: this program's folder, holding AndroidManifest.xml
        /// and Resources/): creates the application class the manifest names and calls its OnCreate.
        /// A running app is stopped first.
        /// </summary>
        public static AndroidHost Start(string sAppFolder = null)
        {
            Current?.Dispose();
            AndroidHost oHost = new AndroidHost(sAppFolder ?? AppContext.BaseDirectory);
            Current = oHost;
            oHost.Invoke(() =>
            {
                Type oType = oHost.Package.ApplicationClass != null ? AppPackage.FindType(oHost.Package.ApplicationClass) : typeof(Application);
                oHost.Package.UseResourcesOf(oType.Assembly);
                ConstructorInfo oJavaCtor = oType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
                oHost.Application = (Application)(oJavaCtor != null ? oJavaCtor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(oType));
                oHost.Application.OnCreate();
            });
            return oHost;
        }

        /// <summary>
        /// Starts an activity (default: the manifest's launcher activity) over the current one and
        /// returns it once it has been created, started and resumed.
        /// </summary>
        public Activity StartActivity(Type oActivityType = null)
        {
            Activity oActivity = null;
            Invoke(() =>
            {
                Type oType = oActivityType ?? AppPackage.FindType(Package.LauncherActivity);
                Console.Error.WriteLine("[AndroidHost] START " + oType.FullName);
                PauseTop();
                oActivity = (Activity)Activator.CreateInstance(oType);
                string sLabel = oType.GetCustomAttribute<ActivityAttribute>()?.Label ?? Package.ApplicationLabel;
                oActivity.ActionBar.Title = Package.ResolveText(sLabel);
                m_oStack.Add(oActivity);
                oActivity.OnCreate(null);
                oActivity.PerformStart();
                oActivity.PerformResume();
            });
            Invoke(() => { });
            return oActivity;
        }

        /// <summary>
        /// Waits until the condition holds; false on timeout.
        /// </summary>
        public bool WaitFor(Func<bool> fnCondition, TimeSpan oTimeout)
        {
            DateTime dtEnd = DateTime.UtcNow + oTimeout;
            while (!fnCondition())
            {
                if (DateTime.UtcNow > dtEnd)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            Invoke(() => { });
            return true;
        }

        /// <summary>
        /// Waits until the activity has been destroyed; false on timeout.
        /// </summary>
        public bool WaitForFinish(Activity oActivity, TimeSpan oTimeout)
        {
            return WaitFor(() => oActivity.IsDestroyed, oTimeout);
        }

        /// <summary>
        /// The id of Resource.Id.&lt;name&gt;, for naming views and menu items in commands.
        /// </summary>
        public int GetId(string sName)
        {
            return Package.ParseId("@id/" + sName);
        }

        /// <summary>
        /// Taps a row of a list (by row number; the list by id, default the first one on screen). On a
        /// spinner this selects the row.
        /// </summary>
        public void TapListRow(int iRow, int iListId = 0)
        {
            Invoke(() =>
            {
                AdapterView oList = FindAdapterViews(TopActivity?.ContentView).FirstOrDefault(v => iListId == 0 || v.Id == iListId)
                    ?? throw new InvalidOperationException("No list on screen");
                if (oList is AbsSpinner oSpinner)
                {
                    oSpinner.SetSelection(iRow);
                    return;
                }
                IAdapter oAdapter = oList.RawAdapter;
                if (oAdapter == null || iRow < 0 || iRow >= oAdapter.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(iRow), "The list has no row " + iRow);
                }
                oList.PerformItemClick(oAdapter.GetView(iRow, null, oList), iRow, oAdapter.GetItemId(iRow));
            });
            Invoke(() => { });
        }

        /// <summary>
        /// Taps an options menu item: the activity handles it first, then each fragment with a menu.
        /// </summary>
        public void TapMenuItem(int iItemId)
        {
            Invoke(() =>
            {
                Activity oActivity = TopActivity;
                IMenuItem oItem = oActivity?.OptionsMenu?.FindItem(iItemId) ?? throw new InvalidOperationException("No menu item " + iItemId + " on screen");
                bool bHandled = oActivity.OnOptionsItemSelected(oItem);
                foreach (Android.Support.V4.App.Fragment oFragment in oActivity.Fragments.Where(f => f.MenuEnabled))
                {
                    bHandled = bHandled || oFragment.OnOptionsItemSelected(oItem);
                }
            });
            Invoke(() => { });
        }

        /// <summary>
        /// Presses the button with this text on the dialog in front: its handler runs, the dialog closes.
        /// </summary>
        public void PressDialogButton(string sText)
        {
            Invoke(() =>
            {
                AlertDialog oDialog = m_oDialogs.LastOrDefault() ?? throw new InvalidOperationException("No dialog on screen");
                AlertDialog.Button oButton = oDialog.Buttons.FirstOrDefault(b => b.Text == sText) ?? throw new InvalidOperationException("No button " + sText);
                oButton.Handler?.Invoke(oDialog, new DialogClickEventArgs(oButton.Which));
                m_oDialogs.Remove(oDialog);
            });
            Invoke(() => { });
        }

        /// <summary>
        /// The back key: closes the dialog in front, or else calls the activity's OnBackPressed.
        /// </summary>
        public void Back()
        {
            Invoke(() =>
            {
                if (m_oDialogs.Count > 0)
                {
                    m_oDialogs.RemoveAt(m_oDialogs.Count - 1);
                }
                else
                {
                    TopActivity?.OnBackPressed();
                }
            });
            Invoke(() => { });
        }

        /// <summary>
        /// Ends the other app's activity started with StartActivityForResult (such as the camera):
        /// the waiting activity gets OnActivityResult and is resumed. A camera that ends with Ok has
        /// taken its photo first.
        /// </summary>
        public void DeliverResult(Result eResult, Intent oData = null)
        {
            Invoke(() =>
            {
                Activity oActivity = m_oWaitingActivity ?? throw new InvalidOperationException("No activity waits for a result");
                if (eResult == Result.Ok && m_oWaitingIntent.Action == Android.Provider.MediaStore.ActionImageCapture)
                {
                    CameraApp.TakePhoto(m_oWaitingIntent);
                }
                m_oWaitingActivity = null;
                m_oWaitingIntent = null;
                oActivity.OnActivityResult(m_iWaitingRequestCode, eResult, oData);
                ResumeTop();
            });
            Invoke(() => { });
        }

        /// <summary>
        /// The screen as text: the activity and its title, the options menu, the view tree (ids, texts,
        /// list rows), dialogs, a pending request to another app, notices and crashes.
        /// </summary>
        public string DumpScreen()
        {
            StringBuilder oOut = new StringBuilder();
            Invoke(() =>
            {
                Activity oActivity = TopActivity;
                oOut.AppendLine("== screen ==");
                if (oActivity == null)
                {
                    oOut.AppendLine("activity: none");
                }
                else
                {
                    oOut.AppendLine("activity: " + oActivity.GetType().FullName + (oActivity.IsResumed ? "" : " (paused)"));
                    oOut.AppendLine("title: " + oActivity.ActionBar.Title);
                    List<Menu.Item> oItems = oActivity.OptionsMenu?.Items ?? new List<Menu.Item>();
                    if (oItems.Count > 0)
                    {
                        oOut.AppendLine("menu:" + string.Concat(oItems.Select(i => " [" + i.Title + " @id/" + Package.GetName("Id", i.ItemId) + "]")));
                    }
                    oActivity.ContentView?.Dump(oOut, "", Package);
                }
                foreach (AlertDialog oDialog in m_oDialogs)
                {
                    oOut.AppendLine("dialog: " + oDialog.Title + " | " + (oDialog.Message ?? "").Replace("\n", "\\n") + " |" + string.Concat(oDialog.Buttons.Select(b => " [" + b.Text + "]")));
                }
                if (m_oWaitingActivity != null)
                {
                    oOut.AppendLine("waiting for result: " + m_oWaitingIntent + " (request " + m_iWaitingRequestCode + ")");
                }
                m_oNotices.ForEach(s => oOut.AppendLine("notice: " + s.Replace("\n", "\\n")));
                m_oErrors.ForEach(s => oOut.AppendLine("crash: " + s));
            });
            return oOut.ToString();
        }

        /// <summary>
        /// Closes every activity and stops the UI thread.
        /// </summary>
        public void Dispose()
        {
            if (m_oQueue.IsAddingCompleted)
            {
                return;
            }
            Invoke(() =>
            {
                while (m_oStack.Count > 0)
                {
                    Remove(m_oStack[m_oStack.Count - 1]);
                }
            });
            m_oQueue.CompleteAdding();
            m_oUiThread.Join(TimeSpan.FromSeconds(5));
            if (Current == this)
            {
                Current = null;
            }
        }

        internal void RunOnUiThread(Action fnAction)
        {
            if (Thread.CurrentThread == m_oUiThread)
            {
                fnAction();
            }
            else
            {
                Post(fnAction);
            }
        }

        internal void StartForResult(Activity oActivity, Intent oIntent, int iRequestCode)
        {
            RunOnUiThread(() =>
            {
                Console.Error.WriteLine("[AndroidHost] START FOR RESULT " + oIntent + " request=" + iRequestCode);
                PauseTop();
                m_oWaitingActivity = oActivity;
                m_oWaitingIntent = oIntent;
                m_iWaitingRequestCode = iRequestCode;
            });
        }

        /// <summary>
        /// Destroys a finished activity; when it was on screen, the one below it resumes.
        /// </summary>
        internal void Remove(Activity oActivity)
        {
            if (oActivity.IsDestroyed || !m_oStack.Contains(oActivity))
            {
                return;
            }
            Console.Error.WriteLine("[AndroidHost] FINISH " + oActivity.GetType().FullName);
            bool bWasTop = oActivity == TopActivity;
            if (oActivity.IsResumed)
            {
                oActivity.PerformPause();
            }
            if (oActivity.IsStarted)
            {
                oActivity.PerformStop();
            }
            oActivity.PerformDestroy();
            m_oStack.Remove(oActivity);
            if (bWasTop && m_oWaitingActivity == null)
            {
                ResumeTop();
            }
        }

        internal void ShowDialog(AlertDialog oDialog)
        {
            RunOnUiThread(() => m_oDialogs.Add(oDialog));
        }

        internal void AddNotice(string sText)
        {
            RunOnUiThread(() => m_oNotices.Add(sText));
        }

        private void PauseTop()
        {
            Activity oTop = TopActivity;
            if (oTop != null && oTop.IsResumed)
            {
                oTop.PerformPause();
                oTop.PerformStop();
            }
        }

        private void ResumeTop()
        {
            Activity oTop = TopActivity;
            if (oTop != null && !oTop.IsResumed)
            {
                oTop.PerformStart();
                oTop.PerformResume();
            }
        }

        private static IEnumerable<AdapterView> FindAdapterViews(View oView)
        {
            if (oView == null || oView.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            if (oView is AdapterView oList)
            {
                yield return oList;
            }
            else if (oView is ViewGroup oGroup)
            {
                for (int i = 0; i < oGroup.ChildCount; i++)
                {
                    foreach (AdapterView oFound in FindAdapterViews(oGroup.GetChildAt(i)))
                    {
                        yield return oFound;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; its exception is thrown here.
        /// </summary>
        private void Invoke(Action fnAction)
        {
            if (Thread.CurrentThread == m_oUiThread)
            {
                fnAction();
                return;
            }
            ExceptionDispatchInfo oError = null;
            using (ManualResetEventSlim oDone = new ManualResetEventSlim())
            {
                m_oQueue.Add(() =>
                {
                    try
                    {
                        fnAction();
                    }
                    catch (Exception e)
                    {
                        oError = ExceptionDispatchInfo.Capture(e);
                    }
                    oDone.Set();
                });
                oDone.Wait();
            }
            oError?.Throw();
        }

        internal void Post(Action fnAction)
        {
            try
            {
                m_oQueue.Add(fnAction);
            }
            catch (InvalidOperationException)
            {
                // The app was stopped; work posted after that is dropped, as in a killed process.
            }
        }

        /// <summary>
        /// The UI thread: runs queued work in order; an exception thrown by posted work is an app
        /// crash, logged and listed in the dump.
        /// </summary>
        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            foreach (Action fnAction in m_oQueue.GetConsumingEnumerable())
            {
                try
                {
                    fnAction();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[AndroidHost] FATAL EXCEPTION " + e);
                    m_oErrors.Add(e.GetType().Name + ": " + e.Message);
                }
            }
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            private readonly AndroidHost m_oHost;

            public UiSynchronizationContext(AndroidHost oHost)
            {
                m_oHost = oHost;
            }

            public override void Post(SendOrPostCallback fnCallback, object oState)
            {
                m_oHost.Post(() => fnCallback(oState));
            }

            public override void Send(SendOrPostCallback fnCallback, object oState)
            {
                m_oHost.Invoke(() => fnCallback(oState));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
