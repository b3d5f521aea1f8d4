/*
 * Cloud storage stages for messenger notifications: file created, file uploaded, upload complete.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum CloudStorageEvent
    {
        FileCreated,
        FileUploaded,
        UploadComplete
    }
}
