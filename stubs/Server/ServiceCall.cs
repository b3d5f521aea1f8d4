using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    /// <summary>
    /// One service call: the store, the request payload and the caller's session (null for a
    /// request that names none).
    /// </summary>
    public class ServiceCall
    {
        public Store Store { get; set; }

        public JObject Payload { get; set; }

        public JObject Session { get; set; }

        /// <summary>
        /// A payload value by name, whatever its casing.
        /// </summary>
        public JToken Value(string sName)
        {
            return Payload.GetValue(sName, StringComparison.OrdinalIgnoreCase);
        }

        public long Long(string sName)
        {
            JToken oValue = Value(sName);
            return oValue == null || oValue.Type == JTokenType.Null || (oValue.Type == JTokenType.String && string.IsNullOrEmpty((string)oValue)) ? -1 : (long)oValue;
        }

        public string String(string sName)
        {
            return (string)Value(sName);
        }
    }
}
