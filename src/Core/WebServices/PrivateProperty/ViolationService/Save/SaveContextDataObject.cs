namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// The outcome of a Save: the violation's status on the back office.
    /// </summary>
    public class SaveContextDataObject
    {
        public string Status { get; set; }
    }
}
