// Part of the back-office stand-in (see Program.cs): maps the web service routes.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    /// <summary>
    /// Maps service routes: POST /&lt;path&gt; with {"Payload": {...}} answers {"Payload": {..., "ErrorInfo"}}.
    /// A payload that names a SessionID must name a known session; calls run one at a time on the store.
    /// </summary>
    public class ServiceRouter
    {
        private readonly WebApplication m_oApp;
        private readonly Store m_oStore;

        public ServiceRouter(WebApplication oApp, Store oStore)
        {
            m_oApp = oApp;
            m_oStore = oStore;
        }

        public WebApplication App => m_oApp;

        public void Service(string sPath, Func<ServiceCall, JObject> fnHandler)
        {
            m_oApp.MapPost("/" + sPath, async (HttpContext oContext) =>
            {
                string sBody = await new StreamReader(oContext.Request.Body).ReadToEndAsync();
                JObject oPayload = (JObject.Parse(sBody)["Payload"] as JObject) ?? new JObject();
                JObject oAnswer;
                lock (m_oStore.Lock)
                {
                    ServiceCall oCall = new ServiceCall() { Store = m_oStore, Payload = oPayload };
                    try
                    {
                        JToken oSessionID = oCall.Value("SessionID");
                        if (oSessionID != null)
                        {
                            oCall.Session = m_oStore.FindSession(oCall.Long("SessionID")) ?? throw new ServiceError(1001, "Invalid Session");
                        }
                        oAnswer = fnHandler(oCall) ?? new JObject();
                        oAnswer["ErrorInfo"] = new JObject() { ["Number"] = 0, ["Description"] = "" };
                    }
                    catch (ServiceError e)
                    {
                        oAnswer = new JObject() { ["ErrorInfo"] = new JObject() { ["Number"] = e.Number, ["Description"] = e.Message } };
                    }
                }
                oContext.Response.ContentType = "application/json";
                await oContext.Response.WriteAsync(new JObject() { ["Payload"] = oAnswer }.ToString(Formatting.None));
            });
        }
    }
}
