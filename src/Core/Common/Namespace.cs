// The first commit imports this namespace (RangerCategoryActivity) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Common
{
}
