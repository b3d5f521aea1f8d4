// This namespace is imported (by ConditionSummaryModel, DescriptionModel, HistoryResult, HoldResult) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.Configuration
{
}
