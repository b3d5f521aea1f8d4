// Stand-in for Android.Views.MenuInflater (Mono.Android): fills a menu from menu/*.xml.
using System.Xml.Linq;
using Android.App;

namespace Android.Views
{
    /// <summary>
    /// Adds the &lt;item&gt; elements of a menu resource (id and title) to a menu.
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater()
        {
        }

        public void Inflate(int iMenuRes, IMenu oMenu)
        {
            AppPackage oPackage = AndroidHost.Current.Package;
            foreach (XElement oItem in oPackage.LoadXml("menu", iMenuRes).Elements("item"))
            {
                ((Menu)oMenu).Items.Add(new Menu.Item { ItemId = oPackage.ParseId((string)oItem.Attribute(AppPackage.AndroidXml + "id")), Title = oPackage.ResolveText((string)oItem.Attribute(AppPackage.AndroidXml + "title")) });
            }
        }
    }
}
