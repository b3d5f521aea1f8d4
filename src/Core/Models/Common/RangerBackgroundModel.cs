using QuameFen.Shared.Core.Database;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Common
{
    /// <summary>
    /// Base of the models that run in the background: they subscribe to the messenger events
    /// they act on when they are created.
    /// </summary>
    public class RangerBackgroundModel
    {
        public RangerBackgroundModel()
        {
            SubscribeToMessengerEvents();
        }

        /// <summary>
        /// Subscribes the model to its messenger events; true when subscribed.
        /// </summary>
        protected virtual bool SubscribeToMessengerEvents()
        {
            return true;
        }

        /// <summary>
        /// The configuration value under the key, or default(T).
        /// </summary>
        protected Task<T> GetConfigurationValue<T>(string sKey)
        {
            return TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<T>(sKey);
        }
    }
}
