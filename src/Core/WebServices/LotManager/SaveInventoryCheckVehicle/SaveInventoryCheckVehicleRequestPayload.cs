using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
    /// <summary>
    /// SaveInventoryCheckVehicle request: a vehicle seen at a lot, row and slot during an inventory
    /// check, with the time and the last GPS fix (empty texts when there is none).
    /// </summary>
    public class SaveInventoryCheckVehicleRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long InventoryCheckID { get; set; }

        public long JobID { get; set; }

        public long LotID { get; set; }

        public string LotRow { get; set; }

        public string LotSlot { get; set; }

        public string CreatedDate { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string GpsTime { get; set; }
    }
}
