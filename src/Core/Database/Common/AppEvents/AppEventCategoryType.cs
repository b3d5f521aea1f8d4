namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// The part of the app an AppEvent comes from.
    /// </summary>
    public enum AppEventCategoryType
    {
        General,
        Location,
        CloudStorage
    }
}
