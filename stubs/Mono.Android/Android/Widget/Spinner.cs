// Stand-in for Android.Widget.Spinner (Mono.Android).
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A drop-down of adapter rows with one selected.
    /// </summary>
    public class Spinner : AbsSpinner
    {
        public Spinner(Context oContext) : base(oContext)
        {
        }
    }
}
