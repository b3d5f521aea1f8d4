// Stand-in for Android.Views.ViewGroup (Mono.Android): a view holding child views.
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view with children (any layout container of the layout XML).
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> m_oChildren = new List<View>();

        public ViewGroup(Context oContext) : base(oContext)
        {
        }

        public int ChildCount => m_oChildren.Count;

        public void AddView(View oChild)
        {
            // A child that already has a parent is added again here; Android throws
            // IllegalStateException.
            m_oChildren.Add(oChild);
        }

        public View GetChildAt(int iIndex)
        {
            // An out-of-range index throws here; Android returns null.
            return m_oChildren[iIndex];
        }

        internal override View FindViewTraversal(int iId)
        {
            View oFound = base.FindViewTraversal(iId);
            for (int i = 0; oFound == null && i < m_oChildren.Count; i++)
            {
                oFound = m_oChildren[i].FindViewTraversal(iId);
            }
            return oFound;
        }

        internal override void DumpContent(StringBuilder oOut, string sIndent, AppPackage oPackage)
        {
            oOut.AppendLine();
            if (Visibility == ViewStates.Visible)
            {
                foreach (View oChild in m_oChildren)
                {
                    oChild.Dump(oOut, sIndent + "  ", oPackage);
                }
            }
        }
    }
}
