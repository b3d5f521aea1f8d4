// This namespace is imported (by the violation outbox messages, ViolationRecentUpdatesList) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.WebServices.General.GetCloudEndpointsService
{
}
