namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
    /// <summary>
    /// What a pushed message tells about; the back office sends it by name or by number. A number
    /// not named here is a type the device does not handle, which PushBackgroundModel hands to
    /// MessageProcessorBackgroundTask; a name not listed cannot be read, and the client drops it.
    /// </summary>
    public enum SignalRMessageType
    {
        PrivatePropertySpotterJobAssigned,
        PrivatePropertySpotterJobUnassigned,
        PrivatePropertySpotterJobUpdated,
        PrivatePropertyViolationUpdated
    }
}
