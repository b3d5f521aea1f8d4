using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   /// <summary>
   /// Base of the geofences: CheckPosition asks the subclass where the position lies
   /// (CheckBoundary) and calls the Notify* hook that fits the transition the fence waits for.
   /// The hooks move WaitingForTransitionType on; by default they do nothing.
   /// </summary>
   public abstract class BaseGeofence : IGeofence
   {
      #region Properties

      public string Name { get; protected set; }

      /// <summary>
      /// The crossing the fence waits for; a new fence waits for entry.
      /// </summary>
      public GeofenceTransitionType WaitingForTransitionType { get; protected set; } = GeofenceTransitionType.WaitingForEntry;

      public GeofenceBoundaryStatusType LastPositionStatus { get; protected set; }

      public bool IsValid { get; protected set; }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Waiting for entry: Inside calls NotifyEntered, Outside NotifyOutside. Waiting for exit:
      /// Inside calls NotifyInside, Outside NotifyExited. An Error boundary calls nothing. When the
      /// fence is then Complete (or started so), NotifyComplete is called and Complete returned, so
      /// the monitor drops the fence; otherwise Active.
      /// </summary>
      public async Task<GeofenceActivityStatusType> CheckPosition(IGeolocationPosition oPosition)
      {
         GeofenceActivityStatusType
            eResult = GeofenceActivityStatusType.Active;

         //----------
         Logger.Trace("[BaseGeofence:CheckPosition] Name=" + Name + ", WaitingForTransitionType=" + WaitingForTransitionType);
         if (WaitingForTransitionType != GeofenceTransitionType.Complete)
         {
            GeofenceBoundaryStatusType
               eBoundary = await CheckBoundary(oPosition);

            if (WaitingForTransitionType == GeofenceTransitionType.WaitingForEntry)
            {
               if (eBoundary == GeofenceBoundaryStatusType.Inside)
               {
                  await NotifyEntered(oPosition);
               }
               else if (eBoundary == GeofenceBoundaryStatusType.Outside)
               {
                  await NotifyOutside(oPosition);
               }
            } //end if waiting for entry
            else if (WaitingForTransitionType == GeofenceTransitionType.WaitingForExit)
            {
               if (eBoundary == GeofenceBoundaryStatusType.Inside)
               {
                  await NotifyInside(oPosition);
               }
               else if (eBoundary == GeofenceBoundaryStatusType.Outside)
               {
                  await NotifyExited(oPosition);
               }
            } //end if waiting for exit
         } //end if not complete

         //----------
         if (WaitingForTransitionType == GeofenceTransitionType.Complete)
         {
            eResult = GeofenceActivityStatusType.Complete;
            await NotifyComplete(oPosition);
         }

         //----------
         Logger.Trace("[BaseGeofence:CheckPosition] eResult=" + eResult);
         return eResult;
      } //end CheckPosition

      /// <summary>
      /// Where the position lies against the fence's boundary.
      /// </summary>
      protected abstract Task<GeofenceBoundaryStatusType> CheckBoundary(IGeolocationPosition oPosition);

      /// <summary>
      /// The first position inside while waiting for entry.
      /// </summary>
      protected virtual async Task<bool> NotifyEntered(IGeolocationPosition oPosition)
      {
         return true;
      } //end NotifyEntered

      /// <summary>
      /// A position inside while waiting for exit.
      /// </summary>
      protected virtual async Task<bool> NotifyInside(IGeolocationPosition oPosition)
      {
         return true;
      } //end NotifyInside

      /// <summary>
      /// The first position outside while waiting for exit.
      /// </summary>
      protected virtual async Task<bool> NotifyExited(IGeolocationPosition oPosition)
      {
         return true;
      } //end NotifyExited

      /// <summary>
      /// A position outside while waiting for entry.
      /// </summary>
      protected virtual async Task<bool> NotifyOutside(IGeolocationPosition oPosition)
      {
         return true;
      } //end NotifyOutside

      /// <summary>
      /// The fence has become (or started) Complete.
      /// </summary>
      protected virtual async Task<bool> NotifyComplete(IGeolocationPosition oPosition)
      {
         return true;
      } //end NotifyComplete

      #endregion Methods

   } //end BaseGeofence

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
