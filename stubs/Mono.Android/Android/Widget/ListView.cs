// Stand-in for Android.Widget.ListView (Mono.Android).
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A vertical list of adapter rows.
    /// </summary>
    public class ListView : AbsListView
    {
        public ListView(Context oContext) : base(oContext)
        {
        }
    }
}
