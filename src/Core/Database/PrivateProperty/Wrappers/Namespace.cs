// The first commit imports this namespace (PatrolGeofence) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Database.PrivateProperty.Wrappers
{
}
