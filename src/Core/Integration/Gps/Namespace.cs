// This namespace is imported (by RangerAppAlertsFragment, RangerAppEventsFragment) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Integration.Gps
{
}
