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
