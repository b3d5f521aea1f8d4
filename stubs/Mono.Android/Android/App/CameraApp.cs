// Stand-in for the device's camera app (no SDK counterpart): answers the image-capture intent
// (MediaStore.ActionImageCapture) by writing a photo, a small real JPEG, into the file its
// MediaStore.ExtraOutput URI names, as the camera does before it returns Ok.
using System.IO;
using Android.Content;
using Android.Provider;
using StbImageWriteSharp;

namespace Android.App
{
    /// <summary>
    /// The system camera.
    /// </summary>
    internal static class CameraApp
    {
        private const int WIDTH = 64;
        private const int HEIGHT = 48;

        /// <summary>
        /// Writes the photo into the intent's output file; false when the intent names none.
        /// </summary>
        public static bool TakePhoto(Intent oIntent)
        {
            string sPath = (oIntent.GetExtra(MediaStore.ExtraOutput) as Android.Net.Uri)?.LocalPath;
            if (sPath == null)
            {
                return false;
            }
            // A colour gradient stands in for the scene
            byte[] oRgb = new byte[WIDTH * HEIGHT * 3];
            for (int i = 0; i < WIDTH * HEIGHT; i++)
            {
                (oRgb[i * 3], oRgb[i * 3 + 1], oRgb[i * 3 + 2]) = ((byte)(i % WIDTH * 4), (byte)(i / WIDTH * 5), 128);
            }
            using (FileStream oStream = File.Create(sPath))
            {
                new ImageWriter().WriteJpg(oRgb, WIDTH, HEIGHT, ColorComponents.RedGreenBlue, oStream, 90);
            }
            return true;
        }
    }
}
