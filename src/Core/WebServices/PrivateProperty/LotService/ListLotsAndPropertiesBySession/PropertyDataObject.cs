namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// A property as the back office lists it; coordinates in OTA text.
    /// </summary>
    public class PropertyDataObject
    {
        public long propertyID { get; set; }

        public string propertyName { get; set; }

        public string physicalAddress1 { get; set; }

        public string physicalCity { get; set; }

        /// <summary>
        /// Padded to a fixed width by the back office.
        /// </summary>
        public string physicalState { get; set; }

        public string physicalZip { get; set; }

        public string physicalLatitude { get; set; }

        public string physicalLongitude { get; set; }

        public int businessUnitID { get; set; }

        public string businessUnitName { get; set; }

        public int corporationID { get; set; }

        public string corporationName { get; set; }
    }
}
