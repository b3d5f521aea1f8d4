namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// A view of the platform that a view group shows or hides.
    /// </summary>
    public interface IPlatformView
    {
        void Show();

        void Hide();
    }
}
