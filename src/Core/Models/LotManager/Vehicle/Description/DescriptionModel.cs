/*
 * Saves the descriptive details of a vehicle job through the save job service. ExecuteSave reads
 * SessionID from configuration resolved through TinyIoC. It copies the job, lot, barcode, year,
 * color, make, model, VIN and plate fields from the given UpdateDescriptionRequest into a
 * SaveJobRequestPayload. The reply is handled as in the other models: ErrorInfo goes to the
 * result, Success is set only on a successful ErrorInfo, a missing response or payload yields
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
using QuameFen.Shared.Core.WebServices.LotManager.SaveJob;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Description
{
  public class DescriptionModel : RangerModel
  {
	  // *************************************************************************
    public DescriptionModel() 
    {
    }

	  // *************************************************************************
    public virtual async Task<ExecuteResult> ExecuteSave(UpdateDescriptionRequest oDescription)
    { ExecuteResult oResult = new ExecuteResult();

      try
      {
        Logger.Trace("[DescriptionModel:ExecuteSave]");
        
        // Get Configuration
        ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

        long lSessionID                 = await oConfigDB.Get<long>("SessionID");

        Logger.Trace("[DescriptionModel:ExecuteSave] lSessionID=" + lSessionID);

        SaveJobRequestPayload oRequestPayload = new SaveJobRequestPayload();

        oRequestPayload.SessionID             = lSessionID;
        // The payload takes JobID as text, so 42 is sent as "42" and an unchecked default of -1 as
        // "-1". Validate is not called here, and a null oDescription throws at this first read and
        // ends in the catch.
        oRequestPayload.JobID                 = oDescription.JobID.ToString();
        oRequestPayload.LotID                 = oDescription.LotID;
        oRequestPayload.Barcode               = oDescription.Barcode;
        // Notes is always sent empty, because the request type has no notes field.
        oRequestPayload.Notes                 = "";
        oRequestPayload.Year                  = oDescription.Year;
        oRequestPayload.Color                 = oDescription.Color;
        oRequestPayload.Make                  = oDescription.Make;
        oRequestPayload.Model                 = oDescription.Model;
        oRequestPayload.VIN                   = oDescription.VIN;
        oRequestPayload.LicensePlate          = oDescription.LicensePlate;
        oRequestPayload.LicensePlateState     = oDescription.LicensePlateState;
        
      
        SaveJobRequest    oRequest      = new SaveJobRequest();
        SaveJobService    client        = new SaveJobService(oRequest);

        oRequest.Payload                = oRequestPayload;
      
        SaveJobResponse oResponse    = await client.ExecuteAsync<SaveJobResponse>();

        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          SaveJobResponsePayload oResponsePayload = oResponse.Payload;

          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[DescriptionModel:ExecuteSave] Successful");
            Logger.Trace("[DescriptionModel:ExecuteSave] oResponsePayload=" + oResponsePayload);

            // The save returns no data, so Success is the only outcome signal.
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
        Logger.Trace("[DescriptionModel:ExecuteSave] EXEPTION E=" + ex.ToString());
      }

      Logger.Trace("[DescriptionModel:ExecuteSave] oResult=" + oResult);
      return oResult;
    }	
  }
}
