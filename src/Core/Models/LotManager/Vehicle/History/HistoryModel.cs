/*
 * Loads the transaction history of the current vehicle job from the get transaction history
 * service. Execute resolves ConfigurationDataModel through TinyIoC, reads the stored SessionID and
 * StorageJobID, and sends them in the request payload. On a successful ErrorInfo it wraps each
 * returned HistoryDataObject in a HistoryResult. A missing response or payload yields
 * "Communication Failure", and exceptions are logged and not rethrown, so callers check Success.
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
using QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.History
{
  public class HistoryModel : RangerModel
  {
	  // *************************************************************************
    public HistoryModel() : base()
    {
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult<List<HistoryResult>>> Execute()
    { ExecuteResult<List<HistoryResult>> oResult = new ExecuteResult<List<HistoryResult>>();

      try
      {
        Logger.Trace("[HistoryModel:ExecuteSearch]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        long lSessionID   = await oConfigDB.Get<long>("SessionID");
        // The job comes from stored configuration rather than a parameter, so the history is for
        // whichever job was last stored under StorageJobID.
        long lJobID       = await oConfigDB.Get<long>("StorageJobID");

        Logger.Trace("[HistoryModel:ExecuteSearch] lSessionID=" + lSessionID);
        Logger.Trace("[HistoryModel:ExecuteSearch] lJobID=" + lJobID);

        GetTransactionHistoryRequestPayload oRequestPayload = new GetTransactionHistoryRequestPayload();

        oRequestPayload.SessionID             = lSessionID;
        oRequestPayload.JobID                 = lJobID;

        GetTransactionHistoryRequest    oRequest      = new GetTransactionHistoryRequest();
        GetTransactionHistoryService    client        = new GetTransactionHistoryService(oRequest);

        oRequest.Payload                = oRequestPayload;
      
        GetTransactionHistoryResponse oResponse    = await client.ExecuteAsync<GetTransactionHistoryResponse>();

        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          GetTransactionHistoryResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[HistoryModel:ExecuteSearch] Successful");
            Logger.Trace("[HistoryModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);

            // Result is built only on success, and any other outcome leaves it as first
            // constructed. An empty Items gives an empty list, while a null Items throws within
            // the try and is logged.
            oResult.Result = new List<HistoryResult>();
            foreach (HistoryDataObject oDO in oResponsePayload.Items)
            {
              oResult.Result.Add(new HistoryResult(oDO));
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
        // This catch is not rethrown, so a failed configuration read or service call shows up only
        // in the trace and in Success not being set here.
        Logger.Trace("[HistoryModel:ExecuteSearch] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[HistoryModel:ExecuteSearch] oResult=" + oResult);
      return oResult;
    }	
  }
}
