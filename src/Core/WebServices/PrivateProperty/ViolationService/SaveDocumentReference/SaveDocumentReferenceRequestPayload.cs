using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference
{
    /// <summary>
    /// SaveDocumentReference request: a photo or document stored for the violation, where it lies
    /// (location 1 = Dropbox, path) and how to show it.
    /// </summary>
    public class SaveDocumentReferenceRequestPayload : BasePayload
    {
        public long violationID { get; set; }

        public long sessionID { get; set; }

        public long location { get; set; }

        public string path { get; set; }

        public string description { get; set; }

        public string label { get; set; }
    }
}
