using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.WebServices.LotManager.ListInventory;
using QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.LotManager
{
  /// <summary>
  ///   /// Common Search Model
  ///   ///
  ///   /// All other Search Models SHOULD extend this class.
  ///   ///
  ///
  /// NOTE: This model is specifically designed to NOT include an Add UI layer component.
  ///       All operations (add/update/delete) should only be supported from 'child'
  ///       models which also inherit from RangerModel but NOT from this class or include
  ///       "explicit" UI search result display type semantics.  "Search" results can in turn be
  ///       passed back here for selected vehicle handling but that should also remain the limit
  ///       of the reach of the derived model basing class!
  ///
  /// </summary>
  public class SearchModel : RangerModel
  {
    /// <summary>
    /// Set by InvalidateSelectedVehicle and cleared by IsSelectedVehicleInvalidated when it is
    /// called with bReset true. Nothing here sets it when the stored vehicle changes.
    /// </summary>
    protected bool SelectedVehicleInvalidated { get; set; }

    /// <summary>
    /// Default Constructor
    /// </summary>
    public SearchModel()
        : base()
    {
    }

    /// <summary>
    ///   /// Search Query
    ///   ///
    ///   /// NOTE: Search properties (both querying and results) should be managed in derived classes!
    ///   ///
    /// </summary>
    public SearchQuery SearchQuery { protected get; set; }

    /// <summary>
    ///   /// Executes the Vehicle Search using the Model's SearchQuery.
    ///   ///
    ///   /// Use this override when needing to manually use the Model's SearchQuery (i.e. for initial search per normal search processing).
    ///   ///
    /// </summary>
    public virtual async Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch()
    {
      // A null SearchQuery is passed through. The overload then sends only company and session,
      // and leaves every filter at the payload's defaults.
      return await this.ExecuteSearch(SearchQuery);
    }

    /// <summary>
    ///   /// Executes the Vehicle Search using the Data Model's SearchQuery.
    ///   ///
    ///   /// Use this override when needing to pass in a manually formed SearchQuery (i.e. for refresh and other custom handling).
    ///   ///
    /// </summary>
    public virtual async Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch(SearchQuery oQuery)
    {
      // Success stays false unless the service reports success. Every exit path returns this
      // object and never throws to the caller.
      ExecuteResult<List<StorageJobSummary>> oResult = new ExecuteResult<List<StorageJobSummary>>();
      try
      {
        // Lets see...
        Logger.Trace("[SearchModel:ExecuteSearch]");

        // Make sure we have what we need to proceed
        ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
        // Both values are read before the request is built. A missing key comes back as whatever
        // the configuration store returns for int or long.
        int iCompanyID = await oConfigDB.Get<int>("CompanyID");
        long lSessionID = await oConfigDB.Get<long>("SessionID");
        Logger.Trace("[SearchModel:ExecuteSearch] iCompanyID=" + iCompanyID);
        Logger.Trace("[SearchModel:ExecuteSearch] lSessionID=" + lSessionID);

        // Execute a search via web service
        ListInventoryRequestPayload oRequestPayload = new ListInventoryRequestPayload();
        // The web service takes company and session as strings, so the numeric values are sent as
        // their decimal text.
        oRequestPayload.CompanyID = iCompanyID.ToString();
        oRequestPayload.SessionID = lSessionID.ToString();
        // Filters are copied only when a query is given. Empty strings from a new SearchQuery are
        // sent as they are, not left out.
        if (oQuery != null)
        {
          oRequestPayload.ShowPending = oQuery.ShowPending;
          oRequestPayload.ShowActive = oQuery.ShowActive;
          oRequestPayload.ShowDischargeableOnly = oQuery.ShowDischargeableOnly;
          oRequestPayload.Barcode = oQuery.VehicleBarcode;
          oRequestPayload.VehicleDescription = oQuery.VehicleDescription;
          oRequestPayload.VehicleLicense = oQuery.VehicleLicense;
          oRequestPayload.VehicleVINLast4 = oQuery.VehicleVINLast4;
          oRequestPayload.VehicleVIN = oQuery.VehicleVIN;
          oRequestPayload.JobID = oQuery.JobID;
        }

        // Make it happen...
        ListInventoryRequest request = new ListInventoryRequest { Payload = oRequestPayload };
        ListInventoryService oService = new ListInventoryService(request);
        ListInventoryResponse oResponse = await oService.ExecuteAsync<ListInventoryResponse>();
        // A response without ErrorInfo is treated the same as no response at all and reported as
        // "Communication Failure".
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          ListInventoryResponsePayload oResponsePayload = oResponse.Payload;
          // Error details are copied before the success check so that a failed search still
          // carries the service's error to the caller.
          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Search successful
          if (oResponsePayload.ErrorInfo.IsSuccess())
          {
            Logger.Trace("[SearchModel:ExecuteSearch] Successful");
            Logger.Trace("[SearchModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            // Get the list of Lots
            Lots oTmpLotList = await oConfigDB.Get<Lots>("LotList");

            // Pending jobs are added first, then active jobs, so callers see pending results ahead
            // of active ones. The same lot list is used to build every summary.
            List<StorageJobSummary> oSearchResults = new List<StorageJobSummary>();
            foreach (StorageJobDataObject oVeh in oResponsePayload.PendingJobs)
            {

              oSearchResults.Add(new StorageJobSummary(oVeh, oTmpLotList));
            }

            foreach (StorageJobDataObject oVeh in oResponsePayload.ActiveJobs)
            {
              oSearchResults.Add(new StorageJobSummary(oVeh, oTmpLotList));
            }
            oResult.Result = oSearchResults;
            oResult.Success = true;
          }
          else // Search failed
          {
            // Default failure message
          }
        }
        else
        {
          // On this path SetErrorDetails has not run, so this message is the only error
          // information in the result.
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception e)
      {
        // Any exception, including a null job list in the payload, is only logged. The partial
        // result goes back with Success false.
        Logger.Trace("[SearchModel:ExecuteSearch] EXEPTION E=" + e);
      }

      Logger.Trace("[SearchModel:ExecuteSearch] oResult=" + oResult);
      return oResult;
    }

    /// <summary>
    ///   /// Refreshes the Data Model's currently selected vehicle.
    ///   ///
    ///   /// NOTE: This call relies on Data Model having this vehicle as selected and will fail if one IS NOT selected!!!
    ///   ///
    /// </summary>
    public async Task<ExecuteResult<bool>> ExecuteRefresh()
    {
      // Each failure path sets its own ErrorMessage, so the caller can tell which step failed.
      ExecuteResult<bool> oResult = new ExecuteResult<bool>();
      Logger.Trace("[SearchModel:ExecuteRefresh]");

      // Search for this vehicle
      StorageJobSummary oSelectedVehicle = await this.GetSelectedVehicle();
      // A JobID of zero or less counts as no job selected.
      if (oSelectedVehicle != null && oSelectedVehicle.JobID > 0)
      {
        // Extract the appropriate parameters
        SearchQuery oQuery = new SearchQuery();
        // Both pending and active are included so the job is found whatever state it has moved to
        // since it was selected.
        oQuery.ShowPending = true;
        oQuery.ShowActive = true;
        oQuery.JobID = oSelectedVehicle.JobID.ToString();
        Logger.Trace("[SearchModel:ExecuteRefresh] oQuery=" + oQuery);

        ExecuteResult<List<StorageJobSummary>> oSearchResult = await this.ExecuteSearch(oQuery);
        // Exactly one match is required. Zero matches, or several matches for one JobID, count as
        // a failed search and leave the stored selection unchanged.
        if (oSearchResult != null && oSearchResult.Success && oSearchResult.Result != null && oSearchResult.Result.Count == 1)
        {
          Logger.Trace("[SearchModel:ExecuteRefresh] oSearchResult.Result[0]=" + oSearchResult.Result[0]);

          // This only replaces the stored vehicle. It does not publish a JobEventMessage and does
          // not update the StorageJobID, MasterJobID or TowJobID keys.
          if (await SetSelectedVehicle(oSearchResult.Result[0]) == true)
          {
            oResult.Success = true;
          }
          else
          {
            oResult.ErrorMessage = "Refresh Failed. New Job Not Selected.";
          }
        }
        else
        {
          oResult.ErrorMessage = "Refresh Failed. Job Search Failed.";
        }
      }
      else
      {
        oResult.ErrorMessage = "Refresh Failed. No Job Selected.";
      }
      Logger.Trace("[SearchModel:ExecuteRefresh] bSuccess=" + oResult);

      return oResult;
    }

    /// <summary>
    ///   /// Retrieves the Data Model's currently selected vehicle.
    ///   ///
    ///   /// NOTE: Will produce a null if nothing selected or 'broken' selected!
    ///   ///
    /// </summary>
    public async Task<StorageJobSummary> GetSelectedVehicle()
    {
      // Stays null when no ConfigurationDataModel is registered, so callers get null both for
      // "nothing selected" and for "no store".
      StorageJobSummary oResult = null;
      ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
      if (oConfigDB != null)
      {
        oResult = await oConfigDB.Get<StorageJobSummary>("InvVehicleSelected");
      }
      Logger.Trace("[SearchModel:GetSelectedVehicle] oResult=" + StringUtilities.ForceString(oResult));
      return oResult;
    }

    /// <summary>
    ///   /// Sets the Data Model's currently selected vehicle.
    ///   ///
    /// </summary>
    protected async Task<bool> SetSelectedVehicle(StorageJobSummary oResult)
    {
      bool bSuccess = false;
      ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
      if (oConfigDB != null)
      {
        // A null oResult is stored as well, which is how UISearchResultSelectedHandler clears the
        // selection.
        bSuccess = await oConfigDB.Set<StorageJobSummary>("InvVehicleSelected", oResult);
      }
      Logger.Trace("[SearchModel:SetSelectedVehicle] bSuccess=" + bSuccess);
      return bSuccess;
    }

    /// <summary>
    ///   /// Invalidates the currently selected vehicle preference and any cached vehicle definition.
    ///   /// This should be called whenever a 'selected' vehicle is edited or otherwise updated to
    ///   /// ensure any consumer of the Data Model knows to auto-refresh themselve/display.
    ///   ///
    ///   /// NOTE: Consumers of the Data Model SHOULD anticipate the possibility that the 'selected'
    ///   ///       vehicle may have been updated and WILL have to make a verdict call on a per
    ///   ///       screen/consumer basis how to request a new vehicle or perform a refresh as
    ///   ///       appropriate for their situation.
    ///   ///
    /// </summary>
    public void InvalidateSelectedVehicle()
    {
      SelectedVehicleInvalidated = true;
    }

    /// <summary>
    ///   /// Determines of the current vehicle data has been invalidated or not since last
    ///   /// retrieval and optionally resets it's status.
    ///   ///
    /// </summary>
    public bool IsSelectedVehicleInvalidated(bool bReset = true)
    {
      // With the default bReset of true, reading the flag also clears it. Only the first caller
      // after an invalidation sees true.
      bool bResult = SelectedVehicleInvalidated;
      if (bReset == true)
      {
        SelectedVehicleInvalidated = false;
      }
      return bResult;
    }

    /// <summary>
    ///   /// Generic UI Search Results Selected Handler
    ///   ///
    ///   /// Use this 'Handler' over the generic 'SetSelectedVehicle' override when performing
    ///   /// generic UI selection processing as this will publish all related job events AND
    ///   /// publish messages to the other task profiles as needed to refresh their contexts
    ///   /// too!
    ///   ///
    /// </summary>
    public async Task UISearchResultSelectedHandler(StorageJobSummary oSearchResult)
    {
      Logger.Trace("[SearchModel:UISearchResultSelectedHandler]");

      // Update the currently selected job
      await SetSelectedVehicle(oSearchResult);

      // We're done if the job result is not applicable
      if (oSearchResult != null)
      {
        // Send a message to ourselves so that any Data Model specific operations that
        // may be required to "Survive" the navigation transition will also execute
        // BEFORE the user is actually navigated to that page!
        JobEventMessage oJobEventMsg = new JobEventMessage() { JobEvent = JobEvent.Selected, StorageJobID = oSearchResult.JobID, MasterJobID = oSearchResult.MasterJobID, TowJobID = oSearchResult.TowJobID };
        // This is not awaited. Subscribers may run while, or after, the job IDs below are written,
        // so they should not expect those keys to be updated yet.
        oJobEventMsg.PublishAsync();

        // Save the Lot Job ID
        ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
        // These keys are what NoteModel and AddNoteModel read to find the current job. Skipping
        // this step makes them use the previously selected job.
        await oConfigDB.Set<long>("StorageJobID", oSearchResult.JobID);
        await oConfigDB.Set<long>("MasterJobID", oSearchResult.MasterJobID);
        await oConfigDB.Set<long>("TowJobID", oSearchResult.TowJobID);
      }
    }
  }

  /// <summary>
  ///   /// Search Query
  ///   ///
  /// </summary>
  public class SearchQuery
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public SearchQuery()
    {
      // Every filter starts off or empty, so a new query finds nothing to filter on until the
      // flags and fields are set.
      ShowPending = false;
      ShowActive = false;
      ShowDischargeableOnly = false;
      VehicleBarcode = "";
      VehicleDescription = "";
      VehicleLicense = "";
      VehicleVINLast4 = "";
      VehicleVIN = "";
      JobID = "";
    }

    public bool ShowPending { get; set; }
    public bool ShowActive { get; set; }
    public bool ShowDischargeableOnly { get; set; }
    public string VehicleBarcode { get; set; }
    public string VehicleDescription { get; set; }
    public string VehicleLicense { get; set; }
    public string VehicleVINLast4 { get; set; }
    public string VehicleVIN { get; set; }
    /// <summary>
    /// Kept as a string because ExecuteSearch copies it directly into the request. ExecuteRefresh
    /// fills it from the numeric JobID.
    /// </summary>
    public string JobID { get; set; }

    /// <summary>
    ///   /// Override of ToString()
    ///
    /// </summary>
    public override string ToString()
    {
      return StringUtilities.GetProperties(this);
    }
  }
}
