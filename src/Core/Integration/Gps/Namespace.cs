// The first commit imports this namespace (RangerAppAlertsFragment, RangerAppEventsFragment) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Integration.Gps
{
}
