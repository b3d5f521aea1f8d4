// Stand-in for Android.Widget.AbsListView (Mono.Android).
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// Base of scrolling lists.
    /// </summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        private IListAdapter m_oAdapter;

        protected AbsListView(Context oContext) : base(oContext)
        {
        }

        public override IListAdapter Adapter
        {
            get { return m_oAdapter; }
            set { m_oAdapter = value; }
        }

        /// <summary>
        /// Only stores the adapter, unlike Android, whose setAdapter also resets the list and
        /// observes the adapter's changes.
        /// </summary>
        public virtual void SetAdapter(IListAdapter oAdapter)
        {
            m_oAdapter = oAdapter;
        }
    }
}
