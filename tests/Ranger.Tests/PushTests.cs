using QuameFen.Shared.Core.Communication.SignalR;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using Ranger.Server.SignalR;

namespace Ranger.Tests
{
    public class PushTests
    {
        [Fact]
        public async Task PushForSession_ReachesItsDeviceOnly()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using BackOffice oServer = await BackOffice.Start();
            TaskCompletionSource<SignalRMessage> oReceived = new TaskCompletionSource<SignalRMessage>(TaskCreationOptions.RunContinuationsAsynchronously);
            RangerSignalRManager oManager = new RangerSignalRManager() { MessageReceivedCallback = async m => oReceived.TrySetResult(m) };
            try
            {
                Assert.True(await oManager.Connect().WaitAsync(TimeSpan.FromSeconds(10)));

                // The other session's message comes first: had it reached this device, it would be the one received.
                Assert.Equal(0, PushHub.Of(oServer.Store).Send(1002, "PrivatePropertySpotterJobAssigned", "5"));
                Assert.Equal(1, PushHub.Of(oServer.Store).Send(1001, "PrivatePropertyViolationUpdated", "77", "x"));
                SignalRMessage oMessage = await oReceived.Task.WaitAsync(TimeSpan.FromSeconds(5));
                Assert.Equal(SignalRMessageType.PrivatePropertyViolationUpdated, oMessage.MessageType);
                Assert.Equal(new[] { "77", "x" }, oMessage.MessageParameters);
            }
            finally
            {
                oManager.Disconnect();
            }
        }
    }
}
