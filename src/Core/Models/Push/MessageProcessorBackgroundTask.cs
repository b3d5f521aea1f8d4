using BririDex.Shared.Core.Threading;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.Push
{
    /// <summary>
    /// Processes, one after another and off the receiving thread, the pushed messages that no
    /// model handles: each is logged.
    /// </summary>
    public class MessageProcessorBackgroundTask : BaseBackgroundTask<SignalRMessage>
    {
        public MessageProcessorBackgroundTask() :
            base("MessageProcessorBackgroundTask")
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[MessageProcessorBackgroundTask:MessageProcessorBackgroundTask]");
        }

        /// <summary>
        /// Queues the message for processing.
        /// </summary>
        public bool ProcessMessage(SignalRMessage oMessage)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[MessageProcessorBackgroundTask:ProcessMessage]");
            return Tickle(new List<SignalRMessage> { oMessage });
        }

        /// <summary>
        /// Logs the message; the timed run (no message) has nothing to do.
        /// </summary>
        protected override async Task<bool> PerformTask(SignalRMessage oMessage, bool bQueueEmpty)
        {
            if (oMessage != null)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[MessageProcessorBackgroundTask:PerformTask] oMessage=" + StringUtilities.GetProperties(oMessage) + ", Parameters=" + string.Join(",", oMessage.MessageParameters ?? new List<string>()));
            }
            return true;
        }
    }
}
