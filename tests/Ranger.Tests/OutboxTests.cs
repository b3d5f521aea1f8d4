/*
 * Covers the local app-event log and the background outbox that sends queued messages to the
 * server. The outbox tests store a session, start an AndroidHost and load lot 501's violations
 * while a server is up. Violation status updates are then queued as outbox messages and sent after
 * SessionModel.CheckLogin, and a logout event stops sending. Each test ends by publishing a logout
 * so sending stops. Delivery is observed by polling with TestEnvironment.WaitFor and by reading
 * server records through Violation.
 */
using Android.App;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.Session;
using Ranger.Tests.Outbox.Unrouted;
using TinyIoC;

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

            // A Verbose query returns both events, newest first; an Informative query drops the
            // Verbose one.
            List<AppEvent> oAll = await oModel.GetAppEvents(AppEventPriorityType.Verbose);
            List<AppEvent> oInformative = await oModel.GetAppEvents(AppEventPriorityType.Informative);

            Assert.Equal(new[] { "Outbox", "Location Update" }, oAll.Select(e => e.Subject));
            Assert.Equal("Location Update", Assert.Single(oInformative).Subject);
            // The first event added gets ID #1; the time is matched by pattern because it varies.
            Assert.Matches(@"^ID #1 created \w{3}, \w{3} \d+ @ \d+:\d\d:\d\d [AP]M$", oInformative[0].GetFormattedIdAndDateTime());
        }

        [Fact]
        public async Task Outbox_KeepsMessagesQueuedWhileTheServerIsDown_AndSendsThemInOrderOnceItIsUp()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            using AndroidHost oHost = AndroidHost.Start();
            ViolationModel oModel;
            // This server lives only long enough to load lot data, so later sends find none until
            // the second one starts.
            await using (BackOffice oFirst = await BackOffice.Start())
            {
                oModel = await LoadLot();
            }
            // Points the client at an address where these sends are expected to fail, so both
            // updates stay queued.
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            try
            {
                // True means the update was accepted locally and queued, not that it reached the
                // server.
                Assert.True(await oModel.UpdateViolationStatus(await oModel.GetViolation(9002), "TOWED", "first"));
                Assert.True(await oModel.UpdateViolationStatus(await oModel.GetViolation(9002), "CANCELLED", "second"));
                await new SessionModel().CheckLogin();

                // Both queued messages must log a Not Sent event before the count confirms they
                // are still in the outbox.
                await TestEnvironment.WaitFor(async () => (await new AppEventModel().GetAppEvents(AppEventPriorityType.Verbose)).Count(e => e.Subject == "Outbox ViolationStatusUpdateOutboxMessage Not Sent") >= 2);
                Assert.Equal(2, (await new OutboxDataModel().QueryMessages()).Count);

                // The server returns while logged out: a failed message does not hold back later ones,
                // so a pass that straddled its return could deliver them out of order.
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
                await using var oServer = await BackOffice.Start();
                // The next login pass with the server up is expected to drain the queue.
                await new SessionModel().CheckLogin();
                await TestEnvironment.WaitFor(async () => (await new OutboxDataModel().QueryMessages()).Count == 0);

                // The second update's values are the ones left on the server, so the messages were
                // applied in the order queued.
                Assert.Equal(("CANCELLED", "second"), ((string)Violation(oServer, 9002)["status"], (string)Violation(oServer, 9002)["driverNotes"]));
                Assert.Contains(await new AppEventModel().GetAppEvents(AppEventPriorityType.Verbose), e => e.Subject == "Outbox ViolationStatusUpdateOutboxMessage Sent");
            }
            finally
            {
                // Publishing a logout in finally stops background sending so it cannot outlive the
                // test.
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        [Fact]
        public async Task Outbox_KeepsMessagesItCannotSend_WithoutHoldingBackLaterOnes_AndStopsOnLogout()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using var oServer = await BackOffice.Start();
            using AndroidHost oHost = AndroidHost.Start();
            ViolationModel oModel = await LoadLot();
            OutboxBackgroundModel oOutbox = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
            try
            {
                await new SessionModel().CheckLogin();
                // No sender takes the first; the server refuses the second (no violation 404).
                Assert.True(oOutbox.Add(new UnroutedOutboxMessage(), null));
                Assert.True(oOutbox.Add(new ViolationStatusUpdateOutboxMessage() { violationID = 404, sessionID = 1001, status = "TOWED" }, new ViolationOutboxContext() { ViolationID = 404 }));
                // Queued behind the two unsendable messages, this update is still delivered.
                Assert.True(await oModel.UpdateViolationStatus(await oModel.GetViolation(9002), "CANCELLED", ""));

                await TestEnvironment.WaitFor(async () => (string)Violation(oServer, 9002)["status"] == "CANCELLED");
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
                // After logout this update is queued but must not be sent. The half-second pause
                // gives a still-running sender time to act before the status is checked.
                Assert.True(await oModel.UpdateViolationStatus(await oModel.GetViolation(9002), "TOWED", ""));
                await Task.Delay(500);

                Assert.Equal("CANCELLED", (string)Violation(oServer, 9002)["status"]);
                // Left in order (beside the refreshes pushes queued): the unrouted, the refused and the late message.
                Assert.Equal(new long[] { 0, 404, 9002 }, (await new OutboxDataModel().QueryMessages()).Where(m => m.MessageTypeName != typeof(ViolationUpdatedOutboxMessage).FullName)
                    .Select(m => (long?)JObject.Parse(m.MessageJson)["violationID"] ?? 0));
            }
            finally
            {
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
            }
        }

        /// <summary>
        /// Loads the device configuration for lot 501 so GetViolation can return its violations; a
        /// server must be running.
        /// </summary>
        private static async Task<ViolationModel> LoadLot()
        {
            ViolationModel oModel = new ViolationModel();
            Assert.True((await oModel.ExecuteListDeviceConfigBySessionAndLot(501)).Success);
            return oModel;
        }

        private static JObject Violation(BackOffice oServer, long lViolationID)
        {
            // The copy is taken under the store lock while the background sender may be changing
            // the record.
            lock (oServer.Store.Lock)
            {
                return (JObject)oServer.Store.Collection("violations").OfType<JObject>().Single(v => (long)v["violationID"] == lViolationID).DeepClone();
            }
        }
    }
}

namespace Ranger.Tests.Outbox.Unrouted
{
    /// <summary>
    /// This type has no sender, so tests use it to check that an unroutable message stays queued.
    /// </summary>
    public class UnroutedOutboxMessage
    {
    }
}
