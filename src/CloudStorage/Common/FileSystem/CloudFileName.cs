namespace QuameFen.Shared.CloudStorage.Common.FileSystem
{
    /// <summary>
    /// The kinds of files kept in cloud storage.
    /// </summary>
    public class CloudFileName
    {
        /// <summary>
        /// The camera names the kinds JOB_PHOTO and VIOLATION_PHOTO, the thumbnail loader
        /// JobSitePhoto and ViolationPhoto: both spellings are the same two values.
        /// </summary>
        public enum CloudFileNameTypeEnum
        {
            JOB_PHOTO,
            VIOLATION_PHOTO,
            JobSitePhoto = JOB_PHOTO,
            ViolationPhoto = VIOLATION_PHOTO
        }
    }
}
