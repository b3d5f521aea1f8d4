using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    /// <summary>
    /// EditVehicleConditionItem request: a condition item to create (empty ID) or update (its ID as text).
    /// </summary>
    public class EditVehicleConditionItemRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string DamageLevel { get; set; }

        public string ID { get; set; }

        public string Section { get; set; }

        public string Notes { get; set; }
    }
}
