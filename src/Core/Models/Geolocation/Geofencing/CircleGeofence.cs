/*
 * Models a circular geofence. CheckBoundary measures the great-circle distance in meters from
 * Center to a position and classifies the position as Inside or Outside of Radius. Each successful
 * check stores the position, its distance and its status, which subclasses read later, for example
 * the distance that AlertGeofence displays.
 */
using System;
using System.Threading.Tasks;
using GeoCoordinatePortable;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   public class CircleGeofence : BaseGeofence
   {
      #region Properties

      public IGeolocationPosition Center { get; protected set; }

      /// <summary>
      /// In meters, the same unit that GetDistanceTo returns.
      /// </summary>
      public double Radius { get; protected set; }

      public IGeolocationPosition LastPosition { get; protected set; }

      public double LastPositionDistanceFromCenter { get; protected set; }
      #endregion Properties

      #region Constructors

      public CircleGeofence()
      {
         Logger.Trace("[CircleGeofence:CircleGeofence:1]");
      } //end default constructor

      #endregion Constructors

      #region Methods

      /// <summary>
      /// Returns Error if anything throws, such as a null position, a null Center or an
      /// out-of-range latitude. In that case the previous check's stored values stay in place.
      /// </summary>
      protected override async Task<GeofenceBoundaryStatusType> CheckBoundary(IGeolocationPosition oPosition)
      {
         GeofenceBoundaryStatusType
            eResult = GeofenceBoundaryStatusType.Error;
         try
         {
            GeoCoordinate
               oPositionGeoCoordinate = new GeoCoordinate(oPosition.Latitude, oPosition.Longitude);

            GeoCoordinate
               oCenterGeoCoordinate = new GeoCoordinate(Center.Latitude, Center.Longitude);

            double
               dDistance = oCenterGeoCoordinate.GetDistanceTo(oPositionGeoCoordinate);
            Logger.Trace("[CircleGeofence:CheckBoundary] dDistance=" + dDistance);
            // Only a distance strictly below Radius counts as inside. With Radius 30, a distance
            // of exactly 30 is Outside.
            if (dDistance < Radius)
            {
               eResult = GeofenceBoundaryStatusType.Inside;
            }
            else
            {
               eResult = GeofenceBoundaryStatusType.Outside;
            }

            // These three are written together, and only after a successful classification.
            LastPosition                  = oPosition;
            LastPositionDistanceFromCenter = dDistance;
            LastPositionStatus            = eResult;
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[CircleGeofence:CheckBoundary] EXCEPTION E=" + e.ToString());
         } //end catch

         //----------
         Logger.Trace("[CircleGeofence:CheckBoundary] eResult=" + eResult);
         return eResult;
      } //end CheckBoundary

      #endregion Methods

   } //end CircleGeofence

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
