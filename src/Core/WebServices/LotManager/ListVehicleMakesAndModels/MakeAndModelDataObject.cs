namespace QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels
{
    /// <summary>
    /// One vehicle make and model pair.
    /// </summary>
    public class MakeAndModelDataObject
    {
        public string Make { get; set; }

        public string Model { get; set; }
    }
}
