using System;

namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// The platform's screen, where views may be changed only on its UI thread.
    /// </summary>
    public interface IPlatformNavigation
    {
        /// <summary>
        /// Runs the action on the screen's UI thread.
        /// </summary>
        void RunOnUiThread(Action fnAction);
    }
}
