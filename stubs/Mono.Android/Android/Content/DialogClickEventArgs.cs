// Stand-in for Android.Content.DialogClickEventArgs (Mono.Android).
using System;

namespace Android.Content
{
    /// <summary>
    /// A dialog button press; Which is -1 for the positive button and -2 for the negative one.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int iWhich)
        {
            Which = iWhich;
        }

        public int Which { get; }
    }
}
