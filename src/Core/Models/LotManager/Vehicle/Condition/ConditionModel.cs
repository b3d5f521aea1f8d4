/*
 * Lists and edits the condition items of a vehicle job through two web service calls built the
 * same way. Each method resolves ConfigurationDataModel from the TinyIoC container, reads the
 * stored SessionID and StorageJobID, fills a request payload, attaches it to a request and awaits
 * the service's ExecuteAsync. When the response has a payload and ErrorInfo, that ErrorInfo goes
 * to SetErrorDetails, and Success is set only if it reports success. A missing response or payload
 * gives "Communication Failure", and exceptions inside the try are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.GeoLocation;
using BririDex.Shared.Core.Network;
using BririDex.Shared.Core.Utilities;

using TinyIoC;

using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.WebServices.LotManager.ListCondition;
using QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
  public class ConditionModel : RangerModel
  {
	  // *************************************************************************
    public ConditionModel() : base()
    {
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult<List<ConditionResult>>> ExecuteList()
    { ExecuteResult<List<ConditionResult>> oResult = new ExecuteResult<List<ConditionResult>>();

      // ExecuteList returns every condition item the service lists for the stored job, each
      // wrapped as a ConditionResult.
      try
      {
        Logger.Trace("[ConditionModel:ExecuteSearch]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        // The job comes from stored configuration, not from a parameter, so the list belongs to
        // whichever job was last saved under StorageJobID.
        long lSessionID   = await oConfigDB.Get<long>("SessionID");
        long lJobID       = await oConfigDB.Get<long>("StorageJobID");

        Logger.Trace("[ConditionModel:ExecuteSearch] lSessionID=" + lSessionID);
        Logger.Trace("[ConditionModel:ExecuteSearch] lJobID=" + lJobID);

        ListConditionRequestPayload oRequestPayload = new ListConditionRequestPayload();

        oRequestPayload.SessionID             = lSessionID;
        oRequestPayload.JobID                 = lJobID;

        ListConditionRequest    oRequest      = new ListConditionRequest();
        ListConditionService    client        = new ListConditionService(oRequest);

        // The payload is attached after the service is built around the request, but before
        // ExecuteAsync is awaited.
        oRequest.Payload                = oRequestPayload;
      
        ListConditionResponse   oResponse    = await client.ExecuteAsync<ListConditionResponse>();

        // All three must be present to read the outcome. A null anywhere in this chain counts as a
        // communication failure rather than a server error.
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          ListConditionResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[ConditionModel:ExecuteSearch] Successful");
            Logger.Trace("[ConditionModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            // The list is created only on success, so any other outcome leaves Result as first
            // constructed. An empty Items gives an empty list, while a null Items throws inside
            // the try and is logged.
            oResult.Result = new List<ConditionResult>();
            foreach (ConditionDataObject oDO in oResponsePayload.Items)
            {
              oResult.Result.Add(new ConditionResult(oDO));
            }

            oResult.Success = true;            
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception ex)
      {
        // Failures in the configuration lookup or the service call end here. They are logged and
        // not rethrown, and the result is returned in whatever state it had reached.
        Logger.Trace("[ConditionModel:ExecuteSearch] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[ConditionModel:ExecuteSearch] oResult=" + oResult);
      return oResult;
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult> ExecuteEdit(string sID, string sSection, string sDamageLevel, string sNotes)
    { ExecuteResult oResult = new ExecuteResult();

      // ExecuteEdit sends one condition item, named by sID with its section, damage level and
      // notes, for the stored session and job. The strings go into the payload unchanged and are
      // not checked here.
      try
      {
        Logger.Trace("[ConditionModel:ExecuteEdit]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        long lSessionID   = await oConfigDB.Get<long>("SessionID");
        long lJobID       = await oConfigDB.Get<long>("StorageJobID");

        Logger.Trace("[ConditionModel:ExecuteEdit] lSessionID=" + lSessionID);
        Logger.Trace("[ConditionModel:ExecuteEdit] lJobID=" + lJobID);

        EditVehicleConditionItemRequestPayload oRequestPayload = new EditVehicleConditionItemRequestPayload();

        oRequestPayload.SessionID               = lSessionID;
        oRequestPayload.JobID                   = lJobID;
        oRequestPayload.DamageLevel             = sDamageLevel;
        oRequestPayload.ID                      = sID;
        oRequestPayload.Section                 = sSection;
        oRequestPayload.Notes                   = sNotes;

        EditVehicleConditionItemRequest     oRequest    = new EditVehicleConditionItemRequest();
        EditVehicleConditionItemService     client      = new EditVehicleConditionItemService(oRequest);

        oRequest.Payload                = oRequestPayload;
      
        EditVehicleConditionItemResponse    oResponse    = await client.ExecuteAsync<EditVehicleConditionItemResponse>();

        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          EditVehicleConditionItemResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[ConditionModel:ExecuteEdit] Successful");
            Logger.Trace("[ConditionModel:ExecuteEdit] oResponsePayload=" + oResponsePayload);

            // The edit returns no data, so Success alone shows that the server accepted the
            // change.
            oResult.Success = true;            
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception ex)
      {
        Logger.Trace("[ConditionModel:ExecuteEdit] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[ConditionModel:ExecuteEdit] oResult=" + oResult);
      return oResult;
    }
  }
}
