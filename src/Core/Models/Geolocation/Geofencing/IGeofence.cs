using System.Threading.Tasks;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   /// An area whose boundary crossings the GeofenceMonitor watches.
   /// </summary>
   public interface IGeofence
   {
      /// <summary>
      /// Checks one position against the fence; Complete when the fence is done and can be dropped.
      /// </summary>
      Task<GeofenceActivityStatusType> CheckPosition(IGeolocationPosition oPosition);
   } //end IGeofence

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
