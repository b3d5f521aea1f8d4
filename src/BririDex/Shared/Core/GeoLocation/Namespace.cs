// This namespace is imported (by HoldModel, HistoryModel, ConditionModel, ConditionSummaryModel, DescriptionModel) but no type of it is named;
// this declaration is all those usings need.
namespace BririDex.Shared.Core.GeoLocation
{
}
