// Stand-in for Android.Widget.BaseAdapter<T> (Mono.Android).
namespace Android.Widget
{
    /// <summary>
    /// An adapter whose items are read with the indexer.
    /// </summary>
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int iPosition] { get; }

        public override Java.Lang.Object GetItem(int iPosition)
        {
            return this[iPosition] as Java.Lang.Object;
        }
    }
}
