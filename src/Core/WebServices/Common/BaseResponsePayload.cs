namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every response payload: the host's error information.
    /// </summary>
    public class BaseResponsePayload : BasePayload
    {
        public ErrorInfo ErrorInfo { get; set; }
    }
}
