/*
 * Property bag for one history entry, carrying the vehicle, driver, user, time and status of one
 * event. It has no logic, so whatever fills it must set every field itself, including the
 * formatted time texts.
 */
using System;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// One entry of a storage job's transaction history.
    /// </summary>
    public class HistoryDataObject
    {
        public long MessageID { get; set; }

        public string KeyVal { get; set; }

        public string Username { get; set; }

        public string Fullname { get; set; }

        /// <summary>
        /// The only real date here. StatusTime and the three formatted fields are plain strings,
        /// and nothing in this class keeps them in step with it.
        /// </summary>
        public DateTime Timestamp { get; set; }

        public long TransactionSessionID { get; set; }

        public string TruckNumber { get; set; }

        public string DriverName { get; set; }

        public string DriverNumber { get; set; }

        public string VIN { get; set; }

        public long DriverID { get; set; }

        public long CurrentMileage { get; set; }

        public long Odometer { get; set; }

        public string Status { get; set; }

        public string TransactionDescription { get; set; }

        public string StatusTime { get; set; }

        public string StatusTimeFormatted { get; set; }

        public string TimestampFormatted { get; set; }

        public string TimestampFormattedTzAdjusted { get; set; }
    }
}
