using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference
{
    /// <summary>
    /// SaveDocumentReference request sent to the back office.
    /// </summary>
    public class SaveDocumentReferenceRequest : BaseRequest<SaveDocumentReferenceRequestPayload>
    {
    }
}
