// Stand-in for ZXing.Mobile.MobileBarcodeScanner (ZXing.Net.Mobile): instead of the camera preview,
// Scan reads the image file named by the setting RANGER_SCANNER_IMAGE (PNG, JPEG, BMP, ...), as if the
// camera saw it, and decodes it with the served ZXing.Net package.
using System;
using System.IO;
using System.Threading.Tasks;
using StbImageSharp;
using ZXing.Common;

namespace ZXing.Mobile
{
    /// <summary>
    /// Scans one barcode with the device camera.
    /// </summary>
    public class MobileBarcodeScanner
    {
        /// <summary>
        /// The setting naming the image the camera sees.
        /// </summary>
        public const string IMAGE_SETTING = "RANGER_SCANNER_IMAGE";

        private static Android.App.Application s_oApplication;

        /// <summary>
        /// Gives the scanner the app, which it needs to open its camera screen; required before Scan.
        /// </summary>
        public static void Initialize(Android.App.Application oApplication)
        {
            s_oApplication = oApplication;
        }

        /// <summary>
        /// The barcode of one of the wanted formats in the image, or null when there is none (as when
        /// the user backs out of the scanner) or no image is set.
        /// </summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions oOptions)
        {
            if (s_oApplication == null)
            {
                throw new InvalidOperationException("MobileBarcodeScanner.Initialize was not called");
            }
            return Task.Run(() =>
            {
                string sFile = Environment.GetEnvironmentVariable(IMAGE_SETTING);
                if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
                {
                    return null;
                }
                ImageResult oImage;
                using (FileStream oStream = File.OpenRead(sFile))
                {
                    oImage = ImageResult.FromStream(oStream, ColorComponents.RedGreenBlueAlpha);
                }
                BarcodeReaderGeneric oReader = new BarcodeReaderGeneric();
                oReader.Options = new DecodingOptions { TryHarder = true, PossibleFormats = oOptions?.PossibleFormats?.Count > 0 ? oOptions.PossibleFormats : null };
                return oReader.Decode(new RGBLuminanceSource(oImage.Data, oImage.Width, oImage.Height, RGBLuminanceSource.BitmapFormat.RGBA32));
            });
        }
    }
}
