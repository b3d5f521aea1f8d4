/*
 * Couples SaveDocumentReferenceRequest with BaseService. The class declares only a constructor
 * that forwards the request to the base.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference
{
    /// <summary>
    /// SaveDocumentReference web service, posted to PrivateProperty/ViolationService/SaveDocumentReference.
    /// </summary>
    public class SaveDocumentReferenceService : BaseService<SaveDocumentReferenceRequest>
    {
        public SaveDocumentReferenceService(SaveDocumentReferenceRequest oRequest) : base(oRequest)
        {
        }
    }
}
