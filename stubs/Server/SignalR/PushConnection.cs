// Part of the stand-in push hub (see PushHub.cs): one device connection and its waiting messages.
using Newtonsoft.Json.Linq;

namespace Ranger.Server.SignalR
{
    /// <summary>
    /// One device connection: the messages not yet taken by a poll, each with its cursor number.
    /// </summary>
    public class PushConnection
    {
        private readonly object m_oLock = new object();
        private readonly List<KeyValuePair<long, JObject>> m_oPending = new List<KeyValuePair<long, JObject>>();
        private long m_lCursor;
        private TaskCompletionSource m_oArrived = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        public PushConnection(string sToken, long lSessionID)
        {
            Token = sToken;
            SessionID = lSessionID;
        }

        public string Token { get; }

        public long SessionID { get; }

        public void Add(JObject oHubMessage)
        {
            lock (m_oLock)
            {
                m_oPending.Add(new KeyValuePair<long, JObject>(++m_lCursor, oHubMessage));
                m_oArrived.TrySetResult();
            }
        }

        /// <summary>
        /// The poll answer {"C": cursor, "M": [...]}: the messages after the cursor the client
        /// names, waiting up to the timeout for one when there is none.
        /// </summary>
        public async Task<JObject> Poll(long lSeenCursor, TimeSpan oTimeout, CancellationToken oToken)
        {
            Task oArrived;
            lock (m_oLock)
            {
                m_oPending.RemoveAll(p => p.Key <= lSeenCursor);
                if (m_oPending.Count == 0)
                {
                    if (m_oArrived.Task.IsCompleted)
                    {
                        m_oArrived = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                    }
                    oArrived = m_oArrived.Task;
                }
                else
                {
                    oArrived = Task.CompletedTask;
                }
            }
            await Task.WhenAny(oArrived, Task.Delay(oTimeout, oToken));
            lock (m_oLock)
            {
                return new JObject() { ["C"] = m_lCursor.ToString(), ["M"] = new JArray(m_oPending.Select(p => p.Value)) };
            }
        }

        /// <summary>
        /// Ends a waiting poll at once (the connection is aborted).
        /// </summary>
        public void Release()
        {
            lock (m_oLock)
            {
                m_oArrived.TrySetResult();
            }
        }
    }
}
