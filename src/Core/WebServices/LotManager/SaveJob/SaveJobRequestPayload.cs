using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
    /// <summary>
    /// SaveJob request: the description of the storage job's vehicle; the job ID goes as text.
    /// </summary>
    public class SaveJobRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public string JobID { get; set; }

        public string LotID { get; set; }

        public string Barcode { get; set; }

        public string Notes { get; set; }

        public string Year { get; set; }

        public string Color { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string VIN { get; set; }

        public string LicensePlate { get; set; }

        public string LicensePlateState { get; set; }
    }
}
