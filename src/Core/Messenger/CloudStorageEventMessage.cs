using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when a photo was taken, when one was uploaded, and when an upload pass ended
    /// (with its Summary).
    /// </summary>
    public class CloudStorageEventMessage : BaseMessage
    {
        public CloudStorageEvent CloudStorageEvent { get; set; }

        /// <summary>
        /// The counts of an upload pass; set with UploadComplete.
        /// </summary>
        public UploadSummary Summary { get; set; }

        /// <summary>
        /// Files uploaded by the pass and files still waiting after it.
        /// </summary>
        public class UploadSummary
        {
            public int SuccessCount { get; set; }

            public int PendingCount { get; set; }
        }
    }
}
