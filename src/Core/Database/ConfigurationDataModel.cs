using BririDex.Shared.Core.Diagnostics;
using Newtonsoft.Json;
using QuameFen.Shared.Core.Database.Common;
using SQLite;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database
{
    /// <summary>
    /// The app's configuration: values of any type stored by key as JSON, so a number reads back
    /// as int or long alike.
    /// </summary>
    public class ConfigurationDataModel : RangerDataModel
    {
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(ConfigurationValue));
        }

        protected override Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return oConn.DropTableAsync<ConfigurationValue>();
        }

        /// <summary>
        /// The value stored under the key, or default(T) when there is none.
        /// </summary>
        public async Task<T> Get<T>(string sKey)
        {
            ConfigurationValue oValue = await QueryFirst<ConfigurationValue>(x => x.Key == sKey);
            if (oValue == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(oValue.ValueJson);
        }

        /// <summary>
        /// Stores the value (null included) under the key, replacing the old one.
        /// </summary>
        public async Task<bool> Set<T>(string sKey, T oValue)
        {
            Logger.Trace("[ConfigurationDataModel:Set] sKey=" + sKey);
            return await Insert(new ConfigurationValue() { Key = sKey, ValueJson = JsonConvert.SerializeObject(oValue) }, x => x.Key == sKey);
        }
    }
}
