using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.WebServices.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Core.Communication.SignalR
{
    /// <summary>
    /// The device's push connection: a SignalR hub connection to &lt;host&gt;/signalr (the host from
    /// the RANGER_HOST_URL setting, as for the web services), where the device names itself by its
    /// SessionID; every message the hub sends goes to MessageReceivedCallback.
    /// </summary>
    public class RangerSignalRManager
    {
        #region Constants
        public const string HUB_NAME = "RangerHub";
        public const string MESSAGE_METHOD_NAME = "receiveMessage";
        protected const int RESTART_DELAY = 5000; // Milliseconds
        #endregion

        private readonly object m_oLock = new object();
        protected HubConnection m_oConnection;
        protected bool m_bConnectWanted;

        public RangerSignalRManager()
        {
            Logger.Trace("[RangerSignalRManager:RangerSignalRManager]");
        }

        /// <summary>
        /// Gets each received message; null drops them.
        /// </summary>
        public Func<SignalRMessage, Task<bool>> MessageReceivedCallback { get; set; }

        /// <summary>
        /// Connects, trying again every few seconds until it succeeds, and stays connected until
        /// Disconnect: the client reconnects a dropped connection itself, and a connection that
        /// closes anyway is started anew. True once connected, false when Disconnect came first;
        /// never throws.
        /// </summary>
        public async Task<bool> Connect()
        {
            Logger.Trace("[RangerSignalRManager:Connect]");
            lock (m_oLock)
            {
                m_bConnectWanted = true;
            }
            return await StartConnection();
        }

        /// <summary>
        /// Ends reconnecting and closes the connection in the background (the client's Stop blocks
        /// until the hub answers or its timeout passes).
        /// </summary>
        public void Disconnect()
        {
            Logger.Trace("[RangerSignalRManager:Disconnect]");
            HubConnection oConnection;
            lock (m_oLock)
            {
                m_bConnectWanted = false;
                oConnection = m_oConnection;
                m_oConnection = null;
            }
            Task.Factory.StartNew(() => StopConnection(oConnection), TaskCreationOptions.LongRunning);
        }

        protected async Task<bool> StartConnection()
        {
            while (IsConnectWanted())
            {
                HubConnection oConnection = null;
                try
                {
                    long lSessionID = await TinyIoCContainer.Current.Resolve<ConfigurationDataModel>().Get<long>("SessionID");
                    string sUrl = (Environment.GetEnvironmentVariable(BaseService<object>.HOST_URL_SETTING) ?? "").TrimEnd('/') + "/signalr";
                    Logger.Trace("[RangerSignalRManager:StartConnection] sUrl=" + sUrl + ", lSessionID=" + lSessionID);

                    oConnection = new HubConnection(sUrl, new Dictionary<string, string>() { { "SessionID", lSessionID.ToString() } }, false);
                    IHubProxy oProxy = oConnection.CreateHubProxy(HUB_NAME);
                    oProxy.On<SignalRMessage>(MESSAGE_METHOD_NAME, OnMessageReceived);
                    HubConnection oClosedConnection = oConnection;
                    oConnection.Closed += () => OnClosed(oClosedConnection);
                    await oConnection.Start(new LongPollingTransport());

                    lock (m_oLock)
                    {
                        if (m_bConnectWanted)
                        {
                            m_oConnection = oConnection;
                            Logger.Trace("[RangerSignalRManager:StartConnection] Connected ConnectionId=" + oConnection.ConnectionId);
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Trace("[RangerSignalRManager:StartConnection] EXCEPTION e=" + e.Message);
                }
                StopConnection(oConnection);
                if (IsConnectWanted())
                {
                    await Task.Delay(RESTART_DELAY);
                }
            }
            Logger.Trace("[RangerSignalRManager:StartConnection] Not wanted");
            return false;
        }

        /// <summary>
        /// A connection that closes while connected (the client gave up reconnecting) is started anew.
        /// </summary>
        protected void OnClosed(HubConnection oConnection)
        {
            lock (m_oLock)
            {
                if (!m_bConnectWanted || m_oConnection != oConnection)
                {
                    return;
                }
                m_oConnection = null;
            }
            Logger.Trace("[RangerSignalRManager:OnClosed] Restarting");
            Task.Run(async () =>
            {
                StopConnection(oConnection);
                await Task.Delay(RESTART_DELAY);
                await StartConnection();
            });
        }

        protected async void OnMessageReceived(SignalRMessage oMessage)
        {
            Logger.Trace("[RangerSignalRManager:OnMessageReceived] oMessage=" + StringUtilities.GetProperties(oMessage));
            try
            {
                Func<SignalRMessage, Task<bool>> fnCallback = MessageReceivedCallback;
                if (fnCallback != null)
                {
                    bool bSuccess = await fnCallback(oMessage);
                    Logger.Trace("[RangerSignalRManager:OnMessageReceived] bSuccess=" + bSuccess);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerSignalRManager:OnMessageReceived] EXCEPTION e=" + e);
            }
        }

        private bool IsConnectWanted()
        {
            lock (m_oLock)
            {
                return m_bConnectWanted;
            }
        }

        private static void StopConnection(HubConnection oConnection)
        {
            try
            {
                oConnection?.Dispose();
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerSignalRManager:StopConnection] EXCEPTION e=" + e.Message);
            }
        }
    }
}
