using BririDex.Shared.Core.Utilities;
using System;

namespace BririDex.Shared.Core.Models
{
    /// <summary>
    /// What is known of one web-service call: the service and when it started and ended.
    /// </summary>
    public class TransactionMetaData
    {
        public string ServiceName { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
