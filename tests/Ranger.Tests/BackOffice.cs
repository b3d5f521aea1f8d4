/*
 * Starts the in-process back-office server for a test and stops it on dispose. Start picks a free
 * loopback port, builds and starts the server on it, then sets RANGER_HOST_URL so the app code
 * under test calls this instance. Store returns the server's registered store, so tests can seed
 * or inspect its data.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Ranger.Server;

namespace Ranger.Tests
{
    /// <summary>
    /// Runs the back-office stand-in on a free loopback port with a fresh store, and points the
    /// app's RANGER_HOST_URL setting at it.
    /// </summary>
    public sealed class BackOffice : IAsyncDisposable
    {
        private readonly WebApplication m_oApp;

        private BackOffice(WebApplication oApp, string sUrl)
        {
            m_oApp = oApp;
            Url = sUrl;
        }

        public string Url { get; }

        public Store Store => (Store)m_oApp.Services.GetService(typeof(Store));

        public static async Task<BackOffice> Start()
        {
            // Port 0 lets the OS pick any free port. The listener is stopped right after, so the
            // server can bind that same port.
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            string sUrl = "http://127.0.0.1:" + iPort;
            WebApplication oApp = RangerServer.Build(new[] { "--urls", sUrl });
            await oApp.StartAsync();
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", sUrl);
            return new BackOffice(oApp, sUrl);
        }

        public async ValueTask DisposeAsync()
        {
            await m_oApp.StopAsync();
            await m_oApp.DisposeAsync();
        }
    }
}
