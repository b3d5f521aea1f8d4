/*
 * Plain data object of the GetHold web service, with settable properties and no logic. Every time
 * value, LastModifiedDate included, is kept as unparsed text.
 */
namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// One hold placed on a storage job, with who placed and released it and when.
    /// </summary>
    public class HoldDataObject
    {
        public long ID { get; set; }

        public long JobID { get; set; }

        public string AccountCode { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public string CreateName { get; set; }

        public string CreateBadgeNumber { get; set; }

        public string CreateComments { get; set; }

        public string ReleaseName { get; set; }

        public string ReleaseBadgeNumber { get; set; }

        public string ReleaseComments { get; set; }

        public string LastModifiedBy { get; set; }

        public string LastModifiedDate { get; set; }

        public string CreateUsername { get; set; }

        public string CreateTimestamp { get; set; }

        public string ReleaseUsername { get; set; }

        public string ReleaseTimestamp { get; set; }

        /// <summary>
        /// Each TzAdjusted value sits beside its raw timestamp as a separate string; nothing here
        /// relates or converts the two.
        /// </summary>
        public string CreateTimestampTzAdjusted { get; set; }

        public string ReleaseTimestampTzAdjusted { get; set; }
    }
}
