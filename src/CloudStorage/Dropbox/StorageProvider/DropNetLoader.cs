using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    /// <summary>
    /// Lists and fills one folder of the file store: /&lt;CompanyID&gt;/Jobs/&lt;JobID&gt; for job photos,
    /// /&lt;CompanyID&gt;/Violations/&lt;ViolationID&gt; for violation photos. The store is reached at the
    /// host of the RANGER_HOST_URL setting (FileStore/ListFolder and FileStore/Upload), with the
    /// initializer's session.
    /// </summary>
    public class DropNetLoader
    {
        #region Constants
        public const string HOST_URL_SETTING = "RANGER_HOST_URL";
        #endregion

        private static readonly HttpClient s_oHttpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) };
        protected DropNetInitializer m_oInitializer;

        public DropNetLoader(DropNetInitializer oInitializer)
        {
            m_oInitializer = oInitializer;
        }

        /// <summary>
        /// Where the cloud storage code writes its trace; nothing is written while it is null.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>
        /// The store folder of the initializer's job or violation.
        /// </summary>
        public string FolderPath
        {
            get
            {
                bool bJob = m_oInitializer.FileType == CloudFileName.CloudFileNameTypeEnum.JOB_PHOTO;
                return "/" + m_oInitializer.CompanyID + (bJob ? "/Jobs/" + m_oInitializer.JobID : "/Violations/" + m_oInitializer.ViolationID);
            }
        }

        /// <summary>
        /// One URL per stored file of the folder: the Scheme followed by the file's store path.
        /// Null when the store could not be asked or refused; never throws.
        /// </summary>
        public async Task<List<string>> GetThumbnailSchemaURLs()
        {
            List<string> oURLs = null;
            Trace("[DropNetLoader:GetThumbnailSchemaURLs]");
            try
            {
                JObject oAnswer = await Post("FileStore/ListFolder", new JObject() { ["SessionID"] = m_oInitializer.SessionID, ["Path"] = FolderPath });
                if (oAnswer != null)
                {
                    oURLs = oAnswer["Entries"].Select(e => m_oInitializer.Scheme + (string)e["Path"]).ToList();
                }
            }
            catch (Exception e)
            {
                Trace("[DropNetLoader:GetThumbnailSchemaURLs] EXCEPTION e=" + e.Message);
            }
            Trace("[DropNetLoader:GetThumbnailSchemaURLs] Count=" + (oURLs == null ? "NULL" : oURLs.Count.ToString()));
            return oURLs;
        }

        /// <summary>
        /// Stores the local file under its own name in the folder; true once the store has it.
        /// </summary>
        public async Task<bool> UploadFile(string sLocalFilePath)
        {
            bool bSuccess = false;
            Trace("[DropNetLoader:UploadFile] sLocalFilePath=" + sLocalFilePath);
            try
            {
                JObject oPayload = new JObject()
                {
                    ["SessionID"] = m_oInitializer.SessionID,
                    ["Path"] = FolderPath + "/" + Path.GetFileName(sLocalFilePath),
                    ["Content"] = Convert.ToBase64String(File.ReadAllBytes(sLocalFilePath))
                };
                bSuccess = await Post("FileStore/Upload", oPayload) != null;
            }
            catch (Exception e)
            {
                Trace("[DropNetLoader:UploadFile] EXCEPTION e=" + e.Message);
            }
            Trace("[DropNetLoader:UploadFile] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Posts {"Payload": oPayload} to the route; the answer's payload, or null for an error answer.
        /// </summary>
        protected async Task<JObject> Post(string sRoute, JObject oPayload)
        {
            string sUrl = (Environment.GetEnvironmentVariable(HOST_URL_SETTING) ?? "").TrimEnd('/') + "/" + sRoute;
            StringContent oContent = new StringContent(new JObject() { ["Payload"] = oPayload }.ToString(Formatting.None), Encoding.UTF8, "application/json");
            using (HttpResponseMessage oResponse = await s_oHttpClient.PostAsync(sUrl, oContent))
            {
                oResponse.EnsureSuccessStatusCode();
                JObject oAnswer = (JObject)JObject.Parse(await oResponse.Content.ReadAsStringAsync())["Payload"];
                if ((int)oAnswer["ErrorInfo"]["Number"] != 0)
                {
                    Trace("[DropNetLoader:Post] " + sRoute + " Error=" + oAnswer["ErrorInfo"]["Description"]);
                    return null;
                }
                return oAnswer;
            }
        }

        private static void Trace(string sMessage)
        {
            Logger?.Trace(sMessage);
        }
    }
}
