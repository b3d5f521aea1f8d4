using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference
{
    /// <summary>
    /// The back office's answer to SaveDocumentReference.
    /// </summary>
    public class SaveDocumentReferenceResponse : BaseResponse<SaveDocumentReferenceResponsePayload>
    {
    }
}
