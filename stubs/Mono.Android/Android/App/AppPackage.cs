// Part of the Mono.Android stand-in (no SDK counterpart): the installed app as the host sees it,
// read from AndroidManifest.xml and the Resources folder next to the app, with resource ids taken
// by name from the app's generated Resource class (Resource.Id, Resource.Layout, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    internal sealed class AppPackage
    {
        internal static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";

        private readonly string m_sResourcesFolder;
        private readonly Dictionary<string, string> m_oStrings = new Dictionary<string, string>();
        private Type m_oResourceClass;

        /// <summary>
        /// Reads the manifest (package, versionName, application class and label, launcher activity)
        /// and every &lt;string&gt; of values/*.xml.
        /// </summary>
        public AppPackage(string sFolder)
        {
            m_sResourcesFolder = Path.Combine(sFolder, "Resources");
            XElement oManifest = XDocument.Load(Path.Combine(sFolder, "AndroidManifest.xml")).Root;
            XElement oApplication = oManifest.Element("application");
            PackageName = (string)oManifest.Attribute("package");
            VersionName = (string)oManifest.Attribute(AndroidXml + "versionName");
            ApplicationClass = (string)oApplication?.Attribute(AndroidXml + "name");
            ApplicationLabel = (string)oApplication?.Attribute(AndroidXml + "label");
            LauncherActivity = oApplication?.Elements("activity")
                .Where(a => a.Elements("intent-filter").Any(f => f.Elements("category").Any(c => (string)c.Attribute(AndroidXml + "name") == "android.intent.category.LAUNCHER")))
                .Select(a => (string)a.Attribute(AndroidXml + "name")).FirstOrDefault();
            foreach (string sFile in Directory.GetFiles(Path.Combine(m_sResourcesFolder, "values"), "*.xml"))
            {
                foreach (XElement oString in XDocument.Load(sFile).Root.Elements("string"))
                {
                    m_oStrings[(string)oString.Attribute("name")] = Unescape(oString.Value);
                }
            }
        }

        public string PackageName { get; }

        public string VersionName { get; }

        public string ApplicationClass { get; }

        public string ApplicationLabel { get; }

        public string LauncherActivity { get; }

        /// <summary>
        /// The type of this full name in a loaded assembly, or else in an assembly of the app's folder.
        /// </summary>
        public static Type FindType(string sName)
        {
            Type oType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(sName)).FirstOrDefault(t => t != null);
            if (oType != null)
            {
                return oType;
            }
            HashSet<string> oLoaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (string sFile in Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Where(f => !oLoaded.Contains(Path.GetFileNameWithoutExtension(f))))
            {
                try
                {
                    oType = Assembly.LoadFrom(sFile).GetType(sName);
                }
                catch (Exception)
                {
                    continue;
                }
                if (oType != null)
                {
                    return oType;
                }
            }
            throw new TypeLoadException("No class " + sName + " in the app");
        }

        /// <summary>
        /// Takes the ids from the generated Resource class of the app's assembly.
        /// </summary>
        public void UseResourcesOf(Assembly oAssembly)
        {
            m_oResourceClass = oAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
        }

        /// <summary>
        /// The id of a resource by kind ("Id", "Layout", "String", "Menu") and name; 0 when there is none.
        /// </summary>
        public int GetId(string sKind, string sName)
        {
            FieldInfo oField = m_oResourceClass?.GetNestedType(sKind)?.GetField(sName);
            return oField == null ? 0 : (int)oField.GetValue(null);
        }

        /// <summary>
        /// The name of the resource of this kind with this id, or null.
        /// </summary>
        public string GetName(string sKind, int iId)
        {
            FieldInfo[] oFields = m_oResourceClass?.GetNestedType(sKind)?.GetFields() ?? new FieldInfo[0];
            return oFields.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == iId)?.Name;
        }

        public string GetString(int iId)
        {
            string sName = GetName("String", iId);
            if (sName == null || !m_oStrings.TryGetValue(sName, out string sValue))
            {
                throw new InvalidOperationException("String resource ID #0x" + iId.ToString("x") + " not found");
            }
            return sValue;
        }

        /// <summary>
        /// The text of a layout or manifest value: "@string/name" is looked up, anything else is literal.
        /// </summary>
        public string ResolveText(string sValue)
        {
            if (sValue != null && sValue.StartsWith("@string/"))
            {
                return m_oStrings.TryGetValue(sValue.Substring(8), out string sText) ? sText : sValue;
            }
            return sValue;
        }

        /// <summary>
        /// The id a layout or menu names ("@+id/name", "@id/name"); 0 for none or a framework id.
        /// </summary>
        public int ParseId(string sValue)
        {
            if (sValue == null || sValue.StartsWith("@android:"))
            {
                return 0;
            }
            string sName = sValue.Substring(sValue.IndexOf('/') + 1);
            int iId = GetId("Id", sName);
            if (iId == 0)
            {
                throw new InvalidOperationException("No id " + sName + " in Resource.Id");
            }
            return iId;
        }

        /// <summary>
        /// The XML of a layout or menu resource (folder "layout" or "menu") by id.
        /// </summary>
        public XElement LoadXml(string sFolder, int iId)
        {
            string sName = GetName(char.ToUpper(sFolder[0]) + sFolder.Substring(1), iId);
            string sFile = Path.Combine(m_sResourcesFolder, sFolder, sName + ".xml");
            if (sName == null || !File.Exists(sFile))
            {
                throw new InvalidOperationException("Resource ID #0x" + iId.ToString("x") + " (" + sFolder + "/" + sName + ") not found");
            }
            return XDocument.Load(sFile).Root;
        }

        /// <summary>
        /// As aapt: a value in double quotes keeps its spaces, otherwise it is trimmed; \n, \' and \" are unescaped.
        /// </summary>
        private static string Unescape(string sValue)
        {
            string sTrimmed = sValue.Trim();
            if (sTrimmed.Length >= 2 && sTrimmed.StartsWith("\"") && sTrimmed.EndsWith("\""))
            {
                sTrimmed = sTrimmed.Substring(1, sTrimmed.Length - 2);
            }
            return sTrimmed.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }
    }
}
