/*
 * Units a length can be given in; Meters is the only one.
 */
namespace BririDex.Shared.Core.Geolocation
{
    public enum UnitOfLength
    {
        Meters
    }
}
