using System.Collections;
using System.Reflection;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Messenger;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Ranger.Tests
{
    /// <summary>
    /// Gives each test a fresh database folder and the configuration a saved session would leave.
    /// </summary>
    public static class TestEnvironment
    {
        public static string NewDataFolder()
        {
            // Ends the previous test's session, so its background models stop.
            new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync().Wait();
            // and drops its subscribers: each test's app start subscribes its own background models.
            IList oSubscriptions = (IList)typeof(BririDex.Shared.Core.Messenger.BaseMessage).GetField("s_oSubscriptions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (oSubscriptions)
            {
                oSubscriptions.Clear();
            }
            string sFolder = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            Environment.SetEnvironmentVariable("RANGER_DATA_FOLDER", sFolder);
            // A fresh external storage too: no test's uploader sends another test's photos.
            Environment.SetEnvironmentVariable("RANGER_EXTERNAL_STORAGE", Path.Combine(sFolder, "sdcard"));
            return sFolder;
        }

        public static async Task StoreSession(long lSessionID = 1001, long lCompanyID = 7)
        {
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            await oConfig.Set("SessionID", lSessionID);
            await oConfig.Set("CompanyID", lCompanyID);
        }

        /// <summary>
        /// Waits until the condition holds, checking every 100 ms; fails after iSeconds.
        /// </summary>
        public static async Task WaitFor(Func<Task<bool>> fnCondition, int iSeconds = 20)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(iSeconds);
            while (!await fnCondition())
            {
                Assert.True(DateTime.Now < dtEnd, "timed out");
                await Task.Delay(100);
            }
        }
    }
}
