using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when something happens to a storage job (it was selected); the other task
    /// profiles refresh their context on it.
    /// </summary>
    public class JobEventMessage : BaseMessage
    {
        public JobEvent JobEvent { get; set; }

        public long StorageJobID { get; set; }

        public long MasterJobID { get; set; }

        public long TowJobID { get; set; }
    }
}
