using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Utilities;
using Newtonsoft.Json;
using QuameFen.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Outbox
{
    /// <summary>
    /// The queue of messages for the back office. Add stores a message in the local database; while
    /// a session is logged in, a loop hands the queued messages, oldest first, to the sender
    /// registered for the message type's namespace. A sent message leaves the queue; one that was
    /// not sent (or has no sender) stays and is tried again after RETRY_DELAY_SECONDS, without
    /// holding back the messages queued after it. One instance is registered at the app's start.
    /// </summary>
    public class OutboxBackgroundModel : RangerBackgroundModel
    {
        #region Constants
        /// <summary>
        /// Seconds to wait before the messages left after a pass are tried again.
        /// </summary>
        protected const int RETRY_DELAY_SECONDS = 5;
        #endregion

        #region Members
        private readonly object m_oLock = new object();
        private readonly Dictionary<string, Func<IOutboxSender>> m_oSenders = new Dictionary<string, Func<IOutboxSender>>();
        private readonly SemaphoreSlim m_oNudge = new SemaphoreSlim(0, 1);
        // The queue is one table, so one pass at a time runs in the whole process.
        private static readonly SemaphoreSlim s_oPassLock = new SemaphoreSlim(1, 1);
        private CancellationTokenSource m_oCancellation;
        #endregion

        public OutboxBackgroundModel()
        {
            Logger.Trace("[OutboxBackgroundModel:OutboxBackgroundModel]");
        }

        /// <summary>
        /// Login starts the sending loop and logout stops it.
        /// </summary>
        protected override bool SubscribeToMessengerEvents()
        {
            BaseMessage.Subscribe<SessionEventMessage>(d =>
            {
                Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
                StartOutbox();
            }, f => f.SessionEvent == SessionEvent.Login);

            BaseMessage.Subscribe<SessionEventMessage>(d =>
            {
                Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
                StopOutbox();
            }, f => f.SessionEvent == SessionEvent.Logout);

            Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] bSuccess=True");
            return true;
        }

        /// <summary>
        /// Makes fnSender the source of the sender for the messages whose type lies in the
        /// namespace sNamespacePrefix or below it (the longest matching prefix wins).
        /// </summary>
        public void RegisterSender(string sNamespacePrefix, Func<IOutboxSender> fnSender)
        {
            Logger.Trace("[OutboxBackgroundModel:RegisterSender] sNamespacePrefix=" + sNamespacePrefix);
            lock (m_oSenders)
            {
                m_oSenders[sNamespacePrefix.TrimEnd('.')] = fnSender;
            }
        }

        /// <summary>
        /// Queues the message with its context (both stored as JSON) and wakes the loop; true when
        /// the message was stored.
        /// </summary>
        public bool Add(object oMessage, object oContext)
        {
            bool bSuccess = false;
            Logger.Trace("[OutboxBackgroundModel:Add] oMessage=" + oMessage.ForceString());
            try
            {
                if (oMessage != null)
                {
                    OutboxMessage oOutboxMessage = new OutboxMessage()
                    {
                        MessageTypeName = oMessage.GetType().FullName,
                        MessageJson = JsonConvert.SerializeObject(oMessage),
                        ContextJson = JsonConvert.SerializeObject(oContext)
                    };
                    OutboxDataModel oOutboxDM = TinyIoCContainer.Current.Resolve<OutboxDataModel>();
                    // Callers expect an answer at once; the write runs on the thread pool, so
                    // waiting for it cannot block on the caller's (UI) context.
                    bSuccess = Task.Run(() => oOutboxDM.InsertMessage(oOutboxMessage)).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[OutboxBackgroundModel:Add] EXCEPTION E=" + e);
            }
            if (bSuccess)
            {
                Tickle();
            }
            Logger.Trace("[OutboxBackgroundModel:Add] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Starts the sending loop unless it runs already; either way the queue is looked at now.
        /// </summary>
        public bool StartOutbox()
        {
            Logger.Trace("[OutboxBackgroundModel:StartOutbox]");
            bool bRunning;
            lock (m_oLock)
            {
                bRunning = m_oCancellation != null;
                if (!bRunning)
                {
                    m_oCancellation = new CancellationTokenSource();
                    CancellationToken oToken = m_oCancellation.Token;
                    Task.Run(() => RunOutbox(oToken));
                }
            }
            if (bRunning)
            {
                Tickle();
            }
            return true;
        }

        /// <summary>
        /// Stops the sending loop after the message it is sending; the queue stays.
        /// </summary>
        public bool StopOutbox()
        {
            Logger.Trace("[OutboxBackgroundModel:StopOutbox]");
            lock (m_oLock)
            {
                if (m_oCancellation != null)
                {
                    m_oCancellation.Cancel();
                    m_oCancellation = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Wakes the loop to look at the queue now.
        /// </summary>
        protected void Tickle()
        {
            try
            {
                m_oNudge.Release();
            }
            catch (SemaphoreFullException)
            {
                // Already woken.
            }
        }

        /// <summary>
        /// Sends what is queued, then sleeps until woken, or for RETRY_DELAY_SECONDS when messages
        /// were left; until cancelled.
        /// </summary>
        protected async Task RunOutbox(CancellationToken oToken)
        {
            Logger.Trace("[OutboxBackgroundModel:RunOutbox] Started");
            while (!oToken.IsCancellationRequested)
            {
                int iLeft = await SendPending(oToken);
                try
                {
                    await m_oNudge.WaitAsync(iLeft > 0 ? TimeSpan.FromSeconds(RETRY_DELAY_SECONDS) : Timeout.InfiniteTimeSpan, oToken);
                }
                catch (OperationCanceledException)
                {
                }
            }
            Logger.Trace("[OutboxBackgroundModel:RunOutbox] Stopped");
        }

        /// <summary>
        /// Offers each queued message once, oldest first, to its sender and removes the ones sent;
        /// returns how many are left.
        /// </summary>
        protected async Task<int> SendPending(CancellationToken oToken)
        {
            int iLeft = 0;
            await s_oPassLock.WaitAsync();
            try
            {
                OutboxDataModel oOutboxDM = TinyIoCContainer.Current.Resolve<OutboxDataModel>();
                List<OutboxMessage> oMessages = await oOutboxDM.QueryMessages();
                if (oMessages == null)
                {
                    iLeft = 1;
                    return iLeft;
                }
                Logger.Trace("[OutboxBackgroundModel:SendPending] oMessages.Count=" + oMessages.Count);
                iLeft = oMessages.Count;
                foreach (OutboxMessage oMessage in oMessages)
                {
                    if (oToken.IsCancellationRequested)
                    {
                        break;
                    }
                    bool bSent = false;
                    try
                    {
                        IOutboxSender oSender = GetSender(oMessage.MessageTypeName);
                        if (oSender != null)
                        {
                            bSent = await oSender.SendMessage(oMessage);
                        }
                        else
                        {
                            Logger.Trace("[OutboxBackgroundModel:SendPending] No sender for " + oMessage.MessageTypeName);
                        }
                        if (bSent && await oOutboxDM.DeleteMessage(oMessage))
                        {
                            iLeft--;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Trace("[OutboxBackgroundModel:SendPending] EXCEPTION E=" + e);
                    }
                    Logger.Trace("[OutboxBackgroundModel:SendPending] iID=" + oMessage.OutboxMessageInternalID + ", bSent=" + bSent);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[OutboxBackgroundModel:SendPending] EXCEPTION E=" + e);
                iLeft = Math.Max(iLeft, 1);
            }
            finally
            {
                s_oPassLock.Release();
            }
            Logger.Trace("[OutboxBackgroundModel:SendPending] iLeft=" + iLeft);
            return iLeft;
        }

        /// <summary>
        /// A new sender for the message type, from the longest registered namespace prefix that
        /// holds it; null when none does.
        /// </summary>
        protected IOutboxSender GetSender(string sMessageTypeName)
        {
            Func<IOutboxSender> fnSender = null;
            lock (m_oSenders)
            {
                string sPrefix = m_oSenders.Keys
                    .Where(k => (sMessageTypeName ?? "").StartsWith(k + ".", StringComparison.Ordinal))
                    .OrderByDescending(k => k.Length)
                    .FirstOrDefault();
                if (sPrefix != null)
                {
                    fnSender = m_oSenders[sPrefix];
                }
            }
            return fnSender?.Invoke();
        }
    }
}
