using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference
{
    /// <summary>
    /// SaveDocumentReference answer: only the error information; a repeated reference gives an error
    /// whose text contains "document already exists".
    /// </summary>
    public class SaveDocumentReferenceResponsePayload : BaseResponsePayload
    {
    }
}
