// Stand-in for Android.Widget.AdapterView (Mono.Android): a view whose rows come from an adapter;
// the dump asks the adapter for every row.
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A list-like view; a tap on a row raises ItemClick.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context oContext) : base(oContext)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal abstract IAdapter RawAdapter { get; }

        /// <summary>
        /// The row marked as selected in the dump, or -1.
        /// </summary>
        internal virtual int MarkedPosition => -1;

        /// <summary>
        /// Raises ItemClick for the row; false when no handler is attached.
        /// </summary>
        public bool PerformItemClick(View oView, int iPosition, long lId)
        {
            EventHandler<ItemClickEventArgs> fnHandler = ItemClick;
            fnHandler?.Invoke(this, new ItemClickEventArgs(iPosition));
            return fnHandler != null;
        }

        internal override void DumpContent(StringBuilder oOut, string sIndent, AppPackage oPackage)
        {
            IAdapter oAdapter = RawAdapter;
            oOut.AppendLine(oAdapter == null ? " (no adapter)" : " (" + oAdapter.Count + " rows)");
            for (int i = 0; oAdapter != null && Visibility == ViewStates.Visible && i < oAdapter.Count; i++)
            {
                oOut.Append(sIndent).Append("  ").Append(i == MarkedPosition ? "*" : " ").Append('[').Append(i).AppendLine("]");
                oAdapter.GetView(i, null, this)?.Dump(oOut, sIndent + "    ", oPackage);
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int iPosition)
            {
                Position = iPosition;
            }

            public int Position { get; }
        }
    }
}
