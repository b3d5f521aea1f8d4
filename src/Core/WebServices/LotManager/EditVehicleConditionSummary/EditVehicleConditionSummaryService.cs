/*
 * Adds no behavior of its own: the constructor hands the request to
 * BaseService<EditVehicleConditionSummaryRequest>, and everything else comes from that base class.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    /// <summary>
    /// EditVehicleConditionSummary web service, posted to LotManager/EditVehicleConditionSummary.
    /// </summary>
    public class EditVehicleConditionSummaryService : BaseService<EditVehicleConditionSummaryRequest>
    {
        public EditVehicleConditionSummaryService(EditVehicleConditionSummaryRequest oRequest) : base(oRequest)
        {
        }
    }
}
