namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// A lot counted by an inventory check.
    /// </summary>
    public class InventoryCheckLotDataObject
    {
        public long ID { get; set; }

        public string Description { get; set; }
    }
}
