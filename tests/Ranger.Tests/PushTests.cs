using System.Text;
using Android.App;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Messenger;
using Ranger.Server.SignalR;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;

namespace Ranger.Tests
{
    public class PushTests
    {
        [Fact]
        public async Task ViolationChangedOnTheServer_ChangesTheLocalRow()
        {
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = await StartLoggedIn(oServer);
            ViolationModel oModel = new ViolationModel();

            // The answer lists the sessions the change was pushed to, and it must include 1001,
            // the session StartLoggedIn reaches.
            JObject oAnswer = await Post(oServer, "BackOffice/ChangeViolation", new JObject() { ["violationID"] = 9002, ["status"] = "TOWED" });

            Assert.Contains(1001L, oAnswer["Sessions"].Values<long>());
            // The local row changes only after the push is handled, so the status is polled until
            // it reads TOWED.
            await TestEnvironment.WaitFor(async () => (await oModel.GetViolation(9002)).Status == "TOWED");
        }

        [Fact]
        public async Task PatrolAssignedUpdatedAndUnassignedOnTheServer_AreFollowedByTheLocalPatrols()
        {
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = await StartLoggedIn(oServer);

            // Assigning job 802 to session 1001 creates a local patrol row with status ASSIGNED.
            await Post(oServer, "BackOffice/AssignPatrol", new JObject() { ["patrolJobID"] = 802, ["SessionID"] = 1001 });
            await TestEnvironment.WaitFor(async () => (await new PatrolDataModel().QueryByPatrolID(802))?.Status == "ASSIGNED");
            // Posting the same job again with Notes changes the notes on the local row.
            await Post(oServer, "BackOffice/AssignPatrol", new JObject() { ["patrolJobID"] = 802, ["SessionID"] = 1001, ["Notes"] = "Gate code 4411" });
            await TestEnvironment.WaitFor(async () => (await new PatrolDataModel().QueryByPatrolID(802))?.Notes == "Gate code 4411");
            // A post with no SessionID unassigns the job, and the local row goes away, so the
            // query returns null.
            await Post(oServer, "BackOffice/AssignPatrol", new JObject() { ["patrolJobID"] = 802 });
            await TestEnvironment.WaitFor(async () => await new PatrolDataModel().QueryByPatrolID(802) == null);
        }

        [Fact]
        public async Task MessageOfAnotherType_GoesToTheMessageProcessor()
        {
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = await StartLoggedIn(oServer);
            // Matches the processor's trace line for a message of type 1007, up to the comma after
            // the type.
            LineCatcher oLog = new LineCatcher("[MessageProcessorBackgroundTask:PerformTask] oMessage=SignalRMessage{MessageType=1007,");
            TextWriter oError = Console.Error;
            // The catcher replaces standard error only for this test, and the finally block
            // restores the saved writer so later output is not swallowed.
            Console.SetError(oLog);
            try
            {
                // A type the device does not name arrives by its number, as Json.NET sends an enum.
                Assert.True(PushHub.Of(oServer.Store).Send(1001, "1007", "permit", "501") > 0);

                // The parameters arrive as sent, joined by a comma, and the wait gives up after 10
                // seconds.
                Assert.EndsWith("Parameters=permit,501", await oLog.Found.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                Console.SetError(oError);
            }
        }

        /// <summary>
        /// A fresh database with the session and lot 501's violations, the app started, Login
        /// published, and the push connection up (the first push that reaches it is the only one sent).
        /// </summary>
        private static async Task<AndroidHost> StartLoggedIn(BackOffice oServer)
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            // Lists lot 501's device config first, so the violations, 9002 among them, are in the
            // local store before the app starts.
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(501)).Success);
            AndroidHost oHost = AndroidHost.Start();
            await new SessionEventMessage() { SessionEvent = SessionEvent.Login }.PublishAsync();
            // Retries a send to session 1001 until it reaches at least one connection, which shows
            // that the link is up; WaitFor stops at the first success.
            await TestEnvironment.WaitFor(async () => PushHub.Of(oServer.Store).Send(1001, "1000") > 0);
            return oHost;
        }

        private static async Task<JObject> Post(BackOffice oServer, string sPath, JObject oPayload)
        {
            using HttpClient oClient = new HttpClient();
            // Wraps the payload in a Payload envelope and posts it as UTF-8 JSON.
            HttpResponseMessage oResponse = await oClient.PostAsync(oServer.Url + "/" + sPath, new StringContent(new JObject() { ["Payload"] = oPayload }.ToString(), Encoding.UTF8, "application/json"));
            // Unwraps the reply's Payload and requires ErrorInfo.Number to be 0, so a server-side
            // error fails the test here.
            JObject oAnswer = (JObject)JObject.Parse(await oResponse.Content.ReadAsStringAsync())["Payload"];
            Assert.Equal(0, (int)oAnswer["ErrorInfo"]["Number"]);
            return oAnswer;
        }

        /// <summary>
        /// Stands in for the trace output; Found gets the first line that holds the text.
        /// </summary>
        private sealed class LineCatcher : TextWriter
        {
            private readonly string m_sStart;

            public LineCatcher(string sStart)
            {
                m_sStart = sStart;
            }

            /// <summary>
            /// RunContinuationsAsynchronously keeps the awaiting test from continuing on the
            /// writing thread inside WriteLine.
            /// </summary>
            public TaskCompletionSource<string> Found { get; } = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

            public override Encoding Encoding => Encoding.UTF8;

            public override void WriteLine(string sLine)
            {
                // Only WriteLine(string) is overridden. Null lines are skipped, and TrySetResult
                // keeps the first matching line and ignores later ones.
                if (sLine?.Contains(m_sStart) == true)
                {
                    Found.TrySetResult(sLine);
                }
            }
        }
    }
}
