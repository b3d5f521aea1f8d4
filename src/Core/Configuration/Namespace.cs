// The first commit imports this namespace (ConditionSummaryModel, DescriptionModel, HistoryResult, HoldResult) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Configuration
{
}
