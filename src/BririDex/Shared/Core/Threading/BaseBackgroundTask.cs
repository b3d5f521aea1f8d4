using BririDex.Shared.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BririDex.Shared.Core.Threading
{
    /// <summary>
    /// A background loop: it runs PerformTask(DelayParameter) each time DelayInterval expires and
    /// PerformTask(p) for each parameter queued by Tickle, one call at a time, until PleaseStop.
    /// </summary>
    public abstract class BaseBackgroundTask<T>
    {
        private readonly object m_oLock = new object();
        private readonly Queue<T> m_oQueue = new Queue<T>();
        private readonly SemaphoreSlim m_oSignal = new SemaphoreSlim(0);
        private CancellationTokenSource m_oStop;
        protected string m_sName;

        protected BaseBackgroundTask(string sName)
        {
            Logger.Trace("[BaseBackgroundTask:BaseBackgroundTask] sName=" + sName);
            m_sName = sName;
        }

        /// <summary>
        /// Milliseconds between timed runs; 0 or less gives no timed runs.
        /// </summary>
        protected int DelayInterval { get; set; }

        /// <summary>
        /// The parameter PerformTask gets when the delay expires.
        /// </summary>
        protected T DelayParameter { get; set; }

        /// <summary>
        /// Starts the loop; with bImmediateDelayExpiration the first timed run happens at once.
        /// False when it is already running.
        /// </summary>
        public bool Start(bool bImmediateDelayExpiration)
        {
            Logger.Trace("[BaseBackgroundTask:Start] " + m_sName + " bImmediateDelayExpiration=" + bImmediateDelayExpiration);
            CancellationTokenSource oStop = new CancellationTokenSource();
            lock (m_oLock)
            {
                if (m_oStop != null)
                {
                    return false;
                }
                m_oStop = oStop;
            }
            Task.Run(() => Run(bImmediateDelayExpiration, oStop.Token));
            return true;
        }

        /// <summary>
        /// Asks the loop to stop; a PerformTask in progress finishes first. False when it was not running.
        /// </summary>
        public bool PleaseStop()
        {
            Logger.Trace("[BaseBackgroundTask:PleaseStop] " + m_sName);
            lock (m_oLock)
            {
                if (m_oStop == null)
                {
                    return false;
                }
                m_oStop.Cancel();
                m_oStop = null;
            }
            return true;
        }

        /// <summary>
        /// Queues the parameters; the loop runs PerformTask for each of them in order.
        /// </summary>
        protected bool Tickle(List<T> oParameters)
        {
            Logger.Trace("[BaseBackgroundTask:Tickle] " + m_sName + " Count=" + oParameters.Count);
            lock (m_oLock)
            {
                oParameters.ForEach(m_oQueue.Enqueue);
            }
            m_oSignal.Release();
            return true;
        }

        /// <summary>
        /// Does the work for one parameter; bQueueEmpty is true when no tickled parameter waits after it.
        /// </summary>
        protected abstract Task<bool> PerformTask(T oParameter, bool bQueueEmpty);

        private async Task Run(bool bImmediateDelayExpiration, CancellationToken oToken)
        {
            DateTime? dtNextTimeout = bImmediateDelayExpiration ? DateTime.UtcNow : NextTimeout();
            while (!oToken.IsCancellationRequested)
            {
                int iWait = dtNextTimeout == null ? Timeout.Infinite : (int)Math.Max(0, (dtNextTimeout.Value - DateTime.UtcNow).TotalMilliseconds);
                try
                {
                    if (!await m_oSignal.WaitAsync(iWait, oToken))
                    {
                        dtNextTimeout = NextTimeout();
                        await Perform(DelayParameter, IsQueueEmpty());
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                while (!oToken.IsCancellationRequested && TryDequeue(out T oParameter, out bool bQueueEmpty))
                {
                    await Perform(oParameter, bQueueEmpty);
                }
            }
            Logger.Trace("[BaseBackgroundTask:Run] " + m_sName + " Stopped");
        }

        private DateTime? NextTimeout()
        {
            return DelayInterval > 0 ? DateTime.UtcNow.AddMilliseconds(DelayInterval) : null;
        }

        private async Task Perform(T oParameter, bool bQueueEmpty)
        {
            try
            {
                bool bSuccess = await PerformTask(oParameter, bQueueEmpty);
                Logger.Trace("[BaseBackgroundTask:Perform] " + m_sName + " bSuccess=" + bSuccess);
            }
            catch (Exception e)
            {
                Logger.Trace("[BaseBackgroundTask:Perform] " + m_sName + " EXCEPTION e=" + e);
            }
        }

        private bool IsQueueEmpty()
        {
            lock (m_oLock)
            {
                return m_oQueue.Count == 0;
            }
        }

        private bool TryDequeue(out T oParameter, out bool bQueueEmpty)
        {
            lock (m_oLock)
            {
                bool bFound = m_oQueue.TryDequeue(out oParameter);
                bQueueEmpty = m_oQueue.Count == 0;
                return bFound;
            }
        }
    }
}
