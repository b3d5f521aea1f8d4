using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// ListCondition request sent to the back office.
    /// </summary>
    public class ListConditionRequest : BaseRequest<ListConditionRequestPayload>
    {
    }
}
