namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// How much an AppEvent matters, lowest first: listing from Verbose lists every event.
    /// </summary>
    public enum AppEventPriorityType
    {
        Verbose,
        Informative
    }
}
