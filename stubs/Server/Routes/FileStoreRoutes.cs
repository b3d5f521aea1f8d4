// Stand-in for the cloud file store (Dropbox) that keeps the app's photos: files are kept in a
// folder, the setting RANGER_FILE_STORE or else a new temporary folder per server start. Paths are
// /<CompanyID>/<kind>/<id>/<file>; a session may reach its own company's files only.
using Newtonsoft.Json.Linq;

namespace Ranger.Server.Routes
{
    public class FileStoreRoutes : IRouteModule
    {
        public void Map(ServiceRouter oRouter)
        {
            string sRoot = Environment.GetEnvironmentVariable("RANGER_FILE_STORE");
            if (string.IsNullOrEmpty(sRoot))
            {
                sRoot = Path.Combine(Path.GetTempPath(), "ranger-filestore", Guid.NewGuid().ToString("N"));
            }

            // FileStore/Upload {SessionID, Path, Content (base64)}: stores the file, replacing one of that path.
            oRouter.Service("FileStore/Upload", oCall =>
            {
                string sFile = LocalPath(sRoot, oCall);
                Directory.CreateDirectory(Path.GetDirectoryName(sFile));
                File.WriteAllBytes(sFile, Convert.FromBase64String(oCall.String("Content") ?? ""));
                return new JObject() { ["Path"] = oCall.String("Path") };
            });

            // FileStore/ListFolder {SessionID, Path}: the folder's files by name (none for a missing folder).
            oRouter.Service("FileStore/ListFolder", oCall =>
            {
                string sFolder = LocalPath(sRoot, oCall);
                string sPath = oCall.String("Path").TrimEnd('/');
                IEnumerable<string> oNames = Directory.Exists(sFolder) ? Directory.GetFiles(sFolder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal) : Enumerable.Empty<string>();
                return new JObject() { ["Entries"] = new JArray(oNames.Select(n => new JObject() { ["Path"] = sPath + "/" + n })) };
            });
        }

        /// <summary>
        /// The local file or folder of the call's store path, after checking the session's company.
        /// </summary>
        private static string LocalPath(string sRoot, ServiceCall oCall)
        {
            oCall.RequireSession();
            string[] oParts = (oCall.String("Path") ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (oParts.Length == 0 || oParts[0] != (string)oCall.Session["CompanyID"] || oParts.Any(p => p == ".."))
            {
                throw new ServiceError(403, "Path not permitted: " + oCall.String("Path"));
            }
            return Path.Combine(new[] { sRoot }.Concat(oParts).ToArray());
        }
    }
}
