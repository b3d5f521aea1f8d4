using System;
using System.Runtime.CompilerServices;

namespace QuameFen.Shared.Droid.Utilities
{
    /// <summary>
    /// Drops repeated taps: an event on a source (such as a list) is too soon when it comes within
    /// MINIMUM_INTERVAL_MS of the last event on that source that was let through.
    /// </summary>
    public static class EventLimiter
    {
        /// <summary>
        /// The shortest time between two events of one source that are both handled.
        /// </summary>
        public const int MINIMUM_INTERVAL_MS = 500;

        private static readonly ConditionalWeakTable<object, object> s_oLastEvents = new ConditionalWeakTable<object, object>();

        /// <summary>
        /// True when the event comes too soon after the last one let through; otherwise the event
        /// is let through and its time kept.
        /// </summary>
        public static bool IsEventTooSoon(object oSource)
        {
            lock (s_oLastEvents)
            {
                DateTime dtNow = DateTime.UtcNow;
                if (s_oLastEvents.TryGetValue(oSource, out object oLast) && (dtNow - (DateTime)oLast).TotalMilliseconds < MINIMUM_INTERVAL_MS)
                {
                    return true;
                }
                s_oLastEvents.AddOrUpdate(oSource, dtNow);
                return false;
            }
        }
    }
}
