/*
 * Sends a free-text note for the currently selected storage job to the add-note web service and
 * reports the outcome as an ExecuteResult. The session ID and job ID are read from
 * ConfigurationDataModel, where SearchModel.UISearchResultSelectedHandler saves StorageJobID, so a
 * job has to be selected before Execute is called. AddNoteResult holds no properties of its own,
 * and its constructors set nothing.
 */
using Newtonsoft.Json;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.AddNote;
using QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.AddNote
{
  public class AddNoteModel : RangerModel
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public AddNoteModel()
        : base()
    {
    }

    /// <summary>
    ///   /// Executes the note addition
    ///   ///
    /// </summary>
    public virtual async Task<ExecuteResult> Execute(string sNoteText)
    {
      ExecuteResult oResult = new ExecuteResult();
      try
      {
        Logger.Trace("[AddNoteModel:Execute]");

        // Make sure we have what we need to proceed
        ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
        long lSessionID = await oConfigDB.Get<long>("SessionID");
        // The job comes only from stored configuration, never from an argument, so the note always
        // goes to the most recently selected storage job.
        long lStorageJobID = await oConfigDB.Get<long>("StorageJobID");
        Logger.Trace("[NoteModel:Execute] lSessionID=" + lSessionID);
        Logger.Trace("[NoteModel:Execute] lJobID=" + lStorageJobID);

        // Execute via web service
        AddNoteRequestPayload oRequestPayload = new AddNoteRequestPayload();
        oRequestPayload.SessionID = lSessionID;
        oRequestPayload.JobID = lStorageJobID;
        oRequestPayload.NoteText = sNoteText;

        // Make it happen...
        AddNoteRequest oRequest = new AddNoteRequest { Payload = oRequestPayload };
        AddNoteService oService = new AddNoteService(oRequest);
        AddNoteResponse oResponse = await oService.ExecuteAsync<AddNoteResponse>();
        // Response, payload and ErrorInfo must all be present before success can be judged. A null
        // at any of the three levels is reported as "Communication Failure" rather than as a
        // service error.
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          AddNoteResponsePayload oResponsePayload = oResponse.Payload;
          // Error details are copied before the success check, so a failure reported by the
          // service still carries the server's details even though the failure branch adds no
          // message.
          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Action successful
          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[AddNoteModel:Execute] Successful");
            Logger.Trace("[AddNoteModel:Execute] oResponsePayload=" + oResponsePayload);
            oResult.Success = true;
          }
          else // Action failed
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
        // Exceptions from the config lookups or the service call are only logged. oResult is
        // returned in whatever state it had reached, and only the success branch sets Success to
        // true.
        Logger.Trace("[AddNoteModel:Execute] EXCEPTION E=" + e);
      }

      Logger.Trace("[AddNoteModel:Execute] oResult=" + oResult);
      return oResult;
    }
  }

  /// <summary>
  ///   /// Add Note Result
  ///   ///
  /// </summary>
  public class AddNoteResult
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public AddNoteResult()
    {
    }

    /// <summary>
    /// AddNoteDataObject Constructor
    /// </summary>
    public AddNoteResult(AddNoteDataObject oNoteDataObject)
    {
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
