// Stand-in for Android.Widget.AbsSpinner (Mono.Android).
using System;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// Base of spinners: an adapter and the selected row (marked * in the dump).
    /// </summary>
    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        private ISpinnerAdapter m_oAdapter;

        protected AbsSpinner(Context oContext) : base(oContext)
        {
        }

        /// <summary>
        /// As on a device, an adapter with more than one view type is refused, and a new adapter selects its first row.
        /// </summary>
        public override ISpinnerAdapter Adapter
        {
            get
            {
                return m_oAdapter;
            }
            set
            {
                if (value != null && value.ViewTypeCount != 1)
                {
                    throw new ArgumentException("Spinner adapter view type count must be 1");
                }
                m_oAdapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        public int SelectedItemPosition { get; private set; } = -1;

        internal override int MarkedPosition => SelectedItemPosition;

        public void SetSelection(int iPosition)
        {
            if (m_oAdapter != null && iPosition >= 0 && iPosition < m_oAdapter.Count)
            {
                SelectedItemPosition = iPosition;
            }
        }
    }
}
