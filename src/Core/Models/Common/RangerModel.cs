using QuameFen.Shared.Core.Database;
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
    }
}
