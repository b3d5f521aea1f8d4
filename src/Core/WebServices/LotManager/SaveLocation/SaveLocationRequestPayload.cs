using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
    /// <summary>
    /// SaveLocation request: where the storage job's vehicle now stands (lot, row, slot), with who moved it and why.
    /// </summary>
    public class SaveLocationRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string LotID { get; set; }

        public string Row { get; set; }

        public string Slot { get; set; }

        public string Barcode { get; set; }

        public string Username { get; set; }

        public string Comment { get; set; }
    }
}
