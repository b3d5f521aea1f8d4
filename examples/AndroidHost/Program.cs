using Android.App;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Droid.App;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ranger.Examples
{
    /// <summary>
    /// Runs the app as Android would: creates the application, starts the launcher activity (or the
    /// one named), prints the screen, performs the commands given, waits for the activity to finish
    /// and prints the screen again.
    /// Arguments: [--session ID] [--set Key=Value]... [--wait SECONDS] [ACTIVITY CLASS] [COMMAND]...
    /// Commands: row:N, menu:ID_NAME, button:TEXT, back, result:ok|canceled, sleep:SECONDS, dump.
    /// --session stores the session in the configuration as the sign-in screen would (SessionID);
    /// --set stores any other configuration value (CompanyID, UserName, DriverNumber, ...).
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            Type oActivityType = null;
            int iWaitSeconds = 10;
            List<string> oCommands = new List<string>();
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
                else if (args[i] == "--wait")
                {
                    iWaitSeconds = int.Parse(args[++i]);
                }
                else if (args[i].Contains(':') || args[i] == "back" || args[i] == "dump")
                {
                    oCommands.Add(args[i]);
                }
                else
                {
                    oActivityType = typeof(RangerApplication).Assembly.GetType(args[i], true);
                }
            }

            using AndroidHost oHost = AndroidHost.Start();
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
                    default: Console.Write(oHost.DumpScreen()); break;
                }
            }
            bool bFinished = oHost.WaitForFinish(oActivity, TimeSpan.FromSeconds(iWaitSeconds));
            Console.WriteLine(bFinished ? "activity finished" : "activity still running after " + iWaitSeconds + " s");
            Console.Write(oHost.DumpScreen());
            return 0;
        }
    }
}
