using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// ListCondition web service, posted to LotManager/ListCondition.
    /// </summary>
    public class ListConditionService : BaseService<ListConditionRequest>
    {
        public ListConditionService(ListConditionRequest oRequest) : base(oRequest)
        {
        }
    }
}
