// Stand-in for Android.Widget.AdapterView<T> (Mono.Android).
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// An adapter view with a typed adapter.
    /// </summary>
    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context oContext) : base(oContext)
        {
        }

        public abstract T Adapter { get; set; }

        internal override IAdapter RawAdapter => Adapter;
    }
}
