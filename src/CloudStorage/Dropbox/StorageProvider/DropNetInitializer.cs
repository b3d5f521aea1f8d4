using QuameFen.Shared.CloudStorage.Common.FileSystem;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    /// <summary>
    /// Who asks the file store (company and session) and which folder: the kind of file and the
    /// job or violation it belongs to.
    /// </summary>
    public class DropNetInitializer
    {
        public DropNetInitializer()
        {
        }

        public long CompanyID { get; set; }

        public long SessionID { get; set; }

        public string UserToken { get; set; }

        public string UserSecret { get; set; }

        public CloudFileName.CloudFileNameTypeEnum FileType { get; set; }

        /// <summary>
        /// Put before each stored path in the URLs the loader gives, e.g. "dropthumb://".
        /// </summary>
        public string Scheme { get; set; }

        public string JobID { get; set; }

        public string ViolationID { get; set; }
    }
}
