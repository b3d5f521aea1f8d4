using Android.App;
using Android.Support.V4.App;
using Android.Widget;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.App;
using QuameFen.Shared.Droid.Barcode;
using QuameFen.Shared.Droid.Integration.Camera;
using QuameFen.Shared.Droid.UI.PrivateProperty.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TinyIoC;

namespace Ranger.Examples
{
    /// <summary>
    /// Runs the app as Android would: creates the application, starts the launcher activity (or the
    /// one named), prints the screen, performs the commands given, waits for the activity to finish
    /// and prints the screen again.
    /// Arguments: [--session ID] [--set Key=Value]... [--event Subject=Description]... [--alert Title=Message]...
    /// [--login] [--lot ID] [--violation ID] [--wait SECONDS] [ACTIVITY CLASS] [COMMAND]...
    /// Commands: row:N, menu:ID_NAME, button:TEXT, back, result:ok|canceled, sleep:SECONDS, scan,
    /// photo:job|violation, types:MATCH_ID[:blank], dump.
    /// --session stores the session in the configuration as the sign-in screen would (SessionID);
    /// --set stores any other configuration value (CompanyID, UserName, DriverNumber, ...).
    /// --event logs an app event as the app's models do; --alert raises a logged alert through the
    /// app's alert manager once the app has started. scan runs the barcode scanner on the screen's
    /// activity and shows what it read as a notice. Once the app has started: --login checks the stored
    /// session as the splash does (the background models start); --lot loads the lot's violation types
    /// and violations from the back office (PPCompanyLotID); --violation selects that violation.
    /// photo launches the app's camera from the screen's activity (result:ok then takes the photo);
    /// types fills a spinner of the screen's activity with the lot's violation types and prints it.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            Type oActivityType = null;
            int iWaitSeconds = 10;
            List<string> oCommands = new List<string>();
            List<string[]> oAlerts = new List<string[]>();
            bool bLogin = false;
            long lLotID = 0, lViolationID = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--session")
                {
                    await oConfig.Set("SessionID", long.Parse(args[++i]));
                }
                else if (args[i] == "--set")
                {
                    string[] sPair = args[++i].Split('=', 2);
                    await (long.TryParse(sPair[1], out long lValue) ? oConfig.Set(sPair[0], lValue) : oConfig.Set(sPair[0], sPair[1]));
                }
                else if (args[i] == "--event")
                {
                    string[] sPair = args[++i].Split('=', 2);
                    await new AppEventModel().Add(sPair[0], sPair[1], AppEventCategoryType.General, AppEventPriorityType.Verbose);
                }
                else if (args[i] == "--alert")
                {
                    oAlerts.Add(args[++i].Split('=', 2));
                }
                else if (args[i] == "--login")
                {
                    bLogin = true;
                }
                else if (args[i] == "--lot")
                {
                    lLotID = long.Parse(args[++i]);
                }
                else if (args[i] == "--violation")
                {
                    lViolationID = long.Parse(args[++i]);
                }
                else if (args[i] == "--wait")
                {
                    iWaitSeconds = int.Parse(args[++i]);
                }
                else if (args[i].Contains(':') || args[i] == "back" || args[i] == "dump" || args[i] == "scan")
                {
                    oCommands.Add(args[i]);
                }
                else
                {
                    oActivityType = typeof(RangerApplication).Assembly.GetType(args[i], true);
                }
            }

            using AndroidHost oHost = AndroidHost.Start();
            foreach (string[] sAlert in oAlerts)
            {
                TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>().Notify(sAlert[0], sAlert[1], RangerAlertType.TimedAndLogged, AlertPriority.Normal);
            }
            if (bLogin)
            {
                await new SessionModel().CheckLogin();
            }
            ViolationModel oViolations = new ViolationModel();
            if (lLotID > 0)
            {
                await oConfig.Set("PPCompanyLotID", lLotID);
                Console.WriteLine("lot " + lLotID + " loaded: " + (await oViolations.ExecuteListDeviceConfigBySessionAndLot(lLotID)).Success);
            }
            if (lViolationID > 0)
            {
                Console.WriteLine("violation " + lViolationID + " selected: " + await oViolations.SetSelectedViolation(await oViolations.GetViolation(lViolationID)));
            }
            Activity oActivity = oHost.StartActivity(oActivityType);
            Console.Write(oHost.DumpScreen());
            foreach (string sCommand in oCommands)
            {
                string[] sParts = sCommand.Split(':', 2);
                Console.WriteLine("> " + sCommand);
                switch (sParts[0])
                {
                    case "row": oHost.TapListRow(int.Parse(sParts[1])); break;
                    case "menu": oHost.TapMenuItem(oHost.GetId(sParts[1])); break;
                    case "button": oHost.PressDialogButton(sParts[1]); break;
                    case "back": oHost.Back(); break;
                    case "result": oHost.DeliverResult(sParts[1] == "ok" ? Result.Ok : Result.Canceled); break;
                    case "sleep": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(sParts[1]))); break;
                    case "scan": Scan(oHost); break;
                    case "photo": Photo(oHost.TopActivity, sParts[1] == "job"); break;
                    case "types": await Types(oHost, sParts[1]); break;
                    default: Console.Write(oHost.DumpScreen()); break;
                }
            }
            bool bFinished = oHost.WaitForFinish(oActivity, TimeSpan.FromSeconds(iWaitSeconds));
            Console.WriteLine(bFinished ? "activity finished" : "activity still running after " + iWaitSeconds + " s");
            Console.Write(oHost.DumpScreen());
            return 0;
        }

        /// <summary>
        /// Launches the registered camera from the activity on its UI thread, as a tap would.
        /// </summary>
        private static void Photo(Activity oActivity, bool bJob)
        {
            AndroidCamera oCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
            oActivity.RunOnUiThread(() => Console.WriteLine("camera launched: " + (bJob ? oCamera.LaunchJobPhoto(oActivity) : oCamera.LaunchViolationPhoto(oActivity))));
        }

        /// <summary>
        /// Fills a new spinner of the screen's activity with RangerViolationTypeListManager (MATCH_ID
        /// to select, ":blank" for the placeholder row), prints its rows (* selected), then populates again.
        /// </summary>
        private static async Task Types(AndroidHost oHost, string sArgument)
        {
            string[] sParts = sArgument.Split(':');
            Spinner oSpinner = new Spinner(oHost.TopActivity);
            RangerViolationTypeListManager oManager = new RangerViolationTypeListManager((FragmentActivity)oHost.TopActivity, oSpinner, sParts.Length > 1 && sParts[1] == "blank");
            Console.WriteLine("populated: " + await oManager.Populate(new ViolationType { ViolationTypeID = long.Parse(sParts[0]) }));
            oHost.WaitFor(() => oSpinner.Adapter != null, TimeSpan.FromSeconds(10));
            for (int i = 0; i < oSpinner.Adapter.Count; i++)
            {
                TextView oRow = (TextView)oSpinner.Adapter.GetView(i, null, oSpinner);
                Console.WriteLine("spinner " + (i == oSpinner.SelectedItemPosition ? "*" : " ") + "[" + i + "] \"" + oRow.Text + "\"");
            }
            Console.WriteLine("populated again: " + await oManager.Populate(null));
        }

        /// <summary>
        /// Scans with the app's CameraBarcodeScanner; its callback shows the text read as a notice.
        /// </summary>
        private static void Scan(AndroidHost oHost)
        {
            Activity oActivity = oHost.TopActivity;
            using ManualResetEventSlim oDone = new ManualResetEventSlim();
            new CameraBarcodeScanner().ScanBarcodeAsync(oActivity, sBarcode =>
            {
                Toast.MakeText(oActivity, "Barcode: " + (sBarcode ?? "(none)"), ToastLength.Long).Show();
                oDone.Set();
            });
            oDone.Wait(TimeSpan.FromSeconds(30));
        }
    }
}
