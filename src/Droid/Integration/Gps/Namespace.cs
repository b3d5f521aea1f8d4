// The first commit imports this namespace (RangerAppAlertsFragment, RangerAppEventsFragment, RangerAppEventsActivity, RangerCategoryActivity) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Droid.Integration.Gps
{
}
