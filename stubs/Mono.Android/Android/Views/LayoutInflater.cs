// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from layout/*.xml.
// An element names its view class (TextView, ListView, Spinner, ...; any other container is a
// ViewGroup, any other leaf a View); android:id, android:text and android:visibility are read;
// <include layout="..."/> inflates that layout in place; <fragment class="..."/> creates the
// fragment, attaches it to the activity and puts its view there.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Turns a layout resource into a view tree.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context m_oContext;

        private LayoutInflater(Context oContext)
        {
            m_oContext = oContext;
        }

        public static LayoutInflater From(Context oContext)
        {
            return new LayoutInflater(oContext);
        }

        /// <summary>
        /// The root view of the layout; with bAttachToRoot it is added to oRoot and oRoot is returned.
        /// </summary>
        public View Inflate(int iResource, ViewGroup oRoot, bool bAttachToRoot)
        {
            View oView = Build(AndroidHost.Current.Package.LoadXml("layout", iResource), oRoot);
            if (bAttachToRoot && oRoot != null)
            {
                oRoot.AddView(oView);
                return oRoot;
            }
            return oView;
        }

        private View Build(XElement oElement, ViewGroup oParent)
        {
            AppPackage oPackage = AndroidHost.Current.Package;
            string sTag = oElement.Name.LocalName;
            int iId = oPackage.ParseId((string)oElement.Attribute(AppPackage.AndroidXml + "id"));
            View oView;
            if (sTag == "include")
            {
                string sLayout = ((string)oElement.Attribute("layout")).Substring("@layout/".Length);
                oView = Build(oPackage.LoadXml("layout", oPackage.GetId("Layout", sLayout)), oParent);
            }
            else if (sTag == "fragment")
            {
                string sClass = (string)oElement.Attribute("class") ?? (string)oElement.Attribute(AppPackage.AndroidXml + "name");
                if (!(m_oContext is Activity oActivity))
                {
                    throw new InvalidOperationException("<fragment> needs an activity to inflate in");
                }
                oView = oActivity.AttachFragment((Android.Support.V4.App.Fragment)Activator.CreateInstance(AppPackage.FindType(sClass)), oParent, iId);
            }
            else
            {
                Type oType = typeof(View).Assembly.GetType("Android.Widget." + sTag) ?? typeof(View).Assembly.GetType("Android.Views." + sTag);
                if (oType == null || !typeof(View).IsAssignableFrom(oType) || oType.IsAbstract)
                {
                    oType = oElement.HasElements ? typeof(ViewGroup) : typeof(View);
                }
                oView = (View)Activator.CreateInstance(oType, m_oContext);
                oView.LayoutTag = sTag;
                if (oView is TextView oText)
                {
                    oText.Text = oPackage.ResolveText((string)oElement.Attribute(AppPackage.AndroidXml + "text"));
                }
                foreach (XElement oChild in oElement.Elements())
                {
                    ((ViewGroup)oView).AddView(Build(oChild, (ViewGroup)oView));
                }
            }
            if (iId != 0)
            {
                oView.Id = iId;
            }
            string sVisibility = (string)oElement.Attribute(AppPackage.AndroidXml + "visibility");
            if (sVisibility != null)
            {
                oView.Visibility = Enum.Parse<ViewStates>(sVisibility, true);
            }
            return oView;
        }
    }
}
