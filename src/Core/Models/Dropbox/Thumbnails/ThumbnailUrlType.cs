/*
 * Kinds of thumbnail address that ThumbnailUrl parses and prints.
 */
namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails {
    public enum ThumbnailUrlType {
        Unknown,
        File,
        Dropbox
    }
}
