using BririDex.Shared.Core.Database.Outbox;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.Session;
using Ranger.Tests.Outbox.Logged;
using Ranger.Tests.Outbox.Unrouted;

namespace Ranger.Tests
{
    public class OutboxTests
    {
        [Fact]
        public async Task AppEvents_AreListedByMinimumPriorityNewestFirst()
        {
            TestEnvironment.NewDataFolder();
            AppEventModel oModel = new AppEventModel();
            await oModel.Add("Location Update", "fix", AppEventCategoryType.Location, AppEventPriorityType.Informative);
            await oModel.Add("Outbox", "detail", AppEventCategoryType.General, AppEventPriorityType.Verbose);

            List<AppEvent> oAll = await oModel.GetAppEvents(AppEventPriorityType.Verbose);
            List<AppEvent> oInformative = await oModel.GetAppEvents(AppEventPriorityType.Informative);

            Assert.Equal(new[] { "Outbox", "Location Update" }, oAll.Select(e => e.Subject));
            Assert.Equal("Location Update", Assert.Single(oInformative).Subject);
            Assert.Matches(@"^ID #1 created \w{3}, \w{3} \d+ @ \d+:\d\d:\d\d [AP]M$", oInformative[0].GetFormattedIdAndDateTime());
        }

        [Fact]
        public async Task RemoteLog_StoresTheEventOnTheServer_AndFailsWhenItIsStopped()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            AppEventModel oModel = new AppEventModel();
            await using (var oServer = await BackOffice.Start())
            {
                Assert.True((await oModel.RemoteLog("Violation Update", "Markers=10,20")).Success);
                JObject oStored = (JObject)Assert.Single(oServer.Store.Collection("appEvents"));
                Assert.Equal(("jdriver", "Violation Update", "Markers=10,20"), ((string)oStored["username"], (string)oStored["subject"], (string)oStored["description"]));
            }

            var oResult = await oModel.RemoteLog("Violation Update", "again");

            Assert.Equal((false, false), (oResult.Success, oResult.Executed));
        }

        [Fact]
        public async Task AppAlertModel_ListsTheAlertsItStored()
        {
            TestEnvironment.NewDataFolder();
            AppAlertModel oModel = new AppAlertModel();
            Assert.True(await oModel.Add("Violation Added", "Lot: Elm Plaza North"));
            Assert.True(await oModel.Add("Violation Deleted", "Lot: Elm Plaza Garage"));

            var oAlerts = await oModel.GetAppAlerts();

            Assert.Equal(new[] { "Violation Deleted", "Violation Added" }, oAlerts.Select(a => a.Title));
            Assert.Equal("Lot: Elm Plaza North", oAlerts[1].Message);
        }

        [Fact]
        public async Task Outbox_SendsMessagesQueuedWhileTheServerIsDown_InOrder_OnceItIsUp()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            OutboxBackgroundModel oOutbox = NewOutbox();
            try
            {
                Assert.True(oOutbox.Add(new RemoteLogOutboxMessage() { Subject = "first" }, new { ViolationID = 1 }));
                Assert.True(oOutbox.Add(new RemoteLogOutboxMessage() { Subject = "second" }, new { ViolationID = 2 }));
                await new SessionModel().CheckLogin();

                await WaitFor(async () => (await new AppEventModel().GetAppEvents(AppEventPriorityType.Verbose)).Count(e => e.Subject == "Outbox RemoteLogOutboxMessage Not Sent") >= 2);
                Assert.Equal(2, (await new OutboxDataModel().QueryMessages()).Count);

                await using var oServer = await BackOffice.Start();
                await WaitFor(async () => (await new OutboxDataModel().QueryMessages()).Count == 0);

                Assert.Equal(new[] { "first", "second" }, oServer.Store.Collection("appEvents").Select(e => (string)e["subject"]));
                Assert.Equal("{\"ViolationID\":1}", (string)oServer.Store.Collection("appEvents")[0]["description"]);
                Assert.Contains(await new AppEventModel().GetAppEvents(AppEventPriorityType.Verbose), e => e.Subject == "Outbox RemoteLogOutboxMessage Sent");
            }
            finally
            {
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        [Fact]
        public async Task Outbox_KeepsAMessageItCannotSend_WithoutHoldingBackLaterOnes_AndStopsOnLogout()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using var oServer = await BackOffice.Start();
            OutboxBackgroundModel oOutbox = NewOutbox();
            try
            {
                await new SessionModel().CheckLogin();
                oOutbox.Add(new UnroutedOutboxMessage(), null);
                oOutbox.Add(new RemoteLogOutboxMessage() { Subject = "after" }, null);

                await WaitFor(async () => oServer.Store.Collection("appEvents").Count == 1);
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
                oOutbox.Add(new RemoteLogOutboxMessage() { Subject = "logged out" }, null);
                await Task.Delay(1000);

                Assert.Equal("after", (string)Assert.Single(oServer.Store.Collection("appEvents"))["subject"]);
                Assert.Equal(new[] { typeof(UnroutedOutboxMessage).FullName, typeof(RemoteLogOutboxMessage).FullName },
                    (await new OutboxDataModel().QueryMessages()).Select(m => m.MessageTypeName));
            }
            finally
            {
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        private static OutboxBackgroundModel NewOutbox()
        {
            OutboxBackgroundModel oOutbox = new OutboxBackgroundModel();
            oOutbox.RegisterSender("Ranger.Tests.Outbox.Logged", () => new RemoteLogSender());
            return oOutbox;
        }

        private static async Task WaitFor(Func<Task<bool>> fnCondition, int iSeconds = 20)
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

namespace Ranger.Tests.Outbox.Logged
{
    public class RemoteLogOutboxMessage
    {
        public string Subject { get; set; }
    }

    /// <summary>
    /// Test-only sender: uploads the message through AppEventModel.RemoteLog and logs the attempt,
    /// as the app's senders do.
    /// </summary>
    public class RemoteLogSender : RangerModel, IOutboxSender
    {
        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            RemoteLogOutboxMessage oMessage = JsonConvert.DeserializeObject<RemoteLogOutboxMessage>(oOutboxMessage.MessageJson);
            var oResult = await new AppEventModel().RemoteLog(oMessage.Subject, oOutboxMessage.ContextJson);
            OutboxResult oOutboxResult = new OutboxResult(oResult.Success, oResult.TransactionMetaData);
            await LogAppEvent(oOutboxMessage, oOutboxResult);
            return oOutboxResult.Sent;
        }
    }
}

namespace Ranger.Tests.Outbox.Unrouted
{
    public class UnroutedOutboxMessage
    {
    }
}
