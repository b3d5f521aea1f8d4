namespace QuameFen.Shared.Core.UI.Alert
{
    /// <summary>
    /// The app's kinds of alert.
    /// </summary>
    public enum RangerAlertType
    {
        /// <summary>Shown only.</summary>
        None,
        /// <summary>Shown and kept as an AppAlert, then the app returns to the home screen.</summary>
        Home,
        /// <summary>Shown for a while.</summary>
        Timed,
        /// <summary>Shown for a while and kept as an AppAlert.</summary>
        TimedAndLogged
    }
}
