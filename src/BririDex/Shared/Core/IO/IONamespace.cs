// The app's start imports this namespace (RangerApplication.cs); no type of it is called yet.
namespace BririDex.Shared.Core.IO
{
}
