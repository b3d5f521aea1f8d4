/*
 * Runs location reporting for a session. A login message starts the geolocation manager, attaches
 * the PositionChanged handler and starts a repeating timer that posts at once; a logout message
 * undoes all three. Each new position updates LastPosition, is posted when it lies
 * DistanceThreshold meters or more from BaselinePosition, and is then passed to GeofenceMonitor.
 * Every post, whether triggered by distance or by the timer, first moves the baseline and restarts
 * the timer period. Each post calls the HandleGPS service with the configured session ID and
 * records a Location AppEvent.
 */
using QuameFen.Shared.Core.Models.Geolocation.Geofencing;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS;


namespace QuameFen.Shared.Core.Models.Geolocation
{
   public class GeolocationBackgroundModel : RangerBackgroundModel
   {
      #region Properties

      /// <summary>
      /// Default for DistanceThreshold, in meters.
      /// </summary>
      protected const int DEFAULT_DISTANCE_THRESHOLD = 1609;

      /// <summary>
      /// Seconds between transmissions.  By default it transmits every 2 minutes.
      /// </summary>
      protected const int DEFAULT_TIME_THRESHOLD = 120;

      /// <summary>
      /// Most recent position read
      /// </summary>
      public IGeolocationPosition LastPosition { get; protected set; }

      /// <summary>
      /// Backing field for DistanceThreshold. 0 means distance-based posting is off.
      /// </summary>
      protected int m_iDistanceThreshold;

      /// <summary>
      /// How many meters the user has to move after the last transmitted
      /// position for the new one to be sent.
      /// 
      /// Set to 0 to disable distance-based posting.
      /// </summary>
      public int DistanceThreshold
      {
         get
         {
            return m_iDistanceThreshold;
         }
         set
         {
            // Values below 100, negatives included, become 0. So 50 disables distance posting,
            // while 100 is kept as is.
            if (value < 100) //minimum distance
            {
               value = 0;  //disable distance-based reporting
            }
            m_iDistanceThreshold = value;
         } //end value set
      } //end Distance

      /// <summary>
      /// Backing field for TimeThreshold. A zero span means time-based posting is off.
      /// </summary>
      protected TimeSpan m_oTimeThreahold;

      /// <summary>
      /// The amount of time that must pass since the last position transmission
      /// before the next position will send.
      /// 
      /// Set to 0 to diable time-based posting.
      /// </summary>
      public TimeSpan TimeThreshold
      {
         get
         {
            return m_oTimeThreahold;
         }
         set
         {
            // For example, 5 s becomes 0 and disables timed posts, while 10 s is kept. The timer
            // is then re-tuned, which does nothing while PeriodicTimer is still null during
            // construction.
            if (value.TotalSeconds < 10) //minimum time
            {
               value = TimeSpan.FromSeconds(0); //disable time-based reporting
            }
            m_oTimeThreahold = value;
            ResetPeriodicTimer();
         } //end value set
      } //end TimeThreshold

      /// <summary>
      /// Repeating timer whose Elapsed handler posts the position. Its interval follows
      /// TimeThreshold.
      /// </summary>
      protected Timer PeriodicTimer { get; set; }

      /// <summary>
      /// Position from which the distance moved is measured.
      /// </summary>
      protected IGeolocationPosition BaselinePosition { get; set; }      

      /// <summary>
      /// Shared by position updates, which feed it positions, and SetGeofence, which replaces its
      /// fence.
      /// </summary>
      protected GeofenceMonitor GeofenceMonitor = new GeofenceMonitor();

      #endregion Properties

      #region Constructors

      public GeolocationBackgroundModel()
      {          
         Logger.Trace("[GeolocationBackgroundModel:GeolocationBackgroundModel]");
         // TimeThreshold must be set before the timer is built, because InitiailizePeriodicTimer
         // takes its interval from it. The default gives 120000 ms.
         DistanceThreshold = DEFAULT_DISTANCE_THRESHOLD;
         TimeThreshold = TimeSpan.FromSeconds(DEFAULT_TIME_THRESHOLD);

         // The timer is built here but not started; StartGeolocation starts it.
         InitiailizePeriodicTimer();
      } //end constructor

      #endregion Constructors

      #region Methods

      /// <summary>
      /// Routes session login to StartGeolocation and logout to StopGeolocation, each handler
      /// paired with a predicate on SessionEvent. Returns true without checking either
      /// subscription.
      /// </summary>
      protected override bool SubscribeToMessengerEvents()
      {
         bool
            bSuccess = false;

         //----------------
         BaseMessage.Subscribe<SessionEventMessage>(async d =>
            {               
               Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
               await StartGeolocation();
            }, f => f.SessionEvent == SessionEvent.Login);

         //------------------
         BaseMessage.Subscribe<SessionEventMessage>(async d =>
         {
               Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
               await StopGeolocation();
         }, f => f.SessionEvent == SessionEvent.Logout);

         //----------
         bSuccess = true;

         //----------------
         Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      }

      /// <summary>
      ///    Initializes the BaselinePosition
      /// </summary>
      protected void CheckBaselineInitialized()
      {
         // Only the first known position becomes the baseline. Later calls leave it alone, so
         // distance is measured from the first fix until a post moves the baseline.
         if (BaselinePosition == null && LastPosition != null)
         {
            BaselinePosition = LastPosition;
            Logger.Trace("[GeolocationBackgroundModel:CheckBaselineInitialized] INITIALIZED");
         }
         return;
      } //end CheckBaselineInitialized

      /// <summary>
      /// Restarting the timer here means every post, not only timed ones, pushes the next timed
      /// post a full TimeThreshold away.
      /// </summary>
      protected bool ResetBaseline()
      {
         Logger.Trace("[GeolocationBackgroundModel:ResetBaseline]");
         BaselinePosition         = LastPosition;
         ResetPeriodicTimer();
         return true;
      } //end ResetBaseline

      /// <summary>
      /// Called when the position changes from the geolocation manager
      /// </summary>
      protected async void GeolocationManager_PositionChanged(object sender, GeolocationPositionChangedEventArgs e)
      {
         //----------
         if( e != null && e.Position != null )
         {
            // A null event or position keeps the previous LastPosition, and the distance test
            // below then runs on that older value.
            LastPosition   = e.Position;
         }

         //----------
         CheckBaselineInitialized();
         
         //--------------
         //--------------
         if (ExceedsDistanceThreshold())
         {
            // With the default 1609 m threshold, a fix 1700 m from the baseline is posted and
            // becomes the new baseline, while one 1500 m away is not. The post is awaited before
            // the geofence check runs.
            await PushPosition();
         } //else not sending, too close        

         //Check the geofencing...
         await GeofenceMonitor.CheckGeofences( e.Position );         
      } //end GeolocationManager_PositionChanged

      /// <summary>
      /// Detaches the position handler. Returns false when the manager is null or resolving it
      /// throws.
      /// </summary>
      protected bool UnregisterWithGeolocationManager()
      {
         bool
            bSuccess = false;
            
         //-------
         Logger.Trace("[GeolocationBackgroundModel:UnregisterWithGeolocationManager]");
         try
         {
            IGeolocationManager
               oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();

            //--------
            if (oGeolocationManager != null)
            {
               oGeolocationManager.PositionChanged -= GeolocationManager_PositionChanged;
               bSuccess = true;
            } //end if valid
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] EXCEPTION E=" + e.ToString());
         } //end catch

         //---------
         Logger.Trace("[GeolocationBackgroundModel:UnregisterWithGeolocationManager] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end UnregisterWithGeolocationManager

      protected bool RegisterWithGeolocationManager()
      {
         bool
            bSuccess = false;
            
         //-------
         Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager]");
         // Detaching first keeps a repeated login from attaching the handler twice, which would
         // process and post every position twice.
         UnregisterWithGeolocationManager();
         try
         {
            IGeolocationManager
               oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();

            //--------
            if (oGeolocationManager != null)
            {
               oGeolocationManager.PositionChanged += GeolocationManager_PositionChanged;
               bSuccess = true;
            } //end if valid
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] EXCEPTION E=" + e.ToString());
         } //end catch

         //---------
         Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end RegisterWithGeolocationManager      

      /// <summary>
      /// Nothing is awaited, so this runs synchronously. The manager starts listening, then the
      /// handler is attached, then the timer starts and posts immediately. That first post sends
      /// whatever LastPosition holds, which may be nothing if no fix has arrived.
      /// </summary>
      protected async Task StartGeolocation()
      {
         Logger.Trace("[GeolocationBackgroundModel:StartGeolocation]");
         
         StartGeolocationManagerListening();
         RegisterWithGeolocationManager();
         StartPeriodicTimer(true);
      } //end StartGeolocation

      /// <summary>
      /// The timer is only stopped, not disposed, so a later StartGeolocation can start it again.
      /// LastPosition and BaselinePosition are kept.
      /// </summary>
      protected async Task StopGeolocation()
      {
         Logger.Trace("[GeolocationBackgroundModel:StopGeolocation]");
         
         StopGeolocationManagerListening();
         UnregisterWithGeolocationManager();
         StopPeriodicTimer();
      } //end StopGeolocation

      /// <summary>
      /// Returns true once StartListening has been called on a resolved manager. A null manager or
      /// an exception yields false.
      /// </summary>
      protected bool StartGeolocationManagerListening()
      {
         bool
            bSuccess = false;

         //-------
         Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening]");
         try
         {
            IGeolocationManager
               oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();

            if (oGeolocationManager != null)
            {
               Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] Start Now");
               oGeolocationManager.StartListening();
               bSuccess = true;
            } //end if
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] EXCEPTION E=" + e.ToString());
         } //end catch

         //--------
         Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end StartGeolocationManagerListening
            
      /// <summary>
      /// Mirrors StartGeolocationManagerListening, returning true only after StopListening was
      /// called.
      /// </summary>
      protected bool StopGeolocationManagerListening()
      {
         bool
            bSuccess = false;

         //-------
         Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening]");
         try
         {
            IGeolocationManager
               oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();

            if (oGeolocationManager != null)
            {
               Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] Stop Now");
               oGeolocationManager.StopListening();
               bSuccess = true;
            } //end if
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] EXCEPTION E=" + e.ToString());
         } //end catch

         //--------
         Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end StopGeolocationManagerListening

      /// <summary>
      /// True only when distance posting is on, both positions are known, and they are at least
      /// DistanceThreshold meters apart. A distance exactly equal to the threshold counts as
      /// exceeding it.
      /// </summary>
      protected bool ExceedsDistanceThreshold()
      {
         bool
            bExceeds = false;

         if (DistanceThreshold > 0)
         {
            if (LastPosition != null && BaselinePosition != null)
            {
               double
                  dDistance = LastPosition.DistanceTo(BaselinePosition, UnitOfLength.Meters);
               Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Distance=" + dDistance);
               if (dDistance >= DistanceThreshold)
               {
                  bExceeds = true;
               }
            } //end if
            else
            {
               Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Need Last and Baseline");
            }
         } //end if distance tracking enabled
         else
         {
            Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Distance threshold disabled");
         }

         //------
         Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] bExceeds=" + bExceeds.ToString());
         return bExceeds;
      } //end ExceedsDistanceThreshold      

      /// <summary>
      /// Declared async void so it can serve as an event handler. System.Timers.Timer raises
      /// Elapsed on a thread-pool thread, so this post can run alongside one started by a position
      /// change.
      /// </summary>
      protected async void PeriodicTimer_Elapsed(object sender, ElapsedEventArgs e)
      {
         Logger.Trace("[GeolocationBackgroundModel:PeriodicTimer_Elapsed] Now=" + DateTime.Now);

         await PushPosition();
      } //end PeriodicTimer_Elapsed

      /// <summary>
      /// Detaches, stops and disposes any earlier timer before building a new one, so a
      /// re-initialization leaves no second timer posting. AutoReset makes the timer fire every
      /// interval until it is stopped.
      /// </summary>
      protected bool InitiailizePeriodicTimer()
      {
         Logger.Trace("[GeolocationBackgroundModel:InitiailizePeriodicTimer]");

         //Scavenge
         if (PeriodicTimer != null)
         {
            PeriodicTimer.Elapsed -= PeriodicTimer_Elapsed;
            PeriodicTimer.Stop();
            PeriodicTimer.Dispose();
            PeriodicTimer = null;
         } //end if

         //Construct New
         PeriodicTimer = new Timer();
         PeriodicTimer.Interval = TimeThreshold.TotalMilliseconds;
         PeriodicTimer.Elapsed += PeriodicTimer_Elapsed;
         PeriodicTimer.AutoReset = true;

         return true;
      } //end InitiailizePeriodicTimer

      /// <summary>
      /// Returns true whenever a timer exists, whether or not it was running.
      /// </summary>
      protected bool ResetPeriodicTimer()
      {
         bool
            bSuccess = false;

         //-------
         Logger.Trace("[GeolocationBackgroundModel:ResetPeriodicTimer]");
         if (PeriodicTimer != null)
         {
            bool
               bWasRunning = StopPeriodicTimer();
            // The interval is changed while the timer is stopped (a zero threshold, which the
            // timer refuses as an interval, leaves it as it was), and restarting it begins a full
            // new period.
            if (TimeThreshold.TotalSeconds > 0)
            {
               PeriodicTimer.Interval = TimeThreshold.TotalMilliseconds;
            }
            // Only a running timer is restarted, so a push after StopGeolocation does not start
            // periodic posting again. If TimeThreshold is zero the timer stays stopped here, so
            // this is how time-based posting is disabled.
            if (bWasRunning)
            {
               StartPeriodicTimer();
            }
            bSuccess = true;
         } //end if

         //------
         Logger.Trace("[GeolocationBackgroundModel:ResetPeriodicTimer] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end ResetPeriodicTimer

      /// <summary>
      /// Starts only a stopped timer, and only when TimeThreshold is positive, returning true only
      /// in that case. With bFireImmediately the handler is also called directly, so a post goes
      /// out now instead of one interval later.
      /// </summary>
      protected bool StartPeriodicTimer(bool bFireImmediately = false)
      {
         bool
            bSuccess = false;

         //-------
         Logger.Trace("[GeolocationBackgroundModel:StartPeriodicTimer] bFireImmediately=" + bFireImmediately.ToString());
         if (!PeriodicTimer.Enabled)
         {
            if (TimeThreshold.TotalSeconds > 0)
            {
               PeriodicTimer.Start();
               bSuccess = true;

               //Should we fire it right away?
               if (bFireImmediately)
               {
                  // The handler is passed a null ElapsedEventArgs, which it does not read. Being
                  // async void, it hands control back here at its first await that does not
                  // complete at once.
                  PeriodicTimer_Elapsed(PeriodicTimer, null);
               }
            } //end if enabled
         } //end if

         //---------
         Logger.Trace("[GeolocationBackgroundModel:StartPeriodicTimer] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end StartPeriodicTimer

      /// <summary>
      /// Returns whether the timer was running, which ResetPeriodicTimer uses to decide whether to
      /// restart it.
      /// </summary>
      protected bool StopPeriodicTimer()
      {
         bool
            bSuccess = false;

         //-------
         Logger.Trace("[GeolocationBackgroundModel:StopPeriodicTimer]");
         if (PeriodicTimer.Enabled)
         {
            PeriodicTimer.Stop();
            bSuccess = true;
         } //end if

         //------
         Logger.Trace("[GeolocationBackgroundModel:StopPeriodicTimer] bSuccess=" + bSuccess.ToString());
         return bSuccess;
      } //end StopPeriodicTimer

      /// <summary>
      /// The baseline moves and the timer restarts before the send, so both happen even when the
      /// send fails.
      /// </summary>
      protected async Task PushPosition()
      {
         Logger.Trace("[GeolocationBackgroundModel:PushPosition] Now=" + DateTime.Now);
         ResetBaseline();         
         await SendPosition(LastPosition);
      } //end PushPosition

      /// <summary>
      /// Sends an update to the service endpoint
      /// </summary>
      /// <param name="oPosition">IGeolocationPosition</param>
      protected async Task<bool> SendPosition(IGeolocationPosition oPosition)
      {
         bool
            bSuccess = false;

         //----------
         Logger.Trace("[GeolocationBackgroundModel:SendPosition] oPosition=" + oPosition.ForceString("NULL!!"));
         ExecuteResult<HandleGPSResponsePayload>
            oResult = await ExecuteHandleGPSService(oPosition);

         //----------
         if (oResult != null)
         {
            // False when no result came back. Otherwise this is the result's own Success, which
            // the service callback sets.
            bSuccess = oResult.Success;
         }

         //----------
         Logger.Trace("[GeolocationBackgroundModel:SendPosition] Record AppEvent");
         StringBuilder
            oStringBuilder = new StringBuilder();
         // The AppEvent is recorded whether or not the send succeeded. Coordinates keep up to five
         // decimals, so 41.1234567 gives "41.12346". The time shown is the fix's timestamp
         // converted to local time.
         oStringBuilder.Append("Success=").Append(bSuccess);
         if (oPosition != null)
         {
            oStringBuilder.Append(", Pos=").Append(oPosition.Latitude.ToString("##.#####"));
            oStringBuilder.Append(",").Append(oPosition.Longitude.ToString("##.#####"));
            oStringBuilder.Append(", Time=").Append(oPosition.Timestamp.ToLocalTime().ToString("ddd, MMM d @ h:mm:ss tt"));
         } //end if
         else
         {
            oStringBuilder.Append(", Pos=No Fix");
         } //end else

         //--------
         AppEventModel
            oAppEventModel = new AppEventModel();
         await oAppEventModel.Add("Location Update", oStringBuilder.ToString(), AppEventCategoryType.Location, AppEventPriorityType.Informative);
         return bSuccess;
      } //end SendPosition

      protected async Task<ExecuteResult<HandleGPSResponsePayload>> ExecuteHandleGPSService(IGeolocationPosition oPosition)
      {
         Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService:2]");
         // Read on every send rather than cached, so each post carries whatever SessionID the
         // configuration holds at that moment.
         long
            lSessionId = await GetConfigurationValue<long>("SessionID");
         
         //------
         return await ExecuteHandleGPSService(lSessionId, oPosition);
      } //end ExecuteHandleGPSService

      /// <summary>
      /// Builds the request from the position and session ID, then invokes the HandleGPS service.
      /// Success becomes true only in the callback passed to the invoker. If anything throws, the
      /// exception is logged and the result created at the top is returned unchanged.
      /// </summary>
      protected async Task<ExecuteResult<HandleGPSResponsePayload>> ExecuteHandleGPSService(long lSessionId, IGeolocationPosition oPosition)
      {
         ExecuteResult<HandleGPSResponsePayload>
            oResult = new ExecuteResult<HandleGPSResponsePayload>();
         
         //-----
         try
         {
            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] lSessionId=" + lSessionId);
            HandleGPSRequestPayload
               oRequestPayload = new HandleGPSRequestPayload(oPosition);
            oRequestPayload.SessionID = lSessionId;
            ServiceInvoker
               oServiceInvoker = new ServiceInvoker();
            oResult = await oServiceInvoker.InvokeWebServiceMethod<HandleGPSRequest, HandleGPSRequestPayload, HandleGPSResponse, HandleGPSResponsePayload, HandleGPSService, HandleGPSResponsePayload>(oRequestPayload, oResult,
            async (oResponsePayload, oExecuteResult) =>
            {
               Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] Success.");
               oExecuteResult.Success = true;
            }
            );

            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] Invoke complete.");
         } //end try
         catch (Exception e)
         {
            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] EXEPTION E=" + e.ToString());
         } //end catch

         //-----
         Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] oResult=" + oResult);
         return oResult;
      } //end ExecuteHandleGPSService

      /// <summary>
      /// Replaces any watched geofence; null clears them. Because Set clears the throttle, the next
      /// position that reaches the monitor is checked without waiting.
      /// </summary>
      public async Task SetGeofence(IGeofence oGeofence)
      {
         Logger.Trace("[GeolocationBackgroundModel:SetGeofence]");
         await GeofenceMonitor.Set(oGeofence);
      } //end SetGeofence

      #endregion Methods
   } //end GeolocationBackgroundModel

} //end QuameFen.Shared.Core.Models.Geolocation
