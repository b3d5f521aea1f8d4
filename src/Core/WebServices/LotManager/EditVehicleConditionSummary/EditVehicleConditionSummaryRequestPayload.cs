using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    /// <summary>
    /// EditVehicleConditionSummary request: the overall condition of the storage job's vehicle.
    /// </summary>
    public class EditVehicleConditionSummaryRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }

        public bool DetailedAssessmentCompleteFlag { get; set; }

        public string DrivableType { get; set; }

        public long OverallDamageLevel { get; set; }

        public string Comments { get; set; }
    }
}
