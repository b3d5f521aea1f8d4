// Stand-in for Android.Provider.MediaStore (Mono.Android): the camera intent's names.
namespace Android.Provider
{
    /// <summary>
    /// Names of the system camera intent.
    /// </summary>
    public class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public const string ExtraOutput = "output";
    }
}
