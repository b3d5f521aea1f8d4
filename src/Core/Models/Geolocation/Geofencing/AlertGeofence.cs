/*
 * Shows an alert box for each geofence notification, giving the event, the current time and the
 * distance from the center. It is built on a position and forms a 30 meter circle around that
 * point, so the point starts inside the fence. The notification overrides move
 * WaitingForTransitionType from entry, to exit, to complete, and back to entry. Each override
 * returns true.
 */
using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.UI.Alert;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   ///    This Geofence causes alert boxes to show.  As such it is more to support adhoc testing.
   /// </summary>
   public class AlertGeofence : CircleGeofence
   {

      #region Constructors

      /// <summary>
      /// Centers the circle on the given position, so the place where it is created lies inside the
      /// radius from the start.
      /// </summary>
      public AlertGeofence(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:AlertGeofence]");
         Name = "ALERT GEOFENCE";
         Center = oPosition;
         Radius = 30;  //meters
      } //end constructor

      #endregion Constructors

      #region Methods

      /// <summary>
      /// Nothing here is awaited, so the method runs synchronously and returns a completed task.
      /// After the alert, it expects an exit next.
      /// </summary>
      protected override async Task<bool> NotifyEntered(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:NotifyEntered]");
         ShowAlert("ENTERED -->> " + Name);
         WaitingForTransitionType = GeofenceTransitionType.WaitingForExit;
         return true;
      } //end NotifyEntered

      protected override async Task<bool> NotifyInside(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:NotifyInside]");
         ShowAlert("INSIDE -- " + Name);
         return true;
      } //end NotifyInside

      /// <summary>
      /// An exit marks the fence Complete and ends the current cycle.
      /// </summary>
      protected override async Task<bool> NotifyExited(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:NotifyExited]");
         ShowAlert("EXITED <<-- " + Name);
         WaitingForTransitionType = GeofenceTransitionType.Complete;
         return true;
      } //end NotifyExited

      protected override async Task<bool> NotifyOutside(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:NotifyOutside]");
         ShowAlert("OUTSIDE -- " + Name);
         return true;
      } //end NotifyOutside

      /// <summary>
      /// Expects an entry again, so the enter and exit cycle can repeat.
      /// </summary>
      protected override async Task<bool> NotifyComplete(IGeolocationPosition oPosition)
      {
         Logger.Trace("[AlertGeofence:NotifyComplete]");
         ShowAlert("COMPLETED " + Name);
         WaitingForTransitionType = GeofenceTransitionType.WaitingForEntry;
         return true;
      } //end NotifyComplete

      /// <summary>
      /// Resolves the alert manager on every call and shows nothing if it is null. The distance
      /// shown is the one stored by the most recent CheckBoundary call, which is 0 before any call.
      /// </summary>
      protected void ShowAlert(string sMessage)
      {
         IAlertManager<RangerAlertType>
            oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
         if (oAlertManager != null)
         {
            string
               sDistance;
            // Under 1000 m the distance is shown in meters with up to two decimals: 12.345 gives
            // "12.35 meters". Otherwise it is shown in kilometers with one decimal: 1534 gives
            // "1.5 kilometers".
            if (LastPositionDistanceFromCenter < 1000)
            {
               sDistance = LastPositionDistanceFromCenter.ToString("##0.##") + " meters";
            }
            else
            {
               sDistance = (LastPositionDistanceFromCenter / 1000).ToString("##,##0.#") + " kilometers";
            }
            oAlertManager.Notify("AlertGeofence", sMessage + "\n" + DateTime.Now.ToLongTimeString() + "\nDistance = " + sDistance, RangerAlertType.None, AlertPriority.Normal);
         } //end if
      } //end ShowAlert


      #endregion Methods

   } //end AlertGeofence

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
