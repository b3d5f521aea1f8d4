using BririDex.Shared.Core.Diagnostics;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every web service: posts the request as JSON to the back office at
    /// &lt;host&gt;/&lt;service path&gt;, the host taken from the RANGER_HOST_URL setting and the path from
    /// the service's namespace below QuameFen.Shared.Core.WebServices.
    /// </summary>
    public abstract class BaseService<TRequest>
    {
        #region Constants
        public const string HOST_URL_SETTING = "RANGER_HOST_URL";
        private const string SERVICE_NAMESPACE = "QuameFen.Shared.Core.WebServices.";
        #endregion

        private static readonly HttpClient s_oHttpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        protected BaseService(TRequest oRequest)
        {
            Request = oRequest;
        }

        public TRequest Request { get; set; }

        /// <summary>
        /// The service's path on the host, e.g. LotManager/AddNote.
        /// </summary>
        public string ServicePath
        {
            get { return GetType().Namespace.Substring(SERVICE_NAMESPACE.Length).Replace('.', '/'); }
        }

        /// <summary>
        /// Sends the request as it is now; the host's answer, or null when the host could not be
        /// reached or refused the call.
        /// </summary>
        public async Task<TResponse> ExecuteAsync<TResponse>() where TResponse : class
        {
            string sUrl = (System.Environment.GetEnvironmentVariable(HOST_URL_SETTING) ?? "").TrimEnd('/') + "/" + ServicePath;
            Logger.Trace("[BaseService:ExecuteAsync] sUrl=" + sUrl);
            try
            {
                StringContent oContent = new StringContent(JsonConvert.SerializeObject(Request), Encoding.UTF8, "application/json");
                using (HttpResponseMessage oResponse = await s_oHttpClient.PostAsync(sUrl, oContent))
                {
                    if (!oResponse.IsSuccessStatusCode)
                    {
                        Logger.Trace("[BaseService:ExecuteAsync] StatusCode=" + oResponse.StatusCode);
                        return null;
                    }
                    return JsonConvert.DeserializeObject<TResponse>(await oResponse.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[BaseService:ExecuteAsync] EXCEPTION e=" + e.Message);
                return null;
            }
        }
    }
}
