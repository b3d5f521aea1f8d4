using System.Collections.Generic;

namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
    /// <summary>
    /// One message pushed by the back office: its type and its parameters (for the private
    /// property types, [0] is the patrol job or violation ID).
    /// </summary>
    public class SignalRMessage
    {
        /// <summary>
        /// What the message tells about.
        /// </summary>
        public SignalRMessageType MessageType { get; set; }

        /// <summary>
        /// The message's parameters, as text.
        /// </summary>
        public List<string> MessageParameters { get; set; }
    }
}
