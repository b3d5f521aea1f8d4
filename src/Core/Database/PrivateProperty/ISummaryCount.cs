using System;

namespace QuameFen.Shared.Core.Database.PrivateProperty
{
    /// <summary>
    /// A lot's violation counts as the back office last reported them.
    /// </summary>
    public interface ISummaryCount
    {
        long CompanyLotId { get; }

        long SummaryCountWaiting { get; }

        long SummaryCountViolation { get; }

        DateTime SummaryCountTimestamp { get; }
    }
}
