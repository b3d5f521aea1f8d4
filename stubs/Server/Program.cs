// Stand-in for the back office the app talks to (not available here). One ASP.NET Core process
// on the address given with --urls; every web service the app calls is a POST route that
// computes its answer from an in-memory store loaded from seed/*.json.
using System.Reflection;

namespace Ranger.Server
{
    public static class RangerServer
    {
        /// <summary>
        /// Builds the server with a fresh store; the caller runs or starts it.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder oBuilder = WebApplication.CreateBuilder(new WebApplicationOptions() { Args = args, ContentRootPath = AppContext.BaseDirectory });
            oBuilder.Logging.SetMinimumLevel(LogLevel.Warning);
            Store oStore = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed"));
            oBuilder.Services.AddSingleton(oStore);
            WebApplication oApp = oBuilder.Build();
            ServiceRouter oRouter = new ServiceRouter(oApp, oStore);
            foreach (Type oType in typeof(RangerServer).Assembly.GetTypes().Where(t => typeof(IRouteModule).IsAssignableFrom(t) && !t.IsInterface))
            {
                ((IRouteModule)Activator.CreateInstance(oType)).Map(oRouter);
            }
            return oApp;
        }

        public static void Main(string[] args)
        {
            Build(args).Run();
        }
    }
}
