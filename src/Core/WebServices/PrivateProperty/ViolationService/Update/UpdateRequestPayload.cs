using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    /// <summary>
    /// Update request: the violation's vehicle, case number, space and notes as the driver left them.
    /// </summary>
    public class UpdateRequestPayload : BasePayload
    {
        public long violationID { get; set; }

        public string vehicleYear { get; set; }

        public string vehicleColor { get; set; }

        public string vehicleMake { get; set; }

        public string vehicleModel { get; set; }

        public string vin { get; set; }

        public string license { get; set; }

        public string licenseState { get; set; }

        public string caseNumber { get; set; }

        public string space { get; set; }

        public string driverNotes { get; set; }
    }
}
