// Stand-in for Android.OS.IParcelable (Mono.Android).
namespace Android.OS
{
    /// <summary>
    /// A value an Intent can carry as an extra.
    /// </summary>
    public interface IParcelable
    {
    }
}
