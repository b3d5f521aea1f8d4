// This namespace is imported (by RangerAppAlertsFragment) but no type of it is named;
// this declaration is all those usings need.
namespace BririDex.Shared.Droid.Utilities
{
}
