// Stand-in for Java.Lang.Object (Mono.Android): the base of the Java-backed types; no Java peer here.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Java-backed types. The handle is kept only because the app's constructors pass one.
    /// </summary>
    public class Object
    {
        public Object()
        {
        }

        protected Object(IntPtr oHandle, JniHandleOwnership eTransfer)
        {
            Handle = oHandle;
        }

        public IntPtr Handle { get; }
    }
}
