/*
 * Reads a QR code with the ZXing camera scanner away from the UI thread and returns the decoded
 * text on the UI thread. ScanBarcodeAsync queues ScanNow on the thread pool and returns at once.
 * ScanNow initializes ZXing with the activity's Application, limits the formats to QR, awaits the
 * scan and posts the text to the callback through RunOnUiThread.
 */
using Android.App;
using Android.Content;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.App;

using System;
using System.Threading;
using System.Threading.Tasks;

using ZXing.Mobile;
using ZXing;

namespace QuameFen.Shared.Droid.Barcode
{
    /// <summary>
    /// Android Camera Barcode Scanner Wrapper
    /// </summary>
    public class CameraBarcodeScanner
    {
        public CameraBarcodeScanner()
        {
        }

        public bool ScanBarcodeAsync(Activity oActivity, Action<string> oCallback)
        {
            // Spin up a Thread to Get the Data
            ThreadPool.QueueUserWorkItem(async o =>
            {
                await ScanNow(oActivity, oCallback);
            });
            // True only means the work was queued; the scan result arrives later through the
            // callback.
            return true;
        }

        protected async Task<bool> ScanNow(Activity oActivity, Action<string> oCallback)
        {
            bool bSuccess = false;

            Logger.Trace("[CameraBarcodeScanner:ScanNow]");

            // With a null activity nothing is scanned and the callback is never invoked.
            if (oActivity != null)
            {
                // Initalize the scanner first so it can track the current context
                MobileBarcodeScanner.Initialize(oActivity.Application);

                var scanner = new MobileBarcodeScanner();

                var options = new MobileBarcodeScanningOptions();
                options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);

                var result = await scanner.Scan(options);

                string sBarcode = null;
                if (result != null)
                {
                    // When the scan returns no result, the callback receives null.
                    sBarcode = result.Text;
                }
                Logger.Trace("[CameraBarcodeScanner:ScanNow] sBarcode=" + StringUtilities.ForceString(sBarcode));
                if (oCallback != null)
                {
                    oActivity.RunOnUiThread(() =>
                    {
                        Logger.Trace("[CameraBarcodeScanner:ScanNow] Invoke");
                        oCallback.Invoke(sBarcode);
                    });
                }
                bSuccess = true;
            }
            Logger.Trace("[CameraBarcodeScanner:ScanNow] bSuccess=" + bSuccess);
            return bSuccess;
        }
    }
}
