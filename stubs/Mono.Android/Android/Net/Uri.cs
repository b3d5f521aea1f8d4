// Stand-in for Android.Net.Uri (Mono.Android): only file URIs.
namespace Android.Net
{
    /// <summary>
    /// A URI an Intent can carry; FromFile gives "file://" plus the absolute path.
    /// </summary>
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        public static Uri FromFile(Java.IO.File oFile)
        {
            return new FileUri(oFile.AbsolutePath);
        }

        /// <summary>
        /// The file the URI names (for the host's stand-in apps).
        /// </summary>
        internal abstract string LocalPath { get; }

        private sealed class FileUri : Uri
        {
            private readonly string m_sPath;

            public FileUri(string sPath)
            {
                m_sPath = sPath;
            }

            internal override string LocalPath => m_sPath;

            public override string ToString()
            {
                return "file://" + m_sPath;
            }
        }
    }
}
