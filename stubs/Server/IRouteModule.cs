// Part of the back-office stand-in (see Program.cs): one area's routes, mapped at start.
namespace Ranger.Server
{
    /// <summary>
    /// One area's routes; the server maps every implementation at start.
    /// </summary>
    public interface IRouteModule
    {
        void Map(ServiceRouter oRouter);
    }
}
