using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Common
{
    /// <summary>
    /// Base of the app's models: access to the configuration.
    /// </summary>
    public class RangerModel
    {
        public RangerModel()
        {
        }

        /// <summary>
        /// The configuration value under the key, or default(T).
        /// </summary>
        protected Task<T> GetConfigurationValue<T>(string sKey)
        {
            return TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<T>(sKey);
        }

        /// <summary>
        /// Stores the configuration value under the key.
        /// </summary>
        protected Task<bool> SetConfigurationValue<T>(string sKey, T oValue)
        {
            return TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Set(sKey, oValue);
        }

        /// <summary>
        /// Records one attempt to send an outbox message as a Verbose AppEvent: whether it was
        /// sent, the message and the call's metadata. Either argument may be null.
        /// </summary>
        protected Task LogAppEvent(OutboxMessage oOutboxMessage, OutboxResult oOutboxResult)
        {
            bool bSent = oOutboxResult != null && oOutboxResult.Sent;
            string sTypeName = oOutboxMessage?.MessageTypeName ?? "";
            string sSubject = "Outbox " + sTypeName.Substring(sTypeName.LastIndexOf('.') + 1) + (bSent ? " Sent" : " Not Sent");
            Logger.Trace("[RangerModel:LogAppEvent] sSubject=" + sSubject);
            string sDescription = "Message=" + oOutboxMessage?.MessageJson.ForceString() + "\nMetaData=" + oOutboxResult?.MetaData.ForceString();
            return new AppEventModel().Add(sSubject, sDescription, AppEventCategoryType.General, AppEventPriorityType.Verbose);
        }
    }
}
