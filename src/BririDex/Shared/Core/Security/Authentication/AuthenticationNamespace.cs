// The file system manager imports this namespace (FileSystemManager.cs); no type of it is called yet.
namespace BririDex.Shared.Core.Security.Authentication
{
}
