/*
 * Drives the patrol flow end to end. PatrolModel queues assignment, update, unassignment and
 * status messages, and the outbox sends them after a login event. Tests then check the local
 * Patrol table and the server's patrolJobs. SendMessage is also called directly with a hand-built
 * OutboxMessage to exercise each sender without the background loop. StartLoggedIn prepares a
 * fresh data folder and stored session before starting the server. Tests that must see queued work
 * delivered publish Login, and WaitForPatrol and Job poll local and server state.
 */
using Android.App;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Core.Database.Outbox;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages;
using TinyIoC;

namespace Ranger.Tests
{
    public class PatrolTests
    {
        [Fact]
        public async Task AssignedUpdatedUnassigned_ThroughTheOutbox_StoreReplaceAndRemoveTheLocalPatrol()
        {
            await using BackOffice oServer = await StartLoggedIn();
            using AndroidHost oHost = AndroidHost.Start();
            await Login();
            PatrolModel oModel = new PatrolModel();

            Assert.True(await oModel.EnqueuePatrolAssigned(801));
            Patrol oPatrol = await WaitForPatrol(801, p => p != null);
            Assert.Equal(("Elm Plaza North", 501L, 1001L, "ASSIGNED", "32.781500"), (oPatrol.LotName, oPatrol.CompanyLotID, oPatrol.AssignedSessionID, oPatrol.Status, oPatrol.PhysicalLatitude));
            // The server's time is UTC; the local patrol holds it converted to local time.
            Assert.Equal(new DateTime(2024, 3, 5, 12, 0, 0, DateTimeKind.Utc).ToLocalTime(), oPatrol.StatusTime);
            Assert.True(await oModel.IsLotAssigned(501));

            // The server job is edited directly, and the queued update then copies the new notes
            // into the local patrol.
            Job(oServer, 801)["Notes"] = "Gate code 4411";
            Assert.True(await oModel.EnqueuePatrolUpdated(801));
            await WaitForPatrol(801, p => p?.Notes == "Gate code 4411");
            // A single row shows the update replaced the patrol rather than adding one.
            Assert.Single(await new PatrolDataModel().QueryAllPatrols());

            Assert.True(await oModel.EnqueuePatrolUnassigned(801));
            await WaitForPatrol(801, p => p == null);
            Assert.False(await oModel.IsPatrolAssigned(801));
        }

        [Fact]
        public async Task UpdatePatrolStatus_ChangesTheLocalPatrolAtOnce_AndTheServerJobThroughTheOutbox()
        {
            await using BackOffice oServer = await StartLoggedIn();
            using AndroidHost oHost = AndroidHost.Start();
            PatrolModel oModel = new PatrolModel();
            // Calling SendMessage directly stores patrol 801 locally without a login or the
            // background loop.
            Assert.True(await oModel.SendMessage(Message(new PatrolAssignedOutboxMessage() { ID = 801 })));
            // Taken a second early so the range check tolerates a stored StatusTime slightly
            // before this point.
            DateTime dtBefore = DateTime.UtcNow.AddSeconds(-1);

            // The local status changes at once. Login is published only afterwards, so the server
            // change can come only from the queued message.
            Assert.True(await oModel.UpdatePatrolStatus(await oModel.GetPatrol(801), "@ARRIVED"));
            Assert.Equal("@ARRIVED", (await oModel.GetPatrol(801)).Status);
            await Login();

            await TestEnvironment.WaitFor(async () => (string)Job(oServer, 801)["Status"] == "@ARRIVED");
            Assert.InRange((DateTime)Job(oServer, 801)["StatusTime"], dtBefore, DateTime.UtcNow);
        }

        [Fact]
        public async Task PatrolGeofence_MovesItsPatrolToArrivedOnEntryAndDepartedOnLeaving()
        {
            await using BackOffice oServer = await StartLoggedIn();
            using AndroidHost oHost = AndroidHost.Start();
            await Login();
            PatrolModel oModel = new PatrolModel();
            Assert.True(await oModel.SendMessage(Message(new PatrolAssignedOutboxMessage() { ID = 801 })));
            PatrolGeofence oFence = new PatrolGeofence(await oModel.GetPatrol(801));

            // Latitude 32.781500 is the patrol's stored latitude and 32.790000 lies outside the
            // fence. Outside first leaves ASSIGNED, entering sets @ARRIVED, and leaving again sets
            // @DEPARTED.
            await oFence.CheckPosition(At(32.790000));
            Assert.Equal("ASSIGNED", (await oModel.GetPatrol(801)).Status);
            await oFence.CheckPosition(At(32.781500));
            Assert.Equal("@ARRIVED", (await oModel.GetPatrol(801)).Status);
            await oFence.CheckPosition(At(32.790000));
            Assert.Equal("@DEPARTED", (await oModel.GetPatrol(801)).Status);
            await TestEnvironment.WaitFor(async () => (string)Job(oServer, 801)["Status"] == "@DEPARTED");
        }

        private static GeolocationPosition At(double dLatitude)
        {
            // Only latitude varies between calls; longitude is fixed and the timestamp is current.
            return new GeolocationPosition() { Latitude = dLatitude, Longitude = -96.800100, Timestamp = DateTimeOffset.Now };
        }

        [Fact]
        public async Task AssignmentRequest_ThroughTheOutbox_AssignsTheLotsOpenJobToTheSession()
        {
            await using BackOffice oServer = await StartLoggedIn();
            using AndroidHost oHost = AndroidHost.Start();
            await Login();

            // The request names only a session and a lot; the server picks lot 503's open job,
            // 802, and assigns it.
            TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().Add(new PatrolAssignmentRequestOutboxMessage() { sessionID = 1001, companyLotID = 503 }, new PatrolOutboxContext());

            await TestEnvironment.WaitFor(async () => (long)Job(oServer, 802)["AssignedSessionID"] == 1001);
            Assert.Equal(("jdriver", "ASSIGNED"), ((string)Job(oServer, 802)["AssignedUsername"], (string)Job(oServer, 802)["Status"]));
        }

        [Fact]
        public async Task Senders_ReportNotSent_ForUnknownJobsRefusalsAndNoServer_AndUnassignOfAnAbsentPatrolAsSent()
        {
            await using BackOffice oServer = await StartLoggedIn();
            PatrolModel oModel = new PatrolModel();

            // Job 999 is unknown, so nothing is stored locally.
            Assert.False(await oModel.SendMessage(Message(new PatrolAssignedOutboxMessage() { ID = 999 })));
            Assert.Empty(await new PatrolDataModel().QueryAllPatrols());
            // Job 803 is session 1002's; a lot of another company cannot be requested.
            Assert.False(await oModel.SendMessage(Message(new PatrolStatusUpdateOutboxMessage() { patrolJobID = 803, sessionID = 1001, status = "@ARRIVED", statusTime = DateTime.Now })));
            // The refused status update leaves job 803's server status unchanged.
            Assert.Equal("ENROUTE", (string)Job(oServer, 803)["Status"]);
            Assert.False(await oModel.SendMessage(Message(new PatrolAssignmentRequestOutboxMessage() { sessionID = 1001, companyLotID = 504 })));
            // MessageTypeName names a context type rather than a message, so no sender accepts it.
            Assert.False(await oModel.SendMessage(new OutboxMessage() { MessageTypeName = typeof(PatrolOutboxContext).FullName, MessageJson = "{}" }));
            // No patrol is stored locally, yet unassigning it still counts as sent.
            Assert.True(await oModel.SendMessage(Message(new PatrolUnassignedOutboxMessage() { patrolJobID = 801 })));

            // With the client pointed where sends fail, the update reports not sent.
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            Assert.False(await oModel.SendMessage(Message(new PatrolUpdatedOutboxMessage() { ID = 801 })));
        }

        private static async Task<BackOffice> StartLoggedIn()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            return await BackOffice.Start();
        }

        private static Task Login()
        {
            return new SessionEventMessage() { SessionEvent = SessionEvent.Login }.PublishAsync();
        }

        private static OutboxMessage Message(object oMessage)
        {
            // Builds a message in the shape the outbox stores: full type name, JSON body and an
            // empty context.
            return new OutboxMessage() { MessageTypeName = oMessage.GetType().FullName, MessageJson = JsonConvert.SerializeObject(oMessage), ContextJson = "{}" };
        }

        private static JObject Job(BackOffice oServer, long lPatrolJobID)
        {
            // The live store object is returned, which lets tests edit a server job directly, as
            // the notes change on job 801 does.
            lock (oServer.Store.Lock)
            {
                return oServer.Store.Collection("patrolJobs").OfType<JObject>().Single(j => (long)j["PatrolJobID"] == lPatrolJobID);
            }
        }

        private static async Task<Patrol> WaitForPatrol(long lPatrolJobID, Func<Patrol, bool> fnCondition)
        {
            Patrol oPatrol = null;
            // Each poll stores its query result, so the returned patrol is the one from the final,
            // passing poll, or null once the patrol is gone.
            await TestEnvironment.WaitFor(async () => fnCondition(oPatrol = await new PatrolDataModel().QueryByPatrolID(lPatrolJobID)));
            return oPatrol;
        }
    }
}
