using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// The back office's answer to ListCondition.
    /// </summary>
    public class ListConditionResponse : BaseResponse<ListConditionResponsePayload>
    {
    }
}
