/*
 * Keeps the geofences being watched and checks positions against them at most once per
 * MinimumInterval. Set replaces the list with at most one fence and clears the throttle, so the
 * next position is checked at once. CheckGeofences applies the throttle, then AnalyzeGeofences
 * runs each fence's CheckPosition while holding the Mutex semaphore and drops fences that report
 * Complete. TestMode drives the cycle for manual trials: every 15 seconds it either plants an
 * AlertGeofence at the current position or checks the existing fences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
   public class GeofenceMonitor
   {
      #region Properties

      /// <summary>
      /// Time the last check finished. DateTime.MinValue means no check yet, which makes the next
      /// elapsed time pass any interval.
      /// </summary>
      protected DateTime LastChecked { get; set; }

      /// <summary>
      /// A one-permit semaphore, so Set and AnalyzeGeofences never change or walk the list at the
      /// same time.
      /// </summary>
      protected SemaphoreSlim Mutex { get; set; } = new SemaphoreSlim(1);

      protected List<IGeofence> Geofences { get; set; } = new List<IGeofence>();

      /// <summary>
      /// Minimum time that passes between evaluations.
      /// </summary>
      protected TimeSpan MinimumInterval { get; set; } = TimeSpan.FromSeconds(30);

      /// <summary>
      /// Throttle timestamp for TestMode only, kept apart from LastChecked.
      /// </summary>
      protected DateTime LastTest = DateTime.MinValue;

      #endregion Properties

      #region Constructors

      public GeofenceMonitor()
      {
         Logger.Trace("[GeofenceMonitor:GeofenceMonitor]");         
         ResetLastChecked();
      } //end default constructor

      #endregion Constructors

      #region Methods

      protected void ResetLastChecked()
      {
         LastChecked = DateTime.MinValue;
      } //end ResetLastChecked

      /// <summary>
      /// Clearing first means at most one fence is held. A null argument only empties the list and
      /// returns false.
      /// </summary>
      public async Task<bool> Set(IGeofence oGeofence)
      {
         bool
            bAdded = false;

         //---------
         Logger.Trace("[GeofenceMonitor:Set]");
         // Waiting before the try block means the finally block releases only a permit that is
         // actually held.
         await Mutex.WaitAsync().ConfigureAwait(false);
         try
         {
            Geofences.Clear();
            if (oGeofence != null)
            {
               Geofences.Add(oGeofence);
               bAdded = true;
            } //endif

            // Lets the new fence be checked on the very next position instead of waiting out the
            // interval.
            ResetLastChecked();
            Logger.Trace("[GeofenceMonitor:Set] Geofences.Count=" + Geofences.Count);
         } //end try
         finally
         {
            Mutex.Release();
         } //end finally

         //------
         Logger.Trace("[GeofenceMonitor:Set] bAdded=" + bAdded.ToString());
         return bAdded;
      } //end Set

      public async Task CheckGeofences(IGeolocationPosition oPosition)
      {
         Logger.Trace("[GeofenceMonitor:CheckGeofences]");
         if (oPosition != null)               
         {
            // With LastChecked at MinValue, this span equals the current tick count, which is far
            // above 30 seconds.
            var
               tsSinceLastCheck = new TimeSpan(DateTime.Now.Ticks - LastChecked.Ticks);

            //---------
            Logger.Trace("[GeofenceMonitor:CheckGeofences] tsSinceLastCheck=" + tsSinceLastCheck.TotalSeconds);
            if (tsSinceLastCheck >= MinimumInterval)
            {
               Logger.Trace("[GeofenceMonitor:CheckGeofences] Check now");
               await AnalyzeGeofences(oPosition);
               // Stamped after the analysis, so the interval counts from when a check finished,
               // not when it began.
               LastChecked = DateTime.Now;
            }
         } //end if position valid
      } //end CheckGeofences

      protected async Task AnalyzeGeofences(IGeolocationPosition oPosition)
      {
         Logger.Trace("[GeofenceMonitor:AnalyzeGeofences] oPosition=" + oPosition);
         await Mutex.WaitAsync().ConfigureAwait(false);
         try
         {
            // Enumerable.Reverse buffers the list before yielding, so removing a completed fence
            // inside the loop does not disturb the enumeration.
            foreach (IGeofence oGeofence in Enumerable.Reverse(Geofences))
            {
               if (oGeofence != null)
               {
                  GeofenceActivityStatusType
                     eMonitorStatus = await oGeofence.CheckPosition(oPosition);
                  Logger.Trace("[GeofenceMonitor:AnalyzeGeofences] eMonitorStatus=" + eMonitorStatus);

                  //End it
                  if (eMonitorStatus == GeofenceActivityStatusType.Complete)
                  {
                     Geofences.Remove(oGeofence);
                  }
               } //end if valid
            } //end foreach
         } //end try
         finally
         {
            Mutex.Release();
         } //end finally
         
         //-------
         Logger.Trace("[GeofenceMonitor:AnalyzeGeofences] Complete");
      } //end AnalyzeGeofences


      /// <summary>
      /// Example with a position every 5 s: only one every 15 s is processed. The first creates the
      /// AlertGeofence. Later ones reach CheckGeofences, whose own 30 s throttle applies, except
      /// the first one after Set, which runs at once.
      /// </summary>
      public async Task TestMode(IGeolocationPosition oPosition)
      {
         Logger.Trace("[GeofenceMonitor:TestMode]");
         if (oPosition != null)
         {
            var
               tsSinceLastTest = new TimeSpan(DateTime.Now.Ticks - LastTest.Ticks);
            if (tsSinceLastTest.TotalSeconds >= 15)
            {
               Logger.Trace("[GeofenceMonitor:TestMode] Process this position");
               LastTest = DateTime.Now;
               // With no fence yet, the current position becomes the center of a new
               // AlertGeofence, so the device starts inside it.
               if (Geofences.Count == 0)
               {
                  await Set(new AlertGeofence(oPosition));                               
               } //end if
               else
               {
                  await CheckGeofences(oPosition);
               } //end else

            } //end if enough time passed
         } //end if position valid
      } //end TestMode


      #endregion Methods

   } //end GeofenceMonitor

} //end QuameFen.Shared.Core.Models.Geolocation.Geofencing
