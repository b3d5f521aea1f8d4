/*
 * Manages inventory checks through a set of web services: listing checks, closing them, creating a
 * new one, recording vehicles against the selected check and listing recorded vehicles. Each
 * service call follows one pattern: read SessionID from the container-resolved
 * ConfigurationDataModel, fill a request payload, await ExecuteAsync, then copy the payload's
 * ErrorInfo into an ExecuteResult. The selected check is shared state stored in that configuration
 * model under "InvCheckSelected"; UISearchResultSelectedHandler writes it and
 * ExecuteSaveInventoryCheckVehicle reads it. Creating a check first closes every listed check, and
 * closing reuses the save call with a closed date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database;

using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks;
using QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck;
using QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
    /// <summary>
    /// Holds no fields of its own; all shared state lives in the configuration model.
    /// </summary>
    public class InventoryCheckModel : RangerModel
    {
        #region Constructors

        public InventoryCheckModel() : base()
        {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Fetches inventory checks and wraps each returned data object in a SearchResult; Result
        /// is assigned only when the service reports success.
        /// </summary>
        public async Task<ExecuteResult<List<SearchResult>>> ExecuteSearch()
        {
            ExecuteResult<List<SearchResult>> oResult = new ExecuteResult<List<SearchResult>>();
            try
            {
                Logger.Trace("[InventoryCheckModel:ExecuteSearch]");

                long lSessionID = await TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                Logger.Trace("[InventoryCheckModel:ExecuteSearch]" + " " + "lSessionID=" + lSessionID);

                ListInventoryChecksRequestPayload oRequestPayload = new ListInventoryChecksRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                // History is excluded here, and ExecuteCloseAllInventoryChecks closes exactly the
                // checks this search returns.
                oRequestPayload.IncludeHistory = false;

                ListInventoryChecksRequest    oRequest = new ListInventoryChecksRequest();
                oRequest.Payload = oRequestPayload;
                ListInventoryChecksService    oService = new ListInventoryChecksService(oRequest);

                ListInventoryChecksResponse oResponse = await oService.ExecuteAsync<ListInventoryChecksResponse>();
                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    // Update the response
                    ListInventoryChecksResponsePayload oResponsePayload = oResponse.Payload;
                    // Error details are copied before the success test, so a service-reported
                    // failure carries its code and message while Success stays unset.
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteSearch]" + " " + "Successful");
                        Logger.Trace("[InventoryCheckModel:ExecuteSearch]" + " " + "oResponsePayload=" + oResponsePayload);
                        List<SearchResult> oInventoryChecks = new List<SearchResult>();

                        // InventoryChecks is enumerated without a null check, so a successful
                        // response with a null list throws, is caught below, and Success is never
                        // set to true.
                        foreach (InventoryCheckDataObject oInventoryCheck in oResponsePayload.InventoryChecks)
                        {
                            oInventoryChecks.Add(new SearchResult(oInventoryCheck));
                        }
                        oResult.Result = oInventoryChecks;

                        oResult.Success = true;
                    }
                }
                else
                {
                    // Reached when the response, its payload or its ErrorInfo is missing.
                    oResult.ErrorMessage = "Communication Failure";
                }											
            }
            catch (Exception oException)
            {
                // Exceptions are traced and swallowed; the caller only sees a result whose Success
                // was not set to true.
                Logger.Trace("[InventoryCheckModel:ExecuteSearch]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteSearch]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Closes every listed check, then saves a new one; the first failing step's error code and
        /// message are copied into the result and the later step is skipped.
        /// </summary>
        public async Task<ExecuteResult> ExecuteCreateInventoryCheck(CreateCheckRequest oCreateCheckRequest)
        {
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]");

                // Close All
                ExecuteResult oCloseResult = await ExecuteCloseAllInventoryChecks();
                // A new check is created only after every close succeeded.
                if (oCloseResult.Success)                
                {
                    // ID -1 is sent to the service as a null ID, the created date is the current
                    // time and the closed date is empty; a null oCreateCheckRequest throws here
                    // and is caught below.
                    ExecuteResult oCreateResult = await ExecuteSaveInventoryCheck(-1, StringUtilities.ForceString(oCreateCheckRequest.Description), 
                        DateTimeExtensions.ToOTADate(DateTime.Now), "", oCreateCheckRequest.Lots);
                    if (oCreateResult.Success)
                    {
                        oResult.Success = true;
                    }
                    else
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]" + " " + "Create failed");
                        oResult.ErrorCode = oCreateResult.ErrorCode;
                        oResult.ErrorMessage = oCreateResult.ErrorMessage;
                    }
                }
                else
                {
                    Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]" + " " + "Close failed");
                    oResult.ErrorCode = oCloseResult.ErrorCode;
                    oResult.ErrorMessage = oCloseResult.ErrorMessage;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteCreateInventoryCheck]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Closes each check returned by ExecuteSearch by saving it again with its own ID,
        /// description and created date plus the current time as its closed date.
        /// </summary>
        public async Task<ExecuteResult> ExecuteCloseAllInventoryChecks()
        {
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]");

                ExecuteResult<List<SearchResult>> oCurrentCheckResult = await ExecuteSearch();
                // When the search fails nothing is assigned here, so the result keeps its initial
                // state and carries no error code or message from the search.
                if (oCurrentCheckResult.Success)
                {
                    // Starts true so an empty list counts as all closed: zero checks returned
                    // gives Success true without any save call.
                    bool bClosedAll = true;
                    foreach (SearchResult oInventoryCheck in oCurrentCheckResult.Result)
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]" + " " + "oInventoryCheck=" + oInventoryCheck);

                        // Passing null lots makes ExecuteSaveInventoryCheck send an empty Lots
                        // list.
                        ExecuteResult oCloseResult = await ExecuteSaveInventoryCheck(oInventoryCheck.InventoryCheckID,
                            oInventoryCheck.Description, DateTimeExtensions.ToOTADate(oInventoryCheck.CreatedDate),
                            DateTimeExtensions.ToOTADate(DateTime.Now), null);
                        Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]" + " " + "oCloseResult.Success=" + 
                            oCloseResult.Success);
                        // A failure does not stop the loop; later checks are still saved and the
                        // last failure's code and message are the ones returned.
                        if (!oCloseResult.Success)
                        {
                            bClosedAll = false;
                            oResult.ErrorCode = oCloseResult.ErrorCode;
                            oResult.ErrorMessage = oCloseResult.ErrorMessage;
                        }
                    }
                    Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]" + " " + "bClosedAll=" + bClosedAll);
                    oResult.Success = bClosedAll;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteCloseAllInventoryChecks]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Sends one check to the save service with preformatted date strings; ID -1 from
        /// ExecuteCreateInventoryCheck goes out as null, while IDs taken from search results are
        /// sent as they are.
        /// </summary>
        public async Task<ExecuteResult> ExecuteSaveInventoryCheck(long lInventoryCheckId, string sDescription,
            string sCreatedDate, string sClosedDate, List<long> oLots)
        {
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]");

                long lSessionID = await TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]" + " " + "lSessionID=" + lSessionID);

                SaveInventoryCheckRequestPayload oRequestPayload = new SaveInventoryCheckRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                // Any negative value, not only -1, becomes a null ID; zero is sent as 0.
                if (lInventoryCheckId < 0) 
                {
                    oRequestPayload.ID = null;
                }
                else
                {
                    oRequestPayload.ID = lInventoryCheckId;
                };
                oRequestPayload.Description = sDescription;
                oRequestPayload.CreatedDate = sCreatedDate;
                oRequestPayload.ClosedDate = sClosedDate;
                // Set to false on every call.
                oRequestPayload.IsDeleted = false;
                // Lots is always a fresh list, left empty when oLots is null, and each lot ID
                // becomes a LotDataObject holding only its ID; for example oLots {5, 9} yields two
                // objects with IDs 5 and 9.
                oRequestPayload.Lots = new List<LotDataObject>();
                if (oLots != null)
                {
                    foreach (long lLotID in oLots)
                    {
                        oRequestPayload.Lots.Add(new LotDataObject() { ID = lLotID });
                    }
                }

                SaveInventoryCheckRequest    oRequest = new SaveInventoryCheckRequest();
                oRequest.Payload = oRequestPayload;
                SaveInventoryCheckService    oService = new SaveInventoryCheckService(oRequest);

                SaveInventoryCheckResponse oResponse = await oService.ExecuteAsync<SaveInventoryCheckResponse>();
                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    // Update the response
                    SaveInventoryCheckResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]" + " " + "Successful");
                        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]" + " " + "oResponsePayload=" + oResponsePayload);

                        oResult.Success = true;
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }											
            }
            catch (Exception oException)
            {
                // Exceptions are only traced; callers such as the close and create methods then
                // see Success not set to true.
                Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheck]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Records one vehicle's job, lot, row and slot against the selected inventory check,
        /// stamped with the current time and, when available, the last known position.
        /// </summary>
        public async Task<ExecuteResult> ExecuteSaveInventoryCheckVehicle(SaveVehicleRequest oVehicleRequest)
        {
            ExecuteResult oResult = new ExecuteResult();

            // Stays -1 when no check is selected, and -1 is then sent to the service as the check
            // ID.
            long lInventoryCheckId = -1;
            try
            {
                // A null request returns a result with no service call and no error message.
                if (oVehicleRequest != null)
                {
                    Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]");

                    long lSessionID = await TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                    Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "lSessionID=" + lSessionID);

                    
                    IGeolocationPosition oPosition = null;
                    // Position lookup has its own try, so a failing geolocation resolve only loses
                    // the coordinates instead of aborting the save.
                    try
                    {
                        IGeolocationManager oGeolocationManager = TinyIoC.TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                        if (oGeolocationManager != null)
                        {
                            oPosition = oGeolocationManager.LastPosition;
                        }                        
                    }
                    catch (Exception oException)
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "EXCEPTION E=" + oException.ToString());
                    }
                    Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "oPosition=" + StringUtilities.ForceString(oPosition));


                    // Reads the check stored by UISearchResultSelectedHandler from the
                    // configuration model.
                    SearchResult oSelectedInvCheck = await GetSelectedInventoryCheck();
                    if (oSelectedInvCheck != null)
                    {
                        lInventoryCheckId = oSelectedInvCheck.InventoryCheckID;
                    }
                    Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "lInventoryCheckId=" + lInventoryCheckId);

                    SaveInventoryCheckVehicleRequestPayload oRequestPayload = new SaveInventoryCheckVehicleRequestPayload();
                    oRequestPayload.SessionID = lSessionID;
                    oRequestPayload.InventoryCheckID = lInventoryCheckId;
                    oRequestPayload.JobID = oVehicleRequest.JobID;
                    oRequestPayload.LotID = oVehicleRequest.LotID;
                    oRequestPayload.LotRow = oVehicleRequest.LotRow;
                    oRequestPayload.LotSlot = oVehicleRequest.LotSlot;
                    oRequestPayload.CreatedDate = DateTimeExtensions.ToOTADate(DateTime.Now);
                    // Without a position, latitude, longitude and GPS time are all sent as empty
                    // strings.
                    oRequestPayload.Latitude = (oPosition != null) ? oPosition.ToOTALatitude() : "";
                    oRequestPayload.Longitude = (oPosition != null) ? oPosition.ToOTALongitude() : "";
                    oRequestPayload.GpsTime = (oPosition != null) ? DateTimeExtensions.ToOTADate(oPosition.Timestamp.DateTime) : "";

                    SaveInventoryCheckVehicleRequest    oRequest = new SaveInventoryCheckVehicleRequest();
                    oRequest.Payload = oRequestPayload;
                    SaveInventoryCheckVehicleService    oService = new SaveInventoryCheckVehicleService(oRequest);

                    SaveInventoryCheckVehicleResponse oResponse = await oService.ExecuteAsync<SaveInventoryCheckVehicleResponse>();
                    if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                    {
                        // Update the response
                        SaveInventoryCheckVehicleResponsePayload oResponsePayload = oResponse.Payload;
                        oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                        if (oResponsePayload.ErrorInfo.IsSuccess())
                        {
                            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "Successful");
                            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "oResponsePayload=" + oResponsePayload);

                            oResult.Success = true;
                        }
                    }
                    else
                    {
                        oResult.ErrorMessage = "Communication Failure";
                    }											
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteSaveInventoryCheckVehicle]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Fetches the vehicles recorded for a check but only traces them; the non-generic result
        /// returned carries Success and error details, not the vehicle list.
        /// </summary>
        public async Task<ExecuteResult> ExecuteListInventoryCheckVehicles(long lInventoryCheckId)
        {
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]");

                long lSessionID = await TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "lSessionID=" + lSessionID);

                ListInventoryCheckVehiclesRequestPayload oRequestPayload = new ListInventoryCheckVehiclesRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                oRequestPayload.InventoryCheckID = lInventoryCheckId;
                                
                ListInventoryCheckVehiclesRequest    oRequest = new ListInventoryCheckVehiclesRequest();
                oRequest.Payload = oRequestPayload;
                ListInventoryCheckVehiclesService    oService = new ListInventoryCheckVehiclesService(oRequest);

                ListInventoryCheckVehiclesResponse oResponse = await oService.ExecuteAsync<ListInventoryCheckVehiclesResponse>();
                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    // Update the response
                    ListInventoryCheckVehiclesResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "Successful");
                        Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "oResponsePayload=" + oResponsePayload);

                        // A null vehicle list on a successful response is tolerated and still
                        // yields Success true.
                        if (oResponsePayload.InventoryCheckVehicles != null)
                        {
                            foreach (InventoryCheckVehicleDataObject oVehicle in oResponsePayload.InventoryCheckVehicles)
                            {
                                Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "oVehicle=" + oVehicle);
                            }
                        }

                        oResult.Success = true;
                    }
                }
                else
                {
                    oResult.ErrorMessage = "Communication Failure";
                }											
            }
            
            catch (Exception oException)
            {
                Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[InventoryCheckModel:ExecuteListInventoryCheckVehicles]" + " " + "oResult=" + oResult);
            return oResult;
        }

        /// <summary>
        /// Returns null when the configuration model resolves to null, otherwise whatever Get
        /// yields for the key shared with SetSelectedInventoryCheck; unlike the Execute methods,
        /// exceptions are not caught here.
        /// </summary>
        public async Task<SearchResult> GetSelectedInventoryCheck()
        {
            SearchResult oResult = null;
            ConfigurationDataModel oConfigurationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
            if (oConfigurationDataModel != null)
            {
                oResult = await oConfigurationDataModel.Get<SearchResult>("InvCheckSelected");
            }
            Logger.Trace("[InventoryCheckModel:GetSelectedInventoryCheck]" + " " + "oResult="
                + StringUtilities.ForceString(oResult));
            return oResult;
        }

        /// <summary>
        /// Stores the selection under "InvCheckSelected"; returns false when the configuration
        /// model is null, otherwise whatever Set reports.
        /// </summary>
        protected async Task<bool> SetSelectedInventoryCheck(SearchResult oResult)
        {
            bool bSuccess = false;
            ConfigurationDataModel oConfigurationDataModel = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
            if (oConfigurationDataModel != null)
            {
                bSuccess = await oConfigurationDataModel.Set<SearchResult>("InvCheckSelected", oResult);
            }
            Logger.Trace("[InventoryCheckModel:SetSelectedInventoryCheck]" + " " + "bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Passes the chosen result straight to SetSelectedInventoryCheck with no checks of its
        /// own.
        /// </summary>
        public async Task<bool> UISearchResultSelectedHandler(SearchResult oSearchResult)
        {
            Logger.Trace("[InventoryCheckModel:UISearchResultSelectedHandler]");

            bool bSuccess = await SetSelectedInventoryCheck(oSearchResult);

            return bSuccess;
        }
        #endregion Methods
    }

    /// <summary>
    /// Input for ExecuteSaveInventoryCheckVehicle; IDs of -1 and empty row and slot strings are the
    /// defaults until a caller assigns them.
    /// </summary>
    public class SaveVehicleRequest
    {
        #region Properties -------------------
        public long JobID { get; set; }
        public long LotID { get; set; }
        public string LotRow { get; set; }
        public string LotSlot { get; set; }
        #endregion Properties ----------------

        #region Constructors -----------------
        public SaveVehicleRequest()
        {
            Logger.Trace("[SaveVehicleRequest:SaveVehicleRequest]");
            JobID = -1;
            LotID = -1;
            LotRow = "";
            LotSlot = "";
        }
        #endregion Constructors ----------------

        #region Methods ------------------------
        /// <summary>
        /// Either throws ArgumentException or returns null: a negative LotID, including the default
        /// -1, throws "Invalid Lot"; JobID, row and slot are not checked.
        /// </summary>
        public string Validate()
        {
            string sMessage = null;
            if (LotID < 0)
            {
                sMessage = "Invalid Lot";
            }
            if (sMessage != null)
            {
                throw new ArgumentException(sMessage);
            }
            return sMessage;
        }
        #endregion Methods ---------------------
        
        #region Overrides
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
        #endregion Overrides         
    }

    /// <summary>
    /// Client-side copy of an inventory check; it is the value stored as the selected check, and
    /// its ID, description and CreatedDate are reused when the check is closed.
    /// </summary>
    public class SearchResult
    {
        #region Properties
        public long InventoryCheckID { get; set; }
        public long CompanyID { get; set; }
        public string Description { get; set; }
        public string CreatedUsername { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ClosedUsername { get; set; }
        public DateTime ClosedDate { get; set; }
        public bool IsDeleted { get; set; }
        public List<SearchResultLot> Lots { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Leaves Lots null and every other property at its default.
        /// </summary>
        public SearchResult()
        {			
        }

        /// <summary>
        /// oInventoryCheck must be non-null; a null Lots list on it becomes an empty list, so Lots
        /// is never null after this constructor.
        /// </summary>
        public SearchResult(InventoryCheckDataObject oInventoryCheck)
        {
            InventoryCheckID = oInventoryCheck.ID;
            CompanyID = oInventoryCheck.CompanyID;
            Description = oInventoryCheck.Description;
            CreatedUsername = oInventoryCheck.CreatedUsername;
            CreatedDate = oInventoryCheck.CreatedDate;
            ClosedUsername = oInventoryCheck.ClosedUsername;
            ClosedDate = oInventoryCheck.ClosedDate;
            IsDeleted = oInventoryCheck.IsDeleted;
            Lots = new List<SearchResultLot>();
            if (oInventoryCheck.Lots != null)
            {		
                foreach (InventoryCheckLotDataObject oInventoryCheckLot in oInventoryCheck.Lots)
                {
                    Lots.Add(new SearchResultLot(oInventoryCheckLot));
                }
            }
        }
        #endregion Constructors

        #region Overrides
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
        #endregion Overrides		
    }

    /// <summary>
    /// Holds a lot's ID and description copied from an inventory check's lot data object.
    /// </summary>
    public class SearchResultLot
    {
        #region Properties
        public long ID { get; set; }
        public string Description { get; set; }
        #endregion Properties

        #region Constructors
        public SearchResultLot()
        {			
        }

        /// <summary>
        /// oInventoryCheckLot must be non-null.
        /// </summary>
        public SearchResultLot(InventoryCheckLotDataObject oInventoryCheckLot)
        {
            ID = oInventoryCheckLot.ID;
            Description = oInventoryCheckLot.Description;
        }
        #endregion Constructors

        #region Overrides
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
        #endregion Overrides		
    }
}
