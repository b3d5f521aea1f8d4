namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every service response: the payload the host answered with.
    /// </summary>
    public class BaseResponse<TPayload>
    {
        public TPayload Payload { get; set; }
    }
}
