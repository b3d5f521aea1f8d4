using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// ListInventory request: the company and session (as text), which lists to return and the vehicle
    /// filters.
    /// </summary>
    public class ListInventoryRequestPayload : BasePayload
    {
        public string CompanyID { get; set; }

        public string SessionID { get; set; }

        public bool ShowPending { get; set; }

        public bool ShowActive { get; set; }

        public bool ShowDischargeableOnly { get; set; }

        public string Barcode { get; set; }

        public string VehicleDescription { get; set; }

        public string VehicleLicense { get; set; }

        public string VehicleVINLast4 { get; set; }

        public string VehicleVIN { get; set; }

        public string JobID { get; set; }
    }
}
