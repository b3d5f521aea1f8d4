/*
 * Keeps the driver's patrol jobs in step with the back office through the outbox. Back office
 * pushes become queued messages through the Enqueue methods. A driver's status change is written
 * to PatrolDataModel first and then queued. No web service is called at queue time. SendMessage
 * picks a handler by each message's type name: assigned or updated jobs are fetched with GetByID
 * and stored with a geofence, unassigned jobs are deleted locally, and status changes and lot
 * requests are posted to the PatrolJobService.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;

using Newtonsoft.Json;

using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;

using TinyIoC;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols
{
    /// <summary>
    /// Driver-side model for patrol jobs. The patrols assigned to the session are kept in the local
    /// PatrolDataModel; the back office's assignment pushes and the driver's status changes are
    /// queued on the outbox, and SendMessage later replays them against the PatrolJobService.
    /// </summary>
    public class PatrolModel : RangerModel, IOutboxSender
    {
        // Constructor

        public PatrolModel()
            : base()
        {
        }


        // Implementation - Local Patrols

        /// <summary>
        /// The locally stored patrol with the job ID, or null.
        /// </summary>
        public async Task<Patrol> GetPatrol(long lPatrolJobID)
        {
            Logger.Trace("[PatrolModel:GetPatrol] lPatrolJobID=" + lPatrolJobID);

            // Stays null when PatrolDataModel cannot be had, just as when no row holds the job ID.
            Patrol oPatrol = null;
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
                oPatrol = await oPatrolDataModel.QueryByPatrolID(lPatrolJobID);

            // ForceString is given NULL!! as the text to show for a null patrol.
            Logger.Trace("[PatrolModel:GetPatrol] oPatrol=" + StringUtilities.ForceString(oPatrol, "NULL!!"));

            return oPatrol;
        }

        /// <summary>
        /// True when the patrol job is stored locally, i.e. assigned to this session.
        /// </summary>
        public async Task<bool> IsPatrolAssigned(long lPatrolJobID)
        {
            // False both when the job is not stored and when PatrolDataModel is missing, so
            // callers cannot tell these cases apart.
            bool bAssigned = false;
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
                bAssigned = await oPatrolDataModel.QueryIsPatrolAssigned(lPatrolJobID);

            Logger.Trace("[PatrolModel:IsPatrolAssigned] lPatrolJobID=" + lPatrolJobID + ", bAssigned=" + bAssigned);

            return bAssigned;
        }

        /// <summary>
        /// True when a locally stored patrol concerns the company lot.
        /// </summary>
        public async Task<bool> IsLotAssigned(long lCompanyLotID)
        {
            // Answered by the CompanyLotID query rather than by job ID; a missing data model gives
            // false.
            bool bAssigned = false;
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
                bAssigned = await oPatrolDataModel.QueryIsPatrolAssignedByCompanyLotID(lCompanyLotID);

            Logger.Trace("[PatrolModel:IsLotAssigned] lCompanyLotID=" + lCompanyLotID + ", bAssigned=" + bAssigned);

            return bAssigned;
        }

        /// <summary>
        /// Stores the new status locally, then queues it for the back office; both carry the same
        /// status time. True when the local write and the queueing succeeded.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(Patrol oPatrol, string sNewStatus)
        {
            // A null patrol returns false with no trace of a job, and nothing is written or
            // queued.
            bool bSuccess = false;
            if (oPatrol != null)
            {
                Logger.Trace("[PatrolModel:UpdatePatrolStatus] PatrolJobID=" + oPatrol.PatrolJobID + ", sNewStatus=" + sNewStatus);

                // Taken once so that the local row and the queued message carry the same time. For
                // example, a status set at 10:15:03 still reaches the back office as 10:15:03 when
                // the outbox sends it an hour later.
                DateTime dStatusTime = DateTime.Now;
                PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
                if (oPatrolDataModel != null)
                {
                    bSuccess = await oPatrolDataModel.UpdatePatrolStatus(oPatrol, sNewStatus, dStatusTime);
                    // Queueing only after the local write succeeds keeps the back office from
                    // hearing of a status the device did not store. If queueing then fails the
                    // method returns false, although the local row has already changed.
                    if (bSuccess)
                    {
                        PatrolStatusUpdateOutboxMessage oRequestPayload = new PatrolStatusUpdateOutboxMessage();
                        oRequestPayload.patrolJobID = oPatrol.PatrolJobID;
                        // The session is read when the change is queued, so the message keeps that
                        // session even if the configured one changes before sending.
                        oRequestPayload.sessionID = await GetConfigurationValue<long>("SessionID");
                        oRequestPayload.status = sNewStatus;
                        oRequestPayload.statusTime = dStatusTime;

                        // AddToOutbox takes a PatrolOutboxContext, so this context type derives
                        // from it; it adds the new status.
                        PatrolStatusUpdateOutboxContext oOutboxContext = new PatrolStatusUpdateOutboxContext();
                        oOutboxContext.PatrolJobID = oPatrol.PatrolJobID;
                        oOutboxContext.Status = sNewStatus;
                        bSuccess = AddToOutbox(oRequestPayload, oOutboxContext);
                    }
                }
            }

            Logger.Trace("[PatrolModel:UpdatePatrolStatus] bSuccess=" + bSuccess);

            return bSuccess;
        }


        // Outbox Message Sender

        /// <summary>
        /// The back office assigned the patrol job to this session: queue fetching and storing it.
        /// </summary>
        public async Task<bool> EnqueuePatrolAssigned(long lPatrolJobID)
        {
            Logger.Trace("[PatrolModel:EnqueuePatrolAssigned] lPatrolJobID=" + lPatrolJobID);
            // AddToOutbox runs synchronously, so the returned task is already complete. The job
            // goes in as ID because OutboxPatrolAssignedOrUpdated reads the stored JSON back as a
            // GetByIDRequestPayload.
            return AddToOutbox(new PatrolAssignedOutboxMessage() { ID = lPatrolJobID }, new PatrolOutboxContext() { PatrolJobID = lPatrolJobID });
        }

        /// <summary>
        /// The back office took the patrol job from this session: queue removing it locally.
        /// </summary>
        public async Task<bool> EnqueuePatrolUnassigned(long lPatrolJobID)
        {
            Logger.Trace("[PatrolModel:EnqueuePatrolUnassigned] lPatrolJobID=" + lPatrolJobID);
            // Uses patrolJobID, the field OutboxPatrolUnassigned reads after deserializing this
            // same message type.
            return AddToOutbox(new PatrolUnassignedOutboxMessage() { patrolJobID = lPatrolJobID }, new PatrolOutboxContext() { PatrolJobID = lPatrolJobID });
        }

        /// <summary>
        /// The back office changed the patrol job: queue fetching it again and replacing the local copy.
        /// </summary>
        public async Task<bool> EnqueuePatrolUpdated(long lPatrolJobID)
        {
            Logger.Trace("[PatrolModel:EnqueuePatrolUpdated] lPatrolJobID=" + lPatrolJobID);
            // Shares the assignment's handler in SendMessage, so an update ends in the same fetch,
            // InsertPatrol and geofence as an assignment.
            return AddToOutbox(new PatrolUpdatedOutboxMessage() { ID = lPatrolJobID }, new PatrolOutboxContext() { PatrolJobID = lPatrolJobID });
        }

        /// <summary>
        /// Sends one queued patrol message; true when it was sent (or validly done) and may leave the
        /// queue. Every attempt is logged as an AppEvent; an unknown type is not sent.
        /// </summary>
        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            // Stays null for a null message or an unmatched type name, and SendMessage reports
            // both as not sent.
            OutboxResult oOutboxResult = null;

            Logger.Trace("[PatrolModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString(oOutboxMessage));

            if (oOutboxMessage != null)
            {
                // Type names are compared exactly with each class's full name, so renaming or
                // moving a message class stops messages of that class that are already queued from
                // matching.
                if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignedOutboxMessage).FullName)
                    || oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUpdatedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxPatrolAssignedOrUpdated(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUnassignedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxPatrolUnassigned(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolStatusUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxPatrolStatusUpdate(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignmentRequestOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxPatrolAssignmentRequest(oOutboxMessage);
                }
            }

            // A null result counts as not sent, so an unmatched message is never reported as done.
            bool bSent = oOutboxResult != null ? oOutboxResult.Sent : false;

            Logger.Trace("[PatrolModel:SendMessage] Log to AppEvents");
            // Logged after the handler finishes, whether or not it sent, and also for a null
            // message or a null result.
            await LogAppEvent(oOutboxMessage, oOutboxResult);

            Logger.Trace("[PatrolModel:SendMessage] bSent=" + bSent);

            return bSent;
        }

        /// <summary>
        /// Fetches the patrol job and stores it, replacing a stored copy. An unknown job or a failed
        /// call leaves the message for retry.
        /// </summary>
        protected async Task<OutboxResult> OutboxPatrolAssignedOrUpdated(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;
            // These defaults are returned when deserializing or the call throws: not sent and no
            // metadata, so the outbox keeps the message.
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssignedOrUpdated]");

                // The queued JSON is read directly as the GetByID request, so the message's fields
                // map onto the request by name.
                GetByIDRequestPayload oRequestPayload = JsonConvert.DeserializeObject<GetByIDRequestPayload>(oOutboxMessage.MessageJson);
                ExecuteResult<GetByIDResponsePayload> oResult = new ExecuteResult<GetByIDResponsePayload>();
                // Within this method Success is set only inside the callback. So a response
                // without PatrolJob, a missing data model or a failed insert leaves the message
                // unsent.
                oResult = await new ServiceInvoker().InvokeWebServiceMethod<GetByIDRequest, GetByIDRequestPayload, GetByIDResponse, GetByIDResponsePayload, GetByIDService, GetByIDResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[PatrolModel:OutboxPatrolAssignedOrUpdated:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));
                    PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
                    if (oResponsePayload.PatrolJob != null && oPatrolDataModel != null)
                    {
                        // Converted before inserting, so the row gets local times, a fresh
                        // ReceivedDate and LastAlertDateTime back at DateTime.MinValue.
                        Patrol oPatrol = PatrolConverter(oResponsePayload.PatrolJob);
                        oExecuteResult.Success = await oPatrolDataModel.InsertPatrol(oPatrol);
                        // The patrol's geofence moves it to @ARRIVED and @DEPARTED as the driver comes and goes
                        GeolocationBackgroundModel oGeolocationModel = TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>();
                        // The geofence is set only after the row is stored; without a
                        // GeolocationBackgroundModel it is skipped and Success is unchanged.
                        if (oExecuteResult.Success && oGeolocationModel != null)
                            await oGeolocationModel.SetGeofence(new PatrolGeofence(oPatrol));
                    }
                });
                // The metadata is kept even on failure, so SendMessage can pass it on to the event
                // log.
                oMetaData = oResult.TransactionMetaData;
                bSuccess = oResult.Success;
            }
            catch (Exception E)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssignedOrUpdated] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[PatrolModel:OutboxPatrolAssignedOrUpdated] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);
        }

        /// <summary>
        /// Removes the patrol job locally; one that is not stored counts as removed.
        /// </summary>
        protected async Task<OutboxResult> OutboxPatrolUnassigned(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;

            try
            {
                // Reads the message's own type, whose patrolJobID names the job to delete; no web
                // service is called.
                PatrolUnassignedOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<PatrolUnassignedOutboxMessage>(oOutboxMessage.MessageJson);
                Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] patrolJobID=" + oRequestPayload.patrolJobID);

                PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
                if (oPatrolDataModel != null)
                {
                    // bDeleted is only traced. Success depends only on the data model being there,
                    // so a repeated unassignment of a job already gone still clears the message.
                    bool bDeleted = await oPatrolDataModel.DeletePatrol(oRequestPayload.patrolJobID);
                    Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] bDeleted=" + bDeleted);
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[PatrolModel:OutboxPatrolUnassigned] bSuccess=" + bSuccess);

            // No web call took place, so there is no transaction metadata to pass on.
            return new OutboxResult(bSuccess, null);
        }

        /// <summary>
        /// Sends the driver's status change; sent when the back office accepted it.
        /// </summary>
        protected async Task<OutboxResult> OutboxPatrolStatusUpdate(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate]");

                // The queued message itself becomes the request payload; its patrolJobID,
                // sessionID, status and statusTime were fixed when UpdatePatrolStatus queued it.
                PatrolStatusUpdateOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<PatrolStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);
                ExecuteResult<SaveStatusResponsePayload> oResult = new ExecuteResult<SaveStatusResponsePayload>();
                oResult = await new ServiceInvoker().InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService, SaveStatusResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    // The response content is ignored: any response that reaches the callback
                    // marks the status as accepted.
                    oExecuteResult.Success = true;
                });
                oMetaData = oResult.TransactionMetaData;
                bSuccess = oResult.Success;
            }
            catch (Exception E)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[PatrolModel:OutboxPatrolStatusUpdate] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);
        }

        /// <summary>
        /// Sends the driver's request to patrol a lot; the job the back office assigns arrives by push.
        /// </summary>
        protected async Task<OutboxResult> OutboxPatrolAssignmentRequest(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest]");

                // The queued message is sent as it stands as the SaveFromSession request.
                PatrolAssignmentRequestOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<PatrolAssignmentRequestOutboxMessage>(oOutboxMessage.MessageJson);
                ExecuteResult<SaveFromSessionResponsePayload> oResult = new ExecuteResult<SaveFromSessionResponsePayload>();
                oResult = await new ServiceInvoker().InvokeWebServiceMethod<SaveFromSessionRequest, SaveFromSessionRequestPayload, SaveFromSessionResponse, SaveFromSessionResponsePayload, SaveFromSessionService, SaveFromSessionResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    // Nothing is stored here; as with status updates, reaching the callback is
                    // enough to count as sent.
                    oExecuteResult.Success = true;
                });
                oMetaData = oResult.TransactionMetaData;
                bSuccess = oResult.Success;
            }
            catch (Exception E)
            {
                Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[PatrolModel:OutboxPatrolAssignmentRequest] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);
        }


        // Implementation - Model

        protected bool AddToOutbox(object oMessage, PatrolOutboxContext oOutboxContext)
        {
            // False when OutboxBackgroundModel cannot be had, and the Enqueue methods and
            // UpdatePatrolStatus pass that failure straight back to their callers. Every caller
            // sets PatrolJobID on the context that goes with the message.
            bool bSuccess = false;
            OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
            if (oOutboxModel != null)
                bSuccess = oOutboxModel.Add(oMessage, oOutboxContext);

            Logger.Trace("[PatrolModel:AddToOutbox] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Converts the back office's patrol job into a local row received now; times move to local time.
        /// </summary>
        protected Patrol PatrolConverter(PatrolJobDataObject oPatrolJob)
        {
            Logger.Trace("[PatrolModel:PatrolConverter]");

            // A field-by-field copy, so a field added to PatrolJobDataObject or Patrol only
            // reaches the local row once it is added here. Each re-fetch resets ReceivedDate to
            // now and LastAlertDateTime to DateTime.MinValue. CreateTime and ScheduledDate go
            // through ToNullableLocalTime, and StatusTime goes through ToLocalTime.
            return new Patrol()
            {
                PatrolJobID = oPatrolJob.PatrolJobID
              , CompanyLotID = oPatrolJob.CompanyLotID
              , LotID = oPatrolJob.LotID
              , LotName = oPatrolJob.LotName
              , PropertyName = oPatrolJob.PropertyName
              , JobDescription = oPatrolJob.JobDescription
              , Notes = oPatrolJob.Notes
              , LotNotes = oPatrolJob.LotNotes
              , AccountCode = oPatrolJob.AccountCode
              , AccountName = oPatrolJob.AccountName
              , AcctID = oPatrolJob.AcctID
              , AssignedSessionID = oPatrolJob.AssignedSessionID
              , AssignedUsername = oPatrolJob.AssignedUsername
              , AssignmentStatus = oPatrolJob.AssignmentStatus
              , CompanyID = oPatrolJob.CompanyID
              , CreateTime = oPatrolJob.CreateTime.ToNullableLocalTime()
              , CustomerPickupPreferredLot = oPatrolJob.CustomerPickupPreferredLot
              , TruckEntryPreferredStreet = oPatrolJob.TruckEntryPreferredStreet
              , PoliceJurisdiction = oPatrolJob.PoliceJurisdiction
              , PoliceJurisdictionPhone = oPatrolJob.PoliceJurisdictionPhone
              , Reason = oPatrolJob.Reason
              , Username = oPatrolJob.Username
              , Zone = oPatrolJob.Zone
              , IsDeleted = oPatrolJob.IsDeleted
              , LotSecurityFlag = oPatrolJob.LotSecurityFlag
              , MappingAvailableFlag = oPatrolJob.MappingAvailableFlag
              , NumberedSpacesFlag = oPatrolJob.NumberedSpacesFlag
              , ParkingGarageFlag = oPatrolJob.ParkingGarageFlag
              , PatrolFlag = oPatrolJob.PatrolFlag
              , PermitsRequiredFlag = oPatrolJob.PermitsRequiredFlag
              , NumberOfSpaces = oPatrolJob.NumberOfSpaces
              , NumberOfVehicles = oPatrolJob.NumberOfVehicles
              , ParkingGarageHeightFeet = oPatrolJob.ParkingGarageHeightFeet
              , ParkingGarageHeightInches = oPatrolJob.ParkingGarageHeightInches
              , PatrolPriority = oPatrolJob.PatrolPriority
              , PhysicalAddress = oPatrolJob.PhysicalAddress
              , PhysicalAddress1 = oPatrolJob.PhysicalAddress1
              , PhysicalCity = oPatrolJob.PhysicalCity
              , PhysicalState = oPatrolJob.PhysicalState
              , PhysicalZip = oPatrolJob.PhysicalZip
              , PhysicalPhone = oPatrolJob.PhysicalPhone
              , PhysicalLatitude = oPatrolJob.PhysicalLatitude
              , PhysicalLongitude = oPatrolJob.PhysicalLongitude
              , ReceivedDate = DateTime.Now
              , ScheduledDate = oPatrolJob.ScheduledDate.ToNullableLocalTime()
              , Status = oPatrolJob.Status
              , StatusTime = oPatrolJob.StatusTime.ToLocalTime()
              , LastAlertDateTime = DateTime.MinValue
            };
        }
    }
}
