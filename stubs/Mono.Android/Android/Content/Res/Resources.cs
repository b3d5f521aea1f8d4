// Stand-in for Android.Content.Res.Resources (Mono.Android): strings from values/*.xml.
using Android.App;

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private readonly AppPackage m_oPackage;

        internal Resources(AppPackage oPackage)
        {
            m_oPackage = oPackage;
        }

        public string GetString(int iResId)
        {
            return m_oPackage.GetString(iResId);
        }
    }
}
