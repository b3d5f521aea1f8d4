namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// One storage job as ListInventory returns it: the job's ids, the lot and place the vehicle
    /// is kept at, and the vehicle's description.
    /// </summary>
    public class StorageJobDataObject
    {
        public long JobID { get; set; }

        public long MasterJobID { get; set; }

        public long TowJobID { get; set; }

        public long LotID { get; set; }

        public string Barcode { get; set; }

        public string Year { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string Color { get; set; }

        public string VIN { get; set; }

        public string LicensePlate { get; set; }

        public string LicensePlateState { get; set; }

        public string Row { get; set; }

        public string Slot { get; set; }

        public string Status { get; set; }
    }
}
