namespace QuameFen.Shared.Core.FileSystem
{
    /// <summary>
    /// The device's local folders; one implementation is registered at the app's start.
    /// </summary>
    public interface ILocalFileSystem
    {
        /// <summary>
        /// The folder of the photos waiting for upload, ending with a separator.
        /// </summary>
        string UploadFolderName { get; }
    }
}
