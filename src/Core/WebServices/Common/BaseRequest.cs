namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every service request: the payload sent to the host.
    /// </summary>
    public class BaseRequest<TPayload>
    {
        public TPayload Payload { get; set; }
    }
}
