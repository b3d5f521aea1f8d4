/*
 * Builds a circular geofence centred on a patrol's physical location and ties its transitions to
 * patrol status updates. The starting transition comes from the patrol's current status, so a
 * patrol already marked arrived waits for exit rather than entry. Entering posts "@ARRIVED" and
 * then waits for exit; exiting posts "@DEPARTED" and marks the fence complete; completing re-arms
 * it to wait for entry. Each status update reloads the patrol by its stored job ID through a fresh
 * PatrolModel. ShowAlert and FormatMeters report the last distance and radius through the
 * registered alert manager.
 */
using QuameFen.Shared.Core.Models.Geolocation.Geofencing;
using QuameFen.Shared.Core.UI.Alert;
using System;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Geolocation;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Web;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;
using QuameFen.Shared.Core.Database.PrivateProperty.SchemaConstants;
using QuameFen.Shared.Core.Database.PrivateProperty.Wrappers;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols
{
    public class PatrolGeofence : CircleGeofence
    {
        /* Fields */
        public const bool NotificationsEnabled = false;
        /// <summary>
        /// Geofence names are this prefix followed by the job ID, e.g. job 42 gives "Patrol42".
        /// </summary>
        public const string NAME_PREFIX = "Patrol";
        /// <summary>
        /// Used as the radius when the caller passes none; ShowAlert formats Radius as meters.
        /// </summary>
        public const double DEFAULT_RADIUS = 804.67;

        /* Properties */
        protected Int64 PatrolJobID { get; set; }

        /* Constructors */
        public PatrolGeofence(Patrol oPatrol, double dRadius = DEFAULT_RADIUS)
        {
            Logger.Trace("[PatrolGeofence:PatrolGeofence]");
            // The boolean result is dropped, so callers must check IsValid, which Initialize sets
            // to true only when the patrol and both converted coordinates are present.
            this.Initialize(oPatrol, dRadius);
        } // PatrolGeofence(...)

        /* Methods */
        protected bool Initialize(Patrol oPatrol, double dRadius)
        {
            bool bSuccess = false;
            Logger.Trace("[PatrolGeofence:Initialize]");
            if (oPatrol != null)
            {
                this.PatrolJobID = oPatrol.PatrolJobID;
                // For example, status "ENROUTE" yields WaitingForEntry and "ARRIVED" yields
                // WaitingForExit.
                this.WaitingForTransitionType = this.DetermineStartingTransition(oPatrol.Status.ForceString());
                this.Name = NAME_PREFIX + oPatrol.PatrolJobID;
                // Either conversion may yield null; then Center, Radius and IsValid are left
                // untouched and Initialize returns false.
                double? dLatitude = DegreesConverter.FromOTALatitude(oPatrol.PhysicalLatitude);
                double? dLongitude = DegreesConverter.FromOTALongitude(oPatrol.PhysicalLongitude);
                if (dLatitude.HasValue && dLongitude.HasValue)
                {
                    this.Center = new BririDex.Shared.Core.Geolocation.XamarinMobile.GeolocationPosition()
                    {
                        Latitude = dLatitude.Value,
                        Longitude = dLongitude.Value
                    };
                    this.Radius = dRadius;
                    this.IsValid = true;
                    bSuccess = true;
                }
            } // if oPatrol != null
            Logger.Trace("[PatrolGeofence:Initialize] IsValid=" + this.IsValid);
            Logger.Trace("[PatrolGeofence:Initialize] bSuccess=" + bSuccess);
            return bSuccess;
        } // Initialize(..)

        protected GeofenceTransitionType DetermineStartingTransition(string sStatus)
        {
            Logger.Trace("[PatrolGeofence:DetermineStartingTransition]");
            GeofenceTransitionType eStartingTransition;
            // Matching is exact and case-sensitive; a null status or any value not listed, such as
            // "assigned", falls to default and yields Complete.
            switch (sStatus)
            {
                case "ASSIGNED":
                case "ENROUTE":
                    eStartingTransition = GeofenceTransitionType.WaitingForEntry;
                    break;
                case "ARRIVED":
                case "@ARRIVED":
                    eStartingTransition = GeofenceTransitionType.WaitingForExit;
                    break;
                default:
                    eStartingTransition = GeofenceTransitionType.Complete;
                    break;
            }
            Logger.Trace("[PatrolGeofence:DetermineStartingTransition] eStartingTransition=" + eStartingTransition);
            return eStartingTransition;
        } // DetermineStartingTransition(...)

        /// <summary>
        /// The result of UpdatePatrolStatus is not checked, so the state moves to WaitingForExit
        /// whether or not the status was saved.
        /// </summary>
        protected async override Task<bool> NotifyEntered(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyEntered]");
            /* Send status update here. */ 
            await this.UpdatePatrolStatus(this.PatrolJobID, "@ARRIVED");
            this.WaitingForTransitionType = GeofenceTransitionType.WaitingForExit;
            return true;
        } // NotifyEntered()

        /// <summary>
        /// Being inside sends nothing and leaves the waiting state unchanged.
        /// </summary>
        protected async override Task<bool> NotifyInside(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyInside]");
            return true;
        } //NotifyInside()

        /// <summary>
        /// Moving to Complete stops further entry or exit updates until NotifyComplete re-arms the
        /// fence.
        /// </summary>
        protected async override Task<bool> NotifyExited(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyExited]");
            /* Send new status update here. */ 
            await this.UpdatePatrolStatus(this.PatrolJobID, "@DEPARTED"); 
            this.WaitingForTransitionType = GeofenceTransitionType.Complete;
            return true;
        } // NotifyExited()

        /// <summary>
        /// Being outside sends nothing and leaves the waiting state unchanged.
        /// </summary>
        protected async override Task<bool> NotifyOutside(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyOutside]");
            return true;
        } // NotifyOutside()

        protected async override Task<bool> NotifyComplete(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyComplete]");
            this.WaitingForTransitionType = GeofenceTransitionType.WaitingForEntry;
            return true;
        } // NotifyComplete()
        
        /// <summary>
        /// Returns false without updating when no patrol is found for the ID; otherwise it returns
        /// whatever the model's update reports.
        /// </summary>
        protected async Task<bool> UpdatePatrolStatus(long lPatrolJobID, string sNewStatus)
        {
            bool bSuccess = false;
            Logger.Trace("[PatrolGeofence:UpdatePatrolStatus] lPatrolJobID=" + lPatrolJobID);
            Logger.Trace("[PatrolGeofence:UpdatePatrolStatus] sNewStatus=" + sNewStatus);
            /* Get the patrol object to operate on. */
            PatrolModel oPatrolModel = new PatrolModel();
            // A new model is created on every call, so no loaded state is shared between
            // transitions.
            Patrol oPatrol = await oPatrolModel.GetPatrol(lPatrolJobID);
            if (oPatrol != null)
            {
                /* Let the model already loaded have the honor. */ 
                bSuccess = await oPatrolModel.UpdatePatrolStatus(oPatrol, sNewStatus);
            }
            return bSuccess;
        }

        protected void ShowAlert(string sMessage)
        {
            // If the container yields no alert manager, nothing is shown.
            IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
            if (oAlertManager != null)
            {
                // The message body has four lines: the text, the local time, the distance from the
                // centre and the radius.
                oAlertManager.Notify(
                    typeof(PatrolGeofence).Name,
                    sMessage + "\n" +
                        DateTime.Now.ToLongTimeString() + "\n" +
                        "Distance = " + FormatMeters(this.LastPositionDistanceFromCenter) + "\n" +
                        "Radius = " + FormatMeters(this.Radius),
                    RangerAlertType.None,
                    AlertPriority.Normal
                );
            }
        } // ShowAlert(...)

        /// <summary>
        /// Values under 1000 show up to two decimals in meters, e.g. 804.67 gives "804.67 meters".
        /// At 1000 and above the value is divided by 1000 and shown with one decimal and group
        /// separators, e.g. 1500 gives "1.5 kilometers". Separators follow the current culture.
        /// </summary>
        protected string FormatMeters(double dMeters)
        {
            string sText;
            if (dMeters < 1000.0)
            {
                sText = dMeters.ToString("##0.##") + " meters";
            }
            else
            {
                sText = (dMeters / 1000.0).ToString("##,##0.#") + " kilometers";
            }
            return sText;
        } // FormatMeters(...)
    } // class PatrolGeofence
}
