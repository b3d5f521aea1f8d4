namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// A kind of violation a driver may record on the lot.
    /// </summary>
    public class ViolationTypeDataObject
    {
        public long violationTypeID { get; set; }

        public long companyID { get; set; }

        public string description { get; set; }

        public int? order { get; set; }

        public string category { get; set; }

        public string rulesCount { get; set; }

        public string lotCount { get; set; }

        public bool warningTagRequiredPossibly { get; set; }

        public bool isDeleted { get; set; }
    }
}
