namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
    /// <summary>
    /// What a pushed message tells about; the back office sends it by name.
    /// </summary>
    public enum SignalRMessageType
    {
        PrivatePropertySpotterJobAssigned,
        PrivatePropertySpotterJobUnassigned,
        PrivatePropertySpotterJobUpdated,
        PrivatePropertyViolationUpdated
    }
}
