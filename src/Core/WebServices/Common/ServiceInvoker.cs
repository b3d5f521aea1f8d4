using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using QuameFen.Shared.Core.Models.Common;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Runs one web service call into an ExecuteResult.
    /// </summary>
    public class ServiceInvoker
    {
        /// <summary>
        /// Sends the payload through the service. It records the call's metadata, marks the result
        /// Executed when the host answered, sets Result to the answered payload and copies its
        /// error details; the callback runs only when the host reports success and decides
        /// Success. A missing answer gives "Communication Failure". Returns the result it was given.
        /// </summary>
        public async Task<ExecuteResult<TResult>> InvokeWebServiceMethod<TRequest, TRequestPayload, TResponse, TResponsePayload, TService, TResult>(TRequestPayload oRequestPayload, ExecuteResult<TResult> oExecuteResult, Func<TResponsePayload, ExecuteResult<TResult>, Task> fnOnSuccess)
            where TRequest : BaseRequest<TRequestPayload>, new()
            where TResponse : BaseResponse<TResponsePayload>
            where TResponsePayload : BaseResponsePayload
            where TService : BaseService<TRequest>
        {
            TransactionMetaData oMetaData = new TransactionMetaData() { ServiceName = typeof(TService).Name, StartTime = DateTime.Now };
            oExecuteResult.TransactionMetaData = oMetaData;
            try
            {
                TService oService = (TService)Activator.CreateInstance(typeof(TService), new TRequest() { Payload = oRequestPayload });
                TResponse oResponse = await oService.ExecuteAsync<TResponse>();
                oMetaData.EndTime = DateTime.Now;
                oExecuteResult.Executed = oResponse != null;
                if (oResponse?.Payload?.ErrorInfo == null)
                {
                    oExecuteResult.ErrorMessage = "Communication Failure";
                    return oExecuteResult;
                }
                if (oResponse.Payload is TResult oResult)
                {
                    oExecuteResult.Result = oResult;
                }
                oExecuteResult.SetErrorDetails(oResponse.Payload.ErrorInfo);
                if (oResponse.Payload.ErrorInfo.IsSuccess() && fnOnSuccess != null)
                {
                    await fnOnSuccess(oResponse.Payload, oExecuteResult);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[ServiceInvoker:InvokeWebServiceMethod] EXCEPTION e=" + e);
                oExecuteResult.Success = false;
            }
            Logger.Trace("[ServiceInvoker:InvokeWebServiceMethod] oExecuteResult=" + oExecuteResult);
            return oExecuteResult;
        }
    }
}
