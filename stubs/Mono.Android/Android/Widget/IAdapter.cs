// Stand-in for Android.Widget.IAdapter (Mono.Android).
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Gives a list or spinner its rows.
    /// </summary>
    public interface IAdapter
    {
        int Count { get; }

        int ViewTypeCount { get; }

        Java.Lang.Object GetItem(int iPosition);

        long GetItemId(int iPosition);

        int GetItemViewType(int iPosition);

        View GetView(int iPosition, View oConvertView, ViewGroup oParent);
    }
}
