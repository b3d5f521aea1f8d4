using QuameFen.Shared.Core.WebServices.Common;
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// Save request: a violation the driver recorded. clientToken is the device's offline ID; the
    /// back office answers a repeated token with error 30.
    /// </summary>
    public class SaveRequestPayload : BasePayload
    {
        public long companyID { get; set; }

        public long companyLotID { get; set; }

        public long patrolJobID { get; set; }

        public long sessionID { get; set; }

        public long? violationID { get; set; }

        public long? vehicleID { get; set; }

        public string clientToken { get; set; }

        public string username { get; set; }

        public string space { get; set; }

        public string driverNotes { get; set; }

        public string vehicleYear { get; set; }

        public string vehicleColor { get; set; }

        public string vehicleMake { get; set; }

        public string vehicleModel { get; set; }

        public string license { get; set; }

        public string licenseState { get; set; }

        public string vin { get; set; }

        public long violationTypeID { get; set; }

        public DateTime statusTime { get; set; }
    }
}
