/*
 * Carries the inputs for one thumbnail run: Dropbox credentials, three ID lists, and the callback
 * that DropboxThumbnailGenerator calls with the result. The generator checks the cancellation
 * token before each ID and treats a null list as nothing to search. The parameterless constructor
 * stamps the creation time, and the token-taking constructor chains to it.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider;
using BririDex.Shared.Core.Utilities;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

#endregion

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails {
    public class DropboxThumbnailRequest {
        public long CreatedTicks { get; set; }
        /// <summary>
        /// Set only through the constructor or a subclass. The parameterless constructor leaves it
        /// null and the token at its default value, which never reports cancellation.
        /// </summary>
        public TaskCompletionSource<bool> TaskCompletionSource { get; protected set; }

        public CancellationToken CancellationToken { get; protected set; }

        public DropNetInitializer DropNetInitializer { get; set; }

        public List<string> JobIds { get; set; }

        public List<string> ViolationIds { get; set; }

        public List<string> TemporaryIds { get; set; }

        public Action<bool, List<ThumbnailUrl>> CompletionCallback { get; set; }

        public DropboxThumbnailRequest() {
            Logger.Trace("[DropboxThumbnailRequest:DropboxThumbnailRequest:2]");
            CreatedTicks = DateTime.Now.Ticks;
        }

        public DropboxThumbnailRequest(TaskCompletionSource<bool> oTaskCompletionSource,
            CancellationToken oCancellationToken) : this() {
            Logger.Trace("[DropboxThumbnailRequest:DropboxThumbnailRequest]");
            TaskCompletionSource = oTaskCompletionSource;
            CancellationToken = oCancellationToken;
        }

        /// <summary>
        /// Lists only the time stamp, the credentials object and the ID lists; the callback, token
        /// and completion source are left out.
        /// </summary>
        public override string ToString() {
            var oMap = new Dictionary<string, object>();
            oMap.Add("CreatedTicks", CreatedTicks);
            oMap.Add("DropNetInitializer", DropNetInitializer);
            oMap.Add("JobIds", JobIds);
            oMap.Add("ViolationIds", ViolationIds);
            oMap.Add("TemporaryIds", TemporaryIds);

            return StringUtilities.GetProperties(oMap);
        }
    }
}
