using BririDex.Shared.Core.Diagnostics;
using System;
using System.Collections.Generic;

namespace BririDex.Shared.Core.UI.ViewCoordination
{
    /// <summary>
    /// Switches a screen between groups of views (such as its content and its loading indicator):
    /// one group shows, the others are hidden. Views change on the UI thread of PlatformNavigation
    /// when it is set.
    /// </summary>
    public class ViewCoordinator<T>
    {
        private readonly List<CoordinatedViewGroup<T>> m_oGroups = new List<CoordinatedViewGroup<T>>();

        public IPlatformNavigation PlatformNavigation { get; set; }

        /// <summary>
        /// Takes the view group; unless it is the default group, its view is hidden.
        /// </summary>
        public void AddInferHidden(CoordinatedViewGroup<T> oGroup)
        {
            m_oGroups.Add(oGroup);
            if (!oGroup.IsDefault)
            {
                OnUiThread(() => oGroup.View.Hide());
            }
        }

        /// <summary>
        /// Shows the views of the group and hides all others.
        /// </summary>
        public void ShowGroup(T eGroup)
        {
            Logger.Trace("[ViewCoordinator:ShowGroup] eGroup=" + eGroup);
            List<CoordinatedViewGroup<T>> oGroups = new List<CoordinatedViewGroup<T>>(m_oGroups);
            OnUiThread(() =>
            {
                foreach (CoordinatedViewGroup<T> oGroup in oGroups)
                {
                    if (EqualityComparer<T>.Default.Equals(oGroup.Group, eGroup))
                    {
                        oGroup.View.Show();
                    }
                    else
                    {
                        oGroup.View.Hide();
                    }
                }
            });
        }

        private void OnUiThread(Action fnAction)
        {
            if (PlatformNavigation != null)
            {
                PlatformNavigation.RunOnUiThread(fnAction);
            }
            else
            {
                fnAction();
            }
        }
    }
}
