using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.AppEvents.Add
{
    /// <summary>
    /// Add request: one entry of the device's event log, uploaded for the session.
    /// </summary>
    public class AddRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }
    }
}
