/*
 * Gathers thumbnail addresses for one request by running a Stateless state machine on a
 * thread-pool thread, and stores the results in itself, since the class is a list of ThumbnailUrl.
 * Load builds a new machine for each call and fires Start. On success the machine moves from Ready
 * through Login, JobsPhotos, LocalJobPhotos, ViolatonPhotos, LocalViolatonPhotos and Successful to
 * Complete and back to Ready. A Failure from any step between Login and LocalViolatonPhotos goes
 * to Failed and then to Complete. Each state's entry action awaits its handler and fires the
 * trigger the handler returns, so the steps run one after another, and all of them append to this
 * same list.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Stateless;
using TinyIoC;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider;
using QuameFen.Shared.Core.FileSystem;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;
using FSManager = BririDex.Shared.Core.FileSystem.FileSystemManager;

#endregion

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails {
    /// <summary>
    /// Entries are appended in step order: Dropbox job URLs, local job files, Dropbox violation
    /// URLs, local violation files, then local temporary-ID files. Nothing in this class removes
    /// entries, so a second Load on the same instance adds to what earlier runs left.
    /// </summary>
    public class DropboxThumbnailGenerator : List<ThumbnailUrl> {
        #region Constructor

        public DropboxThumbnailGenerator() {}

        #endregion

        #region Public Helper Methods

        public List<string> ToUrls() {
            var oURLs = new List<string>();

            Logger.Trace("[DropboxThumbnailGenerator:ToUrls]");

            foreach (var oUrl in this) {
                oURLs.Add(oUrl.ToString());
            }

            return oURLs;
        }

        #endregion

        #region Public State Machine Methods

        /// <summary>
        /// Returns true at once, before any step has run, and the caller gets results only through
        /// the request's CompletionCallback. The work runs on a thread-pool thread, so the callback
        /// runs off the calling thread, and reading this list before the callback can show a
        /// partial set.
        /// </summary>
        public bool Load(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            Logger.Trace("[DropboxThumbnailGenerator:Load]");

            ThreadPool.QueueUserWorkItem(async state => {
                Logger.Trace("[DropboxThumbnailGenerator:Load] Creating");

                // Each call gets its own machine, whose handlers capture this request. The machine
                // starts in Ready, where only Start is permitted.
                var oStateMachine = CreateStateMachine(oDropboxThumbnailRequest);

                Logger.Trace("[DropboxThumbnailGenerator:Load] Starting Now=" + DateTime.Now.ToString("O"));
                // Start moves the machine from Ready to Login, whose entry action begins the chain
                // of handlers.
                oStateMachine.Fire(SMTrigger.Start);
            });

            return true;
        }

        /// <summary>
        /// From Login onward, every state has an entry action that runs its handler and fires the
        /// returned trigger back into this same machine. The closures capture oStateMachine, so it
        /// must be assigned before the states are configured. Each working state permits both
        /// Success and Failure, so a handler can return either without Stateless rejecting the
        /// trigger.
        /// </summary>
        protected StateMachine<SMState, SMTrigger> CreateStateMachine(
            DropboxThumbnailRequest oDropboxThumbnailRequest) {
            Logger.Trace("[DropboxThumbnailGenerator:CreateStateMachine] Now=" + DateTime.Now.ToString("O"));
            var oStateMachine = new StateMachine<SMState, SMTrigger>(SMState.Ready);

            // Ready accepts only Start. Complete leads back here, so a finished run ends in the
            // state it began in.
            oStateMachine
                .Configure(SMState.Ready)
                .Permit(SMTrigger.Start, SMState.Login);

            oStateMachine
                .Configure(SMState.Login)
                .OnEntry(async t => oStateMachine.Fire(await HandleLogin(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.JobsPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed);

            // A Failure from any gathering step skips every later step. For example, an exception
            // in JobsPhotos means no local or violation photos are searched before Failed runs.
            oStateMachine
                .Configure(SMState.JobsPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleJobPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.LocalJobPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed);

            oStateMachine
                .Configure(SMState.LocalJobPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleLocalJobPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.ViolatonPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed);

            oStateMachine
                .Configure(SMState.ViolatonPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleViolationPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.LocalViolatonPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed);

            oStateMachine
                .Configure(SMState.LocalViolatonPhotos)
                .OnEntry(
                    async t => oStateMachine.Fire(await HandleLocalViolationPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Successful)
                .Permit(SMTrigger.Failure, SMState.Failed);

            // Successful and Failed both send either trigger to Complete, so their handlers'
            // return values do not change the path.
            oStateMachine
                .Configure(SMState.Successful)
                .OnEntry(async t => oStateMachine.Fire(await HandleSuccessful(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Complete)
                .Permit(SMTrigger.Failure, SMState.Complete);

            oStateMachine
                .Configure(SMState.Failed)
                .OnEntry(async t => oStateMachine.Fire(await HandleFailed(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Complete)
                .Permit(SMTrigger.Failure, SMState.Complete);

            // Complete sends both triggers back to Ready. Ready has no entry action, so the chain
            // stops there.
            oStateMachine
                .Configure(SMState.Complete)
                .OnEntry(async t => oStateMachine.Fire(await HandleComplete(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Ready)
                .Permit(SMTrigger.Failure, SMState.Ready);

            return oStateMachine;
        }

        /// <summary>
        /// Returns Success in every case, so Login always leads on to JobsPhotos.
        /// </summary>
        protected async Task<SMTrigger> HandleLogin(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleLogin] Now=" + DateTime.Now.ToString("O"));

            eResult = SMTrigger.Success;

            Logger.Trace("[DropboxThumbnailGenerator:HandleInitialize] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Only the request's credentials are copied into a fresh initializer, so setting JobID on
        /// it does not alter the request's own initializer. An exception, such as JobIds without a
        /// DropNetInitializer, routes to Failed.
        /// </summary>
        protected async Task<SMTrigger> HandleJobPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            // The result starts as Failure, so an exception in the try below leaves Failure as the
            // trigger returned.
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] Now=" + DateTime.Now.ToString("O"));

            try {
                if (oDropboxThumbnailRequest != null
                    && oDropboxThumbnailRequest.JobIds != null) {
                    // One initializer serves every job ID. JobID is overwritten on each pass
                    // before a new DropNetLoader is built, and that loader is awaited before the
                    // next pass, so each loader works on the current ID.
                    var oInitializer = new DropNetInitializer();
                    oInitializer.CompanyID = oDropboxThumbnailRequest.DropNetInitializer.CompanyID;
                    oInitializer.SessionID = oDropboxThumbnailRequest.DropNetInitializer.SessionID;
                    oInitializer.UserToken = oDropboxThumbnailRequest.DropNetInitializer.UserToken;
                    oInitializer.UserSecret = oDropboxThumbnailRequest.DropNetInitializer.UserSecret;
                    oInitializer.FileType = CloudFileName.CloudFileNameTypeEnum.JobSitePhoto;
                    // The scheme is "dropthumb" plus "://", built from the same constants
                    // ThumbnailUrl uses to split and rebuild addresses.
                    oInitializer.Scheme = ThumbnailUrl.SCHEME_DROPBOX + ThumbnailUrl.URI_DELIMITER;

                    foreach (var sJobID in oDropboxThumbnailRequest.JobIds) {
                        // Null and empty IDs are skipped. Once cancellation is requested, the
                        // remaining IDs are skipped too, but the step still returns Success. The
                        // later steps skip their IDs in the same way, so a cancelled run ends in
                        // Successful and the callback gets true with whatever had been gathered.
                        if (sJobID != null
                            && sJobID.Length > 0) {
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested) {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] sJobID=" + sJobID);
                                oInitializer.JobID = sJobID;
                                var oLoader = new DropNetLoader(oInitializer);
                                // The loaders run one at a time, so URLs are added grouped by job
                                // ID in list order.
                                var oURLs = await oLoader.GetThumbnailSchemaURLs();

                                if (oURLs != null) {
                                    Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] sURLs.Count=" +
                                                 oURLs.Count);

                                    foreach (var sURL in oURLs) {
                                        // The ThumbnailUrl constructor parses each string. A
                                        // string without exactly one "://" becomes an Unknown
                                        // entry with an empty path rather than an error.
                                        Add(new ThumbnailUrl(sURL));
                                    }
                                }
                            }
                        }
                    }
                } else {
                    Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] No Violations");
                }

                // A null request or null ID list also counts as Success; only an exception routes
                // to Failed.
                eResult = SMTrigger.Success;
            } catch (Exception e) {
                Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] EXCEPTION E=" + e);
            }

            Logger.Trace("[DropboxThumbnailGenerator:HandleJobPhotos] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Finds files in the upload folder whose names contain "_J" followed by the job ID and the
        /// "_" that ends it; for ID "42" the pattern is "*_J42_*", which does not match "_J420".
        /// </summary>
        protected async Task<SMTrigger> HandleLocalJobPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] Now=" + DateTime.Now.ToString("O"));

            try {
                // The manager and the upload folder from the TinyIoC container are obtained inside
                // the try, so a resolve failure routes to Failed even when the request has no job
                // IDs.
                var oManager = new FSManager();
                var sLocalFolderPath = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;

                if (oDropboxThumbnailRequest != null
                    && oDropboxThumbnailRequest.JobIds != null) {
                    // This step does not use the credentials. The same job ID list drives a
                    // file-name search in the upload folder instead.
                    foreach (var sJobID in oDropboxThumbnailRequest.JobIds) {
                        if (sJobID != null
                            && sJobID.Length > 0) {
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested) {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] sJobID=" + sJobID);
                                var sSearchPattern = "*_J" + sJobID + "_*";
                                // A null file list from the manager counts as no matches.
                                var oPhotoFiles = oManager.GetFolderFileList(sLocalFolderPath, sSearchPattern);
                                if (oPhotoFiles != null) {
                                    foreach (var oFile in oPhotoFiles) {
                                        Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                eResult = SMTrigger.Success;
            } catch (Exception e) {
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] EXCEPTION E=" + e);
            }

            Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Same pattern as the job step but with the violation file type; ViolationIds without a
        /// DropNetInitializer also routes to Failed.
        /// </summary>
        protected async Task<SMTrigger> HandleViolationPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] Now=" + DateTime.Now.ToString("O"));

            try {
                if (oDropboxThumbnailRequest != null
                    && oDropboxThumbnailRequest.ViolationIds != null) {
                    var oInitializer = new DropNetInitializer();
                    oInitializer.CompanyID = oDropboxThumbnailRequest.DropNetInitializer.CompanyID;
                    oInitializer.SessionID = oDropboxThumbnailRequest.DropNetInitializer.SessionID;
                    oInitializer.UserToken = oDropboxThumbnailRequest.DropNetInitializer.UserToken;
                    oInitializer.UserSecret = oDropboxThumbnailRequest.DropNetInitializer.UserSecret;
                    oInitializer.FileType = CloudFileName.CloudFileNameTypeEnum.ViolationPhoto;
                    oInitializer.Scheme = ThumbnailUrl.SCHEME_DROPBOX + ThumbnailUrl.URI_DELIMITER;

                    foreach (var sViolationID in oDropboxThumbnailRequest.ViolationIds) {
                        if (sViolationID != null
                            && sViolationID.Length > 0) {
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested) {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] sViolationID=" +
                                             sViolationID);
                                // The initializer is created fresh in this step, so no JobID
                                // carries over from the job step; only ViolationID changes on each
                                // pass.
                                oInitializer.ViolationID = sViolationID;
                                var oLoader = new DropNetLoader(oInitializer);
                                var oURLs = await oLoader.GetThumbnailSchemaURLs();

                                if (oURLs != null) {
                                    Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] sURLs.Count=" +
                                                 oURLs.Count);

                                    foreach (var sURL in oURLs) {
                                        Add(new ThumbnailUrl(sURL));
                                    }
                                }
                            }
                        }
                    }
                } else {
                    Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] No Violations");
                }

                // As in the job step, a null request, a null list and skipped or cancelled IDs all
                // still return Success.
                eResult = SMTrigger.Success;
            } catch (Exception e) {
                Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] EXCEPTION E=" + e);
            }

            Logger.Trace("[DropboxThumbnailGenerator:HandleViolationPhotos] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Matches "_V" plus the violation ID, then "_T" plus each temporary ID, each followed by
        /// "_", in the same folder. Both lists are optional and checked independently.
        /// </summary>
        protected async Task<SMTrigger> HandleLocalViolationPhotos(
            DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] Now=" + DateTime.Now.ToString("O"));

            try {
                var oManager = new FSManager();
                var sLocalFolderPath = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;

                if (oDropboxThumbnailRequest != null
                    && oDropboxThumbnailRequest.ViolationIds != null) {
                    foreach (var sViolationID in oDropboxThumbnailRequest.ViolationIds) {
                        if (sViolationID != null
                            && sViolationID.Length > 0) {
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested) {
                                Logger.Trace(
                                    "[DropboxThumbnailGenerator:HandleLocalViolationPhotos] sViolationID=" +
                                    sViolationID);
                                // For violation ID "42" the pattern is "*_V42_*".
                                var sSearchPattern = "*_V" + sViolationID + "_*";
                                var oPhotoFiles = oManager.GetFolderFileList(sLocalFolderPath, sSearchPattern);
                                if (oPhotoFiles != null) {
                                    foreach (var oFile in oPhotoFiles) {
                                        Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                // This search runs even when ViolationIds is null, so a request with only
                // TemporaryIds still finds files. For ID "7" the pattern is "*_T7_*". A file that
                // matches both a violation pattern and a temporary pattern is added twice, because
                // nothing removes duplicates.
                if (oDropboxThumbnailRequest != null
                    && oDropboxThumbnailRequest.TemporaryIds != null) {
                    foreach (var sTemporaryID in oDropboxThumbnailRequest.TemporaryIds) {
                        if (sTemporaryID != null
                            && sTemporaryID.Length > 0) {
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested) {
                                Logger.Trace(
                                    "[DropboxThumbnailGenerator:HandleLocalViolationPhotos] sTemporaryID=" +
                                    sTemporaryID);
                                var sSearchPattern = "*_T" + sTemporaryID + "_*";
                                var oPhotoFiles = oManager.GetFolderFileList(sLocalFolderPath, sSearchPattern);
                                if (oPhotoFiles != null) {
                                    foreach (var oFile in oPhotoFiles) {
                                        Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                eResult = SMTrigger.Success;
            } catch (Exception e) {
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] EXCEPTION E=" + e);
            }

            Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Passes this generator itself to the callback as the List&lt;ThumbnailUrl&gt;. The caller
        /// therefore holds the same object, and a later Load on this instance changes what it sees.
        /// </summary>
        protected async Task<SMTrigger> HandleSuccessful(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleSuccessful] Now=" + DateTime.Now.ToString("O"));

            if (oDropboxThumbnailRequest != null
                && oDropboxThumbnailRequest.CompletionCallback != null) {
                oDropboxThumbnailRequest.CompletionCallback(true, this);
            }

            eResult = SMTrigger.Success;

            Logger.Trace("[DropboxThumbnailGenerator:HandleSuccessful] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Reports false with a null list. Entries added before the failing step stay in this list
        /// but are not passed to the callback.
        /// </summary>
        protected async Task<SMTrigger> HandleFailed(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleFailed] Now=" + DateTime.Now.ToString("O"));

            if (oDropboxThumbnailRequest != null
                && oDropboxThumbnailRequest.CompletionCallback != null) {
                oDropboxThumbnailRequest.CompletionCallback(false, null);
            }

            eResult = SMTrigger.Success;

            Logger.Trace("[DropboxThumbnailGenerator:HandleFailed] eResult=" + eResult);
            return eResult;
        }

        /// <summary>
        /// Reached after both success and failure. It only logs each entry and returns Success,
        /// which sends the machine back to Ready.
        /// </summary>
        protected async Task<SMTrigger> HandleComplete(DropboxThumbnailRequest oDropboxThumbnailRequest) {
            var eResult = SMTrigger.Failure;

            Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] Now=" + DateTime.Now.ToString("O"));

            foreach (var oURL in this) {
                Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] URL=" + oURL);
            }

            eResult = SMTrigger.Success;

            Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] eResult=" + eResult);
            return eResult;
        }

        #endregion

        #region SMTrigger Enum

        /// <summary>
        /// Start is used only from Ready. Handlers return Success or Failure to choose the next
        /// state.
        /// </summary>
        protected enum SMTrigger {
            Start,
            Success,
            Failure
        }

        #endregion

        #region SMState Enum

        protected enum SMState {
            Ready,
            Login,
            JobsPhotos,
            LocalJobPhotos,
            ViolatonPhotos,
            LocalViolatonPhotos,
            TemporaryPhotos,
            Successful,
            Failed,
            Complete
        }

        #endregion
    }
}
