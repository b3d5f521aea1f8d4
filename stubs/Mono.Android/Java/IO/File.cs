// Stand-in for Java.IO.File (Mono.Android): a path on this machine's file system.
using System;
using System.IO;

namespace Java.IO
{
    /// <summary>
    /// A file or folder path. As in Java, the path is kept normalized (no doubled or trailing
    /// separator) and ToString gives it back.
    /// </summary>
    public class File : Java.Lang.Object
    {
        private readonly string m_sPath;

        public File(string sPath)
        {
            string sDouble = Separator + Separator;
            while (sPath.Contains(sDouble))
            {
                sPath = sPath.Replace(sDouble, Separator);
            }
            m_sPath = sPath.Length > 1 && sPath.EndsWith(Separator) ? sPath.Substring(0, sPath.Length - 1) : sPath;
        }

        public File(File oParent, string sChild) : this(oParent.m_sPath + Separator + sChild)
        {
        }

        public static string Separator => Path.DirectorySeparatorChar.ToString();

        public string AbsolutePath => Path.IsPathRooted(m_sPath) ? m_sPath : Path.Combine(Directory.GetCurrentDirectory(), m_sPath);

        public File AbsoluteFile => new File(AbsolutePath);

        public bool Exists()
        {
            return System.IO.File.Exists(m_sPath) || Directory.Exists(m_sPath);
        }

        /// <summary>
        /// Creates the folder and its missing parents; true only when it did not exist before.
        /// </summary>
        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(m_sPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return Directory.Exists(m_sPath);
        }

        public override string ToString()
        {
            return m_sPath;
        }
    }
}
