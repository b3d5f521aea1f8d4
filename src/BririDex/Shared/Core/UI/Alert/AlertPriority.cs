namespace BririDex.Shared.Core.UI.Alert
{
    /// <summary>
    /// How urgently an alert is shown.
    /// </summary>
    public enum AlertPriority
    {
        Normal
    }
}
