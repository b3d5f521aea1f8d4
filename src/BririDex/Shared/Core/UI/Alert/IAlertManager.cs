namespace BririDex.Shared.Core.UI.Alert
{
    /// <summary>
    /// Shows alerts to the user. T is the app's kind of alert, which says what else happens with
    /// it (e.g. whether it is kept).
    /// </summary>
    public interface IAlertManager<T>
    {
        /// <summary>
        /// Shows the alert; with bPostToAllListeners it is also posted to every other listener.
        /// </summary>
        void Notify(string sTitle, string sMessage, T eType, AlertPriority ePriority, bool bPostToAllListeners = false);
    }
}
