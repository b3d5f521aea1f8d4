// Stand-in for Android.Views.View (Mono.Android): a node of the screen's view tree, built from the
// layout XML by LayoutInflater; the host prints the tree in its screen dump.
using System.Text;
using Android.App;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view with an id and a visibility.
    /// </summary>
    public class View : Java.Lang.Object
    {
        public View(Context oContext)
        {
            Context = oContext;
        }

        public Context Context { get; }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        /// <summary>
        /// The element name of the layout XML this view came from, for the dump.
        /// </summary>
        internal string LayoutTag { get; set; }

        /// <summary>
        /// The fragment whose view this is, if any, for the dump.
        /// </summary>
        internal Android.Support.V4.App.Fragment Fragment { get; set; }

        /// <summary>
        /// This view or the first descendant with the id, or null.
        /// </summary>
        public View FindViewById(int iId)
        {
            return FindViewTraversal(iId);
        }

        public T FindViewById<T>(int iId) where T : View
        {
            return (T)FindViewTraversal(iId);
        }

        internal virtual View FindViewTraversal(int iId)
        {
            return iId != 0 && Id == iId ? this : null;
        }

        /// <summary>
        /// Writes one line for this view (kind, id, fragment, hidden state, text) and then its children.
        /// </summary>
        internal void Dump(StringBuilder oOut, string sIndent, AppPackage oPackage)
        {
            oOut.Append(sIndent).Append(LayoutTag ?? GetType().Name);
            if (Id != 0)
            {
                oOut.Append(" @id/").Append(oPackage.GetName("Id", Id) ?? Id.ToString());
            }
            if (Fragment != null)
            {
                oOut.Append(" [fragment ").Append(Fragment.GetType().Name).Append(']');
            }
            if (Visibility != ViewStates.Visible)
            {
                oOut.Append(" (").Append(Visibility.ToString().ToLowerInvariant()).Append(')');
            }
            DumpContent(oOut, sIndent, oPackage);
        }

        internal virtual void DumpContent(StringBuilder oOut, string sIndent, AppPackage oPackage)
        {
            oOut.AppendLine();
        }
    }
}
