// Stand-in for the back office's push hub (classic ASP.NET SignalR 2, not available here): the
// part of the protocol the device's Microsoft.AspNet.SignalR.Client 2.4.2 uses with the long
// polling transport (negotiate, connect, start, poll, reconnect, send, abort, ping), written from
// that client's behaviour. Devices name themselves by the SessionID query value; the back office
// pushes with PushHub.Of(store).Send(sessionID, messageType, parameters...).
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ranger.Server.SignalR
{
    /// <summary>
    /// The hub of one store: its device connections, and Send, which queues a message for every
    /// connection of a session; the device's "RangerHub" proxy gets it as receiveMessage(message).
    /// </summary>
    public class PushHub
    {
        public const string HUB_NAME = "RangerHub";
        public const string CLIENT_METHOD_NAME = "receiveMessage";

        private static readonly ConditionalWeakTable<Store, PushHub> s_oHubs = new ConditionalWeakTable<Store, PushHub>();
        private readonly Dictionary<string, PushConnection> m_oConnections = new Dictionary<string, PushConnection>();

        /// <summary>
        /// The hub of the store (one per server).
        /// </summary>
        public static PushHub Of(Store oStore)
        {
            return s_oHubs.GetValue(oStore, s => new PushHub());
        }

        /// <summary>
        /// Pushes {"MessageType": sMessageType, "MessageParameters": [...]} to every connection of
        /// the session (a numeric type as a number, as the back office's Json.NET writes an enum);
        /// the number of connections reached.
        /// </summary>
        public int Send(long lSessionID, string sMessageType, params string[] asParameters)
        {
            JObject oHubMessage = new JObject()
            {
                ["H"] = HUB_NAME,
                ["M"] = CLIENT_METHOD_NAME,
                ["A"] = new JArray(new JObject() { ["MessageType"] = long.TryParse(sMessageType, out long lType) ? (JToken)lType : sMessageType, ["MessageParameters"] = new JArray(asParameters) })
            };
            List<PushConnection> oTargets;
            lock (m_oConnections)
            {
                oTargets = m_oConnections.Values.Where(c => c.SessionID == lSessionID).ToList();
            }
            oTargets.ForEach(c => c.Add(oHubMessage));
            return oTargets.Count;
        }

        /// <summary>
        /// The connection with the token, created for the session when it is new.
        /// </summary>
        public PushConnection Connect(string sToken, long lSessionID)
        {
            lock (m_oConnections)
            {
                if (!m_oConnections.TryGetValue(sToken, out PushConnection oConnection))
                {
                    m_oConnections[sToken] = oConnection = new PushConnection(sToken, lSessionID);
                }
                return oConnection;
            }
        }

        public PushConnection Find(string sToken)
        {
            lock (m_oConnections)
            {
                return m_oConnections.GetValueOrDefault(sToken);
            }
        }

        public void Abort(string sToken)
        {
            PushConnection oConnection;
            lock (m_oConnections)
            {
                if (m_oConnections.Remove(sToken, out oConnection))
                {
                    oConnection.Release();
                }
            }
        }
    }
}
