// Stand-in for ZXing.Mobile.MobileBarcodeScanningOptions (ZXing.Net.Mobile): what the scanner looks for.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    /// <summary>
    /// The barcode formats to decode; an empty list means every format.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }
}
