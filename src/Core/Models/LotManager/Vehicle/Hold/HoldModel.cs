/*
 * Loads the holds placed on the current vehicle job from the get hold service. Execute resolves
 * ConfigurationDataModel through TinyIoC, reads SessionID and StorageJobID, and sends them in a
 * GetHoldRequestPayload. When the returned ErrorInfo reports success, it turns each HoldDataObject
 * into a HoldResult. A missing response, payload or ErrorInfo yields "Communication Failure", and
 * exceptions are logged and not rethrown.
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
using QuameFen.Shared.Core.WebServices.LotManager.GetHold;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Hold
{
  public class HoldModel : RangerModel
  {
	  // *************************************************************************
    public HoldModel() : base()
    {
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult<List<HoldResult>>> Execute()
    { ExecuteResult<List<HoldResult>> oResult = new ExecuteResult<List<HoldResult>>();

      try
      {
        Logger.Trace("[HoldModel:ExecuteSearch]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        long lSessionID   = await oConfigDB.Get<long>("SessionID");
        // As in the other vehicle models, the job is the one stored under StorageJobID, not one
        // passed in.
        long lJobID       = await oConfigDB.Get<long>("StorageJobID");

        Logger.Trace("[HoldModel:ExecuteSearch] lSessionID=" + lSessionID);
        Logger.Trace("[HoldModel:ExecuteSearch] lJobID=" + lJobID);

        GetHoldRequestPayload oRequestPayload = new GetHoldRequestPayload();

        oRequestPayload.SessionID             = lSessionID;
        oRequestPayload.JobID                 = lJobID;

        GetHoldRequest    oRequest      = new GetHoldRequest();
        GetHoldService    client        = new GetHoldService(oRequest);

        oRequest.Payload                = oRequestPayload;
      
        GetHoldResponse oResponse    = await client.ExecuteAsync<GetHoldResponse>();

        // A reply whose ErrorInfo reports failure is not a communication failure. Its error
        // details reach the result, Success is left unset and no list is built.
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          GetHoldResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[HoldModel:ExecuteSearch] Successful");
            Logger.Trace("[HoldModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            // An empty Items gives an empty list, so a job without holds still succeeds. A null
            // Items throws inside the try and is logged.
            oResult.Result = new List<HoldResult>();
            foreach (HoldDataObject oDO in oResponsePayload.Items)
            {
              oResult.Result.Add(new HoldResult(oDO));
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
        Logger.Trace("[HoldModel:ExecuteSearch] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[HoldModel:ExecuteSearch] bSuccess=" + oResult);
      return oResult;
    }	
  }
}
