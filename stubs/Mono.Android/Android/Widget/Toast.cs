// Stand-in for Android.Widget.Toast (Mono.Android): a shown toast is listed as a notice in the host's screen dump.
using Android.App;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A short notice over the screen.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string m_sText;

        private Toast(string sText)
        {
            m_sText = sText;
        }

        public static Toast MakeText(Context oContext, string sText, ToastLength eDuration)
        {
            return new Toast(sText);
        }

        public void Show()
        {
            AndroidHost.Current?.AddNotice(m_sText);
        }
    }
}
