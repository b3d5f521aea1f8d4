// The first commit imports this namespace (RangerViolationTypeListManager) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Droid.Integration.Binaries
{
}
