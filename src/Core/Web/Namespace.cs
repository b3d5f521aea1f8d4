// The first commit imports this namespace (the patrol outbox messages, PatrolGeofence) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Web
{
}
