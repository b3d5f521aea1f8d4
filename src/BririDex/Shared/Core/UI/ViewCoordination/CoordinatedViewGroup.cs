namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// One view of a screen, tagged with the group it belongs to; the default group shows when the
    /// coordinator first takes it.
    /// </summary>
    public class CoordinatedViewGroup<T>
    {
        public CoordinatedViewGroup(T eGroup, IPlatformView oView, bool bIsDefault = false)
        {
            Group = eGroup;
            View = oView;
            IsDefault = bIsDefault;
        }

        public T Group { get; }

        public IPlatformView View { get; }

        public bool IsDefault { get; }
    }
}
