// This namespace is imported (by RangerViolationTypeListManager) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Droid.Integration.Binaries
{
}
