/*
 * Saves the overall condition summary of a vehicle job through the edit vehicle condition summary
 * service. ExecuteSave reads SessionID from configuration resolved through TinyIoC. It takes the
 * job, assessment flag, drivable type and overall damage level from the
 * SaveConditionSummaryRequest it is given. The response is read as in the other models: ErrorInfo
 * goes to the result, Success is set only when it reports success, a missing response gives
 * "Communication Failure", and exceptions are logged and not rethrown.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.GeoLocation;
using BririDex.Shared.Core.Network;
using BririDex.Shared.Core.Utilities;

using TinyIoC;
using QuameFen.Shared.Core.Configuration;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
  public class ConditionSummaryModel : RangerModel
  {
	  // *************************************************************************
    public ConditionSummaryModel() 
    {
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult<bool>> ExecuteSave(SaveConditionSummaryRequest oSummary)
    { ExecuteResult<bool> oResult = new ExecuteResult<bool>();

      // Validate is not called here, so a request with JobID -1 or a damage level outside 0 to 100
      // reaches the service unchanged.
      try
      {
        Logger.Trace("[ConditionSummaryModel:ExecuteSave]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        long lSessionID                 = await oConfigDB.Get<long>("SessionID");

        Logger.Trace("[ConditionSummaryModel:ExecuteSave] lSessionID=" + lSessionID);

        EditVehicleConditionSummaryRequestPayload oRequestPayload = new EditVehicleConditionSummaryRequestPayload();

        oRequestPayload.SessionID                       = lSessionID;
        oRequestPayload.JobID                           = oSummary.JobID;
        oRequestPayload.DetailedAssessmentCompleteFlag  = oSummary.DetailedAssessmentComplete;
        oRequestPayload.DrivableType                    = oSummary.DrivableType;
        oRequestPayload.OverallDamageLevel              = oSummary.OverallDamageLevel;
        // Comments is always sent empty, because SaveConditionSummaryRequest carries no comment
        // field.
        oRequestPayload.Comments                        = "";
        
      
        EditVehicleConditionSummaryRequest    oRequest      = new EditVehicleConditionSummaryRequest();
        EditVehicleConditionSummaryService    client        = new EditVehicleConditionSummaryService(oRequest);

        oRequest.Payload                = oRequestPayload;
      
        EditVehicleConditionSummaryResponse    oResponse    = await client.ExecuteAsync<EditVehicleConditionSummaryResponse>();

        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          EditVehicleConditionSummaryResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[ConditionSummaryModel:ExecuteSave] Successful");
            Logger.Trace("[ConditionSummaryModel:ExecuteSave] oResponsePayload=" + oResponsePayload);

            // The result is typed as bool, but only Success is set. Result is never assigned in
            // this method.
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
        Logger.Trace("[ConditionSummaryModel:ExecuteSave] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[ConditionSummaryModel:ExecuteSave] oResult=" + oResult);
      return oResult;
    }
  }
}
