/*
 * Keeps a device-side record of parking violations in step with a host web service while the
 * device may be offline. User actions such as creating a violation or changing its status, tow job
 * status or vehicle details are first written to the local ViolationDataModel, then queued as JSON
 * outbox messages on OutboxBackgroundModel. Later, as an IOutboxSender, SendMessage picks the
 * handler that matches each message's type name, calls the matching web service and reconciles the
 * local rows with the host's answer. The selected violation is held in the configuration values
 * "PPViolationID" and "PPOfflineID", and most queries read it from there. A lot-wide pull also
 * replaces the stored violation types and violations, and files are moved from a violation's
 * offline ID to its server ID once the host assigns one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using System.Threading.Tasks;

using BririDex.Shared.Core;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Facility;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Extensions;

using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using TinyIoC;
using Newtonsoft.Json;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;
using QuameFen.Shared.Core.WebServices.AppEvents.Add;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    /// <summary>
    /// The class keeps no per-instance state beyond what the base class holds. Collaborators such
    /// as ViolationDataModel, OutboxBackgroundModel, DropboxBackgroundModel and the alert manager
    /// are resolved from TinyIoCContainer on every call. Every method checks the resolved object
    /// for null and falls back to a false or empty result, so a missing registration never throws
    /// here. Creating a fresh ViolationModel is therefore cheap, and any instance sees the same
    /// stored selection and data.
    /// </summary>
    public class ViolationModel : RangerModel, IOutboxSender
    {
        // Members

        protected static ViolationRecentUpdatesList m_oRecentUpdated = new ViolationRecentUpdatesList();


        // Constants

        public const Int64 INVALID_ID = -1;
        

        // Constructor

        public ViolationModel()
            : base()
		{
		}

                
        // Implementation - Selected Violation

        public async Task<bool> SetSelectedViolation(Violation oViolation)
        {
            // A null violation returns false without writing configuration and without publishing
            // anything.
            bool bSuccess = false;
            if (oViolation != null)
            {
                Logger.Trace("[ViolationModel:SetSelectedViolation:2] oViolation=" + oViolation.ToString());
                // The Selected event is published whether or not the two configuration writes
                // succeeded, so listeners may react to a selection that was not stored.
                // PublishAsync is not awaited, so this method returns without waiting for the
                // listeners.
                bSuccess = await SetSelectedViolation(oViolation.ViolationID, oViolation.OfflineID);
                (new ViolationEventMessage() { ViolationEvent = ViolationEvent.Selected, ViolationID = oViolation.ViolationID, OfflineID = oViolation.OfflineID }).PublishAsync();
            }
            return bSuccess;
        }

        /// <summary>
        /// The server ID is written first and the offline ID second, and the second write is only
        /// tried if the first one succeeded. If the second write fails, "PPViolationID" already
        /// holds the new ID while "PPOfflineID" still holds the previous one. GetViolation reads
        /// the server ID first, so that mixed state still resolves by server ID unless the new ID
        /// is the invalid marker.
        /// </summary>
        protected async Task<bool> SetSelectedViolation(Int64 lViolationID, string sOfflineID)
        {
            bool bSuccess = false;

            Logger.Trace("[ViolationModel:SetSelectedViolation] lViolationID=" + lViolationID);

            bSuccess = await SetConfigurationValue("PPViolationID", lViolationID);

            if (bSuccess)
                bSuccess = await SetConfigurationValue("PPOfflineID", sOfflineID);


            Logger.Trace("[ViolationModel:SetSelectedViolation] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Resets both selection keys using the same order and short-circuit as
        /// SetSelectedViolation. No Selected event is published here, so listeners learn of the
        /// cleared selection only through their own queries.
        /// </summary>
        public async Task<bool> ClearSelectedViolation()
        {
            bool bSuccess = false;

            bSuccess = await SetConfigurationValue("PPViolationID", INVALID_ID);

            if (bSuccess)
                bSuccess = await SetConfigurationValue("PPOfflineID", "");


            Logger.Trace("[ViolationModel:ClearSelectedViolation] bSuccess=" + bSuccess);

            return bSuccess;
        }


        /// <summary>
        /// Moves the selection from a violation's offline ID to its server ID once the host has
        /// returned the violation. A server-built Violation carries the old offline ID in
        /// HistoricalOfflineID (from clientToken) and an empty OfflineID. For example, if
        /// "PPOfflineID" holds the GUID-based ID that CreateOfflineViolation generated and the host
        /// echoes that token back, the IDs match. SetSelectedViolation then stores the server
        /// ViolationID and an empty offline ID, so later GetViolation calls look the violation up
        /// by server ID.
        /// </summary>
        protected async Task<bool> UpdateSelectedViolation(Violation oViolation)
        {
            bool bUpdated = false;

            Logger.Trace("[ViolationModel:UpdateSelectedViolation]");


            if (oViolation != null)
            {
                // Violations with no historical offline ID are never compared, so a selection can
                // only be moved by a host row that carries a client token.
                if (oViolation.HistoricalOfflineID != null)
                {
                    String sSelectedOfflineID = await GetConfigurationValue<String>("PPOfflineID");
                    if (sSelectedOfflineID == oViolation.HistoricalOfflineID)
                    {
                        Logger.Trace("[ViolationModel:UpdateSelectedViolation] Match! Reset the selected violation");
                        await SetSelectedViolation(oViolation);
                        bUpdated = true;
                    }
                }
            }


            Logger.Trace("[ViolationModel:UpdateSelectedViolation] bUpdated=" + bUpdated);

            return bUpdated;
        }


        // Implementation - Assignments

        public async Task<bool> IsViolationAssignedToDifferentDriver()
        {
            // Applies the check to the currently selected violation. If nothing resolves, the
            // overload below receives null and answers false.
            Violation oViolation = await GetViolation();
            return await IsViolationAssignedToDifferentDriver(oViolation);
        }


        /// <summary>
        /// Compares the session's own driver and truck numbers, read from configuration, with the
        /// tow job's assigned driver and truck numbers. Every value is passed through ForceString,
        /// and the result's Length is read directly, so null values are expected to come back as
        /// strings.
        /// </summary>
        public async Task<bool> IsViolationAssignedToDifferentDriver(Violation oViolation)
        {
            bool bAssignedToDifferentDriver = false;

            Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver]");

            if (oViolation != null)
            {
                String sSessionDriverNumber = await GetConfigurationValue<String>("DriverNumber");
                String sDriverNumber = StringUtilities.ForceString(sSessionDriverNumber);
                String sTruckNumber = StringUtilities.ForceString(await GetConfigurationValue<String>("TruckNumber"));

                Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver] sDriverNumber=" + StringUtilities.ForceString(sDriverNumber, "NULL"));
                Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver] sTruckNumber=" + StringUtilities.ForceString(sTruckNumber, "NULL"));

                String sAssignedDriverNumber = StringUtilities.ForceString(oViolation.TowJobAssignedDriverNumber);
                String sAssignedTruckNumber = StringUtilities.ForceString(oViolation.TowJobAssignedTruckNumber);

                Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver] sAssignedDriverNumber=" + sAssignedDriverNumber);
                Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver] sAssignedTruckNumber=" + sAssignedTruckNumber);

                // True only when all four values are non-empty and both the driver and the truck
                // differ. For example, a session with driver "12" and truck "7" and a tow job
                // assigned to driver "15" and truck "7" gives false, because the trucks match. If
                // any one of the four values is empty, the answer is also false.
                if (sDriverNumber.Length > 0 && sTruckNumber.Length > 0 && sAssignedDriverNumber.Length > 0 && sAssignedTruckNumber.Length > 0)
                    if (sDriverNumber.Equals(sAssignedDriverNumber) == false && sTruckNumber.Equals(sAssignedTruckNumber) == false)
                        bAssignedToDifferentDriver = true;
            }


            Logger.Trace("[ViolationModel:IsViolationAssignedToDifferentDriver] bAssignedToDifferentDriver=" + bAssignedToDifferentDriver);

            return bAssignedToDifferentDriver;
        }


        // Implemenation - Update

        public async Task<ExecuteResult> CreateViolation(String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sLicensePlate, String sLicenceState, String sVIN, Int64 lViolationTypeID, String sViolationTypeDescription, String sDriverNotes)
        {
            // A fresh ExecuteResult is returned on every path. Success is set only after both the
            // local insert and the queuing step, and ErrorMessage is set only when the local
            // insert reports failure. An exception or an unresolved data model leaves the result
            // with neither set.
            ExecuteResult oResult = new ExecuteResult();


            Logger.Trace("[ViolationModel:CreateViolation]");

            try
            {
                ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oViolationDataModel != null)
                {
                    // The offline violation takes its company, lot and patrol job IDs from the
                    // current configuration, so the user must have a lot and patrol selected
                    // before calling this method.
                    Violation oOfflineViolation = await CreateOfflineViolation(sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sLicensePlate, sLicenceState, sVIN, lViolationTypeID, sViolationTypeDescription, sDriverNotes);

                    Logger.Trace("[ViolationModel:CreateViolation] Insert the Offline Violation");
                    // The local row is written before anything is queued, so the violation appears
                    // in local lists at once. If this insert fails, no outbox message is created.
                    bool bInserted = await oViolationDataModel.InsertOfflineViolation(oOfflineViolation);
                    Logger.Trace("[ViolationModel:CreateViolation] bInserted=" + bInserted);

                    if (bInserted)
                    {
                        ViolationCreatedOutboxMessage oRequestPayload = new ViolationCreatedOutboxMessage();
                        oRequestPayload.companyID = oOfflineViolation.CompanyID;
                        oRequestPayload.companyLotID = oOfflineViolation.CompanyLotID;
                        oRequestPayload.patrolJobID = oOfflineViolation.PatrolJobID;
                        // The session ID is captured now, when the message is queued, not when it
                        // is sent. A message sent after a new login still carries the session in
                        // which the violation was created.
                        oRequestPayload.sessionID = await GetConfigurationValue<Int64>("SessionID");
                        // No server violation or vehicle exists yet, so both IDs are sent as null
                        // and the host assigns them.
                        oRequestPayload.violationID = null;
                        oRequestPayload.vehicleID = null;
                        // The offline ID travels as the client token. The host echoes it back,
                        // ViolationConverter stores it in HistoricalOfflineID, and
                        // OutboxViolationCreated uses it to delete the local row if the host
                        // rejects the violation. It is what links the offline row and its files to
                        // the server record.
                        oRequestPayload.clientToken = oOfflineViolation.OfflineID;
                        oRequestPayload.username = "";
                        oRequestPayload.space = "";
                        oRequestPayload.driverNotes = sDriverNotes ?? "";
                        oRequestPayload.vehicleYear = oOfflineViolation.VehicleYear;
                        oRequestPayload.vehicleColor = oOfflineViolation.VehicleColor;
                        oRequestPayload.vehicleMake = oOfflineViolation.VehicleMake;
                        oRequestPayload.vehicleModel = oOfflineViolation.VehicleModel;
                        oRequestPayload.license = oOfflineViolation.License;
                        oRequestPayload.licenseState = oOfflineViolation.LicenseState;
                        oRequestPayload.vin = oOfflineViolation.Vin;
                        oRequestPayload.violationTypeID = oOfflineViolation.ViolationTypeID;
                        // The created time of the local row is sent as the status time, so the
                        // host and the device agree on when the violation started.
                        oRequestPayload.statusTime = oOfflineViolation.CreatedDate;

                        ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                        // No server ID exists yet, so the context carries the invalid marker
                        // rather than a real ViolationID.
                        oOutboxContext.ViolationID = Violation.INVALID_VIOLATION_ID;
                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                        {
                            // Success here depends only on OutboxBackgroundModel being resolved,
                            // because the value Add returns is not read. The status update methods
                            // below do use that value as their result.
                            oOutboxModel.Add(oRequestPayload, oOutboxContext);
                            oResult.Success = true;
                        }
                    }
                    else
                    {
                        oResult.ErrorMessage = "Could not save Violation.  Please try again";
                    }
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:CreateViolation] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:CreateViolation] oResult=" + oResult);

            return oResult;
        }

        /// <summary>
        /// Updates the local row first and queues the matching host call only if that succeeds. The
        /// result is false when the violation is null, the data model is missing or the local
        /// update fails. Otherwise it is whatever OutboxBackgroundModel.Add returns, or true if the
        /// outbox model could not be resolved.
        /// </summary>
        public async Task<bool> UpdateViolationStatus(Violation oViolation, String sNewStatus, String sDriverNotes)
        {
            bool bSuccess = false;
            if (oViolation != null)
            {
                // One timestamp is taken and used for both the local update and the queued
                // message, so the device and the host record the same status time. DateTime.Now is
                // local time.
                DateTime dStatusTime = DateTime.Now;
                ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oViolationDataModel != null)
                {
                    bSuccess = await oViolationDataModel.UpdateViolationStatus(oViolation, sNewStatus, dStatusTime, sDriverNotes);
                    if (bSuccess)
                    {
                        ViolationStatusUpdateOutboxMessage oRequestPayload = new ViolationStatusUpdateOutboxMessage();
                        oRequestPayload.violationID = oViolation.ViolationID;
                        // As in CreateViolation, the session is fixed when the message is queued,
                        // not when it is sent.
                        oRequestPayload.sessionID = await GetConfigurationValue<Int64>("SessionID");
                        oRequestPayload.status = sNewStatus;
                        oRequestPayload.statusTime = dStatusTime;
                        oRequestPayload.driverNotes = sDriverNotes;

                        ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;
                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                            bSuccess = oOutboxModel.Add(oRequestPayload, oOutboxContext);
                    }
                }
            }

            Logger.Trace("[ViolationModel:UpdateViolationStatus] bSuccess=" + bSuccess);

            return bSuccess;
        }


        /// <summary>
        /// Three conditions must all hold: "SessionCredentialsType" is 1, the violation is non-null
        /// and IsTowable returns true. The configuration value is read even when the violation is
        /// null.
        /// </summary>
        public async Task<bool> IsTowJobStatusUpdatable(Violation oViolation)
        {
            bool bUpdatable = false;

            // Only DIAL App users can update Tow Job status
            if (await GetConfigurationValue<Int32>("SessionCredentialsType") == 1)
                if (oViolation != null)
                    if (oViolation.IsTowable())
                        bUpdatable = true;

            Logger.Trace("[ViolationModel:IsTowJobStatusUpdatable] bUpdatable=" + bUpdatable);

            return bUpdatable;
        }

        /// <summary>
        /// Follows the same local-first, then-queue pattern as UpdateViolationStatus, with one
        /// status time shared by both writes. The local update receives every optional value as
        /// passed. The queued message keeps each optional value only for the single status that
        /// uses it.
        /// </summary>
        public async Task<bool> UpdateTowJobStatus(Violation oViolation, Int64 lStatusID, String sDroppedFee, Int64? lLotID, String sTicketNumber, String sDriverNotes)
        {
            bool bSuccess = false;
            if (oViolation != null)
            {
                DateTime dStatusTime = DateTime.Now;
                ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oViolationDataModel != null)
                {
                    bSuccess = await oViolationDataModel.UpdateViolationTowJobStatus(oViolation, lStatusID, dStatusTime, sDroppedFee, lLotID, sTicketNumber, sDriverNotes);
                    if (bSuccess)
                    {
                        ViolationTowJobStatusUpdateOutboxMessage oRequestPayload = new ViolationTowJobStatusUpdateOutboxMessage();
                        oRequestPayload.violationID = oViolation.ViolationID;
                        oRequestPayload.sessionID = await GetConfigurationValue<Int64>("SessionID");
                        oRequestPayload.towJobStatusID = lStatusID;
                        oRequestPayload.towJobStatusTime = dStatusTime;
                        // Each optional field is sent only with the status ID it belongs to and is
                        // null otherwise. For example, status 1006 with a fee of "50", lot 9 and
                        // ticket "T1" produces a message with a null fee, a null lot and ticket
                        // "T1". The local update above still received all three values.
                        oRequestPayload.towJobDroppedFee = (lStatusID == 1005 ? sDroppedFee : null);
                        oRequestPayload.towJobLotID = (lStatusID != 1018 ? null : lLotID); // Only change the lot in Lot Changed status
                        oRequestPayload.towJobTicketNumber = (lStatusID == 1006 ? sTicketNumber : null);
                        oRequestPayload.DriverNotes = sDriverNotes;

                        ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;
                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                            bSuccess = oOutboxModel.Add(oRequestPayload, oOutboxContext);
                    }
                }
            }

            Logger.Trace("[ViolationModel:UpdateViolationStatus] bSuccess=" + bSuccess);

            return bSuccess;
        }


        /// <summary>
        /// Writes the new vehicle, plate and case details locally, then queues a detail update. The
        /// ExecuteResult carries only Success, which becomes the value Add returns. Success stays
        /// unset when the violation is null, the data model is missing or the local update fails,
        /// and no ErrorMessage is set on any path.
        /// </summary>
        public async Task<ExecuteResult> UpdateViolationDetail(Violation oViolation, String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sVIN, String sLicensePlate, String sLicenseState, String sCaseNumber)
        {
            ExecuteResult oResult = new ExecuteResult();

            if (oViolation != null)
            {
                ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oViolationDataModel != null)
                {
                    if (await oViolationDataModel.UpdateViolationDetail(oViolation, sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sVIN, sLicensePlate, sLicenseState, sCaseNumber) == true)
                    {
                        ViolationDetailUpdateOutboxMessage oRequestPayload = new ViolationDetailUpdateOutboxMessage();

                        oRequestPayload.violationID = oViolation.ViolationID;

                        oRequestPayload.vehicleYear = sVehicleYear;
                        oRequestPayload.vehicleColor = sVehicleColor;
                        oRequestPayload.vehicleMake = sVehicleMake;
                        oRequestPayload.vehicleModel = sVehicleModel;
                        oRequestPayload.vin = sVIN;
                        oRequestPayload.license = sLicensePlate;
                        oRequestPayload.licenseState = sLicenseState;
                        oRequestPayload.caseNumber = sCaseNumber;
                        // Space and driver notes are not parameters of this method, so they are
                        // taken from the violation object passed in and sent along with the edited
                        // fields.
                        oRequestPayload.space = oViolation.Space;
                        oRequestPayload.driverNotes = oViolation.DriverNotes;

                        ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                        oOutboxContext.ViolationID = oViolation.ViolationID;

                        OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                        if (oOutboxModel != null)
                            oResult.Success = oOutboxModel.Add(oRequestPayload, oOutboxContext);
                    }
                }
            }


            Logger.Trace("[ViolationModel:SaveDocumentReference] oResult=" + oResult);

            return oResult;
        }


        /// <summary>
        /// Unlike the other update methods, this one writes nothing locally and only queues the
        /// host call. Both sSource and sPath must be non-null or nothing is queued and false is
        /// returned. Description, label and path pass through ForceString, and the violation and
        /// session IDs are taken as given, not read from configuration.
        /// </summary>
        public async Task<bool> SaveDocumentReference(String sSource, String sPath, Int64 lViolationID, Int64 lSessionID, String sDescription, String sLabel)
        {
            bool bSuccess = false;

            if (sSource != null && sPath != null)
            {
                ViolationSaveDocumentReferenceOutboxMessage oRequestPayload = new ViolationSaveDocumentReferenceOutboxMessage();
                oRequestPayload.description = StringUtilities.ForceString(sDescription);
                oRequestPayload.label = StringUtilities.ForceString(sLabel);
                oRequestPayload.location = 1L; // 1 = DropBox
                oRequestPayload.path = StringUtilities.ForceString(sPath);
                oRequestPayload.sessionID = lSessionID;
                oRequestPayload.violationID = lViolationID;
                ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                oOutboxContext.ViolationID = lViolationID;
                OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                if (oOutboxModel != null)
                    bSuccess = oOutboxModel.Add(oRequestPayload, oOutboxContext);
            }

            Logger.Trace("[ViolationModel:SaveDocumentReference] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Applies to the currently selected violation. If no violation resolves, false is
        /// returned.
        /// </summary>
        public async Task<bool> UpdateLastApprovedSignatureDateTime()
        {
            Violation oViolation = await GetViolation();
            return await UpdateLastApprovedSignatureDateTime(oViolation);
        }

        /// <summary>
        /// A local-only change: it updates the stored approval signature time for the violation's
        /// server ID and queues no outbox message. It returns false when the violation is null or
        /// the data model is missing.
        /// </summary>
        public async Task<bool> UpdateLastApprovedSignatureDateTime(Violation oViolation)
        {
            bool bSuccess = false;
            if (oViolation != null)
            {
                ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                if (oViolationDataModel != null)
                {
                    bSuccess = await oViolationDataModel.UpdateLastApprovedSignatureDateTime(oViolation.ViolationID);
                }
            }
            return bSuccess;
        }

        
        // Outbox Message Sender

		public async Task<bool> EnqueueViolationUpdated(Int64 lViolationID)
		{
            // Queues a request to fetch one violation from the host. OutboxViolationUpdated later
            // handles that fetch and applies the result locally. The method returns true once the
            // message has been passed to Add, whatever Add returns. Any exception is logged and
            // gives false.
            bool bHandled = false;

            try
            {
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] lViolationID=" + lViolationID);

                // Track the ViolationID in the recently updated list to avoid duplicate refresh attempts
                m_oRecentUpdated.RecentlyUpdated(lViolationID);
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] Added to Recent List");

                // ViolationDataModel is resolved here only as a presence check. Without it nothing
                // is queued, because the later handler could not apply the host data anyway.
                if (TinyIoCContainer.Current.Resolve<ViolationDataModel>() != null)
                {
                    Logger.Trace("[ViolationModel:EnqueueViolationUpdated] Request the Violation");
                    ViolationUpdatedOutboxMessage oRequestPayload = new ViolationUpdatedOutboxMessage();
                    // Querying by ID
                    oRequestPayload.ID = lViolationID;

                    ViolationOutboxContext oOutboxContext = new ViolationOutboxContext();
                    oOutboxContext.ViolationID = lViolationID;
                    OutboxBackgroundModel oOutboxModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                    if (oOutboxModel != null)
                    {
                        oOutboxModel.Add(oRequestPayload, oOutboxContext);
                        bHandled = true;
                    }
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:EnqueueViolationUpdated] EXCEPTION E=" + E.ToString());
            }
			

			Logger.Trace("[ViolationModel:EnqueueViolationUpdated] bHandled=" + bHandled);

			return bHandled;
			
		}

        // Implementation - Model

        protected String GenerateOfflineID()
        {
            // Produces "G" followed by the 32 lowercase hex digits of a new GUID ("N" format has
            // no hyphens), 33 characters in all. Each call gives a new ID, so two violations
            // created at the same moment still get distinct offline keys.
            return "G" + Guid.NewGuid().ToString("N");
        }

      
        /// <summary>
        /// Builds a new Violation in memory only; CreateViolation does the storing. Company, lot
        /// and patrol job come from configuration. The status is "NEW", and CreatedDate and
        /// StatusTime hold the same instant. ViolationID is the invalid marker until the host
        /// answers, and HistoricalOfflineID is empty because the violation has no earlier offline
        /// identity.
        /// </summary>
        protected async Task<Violation> CreateOfflineViolation(String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sLicensePlate, String sLicenceState, String sVIN, Int64 lViolationTypeID, String sViolationTypeDescription, String sDriverNotes)
        {
            Violation oViolation = new Violation();

            DateTime dNow = DateTime.Now;

            oViolation.CompanyID = await GetConfigurationValue<Int64>("CompanyID");
            oViolation.CompanyLotID = await GetConfigurationValue<Int64>("PPCompanyLotID");
            oViolation.PatrolJobID = await GetConfigurationValue<Int64>("PPPatrolJobID");
            oViolation.CreatedDate = dNow;
            oViolation.Status = "NEW";
            oViolation.StatusTime = dNow;

            oViolation.ViolationID = Violation.INVALID_VIOLATION_ID;
            oViolation.OfflineID = GenerateOfflineID();
            oViolation.HistoricalOfflineID = "";
            oViolation.VehicleYear = sVehicleYear;
            oViolation.VehicleColor = sVehicleColor;
            oViolation.VehicleMake = sVehicleMake;
            oViolation.VehicleModel = sVehicleModel;
            // GenerateVehicleDescription runs after year, colour, make and model are assigned.
            // Moving this line above those assignments would build the description from empty
            // fields.
            oViolation.VehicleDescription = oViolation.GenerateVehicleDescription();
            oViolation.License = sLicensePlate;
            oViolation.LicenseState = sLicenceState;
            oViolation.Vin = sVIN;
            oViolation.ViolationTypeID = lViolationTypeID;
            oViolation.ViolationDescription = sViolationTypeDescription;
            oViolation.DriverNotes = sDriverNotes;

            Logger.Trace("[ViolationModel:CreateOfflineViolation] oViolation=" + oViolation);

            
            return oViolation;
        }


        /// <summary>
        /// Moves the violation's files from the key of its old offline ID (HistoricalOfflineID) to
        /// its server ViolationID. It does nothing while ViolationID is still the invalid marker,
        /// because there is no server ID to move to. The method contains no await, so it runs
        /// synchronously even though it returns a Task. It returns the count reported by
        /// DropboxBackgroundModel, or 0.
        /// </summary>
        public async Task<int> RenameFilesForOfflineViolation(Violation oViolation)
        {
            int iRenamedCount = 0;

            Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation]");

            if (oViolation != null)
            {
                if (oViolation.ViolationID != Violation.INVALID_VIOLATION_ID)
                {
                    DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    if (oDropboxModel != null)
                    {
                        Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation] Rename Dropbox Files");
                        iRenamedCount = oDropboxModel.RenameFilesForOfflineViolation(oViolation.HistoricalOfflineID, oViolation.ViolationID);
                    }
                }
            }

            Logger.Trace("[ViolationModel:RenameFilesForOfflineViolation] iRenamedCount=" + iRenamedCount);

            return iRenamedCount;
        }


        /// <summary>
        /// Runs file recovery for the currently selected violation. If nothing resolves, the
        /// overload below only logs the fact.
        /// </summary>
        public async Task RecoverFilesForOfflineViolation()
        {
            Violation oViolation = await GetViolation();
            await RecoverFilesForOfflineViolation(oViolation);
        }


        /// <summary>
        /// The uploader is prodded and thumbnail URLs are refreshed only when at least one file was
        /// actually renamed. A count of 0 skips both, so calling this repeatedly for an
        /// already-synced violation is cheap.
        /// </summary>
        public async Task RecoverFilesForOfflineViolation(Violation oViolation)
        {
            Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation]");

            if (oViolation != null)
            {
                int iRenameCount = await RenameFilesForOfflineViolation(oViolation);

                Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] iRenameCount=" + iRenameCount);

                if (iRenameCount > 0)
                {
                    DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    if (oDropboxModel != null)
                    {
                        Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Tickle");
                        oDropboxModel.TickleUploader();
                        Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Full Refresh");
                        await oDropboxModel.RefreshThumbnailUrls();
                    }
                }
            }
            else
            {
                Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] No Violation");
            }

            Logger.Trace("[ViolationModel:RecoverFilesForOfflineViolation] Complete");
        }


        // Implementation - Web Services

        public async Task<ExecuteResult<ListDeviceConfigBySessionAndLotResponsePayload>> ExecuteListDeviceConfigBySessionAndLot(Int64 lCompanyLotID)
        {
            // Pulls the lot's device configuration from the host and rebuilds local state from it.
            // Inside the success callback it stores the violation types, then the violations and
            // opportunities together, then moves files for every returned violation from its
            // offline ID to its server ID. If the invoker does not call the callback, the result
            // comes straight from ServiceInvoker. An exception leaves the freshly built result in
            // place.
            ExecuteResult<ListDeviceConfigBySessionAndLotResponsePayload> oResult = new ExecuteResult<ListDeviceConfigBySessionAndLotResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot]");

                ListDeviceConfigBySessionAndLotRequestPayload oRequestPayload = new ListDeviceConfigBySessionAndLotRequestPayload();
                // The request is scoped by the current session from configuration plus the lot
                // passed in, which may differ from the selected lot "PPCompanyLotID".
                oRequestPayload.SessionID = await GetConfigurationValue<Int64>("SessionID");
                oRequestPayload.companyLotID = lCompanyLotID;

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListDeviceConfigBySessionAndLotRequest, ListDeviceConfigBySessionAndLotRequestPayload, ListDeviceConfigBySessionAndLotResponse, ListDeviceConfigBySessionAndLotResponsePayload, ListDeviceConfigBySessionAndLotService, ListDeviceConfigBySessionAndLotResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] Success");
                    Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

                    List<ViolationType> oViolationTypes =  new List<ViolationType>();
                    foreach (ViolationTypeDataObject oViolationTypeDataObject in oResponsePayload.ViolationTypes)
                        oViolationTypes.Add(ViolationTypeConverter(oViolationTypeDataObject, lCompanyLotID));
                    
                    Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oViolationTypes=" + (oViolationTypes != null ? String.Concat(from o in oViolationTypes select o.ToString()) : "NULL!!!"));

                    ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                    if (oViolationDataModel != null)
                        oExecuteResult.Success = await oViolationDataModel.InsertViolationTypes(lCompanyLotID, oViolationTypes);


                    // Violations and opportunities share one list and one converter, so they are
                    // stored as the same kind of local row. Either collection may be null and is
                    // then skipped.
                    List<Violation> oViolations = new List<Violation>();
                    if (oResponsePayload.Violations != null)
                        foreach (ViolationDataObject oViolationDataObject in oResponsePayload.Violations)
                            oViolations.Add(ViolationConverter(oViolationDataObject));
                    if (oResponsePayload.Opportunities != null)
                        foreach (ViolationDataObject oOpportunityDataObject in oResponsePayload.Opportunities)
                            oViolations.Add(ViolationConverter(oOpportunityDataObject));

                    Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oViolations=" + (oViolations != null ? String.Concat(from o in oViolations select o.ToString()) : "NULL!!!"));

                    if (oViolationDataModel != null)
                        oExecuteResult.Success = await oViolationDataModel.InsertViolations(lCompanyLotID, oViolations);
                    
                    // Recover the Dropbox files for the offline ViolationIDs

                    DropboxBackgroundModel oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    if (oDropboxModel != null)
                    {
                        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] Recover Dropbox Files");
                        Int32 iTotalViolations = 0;
                        Int32 iTotalRenamed = 0;
                        // Every returned violation is passed to the rename method, including ones
                        // that came back without a server ID. The running total adds up the counts
                        // reported for each violation.
                        foreach (Violation oViolation in oViolations)
                        {
                            if (oViolation != null)
                            {
                                // Violations with ID 0 are passed too; RenameFilesForOfflineViolation
                                // leaves them alone, as they have no server ID to rename to.
                                iTotalRenamed += oDropboxModel.RenameFilesForOfflineViolation(oViolation.HistoricalOfflineID, oViolation.ViolationID);
                                iTotalViolations++;
                            }
                        }

                        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] iTotalViolations=" + iTotalViolations);
                        Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] iTotalRenamed=" + iTotalRenamed);
                    }
                    Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot:Success] oExecuteResult.Success=" + oExecuteResult.Success);
                    return;
                });
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteListDeviceConfigBySessionAndLot] oResult=" + oResult);

            return oResult;
        }


        /// <summary>
        /// This and the Execute methods below share one pattern: ServiceInvoker sends the payload
        /// and, on a successful call, runs the callback, which marks the result as a success.
        /// Whatever ExecuteResult the invoker returns replaces the local one. An exception is
        /// logged, and the freshly constructed result is returned instead. OutboxViolationCreated
        /// passes a ViolationCreatedOutboxMessage here, which this method accepts as a
        /// SaveRequestPayload.
        /// </summary>
        protected async Task<ExecuteResult<SaveResponsePayload>> ExecuteSave(SaveRequestPayload oRequestPayload)
        {
            ExecuteResult<SaveResponsePayload> oResult = new ExecuteResult<SaveResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteSave]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // The callback does not read the response beyond logging it. Callers inspect
                // ErrorCode, Executed and Result on the returned ExecuteResult themselves.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload, SaveService, SaveResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteSave:Success] Success");
                    Logger.Trace("[ViolationModel:ExecuteSave:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

                    oExecuteResult.Success = true;
                    return;
                });
                Logger.Trace("[ViolationModel:ExecuteSave] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteSave] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteSave] oResult=" + oResult);

            return oResult;
        }


        protected async Task<ExecuteResult<SaveStatusResponsePayload>> ExecuteSaveStatus(SaveStatusRequestPayload oRequestPayload)
        {
            ExecuteResult<SaveStatusResponsePayload> oResult = new ExecuteResult<SaveStatusResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteSaveStatus]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // Used by OutboxViolationStatusUpdate with a queued
                // ViolationStatusUpdateOutboxMessage as the payload.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService, SaveStatusResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteSaveStatus:Success] Success");
                    Logger.Trace("[ViolationModel:ExecuteSaveStatus:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

                    oExecuteResult.Success = true;
                    return;
                });
                Logger.Trace("[ViolationModel:ExecuteSaveStatus] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteSaveStatus] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteSaveStatus] oResult=" + oResult);

            return oResult;
        }


        protected async Task<ExecuteResult<GetViolationByIDResponsePayload>> ExecuteGetViolationByID(GetViolationByIDRequestPayload oRequestPayload)
        {
            ExecuteResult<GetViolationByIDResponsePayload> oResult = new ExecuteResult<GetViolationByIDResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteGetViolationByID]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // Used by OutboxViolationUpdated, which reads Result.Violations from the returned
                // result.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService, GetViolationByIDResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteGetViolationByID:Success] Success");
                    Logger.Trace("[ViolationModel:ExecuteGetViolationByID:Success] oResponsePayload=" + StringUtilities.ForceString(oResponsePayload));

                    oExecuteResult.Success = true;
                    return;
                });
                Logger.Trace("[ViolationModel:ExecuteGetViolationByID] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteGetViolationByID] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteGetViolationByID] oResult=" + oResult);

            return oResult;
        }
        
        protected async Task<ExecuteResult<HandleTowJobStatusResponsePayload>> ExecuteHandleTowJobStatus(HandleTowJobStatusRequestPayload oRequestPayload)
        {
            ExecuteResult<HandleTowJobStatusResponsePayload> oResult = new ExecuteResult<HandleTowJobStatusResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteHandleTowJobStatus]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // OutboxViolationTowJobStatusUpdate reads Result.Status from the returned value
                // even when Success is false, so the response payload matters beyond this
                // callback.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<HandleTowJobStatusRequest, HandleTowJobStatusRequestPayload, HandleTowJobStatusResponse, HandleTowJobStatusResponsePayload, HandleTowJobStatusService, HandleTowJobStatusResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    Logger.Trace("[ViolationModel:ExecuteHandleTowJobStatus:Success] Success");
                    oExecuteResult.Success = true;
                    return;
                });
                Logger.Trace("[ViolationModel:ExecuteHandleTowJobStatus] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteHandleTowJobStatus] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteHandleTowJobStatus] oResult=" + oResult);

            return oResult;

        }

        protected async Task<ExecuteResult<UpdateResponsePayload>> ExecuteUpdate(UpdateRequestPayload oRequestPayload)
        {
            ExecuteResult<UpdateResponsePayload> oResult = new ExecuteResult<UpdateResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteUpdate]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // Used by OutboxViolationDetailUpdate to send queued vehicle and case edits.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<UpdateRequest, UpdateRequestPayload, UpdateResponse, UpdateResponsePayload, UpdateService, UpdateResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteUpdate:Success] Success");
                    oResult.Success = true;
                    return;
                });

                Logger.Trace("[ViolationModel:ExecuteUpdate] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteUpdate] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteUpdate] oResult=" + oResult);

            return oResult;

        }


        protected async Task<ExecuteResult<SaveDocumentReferenceResponsePayload>> ExecuteSaveDocumentReference(SaveDocumentReferenceRequestPayload oRequestPayload)
        {
            ExecuteResult<SaveDocumentReferenceResponsePayload> oResult = new ExecuteResult<SaveDocumentReferenceResponsePayload>();

            try
            {
                Logger.Trace("[ViolationModel:ExecuteSaveDocumentReference]");

                ServiceInvoker oServiceInvoker = new ServiceInvoker();
                // OutboxViolationSaveDocumentReference reads ErrorMessage from the returned value
                // to detect a duplicate document.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveDocumentReferenceRequest, SaveDocumentReferenceRequestPayload, SaveDocumentReferenceResponse, SaveDocumentReferenceResponsePayload, SaveDocumentReferenceService, SaveDocumentReferenceResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
                    Logger.Trace("[ViolationModel:ExecuteSaveDocumentReference:Success] Success");
                    oExecuteResult.Success = true;
                    return;
                });

                Logger.Trace("[ViolationModel:ExecuteSaveDocumentReference] Invoke complete");
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:ExecuteSaveDocumentReference] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[ViolationModel:ExecuteSaveDocumentReference] oResult=" + oResult);

            return oResult;

        }


        // Implementation - Queries

        public async Task<Violation> GetViolation()
        {
            // Picks the lookup by whatever is stored. A stored server ID (anything but
            // Violation.INVALID_VIOLATION_ID) is looked up by that ID. Otherwise the stored
            // offline ID is used. For example, a violation just created offline and selected has
            // no server ID yet, so it is found by its "G…" offline ID. After
            // UpdateSelectedViolation runs, the server ID is stored and used instead. The result
            // is null when nothing matches.
            Violation oViolation = null;
            Int64 lViolationID = await GetConfigurationValue<Int64>("PPViolationID");
            if (lViolationID != Violation.INVALID_VIOLATION_ID)
            {
                Logger.Trace("[ViolationModel:GetViolation] ViolationID=" + lViolationID);
                oViolation = await GetViolation(lViolationID);
            }
            else
            {
                String sOfflineID = await GetConfigurationValue<String>("PPOfflineID");

                Logger.Trace("[ViolationModel:GetViolation] sOfflineID=" + sOfflineID);

                oViolation = await GetViolation(sOfflineID);
            }

            return oViolation;
        }


        /// <summary>
        /// Returns null when the data model cannot be resolved or no local row has that server ID.
        /// </summary>
        public async Task<Violation> GetViolation(Int64 lViolationID)
        {
            Logger.Trace("[ViolationModel:GetViolation] lViolationID=" + lViolationID);

            Violation oViolation = null;
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
                oViolation = await oViolationDataModel.QueryViolationByViolationID(lViolationID);

            Logger.Trace("[ViolationModel:GetViolation] oViolation=" + StringUtilities.ForceString(oViolation, "NULL!!"));

            return oViolation;
        }

        /// <summary>
        /// The offline lookup is protected, so outside callers reach it only through the
        /// parameterless GetViolation.
        /// </summary>
        protected async Task<Violation> GetViolation(String sOfflineID)
        {
            Logger.Trace("[ViolationModel:GetViolation:2] sOfflineID=" + sOfflineID);

            Violation oViolation = null;
            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
                oViolation = await oViolationDataModel.QueryViolationByOfflineID(sOfflineID);

            Logger.Trace("[ViolationModel:GetViolation:2] oViolation=" + StringUtilities.ForceString(oViolation, "NULL!!"));

            return oViolation;
        }


        // Support for task #20160704130100
        public async Task ToggleViolationListSortOrder()
        {
            // Reads the current flag and writes its negation. Two calls made at the same time
            // could both read the same value and leave the flag unchanged.
            Boolean bSortOrder = await GetConfigurationValue<Boolean>("PPViolationListSortAsc");

            Logger.Trace("[ViolationModel:ToggleViolationListSortOrder] Current bSortOrder=" + bSortOrder);

            await SetConfigurationValue("PPViolationListSortAsc", !bSortOrder); // Toggle

            Logger.Trace("[ViolationModel:ToggleViolationListSortOrder] New bSortOrder=" + !bSortOrder);
        }


        // Support for task #20160704130100
        public async Task<Boolean> IsViolationListSortOrderAscending()
        {
            // This flag is read on every GetViolations call, so a toggle takes effect on the next
            // list query.
            Boolean bSortOrder = await GetConfigurationValue<Boolean>("PPViolationListSortAsc");

            Logger.Trace("[ViolationModel:IsViolationListSortOrderAscending] " + bSortOrder);

            return bSortOrder;
        }


        /// <summary>
        /// Uses the lot stored in "PPCompanyLotID". A value that was never set is read as whatever
        /// GetConfigurationValue returns for a missing Int64.
        /// </summary>
        public async Task<List<Violation>> GetViolations()
        {
            Int64 lCompanyLotID = await GetConfigurationValue<Int64>("PPCompanyLotID");

            Logger.Trace("[ViolationModel:GetViolations:2] lCompanyLotID=" + lCompanyLotID);

            return await GetViolations(lCompanyLotID);
        }



        /// <summary>
        /// Never returns null: a missing data model or a null query result becomes an empty list.
        /// Callers can therefore iterate without a null check.
        /// </summary>
        public async Task<List<Violation>> GetViolations(Int64 lCompanyLotID)
        {
            Logger.Trace("[ViolationModel:GetViolations] lCompanyLotID=" + lCompanyLotID);

            List<Violation> oViolations = null;

            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
            {
                // Support for task #20160704130100
                Boolean bSortOrderAscending = await IsViolationListSortOrderAscending();

                // Support for task #20160704130100
                oViolations = await oViolationDataModel.QueryViolationsByLot(lCompanyLotID, bSortOrderAscending);
            }

            if (oViolations == null)
                oViolations = new List<Violation>();

            Logger.Trace("[ViolationModel:GetViolations] oViolations=" + (oViolations != null ? String.Concat(from o in oViolations select o.ToString()) : "NULL!!!"));

            return oViolations;
        }


        // Support for task #20160525130555
        public async Task<List<ViolationType>> GetViolationTypes()
        {
            // Lists types for the lot currently selected in configuration.
            Int64 lCompanyLotID = await GetConfigurationValue<Int64>("PPCompanyLotID");

            Logger.Trace("[ViolationModel:GetViolationTypes:2] lCompanyLotID=" + lCompanyLotID);

            return await GetViolationTypes(lCompanyLotID);
        }


        // Support for task #20160525130555
        public async Task<List<ViolationType>> GetViolationTypes(Int64 lCompanyLotID)
        {
            // As with GetViolations, the result is an empty list rather than null when the data
            // model is missing or returns nothing.
            Logger.Trace("[ViolationModel:GetViolationTypes] lCompanyLotID=" + lCompanyLotID);

            List<ViolationType> oViolationTypes = null;

            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
            {
                oViolationTypes = await oViolationDataModel.QueryViolationTypesByLot(lCompanyLotID);
            }

            if (oViolationTypes == null)
                oViolationTypes = new List<ViolationType>();

            Logger.Trace("[ViolationModel:GetViolationTypes] oViolationTypes=" + (oViolationTypes != null ? String.Concat(from o in oViolationTypes select o.ToString()) : "NULL!!!"));

            return oViolationTypes;
        }


        // Summary
        public async Task<List<ViolationSummary<T>>> GetViolationSummary<T>(List<T> oItems) where T : ICompanyLotID
        {
            // ViolationDataModel builds one summary per item, keyed through ICompanyLotID. The
            // list is replaced by an empty one when the model is missing or returns null.
            Logger.Trace("[ViolationModel:GetViolationSummary]");

            List<ViolationSummary<T>> oViolationSummaries = null;

            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
            {
                oViolationSummaries = await oViolationDataModel.QueryViolationSummary(oItems);
            }

            if (oViolationSummaries == null)
                oViolationSummaries = new List<ViolationSummary<T>>();

            Logger.Trace("[ViolationModel:GetViolationSummary] oViolationSummaries=" + (oViolationSummaries != null ? String.Concat(from o in oViolationSummaries select o.ToString()) : "NULL!!!"));

            return oViolationSummaries;

        }


		public async Task<Boolean> DumpAll()
		{

		    ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();

			return true;
		}


        // Implementation

        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            // Called by the outbox for each queued message. It dispatches on the exact full type
            // name stored with the message. A null message or an unknown type name leaves the
            // result null, which reports the message as not sent. LogAppEvent runs on every path,
            // including those with a null message or result.
            OutboxResult oOutboxResult = null;

            Logger.Trace("[ViolationModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString(oOutboxMessage));

            if (oOutboxMessage != null)
            {
                if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationStatusUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationStatusUpdate(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationCreatedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationCreated(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationUpdatedOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationUpdated(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationSaveDocumentReferenceOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationSaveDocumentReference(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationTowJobStatusUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationTowJobStatusUpdate(oOutboxMessage);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(ViolationDetailUpdateOutboxMessage).FullName))
                {
                    oOutboxResult = await OutboxViolationDetailUpdate(oOutboxMessage);
                }
            }

            // Only the Sent flag of the handler's OutboxResult decides what the outbox is told.
            // The transaction metadata inside it goes to LogAppEvent.
            var bSent = oOutboxResult != null ? oOutboxResult.Sent : false;

            Logger.Trace("[ViolationModel:SendMessage] Log to AppEvents");
            await LogAppEvent(oOutboxMessage, oOutboxResult);

            Logger.Trace("[ViolationModel:SendMessage] bSent=" + bSent);

            return bSent;
        }

        /// <summary>
        /// Rebuilds the queued status payload from MessageJson and sends it through
        /// ExecuteSaveStatus. The context JSON is deserialized but not used. The result is true
        /// only when the host call succeeds. A deserialization error or any other exception is
        /// logged and gives false. The transaction metadata is kept even on failure so that it can
        /// be logged.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationStatusUpdate(OutboxMessage oOutboxMessage)
        {
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate]");

                // Reconstruct the Context
                ViolationOutboxContext oContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationStatusUpdateOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResultStatus = await ExecuteSaveStatus(oRequestPayload);
                oMetaData = oExecuteResultStatus.TransactionMetaData;
                if (oExecuteResultStatus.Success)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] Success");
                    bSuccess = oExecuteResultStatus.Success;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:OutboxViolationStatusUpdate] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);

        }


        /// <summary>
        /// Sends a queued new violation to the host and decides whether the message is finished. A
        /// host answer with ErrorCode 30 counts as success. A host error that was actually
        /// executed, or a success whose context status contains "DISALLOWED", aborts the violation:
        /// the local offline row is deleted, the user is alerted, and true is returned so the
        /// message is not tried again. A call that did not execute returns false.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationCreated(OutboxMessage oOutboxMessage)
        {
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationCreated]");

                // Reconstruct the Context
                ViolationOutboxContext oContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationCreatedOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationCreatedOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResult = await ExecuteSave(oRequestPayload);
                oMetaData = oExecuteResult.TransactionMetaData;
                Logger.Trace("[ViolationModel:OutboxViolationCreated] oResult=" + oExecuteResult);

                // Turning ErrorCode 30 into success happens before the disallow check. A response
                // with that code whose context status says disallowed is therefore still aborted
                // by the success-and-disallowed branch below.
                if (oExecuteResult.Success == false && oExecuteResult.ErrorCode == 30)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationCreated] DUPLICATE VIOLATION. FORCE TO SUCCESS.");
                    oExecuteResult.Success = true;
                }

                Boolean abort = false;
                // The null-conditional chain yields false when the result, the context or the
                // status is missing. The status is upper-cased first, so "Disallowed" and
                // "DISALLOWED" both count.
                Boolean disallow = oExecuteResult.Result?.Context?.Status?.ToUpper().Contains("DISALLOWED") ?? false;
                string abortMessage = null;

                // Executed separates a host that answered with an error from a call that never
                // completed. Only the first aborts. For example, a host error with ErrorCode 12
                // and message "Bad plate" gives the abort message "Bad plate (12)", while a call
                // that never reached the host returns false and leaves the message queued.
                if (!oExecuteResult.Success && oExecuteResult.Executed)
                {
                    abort = true;
                    abortMessage = $"{oExecuteResult?.ErrorMessage} ({oExecuteResult?.ErrorCode})";
                    Logger.Trace("[ViolationModel:OutboxViolationCreated] Host returned Error");
                }
                else if (oExecuteResult.Success && disallow)
                {
                    abort = true;
                    // For a disallowed violation, the first host display line is used as the
                    // reason when one exists. Otherwise a fixed text is used.
                    if (oExecuteResult?.Result?.Display != null && oExecuteResult != null && oExecuteResult?.Result?.Display.Count > 0)
                        abortMessage = $"{oExecuteResult.Result.Display[0]}";
                    else
                        abortMessage = "Violation disallowed by host";

                    Logger.Trace("[ViolationModel:OutboxViolationCreated] Host disallowed");
                }

                Logger.Trace($"[ViolationModel:OutboxViolationCreated] abort={abort}");

                if(abort)
                {
                    // Do not allow these Tasks to reattempt and delete the offline Violation
                    string offlineId = oRequestPayload?.clientToken;
                    Logger.Trace($"[ViolationModel:OutboxViolationCreated] ABORTED VIOLATION.  Delete the offline violation. offlineId={offlineId}");
                    bool deleted = false;
                    ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                    if (oViolationDataModel != null)
                        deleted = await oViolationDataModel.DeleteOfflineViolation(offlineId);
                    Logger.Trace($"[ViolationModel:OutboxViolationCreated] deleted={deleted}");

                    // Alert the user
                    // Post to all listeners including the Alert manager
                    if (deleted)
                    {
                        string caption = "Violation not Created";
                        string message = $"Violation could not be created.\n\nReason: {abortMessage}";
                        // The Home alert type sends the user away from a violation screen that may
                        // be showing the row just deleted.
                        RangerAlertType redirect = RangerAlertType.Home;

                        IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                        if (oAlertManager != null)
                            oAlertManager.Notify(caption, message, redirect, AlertPriority.Normal, true);
                    }

                    // Force to Success so Outbox Task stops trying to attempt this message
                    Logger.Trace("[ViolationModel:OutboxViolationCreated] FORCE SUCCESS");
                    bSuccess = true;
                }
                else
                {
                    bSuccess = oExecuteResult.Success;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationCreated] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:OutboxViolationCreated] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);

        }


        /// <summary>
        /// Handles a queued fetch of one violation. It asks the host for the ID, takes the first
        /// violation returned and decides whether it concerns this device: the violation's patrol
        /// is assigned, a local row with its ID exists, or its lot is assigned. If so, files are
        /// renamed and the local row is deleted, updated or inserted, and an alert is posted. A
        /// violation that matches none of these, or a successful empty reply, returns true without
        /// changes. A failed host call returns false.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationUpdated(OutboxMessage oOutboxMessage)
        {
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            
            // Declared before the try{} for a better trace log
            Boolean bWebServiceSuccess = false;
            Int64 lViolationID = INVALID_ID;

            // The markers record the path taken through the method so that a failure can be traced
            // in the AppEvent logged below. For example, an assigned patrol whose local row exists
            // but whose update fails leaves 10,20,30,50,60,65,110,120,160,170 with bSuccess false.
            // The success path for a new row leaves 10,20,30,50,60,65,110,140,145,150,160,170.
            List<int> oMarkerList = new List<int>();
            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationUpdated]");

                // Reconstruct the Context
                oMarkerList.Add(10);
                ViolationOutboxContext oContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationUpdatedOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationUpdatedOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResultDetail = await ExecuteGetViolationByID(oRequestPayload);
                oMetaData = oExecuteResultDetail.TransactionMetaData;

                oMarkerList.Add(20);

                bWebServiceSuccess = oExecuteResultDetail.Success;


                // Allow Refresh Success with no Violations
                if (oExecuteResultDetail.Success)
                {
                    // Only the first returned violation is applied. Any further entries in the
                    // reply are ignored.
                    if (oExecuteResultDetail.Result.Violations != null && oExecuteResultDetail.Result.Violations.Count > 0)
                    {
                        oMarkerList.Add(30);
                        Violation oViolation = ViolationConverter(oExecuteResultDetail.Result.Violations[0]);
                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] oViolation=" + oViolation);
                        // Recorded outside the try block's inner scopes so that the AppEvent and
                        // the delete-redirect check can use the server ID.
                        lViolationID = oViolation.ViolationID;

                        Boolean bAssignedPatrol = false;
                        // bMatchedViolation starts false, so the condition below depends only on
                        // bAssignedPatrol. The local-row lookup runs only for violations outside
                        // the device's assigned patrols.
                        Boolean bMatchedViolation = false;
                        Boolean bMatchedAssignedLot = false;
                        PatrolModel oPatrolModel = new PatrolModel();

                        // Filter the Violation, PatrolJob, and Lot Name
                        bAssignedPatrol = await oPatrolModel.IsPatrolAssigned(oViolation.PatrolJobID);

                        // Don't check violation matching if patrol matches
                        if (bAssignedPatrol == false &&
                            bMatchedViolation == false)
                        {
                            bMatchedViolation = false;
                            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            if (oViolationDataModel != null)
                            {
                                Violation oCurViolation = await oViolationDataModel.QueryViolationByViolationID(oViolation.ViolationID);

                                if (oCurViolation != null)
                                {
                                    bMatchedViolation = true;
                                    Logger.Trace("[ViolationModel:OutboxViolationUpdated] Found match on ViolationID even though PatrolJobID doesn't match. Update it anyhow");
                                }
                            }
                            oMarkerList.Add(40);
                        }

                        // At this point, we know that the patrol doesn't match
                        if (bAssignedPatrol == false && bMatchedViolation == false)
                        {
                            // The lot check is the last fallback, tried only when neither the
                            // patrol nor an existing local row matched.
                            bMatchedAssignedLot = await oPatrolModel.IsLotAssigned(oViolation.CompanyLotID);

                            if (bMatchedAssignedLot)
                                Logger.Trace("[ViolationModel:OutboxViolationUpdated] Found match on CompanyLotID even though PatrolJobID doesn't match.  Update it anyhow");
                            oMarkerList.Add(45);
                        }

                        Logger.Trace(String.Format("[ViolationModel:OutboxViolationUpdated] bAssignedPatrol={0}, bMatchedViolation={1}, bMatchedAssignedLot={2}", bAssignedPatrol, bMatchedViolation, bMatchedAssignedLot));

                        if (bAssignedPatrol || bMatchedViolation || bMatchedAssignedLot)
                        {
                            // UPDATE, DELETE, INSERT Violation Data
                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Update Database");
                            oMarkerList.Add(50);
                            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                            if (oViolationDataModel != null)
                            {
                                oMarkerList.Add(60);
                                // Alert
                                string sAlertTitle = null;
                                string sAlertMessagePrefix = null;
                                RangerAlertType eRangerAlertType = RangerAlertType.TimedAndLogged;

                                // Rename files when we update the server identifier
                                await RenameFilesForOfflineViolation(oViolation);
                                oMarkerList.Add(65);

                                // Query the current value if it exists
                                Violation oCurViolation = await oViolationDataModel.QueryViolationByViolationID(oViolation.ViolationID);

                                // DELETE: oViolation was flagged deleted by server
                                // UPDATE: Found the Violation so update it.
                                // INSERT: Did not find the Violation, so do an insert
                                if (oViolation.IsDeleted)
                                {
                                    Logger.Trace("[ViolationModel:OutboxViolationUpdated] Remove. DELETE.");
                                    oMarkerList.Add(70);
                                    if (oCurViolation != null)
                                    {
                                        bSuccess = await oViolationDataModel.DeleteViolation(oViolation);
                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] Delete operation bSuccess=" + bSuccess);
                                        // The delete result is logged and then overridden. A
                                        // failed local delete still counts as success, so the
                                        // host's deletion is not requested again.
                                        bSuccess = true; // Ignore errors
                                        oMarkerList.Add(80);
                                    }
                                    else
                                    {
                                        bSuccess = true;
                                        oMarkerList.Add(90); // No local data
                                    }

                                    if (bSuccess)
                                    {
                                        sAlertTitle = "Violation Deleted";
                                        sAlertMessagePrefix = "A violation was deleted";

                                        // If we're deleting the Violation that we're viewing, we need to redirect to Home
                                        Int64 lSelectedViolationD = await GetConfigurationValue<Int64>("PPViolationID");
                                        if (lSelectedViolationD == lViolationID)
                                        {
                                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Bounce");
                                            eRangerAlertType = RangerAlertType.Home;
                                        }
                                        oMarkerList.Add(100);
                                    }
                                }
                                else
                                {
                                    oMarkerList.Add(110);

                                    if (oCurViolation != null)
                                    {
                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] Match Found. UPDATE.");
                                        oMarkerList.Add(120);
                                        bSuccess = await oViolationDataModel.UpdateViolation(oViolation);
                                        if (bSuccess)
                                        {
                                            sAlertTitle = "Violation Updated";
                                            sAlertMessagePrefix = "A violation was updated";
                                            oMarkerList.Add(130);
                                        }
                                    }
                                    else
                                    {
                                        // We don't want the lastSelectedViolation/OfflineID to get out of sync.  Since we can't update on insert
                                        // we need to pre-empt updating the lastSelected configuration value.
                                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] No Match Found. INSERT.");
                                        oMarkerList.Add(140);
                                        // Inserting a host row for a violation that was created
                                        // offline adds it under its server ID.
                                        // UpdateSelectedViolation then moves the selection onto
                                        // it, and this call runs whether or not the insert
                                        // succeeded.
                                        bSuccess = await oViolationDataModel.InsertViolation(oViolation);
                                        oMarkerList.Add(145);
                                        await UpdateSelectedViolation(oViolation);

                                        if (bSuccess)
                                        {
                                            sAlertTitle = "Violation Added";
                                            sAlertMessagePrefix = "A violation was added";
                                            oMarkerList.Add(150);
                                        }
                                    }
                                }

                                oMarkerList.Add(160);
                                // Post the alert
                                if (sAlertTitle != null && sAlertMessagePrefix != null)
                                {
                                    IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                                    if (oAlertManager != null)
                                    {
                                        // The alert text includes the lot, vehicle, violation
                                        // description and server ID. The vehicle line falls back
                                        // to "No Vehicle Description" when the violation has none.
                                        oAlertManager.Notify(sAlertTitle, sAlertMessagePrefix + ".  Detail:" + "\n\nLot: " + oViolation.LotName +
                                                                                                                "\nVehicle: " + oViolation.GetFormattedVehicleDescription("No Vehicle Description") +
                                                                                                                "\nViolation: " + oViolation.ViolationDescription +
                                                                                                                "\nViolation ID: " + oViolation.ViolationID + "\n", eRangerAlertType, AlertPriority.Normal, true);
                                    }
                                }
                                oMarkerList.Add(170);
                            }

                        }
                        else
                        {
                            // We will return success on validly rejected transactions
                            Logger.Trace("[ViolationModel:OutboxViolationUpdated] Violation not assigned to this driver");
                            bSuccess = true;
                        }
                    }
                    else
                    {
                        Logger.Trace("[ViolationModel:OutboxViolationUpdated] WARNING - No Violations");
                        bSuccess = true;
                    }
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationUpdated] EXCEPTION E=" + E.ToString());
                oMarkerList.Add(500);
            }

            // Log an AppEvent when the web service succeeded but the local update did not
            try
            {
                // This AppEvent is written only when the host call succeeded but the local step
                // did not, which is the case the markers are meant to diagnose. It runs in its own
                // try block, so a failure to log cannot change the returned result.
                if (bWebServiceSuccess && !bSuccess)
                {
                    AppEventModel oAppEventModel = new AppEventModel();
                    await oAppEventModel.Add("Violation Update", "bSuccess=" + bSuccess + ", bWebServiceSuccess=" + bWebServiceSuccess + "\nViolationID=" + lViolationID + "\nMarkers=" + String.Join(",", oMarkerList),
                                            AppEventCategoryType.General, AppEventPriorityType.Informative);
                }
            }
            catch (Exception E2)
            {
                Logger.Trace("[ViolationModel:OutboxViolationUpdated] EXCEPTION E2=" + E2.ToString());
            }

            Logger.Trace("[ViolationModel:OutboxViolationUpdated] bWebServiceSuccess=" + bWebServiceSuccess);
            Logger.Trace("[ViolationModel:OutboxViolationUpdated] bSuccess=" + bSuccess);
            
            return new OutboxResult(bSuccess, oMetaData);
        }


        /// <summary>
        /// Sends a queued document reference. A failure whose error message contains "document
        /// already exists", compared without regard to case, is treated as success, so a reference
        /// the host already holds is not sent again. Any other failure, or an exception, returns
        /// false.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationSaveDocumentReference(OutboxMessage oOutboxMessage)
        {
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference]");

                // Reconstruct the Context
                ViolationOutboxContext oContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationSaveDocumentReferenceOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationSaveDocumentReferenceOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResult = await ExecuteSaveDocumentReference(oRequestPayload);
                oMetaData = oExecuteResult.TransactionMetaData;
                if (oExecuteResult.Success == false &&
                    StringUtilities.ForceString(oExecuteResult.ErrorMessage).ToLower().Contains("document already exists"))
                {
                    Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] DUPLICATE DOCUMENT REFERENCE. FORCE TO SUCCESS.");
                    oExecuteResult.Success = true;
                }                
                if (oExecuteResult.Success)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] Success");
                    bSuccess = oExecuteResult.Success;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:OutboxViolationSaveDocumentReference] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);

        }

        /// <summary>
        /// Sends a queued tow job status change and then copies the host's status back into the
        /// local row. The message counts as sent when the host reports success or returns a status
        /// with a StatusID above 0. In that case true is returned even if the local row is missing
        /// or its update fails.
        /// </summary>
        protected async Task<OutboxResult> OutboxViolationTowJobStatusUpdate(OutboxMessage oOutboxMessage)
        {
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate]");

                // Reconstruct the Context
                ViolationOutboxContext oOutboxContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationTowJobStatusUpdateOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationTowJobStatusUpdateOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResultStatus = await ExecuteHandleTowJobStatus(oRequestPayload);
                oMetaData = oExecuteResultStatus.TransactionMetaData;

                // Include StatusID > 0 workaround because the host doesn't always return Success=true
                if (oExecuteResultStatus.Success || (oExecuteResultStatus.Result != null && oExecuteResultStatus.Result.Status != null && oExecuteResultStatus.Result.Status.StatusID > 0))
                    
                {
                    Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] Success");
                    Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] oExecuteResultStatus=" + oExecuteResultStatus.ToString());

                    // Workaround: Server doesn't always return "Success=true" so we want to update the local DB with the server provided data
                    ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
                    if(oViolationDataModel != null)
                    {
                        // Unlike the other handlers, this one uses the deserialized context: its
                        // ViolationID selects the local row to refresh.
                        Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] ViolationID=" + oOutboxContext.ViolationID);
                        // The local row is refreshed with the host's status, found by the
                        // ViolationID stored in the outbox context. A missing local row or an
                        // answer without a status is skipped, and the message still counts as sent.
                        Violation oViolation = await oViolationDataModel.QueryViolationByViolationID(oOutboxContext.ViolationID);
                        if(oViolation != null && oExecuteResultStatus.Result?.Status != null)
                        {
                            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] oViolation=" + oViolation);
                            Int64 lStatusID = oExecuteResultStatus.Result.Status.StatusID;
                            // Handle case where we don't receive the statustime back because of a fail and retry
                            DateTime dStatusTime = (oExecuteResultStatus.Result.Status.StatusTime.Equals(DateTime.MinValue) ? oViolation.TowJobStatusTime : oExecuteResultStatus.Result.Status.StatusTime.ToLocalTime());
                            // The nulls leave fee, lot, ticket and notes out of this refresh, so
                            // only the status ID and time come from the host here.
                            Boolean bUpdateSuccess = await oViolationDataModel.UpdateViolationTowJobStatus(oViolation, lStatusID, dStatusTime, null, null, null, null);
                            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] bUpdateSuccess=" + bUpdateSuccess);
                        }
                    }
                    
                    bSuccess = true;
		        }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:OutboxViolationTowJobStatusUpdate] bSuccess=" + bSuccess);

		    return new OutboxResult(bSuccess, oMetaData);

		}


        // Information wasn't saved after approval
        protected async Task<OutboxResult> OutboxViolationDetailUpdate(OutboxMessage oOutboxMessage)
        {
            // Sends queued vehicle and case edits through ExecuteUpdate and reports true only when
            // the returned result marks success. The local row was already updated when the edit
            // was queued, so nothing is written locally here.
            Boolean bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate]");

                // Reconstruct the Context
                ViolationOutboxContext oContext = JsonConvert.DeserializeObject<ViolationOutboxContext>(oOutboxMessage.ContextJson);

                // Reconstruct the Payload
                ViolationDetailUpdateOutboxMessage oRequestPayload = JsonConvert.DeserializeObject<ViolationDetailUpdateOutboxMessage>(oOutboxMessage.MessageJson);
                var oExecuteResult = await ExecuteUpdate(oRequestPayload);
                oMetaData = oExecuteResult.TransactionMetaData;
                if (oExecuteResult.Success)
                {
                    Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate] Success");
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[ViolationModel:OutboxViolationDetailUpdate] bSuccess=" + bSuccess);

            return new OutboxResult(bSuccess, oMetaData);

        }


		/// <summary>
		/// Maps a host violation record to a local Violation. OfflineID is left empty and the
		/// host's client token goes into HistoricalOfflineID, which is how UpdateSelectedViolation
		/// and the file renames find the offline identity. Host times are converted to local time,
		/// and nullable ones use ToNullableLocalTime. LastAlertDateTime starts at
		/// DateTime.MinValue. The GPS object is dereferenced directly, so this method expects every
		/// record to carry one.
		/// </summary>
		protected Violation ViolationConverter(ViolationDataObject oViolationDataObject)
		{
			Logger.Trace("[ViolationModel:ViolationConverter]");

			return new Violation()
			{
	            ViolationID = oViolationDataObject.violationID 
		        , OfflineID = ""
		        , HistoricalOfflineID = oViolationDataObject.clientToken
		        , LastAlertDateTime = DateTime.MinValue
		        , ViolationTypeID = oViolationDataObject.violationTypeID 
		        , PatrolJobID = oViolationDataObject.patrolJobID 
  		        , CompanyID = oViolationDataObject.companyID 
		        , CompanyLotID = oViolationDataObject.companyLotID 
		        , VehicleID = oViolationDataObject.vehicleID 
		        , SessionID = oViolationDataObject.sessionID 
		        , Username = oViolationDataObject.username 
		        , Space = oViolationDataObject.space 
		        , StatusTime = oViolationDataObject.statusTime.ToLocalTime()
		        , Category = oViolationDataObject.category 
		        , DriverNotes = oViolationDataObject.driverNotes 
		        , Latitude = oViolationDataObject.GPS.Latitude 
		        , Longitude = oViolationDataObject.GPS.Longitude 
		        , GpsTime = oViolationDataObject.GPS.GpsTime 
		        , Address1 = oViolationDataObject.address1 
		        , City = oViolationDataObject.city 
		        , State = oViolationDataObject.state 
		        , Zip = oViolationDataObject.zip 
		        , VehicleYear = oViolationDataObject.vehicleYear 
		        , VehicleColor = oViolationDataObject.vehicleColor 
		        , VehicleMake = oViolationDataObject.vehicleMake 
		        , VehicleModel = oViolationDataObject.vehicleModel 
		        , Vin = oViolationDataObject.vin 
		        , License = oViolationDataObject.license 
		        , LicenseState = oViolationDataObject.licenseState 
		        , DisallowmentRuleID = oViolationDataObject.disallowmentRuleID 
		        , Status = oViolationDataObject.status 
		        , WarningTagRequiredFlag = oViolationDataObject.warningTagRequiredFlag 
		        , UserEntryFlag = oViolationDataObject.userEntryFlag 
		        , PreapprovalRequiredFlag = oViolationDataObject.preapprovalRequiredFlag 
		        , AttendanceRequiredFlag = oViolationDataObject.attendanceRequiredFlag 
		        , GracePeriod = oViolationDataObject.gracePeriod 
		        , DocumentsAvailableFlag = oViolationDataObject.documentsAvailableFlag 
		        , WarningTagTime = oViolationDataObject.warningTagTime.ToNullableLocalTime()
		        , PreapprovalUsername = oViolationDataObject.preapprovalUsername 
		        , PreapprovalTime = oViolationDataObject.preapprovalTime.ToNullableLocalTime()
		        , LastApprovalNoticeTime = oViolationDataObject.lastApprovalNoticeTime.ToNullableLocalTime()
		        , CreatedDate = oViolationDataObject.createdDate.ToLocalTime()
		        , OpportunityTime = oViolationDataObject.opportunityTime.ToNullableLocalTime()
		        , OpportunityTimeCalculated = oViolationDataObject.opportunityTimeCalculated 
		        , CancelledTime = oViolationDataObject.cancelledTime.ToNullableLocalTime()
		        , TowJobID = oViolationDataObject.towJobID 
		        , TowJobHostStatusID = oViolationDataObject.towJobStatusID 
		        , TowJobHostStatusDescription = oViolationDataObject.towJobStatus 
		        , TowJobAssignedDriverNumber = oViolationDataObject.towJobAssignedDriverNumber 
		        , TowJobAssignedDriverName = oViolationDataObject.towJobAssignedDriverName 
		        , TowJobAssignedTruckNumber = oViolationDataObject.towJobAssignedTruckNumber 
                , IsDeleted = oViolationDataObject.isDeleted
                , LotName = oViolationDataObject.lotName
                , ViolationDescription = oViolationDataObject.violationDescription
                , JobStatus = oViolationDataObject.jobStatus
                , DriverUsername = oViolationDataObject.driverUsername
                , VehicleDescription = oViolationDataObject.vehicleDescription
                , CaseNumber = oViolationDataObject.caseNumber
                , CaseNumberTime = oViolationDataObject.caseNumberTime.ToNullableLocalTime()
            };
		}

        /// <summary>
        /// The lot ID comes from the caller, not from the host object, so each stored type is tied
        /// to the lot whose configuration was requested. The remaining fields are copied as
        /// received.
        /// </summary>
        protected ViolationType ViolationTypeConverter(ViolationTypeDataObject oViolationTypeDataObject, Int64 lCompanyLotID)
        {
            Logger.Trace("[ViolationModel:ViolationTypeConverter]");

            return new ViolationType()
            {
                ViolationTypeID = oViolationTypeDataObject.violationTypeID
              , CompanyLotID = lCompanyLotID
              , CompanyID = oViolationTypeDataObject.companyID
              , Description = oViolationTypeDataObject.description
              , Order = oViolationTypeDataObject.order
              , Category = oViolationTypeDataObject.category
              , RulesCount = oViolationTypeDataObject.rulesCount
              , LotCount = oViolationTypeDataObject.lotCount
              , WarningTagRequiredPossibly = oViolationTypeDataObject.warningTagRequiredPossibly
              , IsDeleted = oViolationTypeDataObject.isDeleted
            };
        }
        
        // Session Closed

		public async Task<Boolean> SessionClosed()
		{
		    // Calls Destroy on the local violation store when a session ends and returns its
		    // result, or false if the data model is missing. The configuration selection keys are
		    // not reset here.
		    Boolean bSuccess = false;
			
			Logger.Trace("[ViolationModel:SessionClosed]");

            ViolationDataModel oViolationDataModel = TinyIoCContainer.Current.Resolve<ViolationDataModel>();
            if (oViolationDataModel != null)
                bSuccess = await oViolationDataModel.Destroy();

			Logger.Trace("[ViolationModel:SessionClosed] bSuccess=" + bSuccess);

			return bSuccess;
		}
	}
}
