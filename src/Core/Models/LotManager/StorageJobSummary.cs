using System.Linq;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventory;

namespace QuameFen.Shared.Core.Models.LotManager
{
    /// <summary>
    /// A stored vehicle as the search lists it: the job's ids, where it is kept (with the lot's
    /// description) and what it is. Kept in the configuration as the selected vehicle, so it is a
    /// plain JSON-friendly class.
    /// </summary>
    public class StorageJobSummary
    {
        #region Properties
        public long JobID { get; set; }
        public long MasterJobID { get; set; }
        public long TowJobID { get; set; }
        public string Status { get; set; }
        public long LotID { get; set; }
        public string LotDescription { get; set; }
        public string Row { get; set; }
        public string Slot { get; set; }
        public string Barcode { get; set; }
        public string Year { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Color { get; set; }
        public string VIN { get; set; }
        public string LicensePlate { get; set; }
        public string LicensePlateState { get; set; }
        #endregion Properties

        #region Constructors
        public StorageJobSummary()
        {
        }

        /// <summary>
        /// Copies the service record; the lot's description comes from the company's lots, and is
        /// empty when the list is missing or does not hold the lot.
        /// </summary>
        public StorageJobSummary(StorageJobDataObject oVeh, Lots oLots)
        {
            JobID = oVeh.JobID;
            MasterJobID = oVeh.MasterJobID;
            TowJobID = oVeh.TowJobID;
            Status = oVeh.Status;
            LotID = oVeh.LotID;
            Lot oLot = oLots?.FirstOrDefault(l => l.ID == oVeh.LotID);
            LotDescription = (oLot != null) ? StringUtilities.ForceString(oLot.Description) : "";
            Row = oVeh.Row;
            Slot = oVeh.Slot;
            Barcode = oVeh.Barcode;
            Year = oVeh.Year;
            Make = oVeh.Make;
            Model = oVeh.Model;
            Color = oVeh.Color;
            VIN = oVeh.VIN;
            LicensePlate = oVeh.LicensePlate;
            LicensePlateState = oVeh.LicensePlateState;
        }
        #endregion Constructors

        #region Overrides
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
        #endregion Overrides
    }
}
