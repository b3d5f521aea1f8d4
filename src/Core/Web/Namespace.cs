// This namespace is imported (by the patrol outbox messages, PatrolGeofence) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Web
{
}
