// The first commit imports this namespace (RangerAppAlertsFragment) but names no type from it;
// this declaration is all those usings need.
namespace BririDex.Shared.Core.UI.ListCollection
{
}
