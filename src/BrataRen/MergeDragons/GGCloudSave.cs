using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using System;
using BrataRen.Framework.Logger;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Sync state lives in the GGServices DB under fixed keys. isSyncing and hasUnsuccessfullSync
    /// are in memory only and start false on each launch.
    /// </summary>
    public class GGCloudSave
    {
        private static LogWriter _logWriter;

        public bool isAuthenticated
        {
            get
            {
                return backend.IsAuthenticated;
            }
        }

        public bool isCloudSyncActive
        {
            get
            {
                return GGServices.GetDB().GetBool("is_cloud_sync_enabled", false);
            }
        }

        public bool canSync
        {
            get
            {
                // Both a backend session and the persisted opt-in flag are required; either one
                // alone is not enough.
                return isAuthenticated && isCloudSyncActive;
            }
        }

        public bool isSyncing { get; private set; }

        public bool hasUnsyncedSave
        {
            get
            {
                return GGServices.GetDB().GetBool("has_unsynced_save", false);
            }
        }

        public bool hasUnsuccessfullSync { get; private set; }

        public DateTime? lastSyncTime
        {
            get
            {
                // Null means no sync has ever succeeded; GetTimeSpanSinceLastSave turns this into
                // zero.
                if (!GGServices.GetDB().HasKey("last_sync_time"))
                {
                    return null;
                }
                var lastSyncTimeValue = GGServices.GetDB().GetLong("last_sync_time", 0);
                // The value was stored with DateTime.Now.ToFileTime(), so FromFileTime gives back
                // local time.
                return DateTime.FromFileTime(lastSyncTimeValue);
            }
        }

        private static IGameBackendService backend { get { return GGServices.GetGameBackendService(); } }

        #region Public interface

        /// <summary>
        /// Every path, including authentication failure, invokes the callback exactly once, so the
        /// launch flow always continues.
        /// </summary>
        public void Initialize(Action callback)
        {
            // 1) Authenticate to game backend first
            backend.Authenticate(
            () =>
            {
                Log("[CloudSave] Backend successfully authenticated");

                // 2) Check if cloud sync is active
                if (isCloudSyncActive)
                {
                    Log("[CloudSave] Cloud sync is active, will check if player is active");

                    // 3) Check if the player is active
                    backend.IsPlayerActive(
                        (isActive, reason) =>
                        {
                            // clean backend errors that could have been received before
                            GGCloudSaveFix.OnSuccessfullRequest();

                            // Only an explicit inactive answer disables sync here; an active
                            // answer leaves the flag untouched.
                            if (!isActive)
                            {
                                // Not active! Flag as disabled
                                Log($"[CloudSave] Player is not active with reason: {reason}");
                                Deactive();
                            }
                            else
                            {
                                Log("[CloudSave] Player is still active");
                            }

                            // Finished!
                            callback?.Invoke();
                        },
                        (ex) =>
                        {
                            // Initialize flow is performed every time the game launches, it really doesn't matter
                            // if it fails here. Only stop the flow if the player is really deactivated.

                            // Check for fatal errors first
                            var isFatalError = GGCloudSaveUtilities.ShouldDeactivatePlayer(ex);
                            // Fatal errors deactivate at once, without trying the server-provided
                            // fix.
                            if (isFatalError)
                            {
                                // Deactivate player with reason
                                Log($"[CloudSave] Fatal error while checking if player is active. Deactivating device: {ex}");
                                Deactive();

                                // Finished!
                                callback?.Invoke();
                                return;
                            }

                            // No fatal error, check if we can apply a fix (deviceMapping)
                            if (GGCloudSaveFix.ShouldApplyFix(ex))
                            {
                                // Try to apply the server provided fix
                                GGCloudSaveFix.ApplyFix((hasBeenApplied) =>
                                {
                                    // if any error occurred deactivate device mapping
                                    if (!hasBeenApplied)
                                    {
                                        Log($"[CloudSave] Error after applying fix. Deactivating device: {ex}");
                                        Deactive();
                                    }

                                    // Finished!
                                    callback?.Invoke();
                                });
                                return;
                            }

                            // Errors that are neither fatal nor fixable leave the sync flag as it
                            // was.
                            Log("[CloudSave] Device mapping won't be tried");

                            // Unknown error, no need to stop the flow
                            Log($"[CloudSave] Error while checking if player is active: {ex}");

                            // Finished!
                            callback?.Invoke();
                        }
                    );
                }
                else
                {
                    // Finished!
                    callback?.Invoke();
                }
            },
            (ex) =>
            {
                Log($"[CloudSave] Error while authenticating to backend: {ex}");

                // Finished!
                callback?.Invoke();
            }
            );
        }

        /// <summary>
        /// Mismatch data is passed only together with Fail_Mismatch; every other result passes
        /// null.
        /// </summary>
        public void ActivateWithFacebook(string i_accessToken, Action<GGCloudSaveResult, GGCloudSaveMismatch> callback)
        {
            // No request is sent without a backend session, and the stored flag is left unchanged.
            if (!isAuthenticated)
            {
                // Backend should be have been authenticated on desitination screen (initialization), but if it weren't, fail
                Log("[CloudSave] Is not authenticated with backend");
                callback?.Invoke(GGCloudSaveResult.Fail_NotAuthenticated, null);
                return;
            }

            backend.SyncDataWithFacebookAuth(i_accessToken,
                (remoteData) =>
                {
                    Log("[CloudSave] Activation successfull");

                    // clean backend errors that could have been received before
                    GGCloudSaveFix.OnSuccessfullRequest();

                    // Backend synced ok. Check for mismatch, remote save data exists
                    var hasMismatch = GGCloudSaveUtilities.HasRemoteSaveData(remoteData);

                    if (hasMismatch)
                    {
                        Log("[CloudSave] Mismatch!");

                        // With no callback, nothing else happens on mismatch and the sync flag
                        // keeps its previous value.
                        if (callback != null)
                        {
                            // create mismatch data to display to user to choose which save to use
                            var data = GGCloudSaveUtilities.CreateMismatchData(remoteData);
                            if (data == null)
                            {
                                Log("[CloudSave] Cloudn't create mismatch data");
                                callback?.Invoke(GGCloudSaveResult.Fail_Backend, null);
                            }
                            else
                            {
                                callback?.Invoke(GGCloudSaveResult.Fail_Mismatch, data);
                            }
                        }

                        // leave sync disabled for now, another call to this method will happen to finish syncing
                    }
                    else
                    {
                        // No mismatch, cloud sync can be activated now
                        Log("[CloudSave] No mismatch");
                        SetCloudSyncEnabledFlag(true);

                        callback?.Invoke(GGCloudSaveResult.Success, null);
                    }
                },
                (ex) =>
                {
                    // When no fix applies, sync is turned off, even if it was enabled before.
                    if (!GGCloudSaveFix.ShouldApplyFix(ex))
                    {
                        Log("[CloudSave] Device mapping won't be tried");
                        Log($"[CloudSave] Error while activating with backend: {ex}");
                        SetCloudSyncEnabledFlag(false);

                        callback?.Invoke(GGCloudSaveResult.Fail_Backend, null);
                        return;
                    }

                    // Got error from backend, try to fix it
                    GGCloudSaveFix.ApplyFix((hasBeenApplied) =>
                    {
                        // When the fix succeeds, sync is enabled without any remote-data check, so
                        // this path never reports a mismatch.
                        if (hasBeenApplied)
                        {
                            SetCloudSyncEnabledFlag(true);

                            callback?.Invoke(GGCloudSaveResult.Success, null);
                        }
                        else
                        {
                            Log($"[CloudSave] Error while activating with backend: {ex}");
                            SetCloudSyncEnabledFlag(false);

                            callback?.Invoke(GGCloudSaveResult.Fail_Backend, null);
                        }
                    });
                }
            );
        }

        /// <summary>
        /// Only clears the persisted opt-in flag; the backend session and the unsynced-save flag
        /// are kept.
        /// </summary>
        public void Deactive()
        {
            SetCloudSyncEnabledFlag(false);
            Log("[CloudSave] Deactivated cloud save");

            // Analytics event
            GGAnalyticsHelper.SendCloudSaveEvent("deactivate", GGAnalyticsHelper.GetCurrentScreenId());
        }

        /// <summary>
        /// For a value outside these three cases, the callback is never invoked.
        /// </summary>
        public void ResolveMismatch(GGCloudSaveMismatch mismatchData, GGCloudSaveMismatchAction chosenOption, Action<bool> callback = null)
        {
            switch (chosenOption)
            {
                case GGCloudSaveMismatchAction.KeepLocalAndDisconnect:
                    SetCloudSyncEnabledFlag(false);

                    callback?.Invoke(true);
                    break;

                case GGCloudSaveMismatchAction.LoadFromRemote:
                    // Extract remote save data
                    var remoteSaveData = GGCloudSaveUtilities.ExtractSaveDataFromRemoteData(mismatchData.remoteData);
                    if (remoteSaveData == null)
                    {
                        callback?.Invoke(false);
                        return;
                    }

                    // Override local save
                    var result = GGCloudSaveUtilities.OverrideLocalSaveWithData(remoteSaveData);
                    var success = result == GGSyncResult.Success;

                    // A failed overwrite of the local save leaves cloud sync disabled.
                    SetCloudSyncEnabledFlag(success);

                    callback?.Invoke(success);
                    break;

                case GGCloudSaveMismatchAction.OverrideRemoteWithLocal:
                    // Now that the save was resolved trying to remove
                    // mismatch data, enable cloud save and upload local save
                    SetCloudSyncEnabledFlag(true);
                    // The flag must be set first because SyncSave returns early when canSync is
                    // false. The callback reports whether sync is still enabled, since a
                    // deactivated-device result clears the flag. If SyncSave skips, the callback
                    // is not called.
                    SyncSave((success) =>
                    {
                        callback?.Invoke(isCloudSyncActive);
                    });
                    break;
            }
        }

        /// <summary>
        /// When skipped, the callback is not invoked, so concurrent requests are dropped and not
        /// queued.
        /// </summary>
        public void SyncSave(Action<bool> callback = null)
        {
            // Skips sync if cloud sync is not active or currently syncing
            if (!canSync || isSyncing)
            {
                return;
            }

            // Set before the upload starts so that calls made while it is in flight hit the early
            // return.
            isSyncing = true;
            GGCloudSaveUtilities.UploadSaveData((result) =>
            {
                isSyncing = false;
                var success = result == GGSyncResult.Success;

                // last save time
                if (success)
                {
                    // Stored as file time in local time; lastSyncTime reads it back with
                    // FromFileTime.
                    GGServices.GetDB().SetLong("last_sync_time", DateTime.Now.ToFileTime(), true);
                }

                // debug purposes: leave the error attribute set but don't allow UI notifications or actions
                // like syncing failed spinner and reconnecting cloud save automatically
                hasUnsuccessfullSync = !success && result != GGSyncResult.Fail_DeactivedDevice;

                // pending save
                SetHasUnsyncedSaveFlag(!success);

                // Mapping error, player was deactivated
                if (result == GGSyncResult.Fail_DeactivedDevice)
                {
                    // After deactivation the unsynced-save flag stays set, because success is
                    // false.
                    Deactive();
                }

                callback?.Invoke(success);
            });
        }

        /// <summary>
        /// Marks a pending save so it still counts as unsynced after a skipped sync.
        /// </summary>
        public void OnSyncSkipped()
        {
            SetHasUnsyncedSaveFlag(true);
        }

        /// <summary>
        /// Zero both when never synced and when synced just now; callers cannot tell these apart.
        /// </summary>
        public TimeSpan GetTimeSpanSinceLastSave()
        {
            if(lastSyncTime == null)
            {
                return TimeSpan.Zero;
            }
            return DateTime.Now - lastSyncTime.Value;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Persists value to 'isCloudSyncActive' property through WDatastore
        /// </summary>
        /// <param name="value">true to set isCloudSyncActive to true, false to set it to false</param>
        private void SetCloudSyncEnabledFlag(bool value)
        {
            GGServices.GetDB().SetBool("is_cloud_sync_enabled", value, true);
        }

        /// <summary>
        /// Persists value to 'hasUnsyncedSave' property through WDatastore
        /// </summary>
        /// <param name="value">true to set hasUnsyncedSave to true, false to set it to false</param>
        private void SetHasUnsyncedSaveFlag(bool value)
        {
            GGServices.GetDB().SetBool("has_unsynced_save", value, true);
        }
        #endregion

        #region Logging

        /// <summary>
        /// Lazily creates one writer shared by all instances.
        /// </summary>
        public static LogWriter GetLogger()
        {
            if (_logWriter == null)
            {
                _logWriter = GGLogger.GetLogWriter("CloudSave");
            }

            return _logWriter;
        }

        public static void Log(string message)
        {
            GetLogger().Log(LogLevel.Custom, message);
        }

        #endregion
    }
}
