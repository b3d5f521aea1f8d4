// Stand-in for Android.Widget.BaseAdapter (Mono.Android).
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Base of adapters usable by lists and spinners; one view type unless overridden.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public virtual int ViewTypeCount => 1;

        public abstract Java.Lang.Object GetItem(int iPosition);

        public abstract long GetItemId(int iPosition);

        public virtual int GetItemViewType(int iPosition)
        {
            return 0;
        }

        public abstract View GetView(int iPosition, View oConvertView, ViewGroup oParent);

        public virtual View GetDropDownView(int iPosition, View oConvertView, ViewGroup oParent)
        {
            return GetView(iPosition, oConvertView, oParent);
        }
    }
}
