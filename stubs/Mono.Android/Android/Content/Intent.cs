// Stand-in for Android.Content.Intent (Mono.Android): an action with extras.
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    /// <summary>
    /// A request to another activity: an action and its extras.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, object> m_oExtras = new Dictionary<string, object>();

        public Intent(string sAction)
        {
            Action = sAction;
        }

        public string Action { get; }

        public Intent PutExtra(string sName, Android.OS.IParcelable oValue)
        {
            m_oExtras[sName] = oValue;
            return this;
        }

        /// <summary>
        /// The extra of that name, or null (for the host's stand-in apps).
        /// </summary>
        internal object GetExtra(string sName)
        {
            return m_oExtras.TryGetValue(sName, out object oValue) ? oValue : null;
        }

        public override string ToString()
        {
            return Action + string.Concat(m_oExtras.Select(e => " " + e.Key + "=" + e.Value));
        }
    }
}
