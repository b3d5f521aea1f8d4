using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// A vehicle recorded on an inventory check, as SaveInventoryCheckVehicle sent it, with the
    /// user who recorded it.
    /// </summary>
    public class InventoryCheckVehicleDataObject
    {
        public long InventoryCheckID { get; set; }

        public long JobID { get; set; }

        public long LotID { get; set; }

        public string LotRow { get; set; }

        public string LotSlot { get; set; }

        public string CreatedDate { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string GpsTime { get; set; }

        public string Username { get; set; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
