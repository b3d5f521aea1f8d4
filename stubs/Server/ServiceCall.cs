// Part of the back-office stand-in (see Program.cs): one web service call as a route sees it.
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

        /// <summary>
        /// The caller's session; a call that names none is refused as an invalid session.
        /// </summary>
        public JObject RequireSession()
        {
            return Session ?? throw new ServiceError(1001, "Invalid Session");
        }
    }
}
