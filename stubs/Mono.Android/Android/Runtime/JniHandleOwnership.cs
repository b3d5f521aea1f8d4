// Stand-in for Android.Runtime.JniHandleOwnership (Mono.Android).
namespace Android.Runtime
{
    /// <summary>
    /// How a Java handle passed to a constructor is owned; only passed along here.
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }
}
