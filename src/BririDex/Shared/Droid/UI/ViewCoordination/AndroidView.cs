using Android.Views;
using BririDex.Shared.Core.UI.ViewCoordination;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    /// <summary>
    /// An Android view for a coordinated view group: shown as Visible, hidden as Gone.
    /// </summary>
    public class AndroidView : IPlatformView
    {
        public View View { get; set; }

        public void Show()
        {
            View.Visibility = ViewStates.Visible;
        }

        public void Hide()
        {
            View.Visibility = ViewStates.Gone;
        }
    }
}
