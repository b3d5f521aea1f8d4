namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// One lot's counts of violations in the WAITING and in the OPPORTUNITY status.
    /// </summary>
    public class LotWithWaitingCountDataObject
    {
        public long companyLotID { get; set; }

        public long waitingViolations { get; set; }

        public long opportunityViolations { get; set; }
    }
}
