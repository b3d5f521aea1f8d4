// This namespace is imported (by ViolationRecentUpdatesList) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.WebServices.General.SaveMessage
{
}
