/*
 * Uploads one file to Dropbox by running a Stateless state machine through login, upload and
 * delete, then reports whether that chain reached the success state. Upload starts the machine on
 * a pool thread and waits up to three minutes on a cancellation token. HandleComplete is reached
 * at the end of both the success path and the failure path, and it cancels that token so the wait
 * ends early. The handlers share m_bUploadSuccess: login clears it, the Successful state sets it
 * and the Failed state clears it, and Upload reads it once the wait ends. Each state's entry
 * action awaits its handler and fires the trigger the handler returns, so the chain drives itself.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.Dropbox.Upload
{
    public class DropboxFileUpload
    {
        /// <summary>
        /// States of one upload pass. Complete leads back to Disconnected, so the same machine can
        /// be started again by a later Upload call on this instance.
        /// </summary>
        protected enum UploadState
        {
            Disconnected,
            Login,
            Upload,
            Delete,
            Successful,
            Failed,
            Complete
        }

        /// <summary>
        /// Start is permitted only from Disconnected. Each handler returns Success or Failure, and
        /// that value picks the next state.
        /// </summary>
        protected enum UploadTrigger
        {
            Start,
            Success,
            Failure
        }
        /// <summary>
        /// Built once in the constructor and reused for every Upload call on this instance. The
        /// entry actions fire on this field rather than on the local in CreateStateMachine, so it
        /// has to be assigned before Start is fired.
        /// </summary>
        protected Stateless.StateMachine<UploadState, UploadTrigger> m_oStateMachine;
        /// <summary>
        /// Non-null only while an Upload call is waiting. It serves both as the one-at-a-time guard
        /// and as the signal that HandleComplete cancels to end the wait.
        /// </summary>
        protected CancellationTokenSource m_oCancellationTokenSource;
        protected string m_sFilename;
        protected DropboxBackgroundModel m_oDropboxModel;
        /// <summary>
        /// Result of the latest pass through the machine. HandleLogin and HandleFailed set it to
        /// false, and HandleSuccessful sets it to true.
        /// </summary>
        protected bool m_bUploadSuccess;

        public DropboxFileUpload(string sFilename, DropboxBackgroundModel oDropboxModel)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:DropboxFileUpload]");

            // Save Parameters
            m_sFilename = sFilename;
            m_oDropboxModel = oDropboxModel;

            // Create State Machine
            m_oStateMachine = CreateStateMachine();
        }


        /// <summary>
        /// Returns false at once, without touching the machine, when another call on this instance
        /// is already waiting or when no filename was given. Otherwise the result is
        /// m_bUploadSuccess as it stands when the wait ends, whether Complete cancelled the wait or
        /// the time ran out.
        /// </summary>
        public async Task<bool> Upload()
        {
            bool bSuccess = false;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:Upload] Start Now=" + DateTime.Now.ToLongTimeString());

            // Only Process One at a Time!!
            if (m_oCancellationTokenSource == null)
            {
                // Cancellation
                if (m_sFilename != null)
                {
                    // New Cancellation Token
                    m_oCancellationTokenSource = new CancellationTokenSource();

                    // The machine runs on a pool thread so the wait below can start right away.
                    // The handler chain then fires each following trigger from its own OnEntry.
                    // A machine still running from an earlier call that timed out is not started
                    // again; its Complete ends this wait with its result.
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        if (m_oStateMachine.CanFire(UploadTrigger.Start))
                        {
                            m_oStateMachine.Fire(UploadTrigger.Start);
                        }
                    });

                    // Wait 3mmin For State Machine
                    try
                    {
                        // 3 * 60 * 1000 = 180000 ms. A cancellation by HandleComplete ends this
                        // delay with an exception, which the catch below swallows, so early
                        // completion and timeout both fall through to the same result read.
                        await Task.Delay(3 * 60 * 1000, m_oCancellationTokenSource.Token);
                    }
                    catch (Exception)
                    {
                        // Do nothing                   
                    }

                    // Clearing the field reopens the guard above for the next Upload call.
                    m_oCancellationTokenSource.Dispose();
                    m_oCancellationTokenSource = null;                    
                    bSuccess = m_bUploadSuccess;
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:Upload] Finish Now=" + DateTime.Now.ToLongTimeString());
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:Upload] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }

        /// <summary>
        /// On Success at each step the machine runs Login → Upload → Delete → Successful → Complete
        /// → Disconnected. A Failure from Login, Upload or Delete jumps to Failed, which, like
        /// Successful, moves to Complete on either trigger. Complete permits only Success, which
        /// leads back to Disconnected. The entry lambdas are async and are passed as plain actions,
        /// so each one returns at its await, and the next Fire happens later, when the handler's
        /// task finishes.
        /// </summary>
        protected Stateless.StateMachine<UploadState, UploadTrigger> CreateStateMachine()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CreateStateMachine]");

            // New State Machine
            var oStateMachine = new Stateless.StateMachine<UploadState, UploadTrigger>(UploadState.Disconnected);

            // Disconnect
            oStateMachine.Configure(UploadState.Disconnected)
                .Permit(UploadTrigger.Start, UploadState.Login);

            // Login
            oStateMachine.Configure(UploadState.Login)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleLogin()))
                .Permit(UploadTrigger.Success, UploadState.Upload)
                .Permit(UploadTrigger.Failure, UploadState.Failed);

            // Upload
            oStateMachine.Configure(UploadState.Upload)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleUpload()))
                .Permit(UploadTrigger.Success, UploadState.Delete)
                .Permit(UploadTrigger.Failure, UploadState.Failed);

            // Delete
            oStateMachine.Configure(UploadState.Delete)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleDelete()))
                .Permit(UploadTrigger.Success, UploadState.Successful)
                .Permit(UploadTrigger.Failure, UploadState.Failed);

            // Successful
            oStateMachine.Configure(UploadState.Successful)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleSuccessful()))
                .Permit(UploadTrigger.Success, UploadState.Complete)
                .Permit(UploadTrigger.Failure, UploadState.Complete);

            // Failed
            oStateMachine.Configure(UploadState.Failed)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleFailed()))
                .Permit(UploadTrigger.Success, UploadState.Complete)
                .Permit(UploadTrigger.Failure, UploadState.Complete);

            // Complete
            oStateMachine.Configure(UploadState.Complete)
                .OnEntry(async t => m_oStateMachine.Fire(await HandleComplete()))
                .Permit(UploadTrigger.Success, UploadState.Disconnected);

            // Return
            return oStateMachine;
        }

        /// <summary>
        /// Passes only the file's name, without its folder, to the model's Execute. Any exception
        /// is logged and turned into false.
        /// </summary>
        protected async Task<bool> CloudSaveExecute()
        {
            bool bCloudSaveSuccess = false;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute]");
            
            try
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] ===============================================================");
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] Execute Cloud Save...");
                bCloudSaveSuccess = await m_oDropboxModel.Execute("1", Path.GetFileName(m_sFilename), "File Upload", "File Upload");
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] ...CloudSave Complete!!");
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] ===============================================================");
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] EXCEPTION E= " + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:CloudSaveExecute] bCloudSaveSuccess= " + bCloudSaveSuccess.ToString());
            return bCloudSaveSuccess;
        }


        #region State Machine Handlers
        //-------- State Machine Handlers --------

        protected async Task<UploadTrigger> HandleLogin()
        {
            // Defaults to Failure, so a false login or any exception from it routes the machine to
            // Failed.
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleLogin]");

            try
            {
                // Cleared at the start of each pass so that a result left from an earlier pass on
                // this instance cannot carry into this one.
                m_bUploadSuccess = false;

                var bSuccess = await m_oDropboxModel.Login();

                if (bSuccess)
                {
                    oResult = UploadTrigger.Success;
                }
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleLogin] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleLogin] oResult=" + oResult);
            return oResult;
        }

        protected async Task<UploadTrigger> HandleUpload()
        {
            // Stays Failure unless UploadImage returns true. An exception is logged and also
            // routes the machine to Failed.
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleUpload]");

            try
            {
                // Upload Image
                var bSuccess = await m_oDropboxModel.UploadImage();

                if (bSuccess)
                {
                    oResult = UploadTrigger.Success;
                }
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleUpload] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleUpload] oResult=" + oResult);
            return oResult;
        }

        protected async Task<UploadTrigger> HandleDelete()
        {
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleDelete]");

            try
            {
                // DeleteImage returns a bool directly, without an await, and that bool picks the
                // trigger in the same way as the other handlers.
                var bSuccess = m_oDropboxModel.DeleteImage();

                if (bSuccess)
                {
                    oResult = UploadTrigger.Success;
                }
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleDelete] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleDelete] oResult=" + oResult);
            return oResult;
        }

        protected async Task<UploadTrigger> HandleSuccessful()
        {
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleSuccessful]");

            try
            {
                // Set before Complete cancels the wait, so Upload reads true once the chain ends
                // on this path.
                m_bUploadSuccess = true;

                oResult = UploadTrigger.Success;

                // Schedule the Cloud Storage model!
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // The cloud save is queued on a pool thread and not awaited, so its outcome
                    // changes neither this handler's Success nor the upload result.
                    CloudSaveExecute();
                });
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleSuccessful] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleSuccessful] oResult=" + oResult);
            return oResult;
        }

        protected async Task<UploadTrigger> HandleFailed()
        {
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleFailed]");

            try
            {
                m_bUploadSuccess = false;

                // Always answers Success so that the machine moves on to Complete, which ends the
                // wait. Complete would be reached from here on either trigger.
                oResult = UploadTrigger.Success;
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleFailed] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleFailed] oResult=" + oResult);
            return oResult;
        }

        protected async Task<UploadTrigger> HandleComplete()
        {
            UploadTrigger oResult = UploadTrigger.Failure;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleComplete]");

            try
            {
                // Cancel Cancellation Token
                if (m_oCancellationTokenSource != null)
                {
                    // Wakes the Task.Delay in Upload. When no Upload call is waiting, the field is
                    // null and nothing is cancelled.
                    m_oCancellationTokenSource.Cancel();
                }

                // Success returns the machine to Disconnected, where Start is permitted again.
                oResult = UploadTrigger.Success;
            }
            catch (Exception e)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleComplete] EXCEPTION E=" + e.ToString());
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DropboxFileUpload:HandleComplete] oResult=" + oResult);
            return oResult;
        }
        #endregion
    }
}
