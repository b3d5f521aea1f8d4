#region

using System;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

#endregion

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails {
    public class ThumbnailUrl {
        public const string URI_DELIMITER = "://";
        public const string SCHEME_UNKNOWN = "unknown";
        public const string SCHEME_FILE = "file";
        public const string SCHEME_DROPBOX = "dropthumb";

        public ThumbnailUrlType Type { get; set; }

        public string Path { get; set; }

        public ThumbnailUrl() {}

        public ThumbnailUrl(string sUrl) {
            Parse(sUrl);
        }

        public ThumbnailUrl(ThumbnailUrlType eType, string sPath) {
            Type = eType;
            Path = sPath;
        }

        protected void Parse(string sUrl) {
            var eType = ThumbnailUrlType.Unknown;
            var sPath = "";

            if (sUrl != null
                && sUrl.Length > 0) {
                var oParts = sUrl.Split(new[] {URI_DELIMITER}, StringSplitOptions.None);

                if (oParts != null
                    && oParts.Length == 2) {
                    eType = ParseType(oParts[0]);
                    sPath = oParts[1];
                }
            }

            Type = eType;
            Path = sPath;

            Logger.Trace("[ThumbnailUrl:ParseType] Type=" + Type);
            Logger.Trace("[ThumbnailUrl:ParseType] Path=" + Path);
        }

        protected ThumbnailUrlType ParseType(string sType) {
            var eType = ThumbnailUrlType.Unknown;

            if (sType != null) {
                // Compares by prefix, so a scheme such as "files" also counts as File.
                if (sType.ToLower().StartsWith(SCHEME_DROPBOX)) {
                    eType = ThumbnailUrlType.Dropbox;
                } else if (sType.ToLower().StartsWith(SCHEME_FILE)) {
                    eType = ThumbnailUrlType.File;
                }
            }

            Logger.Trace("[ThumbnailUrl:ParseType] eType=" + eType);
            return eType;
        }

        protected string GetScheme(ThumbnailUrlType eType) {
            var sScheme = SCHEME_UNKNOWN;

            switch (eType) {
                case ThumbnailUrlType.File:
                    sScheme = SCHEME_FILE;
                    break;
                case ThumbnailUrlType.Dropbox:
                    sScheme = SCHEME_DROPBOX;
                    break;
                default:
                    break;
            }

            Logger.Trace("[ThumbnailUrl:GetScheme] sScheme=" + sScheme);
            return sScheme;
        }

        public override string ToString() {
            return string.Format("{0}{1}{2}", GetScheme(Type), URI_DELIMITER, Path);
        }
    }
}
