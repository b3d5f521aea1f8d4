namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    /// <summary>
    /// A storage lot of the company, as the session configuration lists it.
    /// </summary>
    public class LotDataObject
    {
        public long ID { get; set; }

        public string Description { get; set; }
    }
}
