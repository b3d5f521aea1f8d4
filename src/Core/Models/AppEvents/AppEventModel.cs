/*
 * Writes app events to the device's AppEventDataModel, reads them back by minimum priority, and
 * posts single events to the back office's AppEvents.Add service. Each method resolves its
 * dependencies from TinyIoC at the moment it runs. Add and RemoteLog catch every exception, while
 * GetAppEvents has no catch but turns a missing result into an empty list. Local storage and
 * remote logging are independent: nothing here uploads the stored events.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.AppEvents.Add;
using QuameFen.Shared.Core.WebServices.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.AppEvents
{
    /// <summary>
    /// The app's event log: events are kept on the device, listed by priority, and one can be
    /// uploaded to the back office.
    /// </summary>
    public class AppEventModel : RangerModel
    {
        public AppEventModel()
        {
        }

        /// <summary>
        /// Stores an event dated now. A failure is only logged, so logging never breaks the caller.
        /// </summary>
        public async Task Add(string sSubject, string sDescription, AppEventCategoryType eCategory, AppEventPriorityType ePriority)
        {
            // Subject, category and priority are traced; the description is left out of the trace.
            Logger.Trace("[AppEventModel:Add] sSubject=" + sSubject + ", eCategory=" + eCategory + ", ePriority=" + ePriority);
            try
            {
                // If the data model cannot be had, the insert is skipped and nothing is traced for
                // that case.
                AppEventDataModel oAppEventDM = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
                if (oAppEventDM != null)
                {
                    // The insert's outcome reaches only the trace, since Add returns no value.
                    bool bSuccess = await oAppEventDM.InsertAppEvent(new AppEvent()
                    {
                        CreatedDate = DateTime.Now,
                        Category = eCategory,
                        Priority = ePriority,
                        Subject = sSubject,
                        Description = sDescription
                    });
                    Logger.Trace("[AppEventModel:Add] bSuccess=" + bSuccess);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[AppEventModel:Add] EXCEPTION E=" + e);
            }
        }

        /// <summary>
        /// The events of at least the priority, newest first; never null.
        /// </summary>
        public async Task<List<AppEvent>> GetAppEvents(AppEventPriorityType eMinimumPriority)
        {
            Logger.Trace("[AppEventModel:GetAppEvents] eMinimumPriority=" + eMinimumPriority);
            List<AppEvent> oAppEvents = null;
            AppEventDataModel oAppEventDM = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
            if (oAppEventDM != null)
            {
                oAppEvents = await oAppEventDM.QueryAppEvents(eMinimumPriority);
            }
            // Covers both a missing data model and a null query result, so callers can iterate
            // without a null check.
            oAppEvents = oAppEvents ?? new List<AppEvent>();
            Logger.Trace("[AppEventModel:GetAppEvents] oAppEvents.Count=" + oAppEvents.Count);
            return oAppEvents;
        }

        /// <summary>
        /// Uploads one event to the back office for the current session (AppEvents.Add); Success
        /// when the back office stored it.
        /// </summary>
        public async Task<ExecuteResult> RemoteLog(string sSubject, string sDescription)
        {
            // Returned as first built when anything throws, so a failed upload yields this default
            // result rather than an exception.
            ExecuteResult oResult = new ExecuteResult();
            try
            {
                Logger.Trace("[AppEventModel:RemoteLog] sSubject=" + sSubject);
                AddRequestPayload oPayload = new AddRequestPayload();
                // The session is read at upload time, so the event is reported under whatever
                // session is configured then.
                oPayload.SessionID = await GetConfigurationValue<long>("SessionID");
                oPayload.Subject = sSubject;
                oPayload.Description = sDescription;

                ExecuteResult<AddResponsePayload> oCallResult = await new ServiceInvoker().InvokeWebServiceMethod<
                    AddRequest,
                    AddRequestPayload,
                    AddResponse,
                    AddResponsePayload,
                    AddService,
                    AddResponsePayload>(oPayload, new ExecuteResult<AddResponsePayload>(), async (
                        AddResponsePayload oResponsePayload,
                        ExecuteResult<AddResponsePayload> oExecuteResult) =>
                    {
                        Logger.Trace("[AppEventModel:RemoteLog] Successful");
                        // Any response that reaches this callback counts as success; its payload
                        // is not inspected.
                        oExecuteResult.Success = true;
                    });
                // Copies the outcome fields into the non-generic result; the response payload
                // itself is dropped.
                oResult.Success = oCallResult.Success;
                oResult.ErrorCode = oCallResult.ErrorCode;
                oResult.ErrorMessage = oCallResult.ErrorMessage;
                oResult.Executed = oCallResult.Executed;
                oResult.TransactionMetaData = oCallResult.TransactionMetaData;
            }
            catch (Exception e)
            {
                Logger.Trace("[AppEventModel:RemoteLog] EXCEPTION E=" + e);
            }
            Logger.Trace("[AppEventModel:RemoteLog] oResult=" + oResult);
            return oResult;
        }
    }
}
