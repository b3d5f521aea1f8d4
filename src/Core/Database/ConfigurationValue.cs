using BririDex.Shared.Core.Database;
using SQLite;

namespace QuameFen.Shared.Core.Database
{
    /// <summary>
    /// One configuration entry: its key and its value as JSON.
    /// </summary>
    public class ConfigurationValue : BaseTable
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string ValueJson { get; set; }
    }
}
