/*
 * Ties the push channel to the session: a login message starts a SignalR connection and a
 * message-processor background task, and a logout message stops both. Starting always tears down
 * any existing connection and processor first, so repeated logins leave one of each. Incoming
 * SignalR messages arrive at MessageReceivedHandler. It turns the four private-property message
 * types into patrol or violation enqueue calls, keyed by the numeric first parameter, and hands
 * every other type to the processor task. The two properties are the state shared between the
 * start, stop and receive paths.
 */
using QuameFen.Shared.Core.Communication.SignalR;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Models.Push;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.Push
{
    public class PushBackgroundModel : Common.RangerBackgroundModel
    {
        /// <summary>
        /// Null while push is stopped, and replaced on each StartSignalR.
        /// </summary>
        protected RangerSignalRManager RangerSignalRManager { get; set; }
        /// <summary>
        /// Recreated on every StartPush and cleared on StopPush.
        /// </summary>
        protected MessageProcessorBackgroundTask MessageProcessorBackgroundTask { get; set; }

        public PushBackgroundModel()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:PushBackgroundModel]");
        }

        /// <summary>
        /// Registers two handlers on the same SessionEventMessage type, each with a filter that
        /// lets through only Login or only Logout. Nothing in this method can fail, so the result
        /// is always true.
        /// </summary>
        protected override bool SubscribeToMessengerEvents()
        {
            bool bSuccess = false;

            // Session Login Event            
            BaseMessage.Subscribe<Core.Messenger.SessionEventMessage>(async (d) =>
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
                await StartPush();
            },
                (f) => { return f.SessionEvent == Messenger.SessionEvent.Login; }
            );

            // Session Logout Event
            BaseMessage.Subscribe<Core.Messenger.SessionEventMessage>(async (d) =>
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
                await StopPush();
            },
                (f) => { return f.SessionEvent == Messenger.SessionEvent.Logout; }
            );            

            // Success
            bSuccess = true;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }

        // Start
        public async Task<bool> StartPush()
        {
            // Returns StartSignalR's result; the processor task's result is not part of it.
            // Messages of other types that arrive while the processor is being replaced find it
            // null.
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartPush]");

            var bSuccess = await StartSignalR();
            await StartMessageProcessorBackgroundTask();

            return bSuccess;
        }

        protected async Task<bool> StartSignalR()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR]");

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR] Disconnecting...");
            // Disconnects and drops any previous manager first, so a second login does not leave
            // two connections calling the handler.
            await StopSignalR();
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR] Disconnected");

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR] Connecting...");
            RangerSignalRManager = new RangerSignalRManager();
            // The callback is set before Connect so that it is already in place when the
            // connection starts.
            RangerSignalRManager.MessageReceivedCallback = MessageReceivedHandler;
            RangerSignalRManager.Connect();
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR] Connected");

            // Returns true regardless of how Connect went.
            return true;
        }

        protected async Task<bool> StartMessageProcessorBackgroundTask()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartMessageProcessorBackgroundTask]");

            // Stops any running processor before creating its replacement, so only one processor
            // is held at a time.
            await StopMessageProcessorBackgroundTask();

            MessageProcessorBackgroundTask = new MessageProcessorBackgroundTask();
            MessageProcessorBackgroundTask.Start(true);

            return true;
        }       

        // Stop
        public async Task<bool> StopPush()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StopPush]");

            // The result is StopSignalR's, which is always true.
            var bSuccess = await StopSignalR();            
            await StopMessageProcessorBackgroundTask();

            return bSuccess;
        }

        protected async Task<bool> StopSignalR()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StartSignalR]");

            // Cancel
            if (RangerSignalRManager != null)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StopSignalR] Stop Now");

                // Detaching the callback before Disconnect means the manager no longer holds this
                // model's handler once the manager is dropped.
                RangerSignalRManager.MessageReceivedCallback = null;
                RangerSignalRManager.Disconnect();
                RangerSignalRManager = null;
            }

            return true;
        }

        public async Task<bool> StopMessageProcessorBackgroundTask()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StopMessageProcessorBackgroundTask]");

            // Cancel
            if (MessageProcessorBackgroundTask != null)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:StopMessageProcessorBackgroundTask] Stop Now");

                // PleaseStop is called without waiting for the task to finish. The field is
                // cleared at once, and the handler's default branch checks that field.
                MessageProcessorBackgroundTask.PleaseStop();
                MessageProcessorBackgroundTask = null;
            }
            return true;
        }

        #region SignalR Callbacks
        /// <summary>
        /// Returns true only when a recognised message's id parses and its enqueue call reports
        /// true, or when an unrecognised type is handed to a running processor. A null message or
        /// an id that does not parse gives false.
        /// </summary>
        public async Task<bool> MessageReceivedHandler(SignalRMessage oMessage)
        {
            bool bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler]");
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] oMessage=" + StringUtilities.GetProperties(oMessage));

            if (oMessage != null)
            {
                switch (oMessage.MessageType)
                {
                    //-------- Private Property Messages --------
                    case SignalRMessageType.PrivatePropertySpotterJobAssigned:
                        {
                            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Assigned");

                            // Casting
                            long lPatrolJobID;
                            // Example: MessageParameters[0] = "1234" parses to 1234, and
                            // EnqueuePatrolAssigned(1234) is called. The value "abc" fails
                            // TryParse, so nothing is enqueued and the result stays false. The
                            // unassigned, updated and violation cases below follow the same
                            // pattern.
                            if (long.TryParse(oMessage.MessageParameters[0], out lPatrolJobID))
                            {
                                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lPatrolJobID);

                                // A new PatrolModel is created for each message, and the enqueue
                                // call's bool becomes the handler's result.
                                var oModel = new PatrolModel();
                                bSuccess = await oModel.EnqueuePatrolAssigned(lPatrolJobID);
                            }
                        }
                        break;

                    case SignalRMessageType.PrivatePropertySpotterJobUnassigned:
                        {
                            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Unassigned");

                            // Casting
                            long lPatrolJobID;
                            if (long.TryParse(oMessage.MessageParameters[0], out lPatrolJobID))
                            {
                                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lPatrolJobID);

                                var oModel = new PatrolModel();
                                bSuccess = await oModel.EnqueuePatrolUnassigned(lPatrolJobID);
                            }
                        }
                        break;

                    case SignalRMessageType.PrivatePropertySpotterJobUpdated:
                        {
                            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Updated");

                            // Casting
                            long lPatrolJobID;
                            if (long.TryParse(oMessage.MessageParameters[0], out lPatrolJobID))
                            {
                                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lPatrolJobID);

                                var oModel = new PatrolModel();
                                bSuccess = await oModel.EnqueuePatrolUpdated(lPatrolJobID);
                            }
                        }
                        break;

                    case SignalRMessageType.PrivatePropertyViolationUpdated:
                        {
                            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] Violation Updated");

                            // Casting
                            long lViolationID;
                            if (long.TryParse(oMessage.MessageParameters[0], out lViolationID))
                            {
                                BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] lViolationID=" + lViolationID);

                                // Violations go through ViolationModel instead of PatrolModel,
                                // using the same first-parameter id.
                                var oModel = new ViolationModel();
                                bSuccess = await oModel.EnqueueViolationUpdated(lViolationID);
                            }
                        }
                        break;

                    //-------- DEFAULT --------
                    default:
                        {
                            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] DEFAULT handler");

                            // Unknown message types are dropped while push is stopped, because the
                            // processor task is null at that time; it is read once, as StopPush may
                            // clear it on another thread.
                            MessageProcessorBackgroundTask oProcessor = MessageProcessorBackgroundTask;
                            if (oProcessor != null)
                            {
                                oProcessor.ProcessMessage(oMessage);
                                bSuccess = true;
                            }
                        }
                        break;
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[PushBackgroundModel:MessageReceivedHandler] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }
        #endregion
    }
}
