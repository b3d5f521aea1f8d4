/*
 * Fetches the notes attached to the currently selected storage job from the get-note web service
 * and turns each returned NoteDataObject into a NoteResult. NoteModel.Execute takes no arguments:
 * the session ID and job ID come from ConfigurationDataModel, where
 * SearchModel.UISearchResultSelectedHandler saves StorageJobID, so a job must be selected first.
 * NoteResult is a flat copy of the service fields. Its default constructor fills in empty strings,
 * -1 and DateTime.MinValue.
 */
using Newtonsoft.Json;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.LotManager.GetNote;
using QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Note
{
  public class NoteModel : RangerModel
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public NoteModel()
        : base()
    {
    }

    /// <summary>
    ///   /// Executes the Note Search.
    ///   ///
    ///
    /// </summary>
    public virtual async Task<ExecuteResult<List<NoteResult>>> Execute()
    {
      ExecuteResult<List<NoteResult>> oResult = new ExecuteResult<List<NoteResult>>();
      try
      {
        Logger.Trace("[NoteModel:ExecuteSearch]");

        // Make sure we have what we need to proceed
        ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
        long lSessionID = await oConfigDB.Get<long>("SessionID");
        // As in the other models, the job is taken from stored configuration, so the notes belong
        // to whichever storage job was selected last.
        long lStorageJobID = await oConfigDB.Get<long>("StorageJobID");
        Logger.Trace("[NoteModel:ExecuteSearch] lSessionID=" + lSessionID);
        Logger.Trace("[NoteModel:ExecuteSearch] lJobID=" + lStorageJobID);

        // Execute via web service
        GetNoteRequestPayload oRequestPayload = new GetNoteRequestPayload();
        oRequestPayload.SessionID = lSessionID;
        oRequestPayload.JobID = lStorageJobID;

        // Make it happen...
        GetNoteRequest oRequest = new GetNoteRequest { Payload = oRequestPayload };
        GetNoteService oService = new GetNoteService(oRequest);
        GetNoteResponse oResponse = await oService.ExecuteAsync<GetNoteResponse>();
        // If the response, payload or ErrorInfo is null, the result is "Communication Failure".
        // Otherwise the service's error details are copied in before success is tested, so a
        // service failure still carries its details.
        if (oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
        {
          GetNoteResponsePayload oResponsePayload = oResponse.Payload;
          oResult.SetErrorDetails(oResponsePayload.ErrorInfo);

          // Action successful
          if (oResponsePayload.ErrorInfo.IsSuccess() == true)
          {
            Logger.Trace("[NoteModel:ExecuteSearch] Successful");
            Logger.Trace("[NoteModel:ExecuteSearch] oResponsePayload=" + oResponsePayload);
            // Result is set to a new list before the loop, so a successful call with no items
            // returns an empty list, not null. Success is set only after every item has been
            // converted.
            oResult.Result = new List<NoteResult>();
            foreach (NoteDataObject oNote in oResponsePayload.Items)
            {
              // Notes keep the order in which the service lists them in Items.
              oResult.Result.Add(new NoteResult(oNote));
            }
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
        // If a conversion throws partway through, the partial list stays in Result, but this
        // method does not set Success to true.
        Logger.Trace("[NoteModel:ExecuteSearch] EXCEPTION E=" + e);
      }
      Logger.Trace("[NoteModel:ExecuteSearch] oResult=" + oResult);

      return oResult;
    }
  }

  /// <summary>
  ///   /// Note Result
  ///   ///
  /// </summary>
  public class NoteResult
  {
    public long ID { get; set; }
    public string Type { get; set; }
    public string Text { get; set; }
    public string Username { get; set; }
    public string Fullname { get; set; }
    public DateTime Timestamp { get; set; }
    public string TimestampTzAdjusted { get; set; }
    public string Excerpt { get; set; }

    /// <summary>
    /// Default Constructor
    /// </summary>
    public NoteResult()
    {
      // ID and Timestamp are value types and cannot be null, so -1 and DateTime.MinValue stand for
      // an empty note.
      ID = -1;
      Type = "";
      Text = "";
      Username = "";
      Fullname = "";
      Timestamp = DateTime.MinValue;
      TimestampTzAdjusted = "";
      Excerpt = "";
    }

    /// <summary>
    /// NoteDataObject Constructor
    /// </summary>
    public NoteResult(NoteDataObject oNoteDataObject)
    {
      // Each field is copied as-is with no conversion, and a null oNoteDataObject throws
      // NullReferenceException here.
      ID = oNoteDataObject.ID;
      Type = oNoteDataObject.Type;
      Text = oNoteDataObject.Text;
      Username = oNoteDataObject.Username;
      Fullname = oNoteDataObject.Fullname;
      Timestamp = oNoteDataObject.Timestamp;
      TimestampTzAdjusted = oNoteDataObject.TimestampTzAdjusted;
      Excerpt = oNoteDataObject.Excerpt;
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
