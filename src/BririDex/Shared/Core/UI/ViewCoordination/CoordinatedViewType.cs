namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// The groups a screen switches between: its content, or the activity (loading) indicator.
    /// </summary>
    public enum CoordinatedViewType
    {
        Content,
        Activity
    }
}
