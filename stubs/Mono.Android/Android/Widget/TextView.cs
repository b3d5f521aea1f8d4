// Stand-in for Android.Widget.TextView (Mono.Android): a view showing text.
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view with a text, shown in quotes in the dump.
    /// </summary>
    public class TextView : View
    {
        public TextView(Context oContext) : base(oContext)
        {
        }

        public string Text { get; set; }

        internal override void DumpContent(StringBuilder oOut, string sIndent, AppPackage oPackage)
        {
            oOut.Append(" \"").Append((Text ?? "").Replace("\n", "\\n")).AppendLine("\"");
        }
    }
}
