using Android.Views;
using Android.Widget;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.Common
{
    /// <summary>
    /// Sets the labels of the shared activity (loading) indicator inside a view.
    /// </summary>
    public class RangerActivityIndicatorBuilder
    {
        private readonly View m_oRoot;

        /// <param name="oRoot">A view holding the ranger_shared_activityindicator layout.</param>
        public RangerActivityIndicatorBuilder(View oRoot)
        {
            m_oRoot = oRoot;
        }

        /// <summary>
        /// Sets the text above the progress bar.
        /// </summary>
        public RangerActivityIndicatorBuilder SetTopLabel(string sText)
        {
            return SetLabel(Resource.Id.ranger_shared_activityindicator_above_text, sText);
        }

        /// <summary>
        /// Sets the text below the progress bar.
        /// </summary>
        public RangerActivityIndicatorBuilder SetBottomLabel(string sText)
        {
            return SetLabel(Resource.Id.ranger_shared_activityindicator_below_text, sText);
        }

        private RangerActivityIndicatorBuilder SetLabel(int iId, string sText)
        {
            TextView oLabel = m_oRoot?.FindViewById<TextView>(iId);
            if (oLabel != null)
            {
                oLabel.Text = sText;
            }
            return this;
        }
    }
}
