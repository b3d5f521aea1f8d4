// This namespace is imported (by PatrolGeofence) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Database.PrivateProperty.SchemaConstants
{
}
