// Stand-in for Android.Views.IMenuItem (Mono.Android).
namespace Android.Views
{
    /// <summary>
    /// An options menu item.
    /// </summary>
    public interface IMenuItem
    {
        int ItemId { get; }
    }
}
