// This namespace is imported (by RangerApplication) but no type of it is named;
// this declaration is all those usings need.
namespace BririDex.Shared.Core.IO
{
}
