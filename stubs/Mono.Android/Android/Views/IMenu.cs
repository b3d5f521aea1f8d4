// Stand-in for Android.Views.IMenu (Mono.Android).
namespace Android.Views
{
    /// <summary>
    /// An options menu, filled by MenuInflater.
    /// </summary>
    public interface IMenu
    {
        IMenuItem FindItem(int iId);
    }
}
