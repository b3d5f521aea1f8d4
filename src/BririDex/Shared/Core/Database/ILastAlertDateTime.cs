using System;

namespace BririDex.Shared.Core.Database
{
    /// <summary>
    /// A row that remembers when the driver was last alerted about it.
    /// </summary>
    public interface ILastAlertDateTime
    {
        DateTime LastAlertDateTime { get; set; }
    }
}
