// The first commit imports this namespace (HoldModel, HistoryModel, ConditionModel, ConditionSummaryModel, DescriptionModel) but names no type from it;
// this declaration is all those usings need.
namespace BririDex.Shared.Core.GeoLocation
{
}
