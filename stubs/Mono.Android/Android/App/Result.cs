// Stand-in for Android.App.Result (Mono.Android).
namespace Android.App
{
    /// <summary>
    /// The result code an activity started for a result returns.
    /// </summary>
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }
}
