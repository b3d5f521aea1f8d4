// Stand-in for Android.Widget.IListAdapter (Mono.Android).
namespace Android.Widget
{
    /// <summary>
    /// The adapter of a ListView.
    /// </summary>
    public interface IListAdapter : IAdapter
    {
    }
}
