using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Models.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.AppAlerts
{
    /// <summary>
    /// The alerts of the logged kinds: the alert manager stores them, the alerts screen lists them.
    /// </summary>
    public class AppAlertModel : RangerModel
    {
        public AppAlertModel()
        {
        }

        /// <summary>
        /// Stores an alert dated now; true when it was stored.
        /// </summary>
        public async Task<bool> Add(string sTitle, string sMessage)
        {
            bool bSuccess = false;
            Logger.Trace("[AppAlertModel:Add] sTitle=" + sTitle);
            try
            {
                AppAlertDataModel oAppAlertDM = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();
                if (oAppAlertDM != null)
                {
                    bSuccess = await oAppAlertDM.InsertAppAlert(new AppAlert() { CreatedDate = DateTime.Now, Title = sTitle, Message = sMessage });
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[AppAlertModel:Add] EXCEPTION E=" + e);
            }
            Logger.Trace("[AppAlertModel:Add] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Every stored alert, newest first; never null.
        /// </summary>
        public async Task<List<AppAlert>> GetAppAlerts()
        {
            Logger.Trace("[AppAlertModel:GetAppAlerts]");
            List<AppAlert> oAppAlerts = null;
            AppAlertDataModel oAppAlertDM = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();
            if (oAppAlertDM != null)
            {
                oAppAlerts = await oAppAlertDM.QueryAppAlerts();
            }
            oAppAlerts = oAppAlerts ?? new List<AppAlert>();
            Logger.Trace("[AppAlertModel:GetAppAlerts] oAppAlerts.Count=" + oAppAlerts.Count);
            return oAppAlerts;
        }
    }
}
