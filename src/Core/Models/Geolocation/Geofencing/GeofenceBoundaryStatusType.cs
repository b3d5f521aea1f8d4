namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   /// Where a position lies against a geofence's boundary; Error when it could not be told.
   /// </summary>
   public enum GeofenceBoundaryStatusType
   {
      Error,
      Inside,
      Outside
   } //end GeofenceBoundaryStatusType

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
