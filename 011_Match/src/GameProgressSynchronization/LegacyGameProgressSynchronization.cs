/*
 * Runs the RemoteStorage progress sync for a user and turns its outcome into a status. The special
 * string "<UnsupportedServerProgressVersion>" maps to UnsupportedVersion, any other error to
 * NetworkError, and no error to LegacyDone.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.GameProgressSynchronization;

public class LegacyGameProgressSynchronization : IGameProgressSynchronization
{
    public IEnumerator<object> SyncGameProgress(string userId, List<string> previousIds, RemoteStorage.UserInfo info, TaskResult<GameProgressSynchronizationStatus> syncStatus)
    {
        // The new-user sync is used only when the user is neither the current progress owner nor
        // lists that owner among previous ids. Example: user "B" with owner "A" and previous ids
        // ["A"] takes the regular sync.
        if (userId != The.ApplicationData.ProgressOwner && (previousIds == null || !previousIds.Contains(The.ApplicationData.ProgressOwner)))
        {
            yield return RemoteStorage.SyncGameProgressForNewUser(userId, previousIds, info);
        }
        else
        {
            yield return RemoteStorage.SyncGameProgress(userId, previousIds, info);
        }

        if (RemoteStorage.SyncError != null)
        {
            Logger.Write("Synced with error: {0}", RemoteStorage.SyncError);
            if (RemoteStorage.SyncError == "<UnsupportedServerProgressVersion>")
            {
                syncStatus.Value = GameProgressSynchronizationStatus.UnsupportedVersion;
            }
            else
            {
                syncStatus.Value = GameProgressSynchronizationStatus.NetworkError;
            }
        }
        else
        {
            syncStatus.Value = GameProgressSynchronizationStatus.LegacyDone;
        }
    }
}
