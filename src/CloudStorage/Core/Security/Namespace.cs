// The first commit imports this namespace (the violation outbox messages, ViolationRecentUpdatesList) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.CloudStorage.Core.Security
{
}
