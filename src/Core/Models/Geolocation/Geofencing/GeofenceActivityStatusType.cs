namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   /// Whether a geofence still wants positions (Active) or is done (Complete).
   /// </summary>
   public enum GeofenceActivityStatusType
   {
      Active,
      Complete
   } //end GeofenceActivityStatusType

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
