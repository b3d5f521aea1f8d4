using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when a session starts or ends; the background models start and stop on it.
    /// </summary>
    public class SessionEventMessage : BaseMessage
    {
        public SessionEvent SessionEvent { get; set; }
    }
}
