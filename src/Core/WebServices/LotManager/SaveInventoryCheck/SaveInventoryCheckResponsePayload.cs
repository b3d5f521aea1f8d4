using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// SaveInventoryCheck answer: the error information only.
    /// </summary>
    public class SaveInventoryCheckResponsePayload : BaseResponsePayload
    {
    }
}
