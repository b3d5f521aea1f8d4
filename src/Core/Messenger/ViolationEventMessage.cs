using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when something happens to a violation (it was selected); the screens showing a
    /// violation refresh on it. OfflineID names a violation the back office has not numbered yet.
    /// </summary>
    public class ViolationEventMessage : BaseMessage
    {
        public ViolationEvent ViolationEvent { get; set; }

        public long ViolationID { get; set; }

        public string OfflineID { get; set; }
    }
}
