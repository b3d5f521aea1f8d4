/*
 * Saves a vehicle's lot position (lot, row, slot, barcode) for one job through the save-location
 * web service. A caller fills an UpdateLocationRequest, whose constructor marks JobID and LotID as
 * unset with -1, and passes it to LocationModel.ExecuteSave. ExecuteSave adds the session ID and
 * user name from ConfigurationDataModel and a fixed comment before sending. The result is an
 * ExecuteResult<bool> whose Success is set true only when the service reports success.
 */
using Newtonsoft.Json;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.SaveLocation;
using QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Location
{
  public class LocationModel : RangerModel
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public LocationModel()
        : base()
    {
    }

    /// <summary>
    /// Saves the given vehicle location via the web service.
    /// </summary>
    public virtual async Task<ExecuteResult<bool>> ExecuteSave(UpdateLocationRequest oLocation)
    {
      ExecuteResult<bool> oResult = new ExecuteResult<bool>();
      try
      {
        // Lets see...
        Logger.Trace("[LocationModel:ExecuteSave]");

        // Make sure we have what we need to proceed
        ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
        long lSessionID = await oConfigDB.Get<long>("SessionID");
        // Session and user name come from configuration, not from the request, so the caller
        // supplies only location data.
        string sUserName = await oConfigDB.Get<string>("UserName");
        Logger.Trace("[LocationModel:ExecuteSave] lSessionID=" + lSessionID);

        // Execute a save via web service
        SaveLocationRequestPayload oRequestPayload = new SaveLocationRequestPayload();
        oRequestPayload.SessionID = lSessionID;
        // oLocation is used without a null check, so a null argument throws
        // NullReferenceException, which the catch below logs and does not rethrow.
        oRequestPayload.JobID = oLocation.JobID;
        // The payload takes LotID as text, so a LotID left at its default is sent as "-1".
        oRequestPayload.LotID = oLocation.LotID.ToString();
        oRequestPayload.Row = oLocation.Row;
        oRequestPayload.Slot = oLocation.Slot;
        oRequestPayload.Barcode = oLocation.Barcode;
        oRequestPayload.Username = sUserName;
        // Every save sends this same comment, because UpdateLocationRequest has no field for one.
        oRequestPayload.Comment = "Location updated by mobile user";

        // Make it happen...
        SaveLocationRequest oRequest = new SaveLocationRequest { Payload = oRequestPayload };
        SaveLocationService oService = new SaveLocationService(oRequest);
        SaveLocationResponse oResponse = await oService.ExecuteAsync<SaveLocationResponse>();
        // If the response, payload or ErrorInfo is null, the result is "Communication Failure".
        // Otherwise the service's error details are copied in before the success test.
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          SaveLocationResponsePayload oResponsePayload = oResponse.Payload;
          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Save successful
          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[LocationModel:ExecuteSave] Successful");
            Logger.Trace("[LocationModel:ExecuteSave] oResponsePayload=" + oResponsePayload);
            oResult.Success = true;
          }
          else // Save failed
          {
            // Default failure message
          }
        }
        else
        {
          oResult.ErrorMessage = "Communication Failure";
        }
      }
      catch (Exception e)
      {
        // Exceptions are only logged, and oResult is returned as it stood when the exception was
        // thrown.
        Logger.Trace("[LocationModel:ExecuteSave] EXEPTION E=" + e);
      }
      Logger.Trace("[LocationModel:ExecuteSave] oResult=" + oResult);

      return oResult;
    }
  }

  public class UpdateLocationRequest
  {
    public long JobID { get; set; }
    public long LotID { get; set; }
    public string Row { get; set; }
    public string Slot { get; set; }
    public string Barcode { get; set; }

    /// <summary>
    /// Deafult Constructor
    /// </summary>
    public UpdateLocationRequest()
    {
      Logger.Trace("[UpdateLocationRequest:UpdateLocationRequest]");
      // -1 marks the IDs as not yet set, because long properties cannot be null. Validate rejects
      // only a negative JobID and does not check LotID.
      JobID = -1;
      LotID = -1;
      Row = "";
      Slot = "";
      Barcode = "";
    }

    /// <summary>
    /// Validate the request object to ensure it has the minimum information required
    /// </summary>
    public string Validate()
    {
      string sResult = null;
      if (JobID < 0)
      {
        sResult = "Invalid JobID";
      }
      if (sResult != null)
      {
        // Validate returns null when JobID is 0 or more. For any negative JobID it throws
        // ArgumentException("Invalid JobID") instead of returning the message, so callers must
        // catch the exception rather than test the return value.
        throw new ArgumentException(sResult);
      }
      return sResult;
    }

    /// <summary>
    /// Override of ToString()
    /// </summary>
    public override string ToString()
    {
      return StringUtilities.GetProperties(this);
    }
  }
}
