// Stand-in for Android.Widget.ISpinnerAdapter (Mono.Android).
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// The adapter of a Spinner.
    /// </summary>
    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int iPosition, View oConvertView, ViewGroup oParent);
    }
}
