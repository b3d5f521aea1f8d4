using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// Adapter over a list of items for a ListView or a Spinner: a subclass names its row layout
    /// through GetItemViewType and fills the inflated row in PopulateView. ViewTypeCount stays 1.
    /// </summary>
    public abstract class BaseListCollectionAdapter<T> : BaseAdapter<T>
    {
        /// <summary>
        /// The items, one per row.
        /// </summary>
        public List<T> AdapterData { get; set; }

        /// <summary>
        /// The context the rows are inflated in.
        /// </summary>
        public Context AdapterContext { get; set; }

        public override int Count
        {
            get
            {
                return AdapterData?.Count ?? 0;
            }
        }

        public override T this[int iPosition]
        {
            get
            {
                return AdapterData[iPosition];
            }
        }

        public override long GetItemId(int iPosition)
        {
            return iPosition;
        }

        /// <summary>
        /// Reuses the given row or inflates the layout of GetItemViewType, then fills it.
        /// </summary>
        public override View GetView(int iPosition, View oConvertView, ViewGroup oParent)
        {
            View oView = oConvertView ?? LayoutInflater.From(AdapterContext).Inflate(GetItemViewType(iPosition), oParent, false);
            return PopulateView(iPosition, oView, oParent);
        }

        /// <summary>
        /// Fills the row view with the item at the position and returns it.
        /// </summary>
        public abstract View PopulateView(int iPosition, View oView, ViewGroup oParent);
    }
}
