using BririDex.Shared.Core.UI.ViewCoordination;
using System;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    /// <summary>
    /// The activity whose views a view coordinator changes, on its UI thread.
    /// </summary>
    public class AndroidNavigation : IPlatformNavigation
    {
        public BaseFragmentActivity Activity { get; set; }

        public void RunOnUiThread(Action fnAction)
        {
            Activity.RunOnUiThread(fnAction);
        }
    }
}
