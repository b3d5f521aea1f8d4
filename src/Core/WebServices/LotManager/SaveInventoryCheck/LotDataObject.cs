namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// A lot an inventory check counts, named by its ID.
    /// </summary>
    public class LotDataObject
    {
        public long ID { get; set; }
    }
}
