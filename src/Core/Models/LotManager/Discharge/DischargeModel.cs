/*
 * Lists jobs that can be discharged and sends a discharge request for one job to the web service.
 * ExecuteSearch fixes the inherited search query to active, dischargeable jobs and then delegates
 * to the base search. ExecuteDischarge reads the session ID from the container-resolved
 * configuration model, builds the request payload, awaits the service and maps the response's
 * error info into an ExecuteResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using QuameFen.Shared.Core.WebServices.LotManager.Discharge;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.LotManager.Discharge
{
    public class DischargeModel : SearchModel
	{
		#region Constructors
		public DischargeModel()
			: base()
		{
			Logger.Trace("[DischargeModel:DischargeModel]");
		}
		#endregion Constructors

        #region Methods
        public async override Task<ExecuteResult<List<StorageJobSummary>>> ExecuteSearch()
        {
            Logger.Trace("[DischargeModel:ExecuteSearch]");
            // The query is replaced on every call, so any SearchQuery assigned before this call is
            // discarded.
            SearchQuery = new SearchQuery() { ShowActive = true, ShowDischargeableOnly = true };
            return await base.ExecuteSearch();
        }
        
        public virtual async Task<ExecuteResult> ExecuteDischarge(long lJobID, string sComment)
        {
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[DischargeModel:ExecuteDischarge]");

                // The session ID is read on each call, so the request uses whatever session is
                // currently stored.
                long lSessionID = await TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                Logger.Trace("[DischargeModel:ExecuteDischarge]" + " " + "lSessionID=" + lSessionID);
                
                DischargeRequestPayload oRequestPayload = new DischargeRequestPayload();
                oRequestPayload.SessionID = lSessionID;
                oRequestPayload.JobID = lJobID;                
                oRequestPayload.Comments = StringUtilities.ForceString(sComment);

                DischargeRequest    oRequest = new DischargeRequest();
                oRequest.Payload = oRequestPayload;
                DischargeService    oService = new DischargeService(oRequest);

                DischargeResponse oResponse = await oService.ExecuteAsync<DischargeResponse>();
                // Success needs a response, a payload and error info that reports success; error
                // details are copied first, so a service-reported failure still returns its own
                // code and message.
                if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null))
                {
                    // Update the response
                    DischargeResponsePayload oResponsePayload = oResponse.Payload;
                    oResult.SetErrorDetails(oResponsePayload.ErrorInfo);
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[DischargeModel:ExecuteDischarge]" + " " + "Successful");
                        Logger.Trace("[DischargeModel:ExecuteDischarge]" + " " + "oResponsePayload=" + oResponsePayload);

                        oResult.Success = true;
                    }
                }
                else
                {
                    // Any missing response, payload or error info is reported this way, and
                    // Success is not set to true.
                    oResult.ErrorMessage = "Communication Failure";
                }											
            }
            catch (Exception oException)
            {
                // Exceptions are only traced, so the caller gets the result with whatever fields
                // were set before the throw and Success not set to true.
                Logger.Trace("[DischargeModel:ExecuteDischarge]" + " " + "EXEPTION E=" + oException.ToString());
            }
            Logger.Trace("[DischargeModel:ExecuteDischarge]" + " " + "oResult=" + oResult);
            return oResult;
        }
		#endregion Methods
	}
}
