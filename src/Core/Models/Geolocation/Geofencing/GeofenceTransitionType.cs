namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   /// The crossing a geofence waits for next; Complete when it waits for none.
   /// </summary>
   public enum GeofenceTransitionType
   {
      WaitingForEntry,
      WaitingForExit,
      Complete
   } //end GeofenceTransitionType

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
