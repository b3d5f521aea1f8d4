// Stand-in for the back office's push endpoints: the SignalR hub at /signalr (see
// SignalR/PushHub.cs), and two back-office actions that push: BackOffice/ChangeViolation (changes
// a stored violation and tells the sessions concerned) and BackOffice/Push (any message to one session).
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ranger.Server.SignalR;

namespace Ranger.Server.Routes
{
    /// <summary>
    /// Serves the long-polling endpoints of a SignalR-style hub through the store's shared PushHub,
    /// plus two back-office services that push. Negotiate refuses an unknown SessionID with 403 and
    /// otherwise hands out a new GUID as the connection token. Connect and reconnect pass that
    /// token and the session to the hub's Connect, while poll only looks the token up, so an
    /// unknown token gets 404. Poll and reconnect then hand the client's messageId cursor to the
    /// connection's Poll with a 110-second timeout, cancelled when the app stops or the request is
    /// aborted.
    /// </summary>
    public class PushRoutes : IRouteModule
    {
        private static readonly TimeSpan s_oPollTimeout = TimeSpan.FromSeconds(110);

        public void Map(ServiceRouter oRouter)
        {
            Store oStore = oRouter.App.Services.GetRequiredService<Store>();
            PushHub oHub = PushHub.Of(oStore);
            CancellationToken oStopping = oRouter.App.Lifetime.ApplicationStopping;

            oRouter.App.MapGet("/signalr/negotiate", (HttpContext oContext) =>
            {
                long.TryParse(oContext.Request.Query["SessionID"], out long lSessionID);
                lock (oStore.Lock)
                {
                    if (oStore.FindSession(lSessionID) == null)
                    {
                        return Results.StatusCode(403);
                    }
                }
                string sConnectionID = Guid.NewGuid().ToString();
                return Json(new JObject()
                {
                    ["Url"] = "/signalr",
                    ["ConnectionToken"] = sConnectionID,
                    ["ConnectionId"] = sConnectionID,
                    ["KeepAliveTimeout"] = 20.0,
                    ["DisconnectTimeout"] = 30.0,
                    ["ConnectionTimeout"] = s_oPollTimeout.TotalSeconds,
                    ["TryWebSockets"] = false,
                    ["ProtocolVersion"] = (string)oContext.Request.Query["clientProtocol"],
                    ["TransportConnectTimeout"] = 5.0,
                    ["LongPollDelay"] = 0.0
                });
            });
            // connect answers at once with the init flag (S); poll and reconnect wait for messages.
            // connect and reconnect open the connection; a poll of an unknown (aborted) one fails,
            // which makes the client reconnect.
            oRouter.App.MapMethods("/signalr/{sAction:regex(^(connect|reconnect|poll)$)}", new[] { "GET", "POST" }, async (HttpContext oContext, string sAction) =>
            {
                long.TryParse(oContext.Request.Query["SessionID"], out long lSessionID);
                string sToken = (string)oContext.Request.Query["connectionToken"] ?? "";
                PushConnection oConnection = sAction == "poll" ? oHub.Find(sToken) : oHub.Connect(sToken, lSessionID);
                if (oConnection == null)
                {
                    return Results.NotFound();
                }
                if (sAction == "connect")
                {
                    return Json(new JObject() { ["C"] = "0", ["S"] = 1, ["M"] = new JArray() });
                }
                long.TryParse(oContext.Request.Query["messageId"], out long lSeenCursor);
                using CancellationTokenSource oCancel = CancellationTokenSource.CreateLinkedTokenSource(oStopping, oContext.RequestAborted);
                return Json(await oConnection.Poll(lSeenCursor, s_oPollTimeout, oCancel.Token));
            });
            oRouter.App.MapGet("/signalr/start", () => Json(new JObject() { ["Response"] = "started" }));
            oRouter.App.MapGet("/signalr/ping", () => Json(new JObject() { ["Response"] = "pong" }));
            oRouter.App.MapPost("/signalr/abort", (HttpContext oContext) =>
            {
                oHub.Abort((string)oContext.Request.Query["connectionToken"] ?? "");
                return Results.Ok();
            });
            // The hub has no server methods: an invocation (form body "data=<json>", sent without a
            // content type) is answered with its id and no result.
            oRouter.App.MapPost("/signalr/send", async (HttpContext oContext) =>
            {
                string sBody = await new StreamReader(oContext.Request.Body).ReadToEndAsync();
                JObject oInvocation = JObject.Parse(QueryHelpers.ParseQuery(sBody)["data"]);
                return Json(new JObject() { ["I"] = oInvocation["I"] });
            });

            oRouter.Service("BackOffice/Push", oCall =>
            {
                int iCount = oHub.Send(oCall.Long("SessionID"), oCall.String("MessageType"), oCall.Value("MessageParameters")?.Select(p => (string)p).ToArray() ?? new string[0]);
                return new JObject() { ["Connections"] = iCount };
            });
            oRouter.Service("BackOffice/ChangeViolation", oCall =>
            {
                JObject oViolation = ViolationRoutes.FindViolation(oCall);
                foreach (JProperty oField in oCall.Payload.Properties())
                {
                    oViolation[oField.Name] = oField.Value.DeepClone();
                }
                return new JObject() { ["Sessions"] = new JArray(ViolationRoutes.PushViolationUpdated(oCall.Store, oViolation)) };
            });
        }

        private static IResult Json(JObject oAnswer)
        {
            return Results.Content(oAnswer.ToString(Formatting.None), "application/json");
        }
    }
}
