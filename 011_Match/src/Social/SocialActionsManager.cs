/*
 * Refreshes the cached social data as coroutines scheduled on The.World.Tasks: the player's own
 * avatar, the friend list with each friend's game progress and avatar, incoming requests and
 * support messages. UpdateSocialDatabase is the entry point and only schedules tasks.
 * UpdateFriends fetches the friend list and merges it with users already in The.SocialDatabase
 * through FillWithKnownData. It refreshes stale progress from BrainCloud summary data or a legacy
 * compressed download, hands friends that have progress to the database, then refreshes their
 * avatars. One TaskResult<bool> is passed down and set by any step that changed a user, and the
 * database is saved only then.
 */
#nullable enable
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Social
{
    public class SocialActionsManager
    {
        public static SocialActionsManager Instance = new SocialActionsManager();
        /// <summary>
        /// While true, UpdateSocialDatabase and UpdateFriends return at their start, and
        /// RefreshFriendProgresses waits before each friend, yielding 5 on each round.
        /// </summary>
        public static bool PauseUpdate = false;
        /// <summary>
        /// Tag under which UpdateFriends runs, so that each new update stops an UpdateFriends still
        /// running from an earlier call before starting its own.
        /// </summary>
        private object updateFriendsTag = new();
        /// <summary>
        /// Readable description of the current step; null until the first update, and "Completed"
        /// once a friend refresh finishes.
        /// </summary>
        public string? FriendsUpdateStatus;

        /// <summary>
        /// Network and pause are checked first, and the reason for stopping is left in
        /// FriendsUpdateStatus. Otherwise this only adds tasks and returns without waiting for
        /// them, so "Requests loaded." is logged when the tasks are scheduled, not when they
        /// finish.
        /// </summary>
        public IEnumerator<object> UpdateSocialDatabase()
        {
            if (!Toolbox.IsNetworkAvailable())
            {
                FriendsUpdateStatus = "Network is not available";
                yield break;
            }
            if (PauseUpdate)
            {
                FriendsUpdateStatus = "Update is paused";
                yield break;
            }

            // The player's own avatar is refreshed without an updated flag, so nothing here
            // decides whether the database is saved.
            The.World.Tasks.Add(RefreshUserAvatars(new List<SocialUser>
            {
                The.SocialDatabase.Me
            }));

            // Stopping the tagged task before adding the new one keeps two friend refreshes from
            // running side by side and writing over each other's results.
            The.World.Tasks.StopByTag(updateFriendsTag);
            The.World.Tasks.Add(UpdateFriends(), updateFriendsTag);

            The.World.Tasks.Add(Messaging.FetchRequests());

            The.BrainCloud.CustomerSupport.PostFetchMessagesTask(true);

            Logger.Write("Requests loaded.");
        }

        /// <summary>
        /// A null fetch result flows through as null: FillWithKnownData returns null,
        /// NewUsersListReceived ignores it and keeps Users, and no avatars are loaded. With a list,
        /// friends whose progress is still null after the refresh are dropped before Users is
        /// replaced.
        /// </summary>
        private IEnumerator<object> UpdateFriends()
        {
            if (PauseUpdate)
            {
                yield break;
            }

            Logger.Debug("[SocialActionsManager]: Fetching friend list from rave");
            FriendsUpdateStatus = "Fetching friend list from rave";
            var friendsListTaskResult = new TaskResult<List<SocialUser>>();
            yield return Rave.FetchFriends(friendsListTaskResult);

            if (friendsListTaskResult.Value == null)
            {
                Logger.Debug("[SocialActionsManager]:FriendList from rave: null");
            }
            else if (friendsListTaskResult.Value.Count == 0)
            {
                Logger.Debug("[SocialActionsManager]:FriendList from rave: empty");
            }
            else
            {
                Logger.Debug("[SocialActionsManager]:FriendList from rave: ");
                foreach (var friend in friendsListTaskResult.Value)
                {
                    Logger.Debug($"\t{friend.RaveId} - {friend.FacebookId} - {friend.Name}");
                }
            }

            // Cached users take the place of fetched ones with the same RaveId, so their stored
            // progress and avatars are reused and only stale ones get downloaded.
            IEnumerable<SocialUser>? friends = FillWithKnownData(friendsListTaskResult.Value);
            var updated = new TaskResult<bool>();
            if (friends != null)
            {
                FriendsUpdateStatus = "Fetching friends progresses";
                yield return RefreshFriendProgresses(friends, updated: updated);
                // The filter is lazy and runs at the ToList below, after progresses were
                // refreshed, so a friend whose download failed and who had no earlier progress is
                // left out.
                friends = friends.Where(f => (f.GameProgress != null));
            }

            var remaining = friends?.ToList();
            // The Users swap runs under a lock on the database object, which serializes it with
            // any other code that locks the same object.
            lock (The.SocialDatabase)
            {
                The.SocialDatabase.NewUsersListReceived(remaining);
            }

            // remaining is null when the fetch returned null; the ?? 0 makes that case skip the
            // avatar step.
            if ((remaining?.Count ?? 0) > 0)
            {
                FriendsUpdateStatus = "Fetching friend avatars";
                yield return RefreshUserAvatars(remaining!, updated: updated);
            }

            FriendsUpdateStatus = "Completed";
            Logger.Write("[SocialActionsManager]:Friends progress loaded.");

            // The cache file is rewritten only when a progress or avatar download actually changed
            // a user.
            if (updated.Value)
            {
                The.SocialDatabase.Save();
            }
        }

        /// <summary>
        /// Builds a RaveId-keyed table from the fetched list, skipping blank RaveIds, then puts
        /// every cached user into it. Example: fetched A and B, cached A and C gives cached A (with
        /// the fetched NewPictureUrl), fetched B and cached C. Cached users missing from the fetch
        /// are kept, and with duplicate RaveIds in the fetch the later entry wins.
        /// </summary>
        private IEnumerable<SocialUser>? FillWithKnownData(List<SocialUser>? friends)
        {
            if (friends == null)
                return null;

            // Create look-up table for faster search by rave id
            var friendsTable = new Dictionary<string, SocialUser>();
            foreach (var friend in friends)
            {
                if (!string.IsNullOrWhiteSpace(friend.RaveId))
                    friendsTable[friend.RaveId] = friend;                
            }

            // Fill available data in friends list
            foreach (var cachedUser in The.SocialDatabase.Users)
            {
                if (friendsTable.TryGetValue(cachedUser.RaveId, out var newUserData))
                {
                    // Only the picture URL is taken from the fresh data; the cached object stays
                    // in the table, and RefreshUserAvatars later sees the URL mismatch and reloads
                    // the avatar.
                    cachedUser.NewPictureUrl = newUserData.NewPictureUrl;
                }

                friendsTable[cachedUser.RaveId] = cachedUser;
            }

            return friendsTable.Values;
        }

        /// <summary>
        /// Refreshes friends whose progress is missing or older than progressExpire, 15 minutes by
        /// default. The BrainCloud friend list is fetched at most once per call, only when the
        /// first friend needing a refresh is reached, and then searched for each friend. Without a
        /// match the legacy download path is used.
        /// </summary>
        public IEnumerator<object> RefreshFriendProgresses(
            IEnumerable<SocialUser> friends,
            TimeSpan? progressExpire = null,
            TaskResult<bool>? updated = null)
        {
            var gameProgressExpire = progressExpire ?? TimeSpan.FromMinutes(15);
            var fetchedDataFromBrainCloud = false;
            List<WELRARIOBrainCloudWrapper.BrainCloudFriend>? summaryFriendDatas = null;

            // Stalest friends come first. Example: timestamps 10:00 and 9:00 put the 9:00 friend
            // first; at 10:20 both are past 15 minutes, at 10:10 only the 9:00 one is.
            foreach (SocialUser friend in friends.OrderBy(f => f.GameProgressTimestamp))
            {
                // Waits here rather than leaving, so a paused refresh resumes with the same
                // friend.
                while (PauseUpdate)
                    yield return 5;

                if (friend.GameProgress == null ||
                    TimeServer.GetTime(false) - friend.GameProgressTimestamp > gameProgressExpire)
                {
                    if (!fetchedDataFromBrainCloud)
                    {
                        var taskResult = new TaskResult<List<WELRARIOBrainCloudWrapper.BrainCloudFriend>>();
                        yield return The.BrainCloud.FriendsApi.ListFriends(taskResult);
                        summaryFriendDatas = taskResult.Value;
                        // The flag is set even when the fetch gave null, so the list fetch is not
                        // retried for later friends and all of them fall back to the legacy path.
                        fetchedDataFromBrainCloud = true;
                    }

                    FriendsUpdateStatus = $"Updating progress for {friend.Name}";
                    Logger.Debug($"[SocialActionsManager]: Updating progress for {friend.RaveId}");
                    // A match needs a non-empty id on the friend, so two empty ids never count as
                    // equal; the first entry matching either the Facebook id or the RaveId is
                    // taken.
                    WELRARIOBrainCloudWrapper.BrainCloudFriend? brainCloudFriend = summaryFriendDatas?
                        .FirstOrDefault(x => (!string.IsNullOrEmpty(friend.FacebookId) &&
                                              x?.ExternalData?.Facebook?.ExternalId == friend.FacebookId) ||
                                             (!string.IsNullOrEmpty(friend.RaveId) &&
                                              x?.SummaryFriendData?.RaveId == friend.RaveId));
                    yield return RefreshFriendProgress(friend, brainCloudFriend, updated);
                    Logger.Debug($"[SocialActionsManager]: Updating progress for {friend.RaveId} - completed");
                    FriendsUpdateStatus = $"Updating progress for {friend.Name} - completed";
                }
            }
        }

        /// <summary>
        /// Builds a new GameProgress on a worker task, from BrainCloud summary data when present or
        /// by decompressing a legacy download by Facebook id, and yields until the task is done.
        /// Only on success does it move the current progress to PreviousGameProgress, store the new
        /// one with the server time and source, and set updated. A failed task or download leaves
        /// the friend as it was.
        /// </summary>
        private IEnumerator<object> RefreshFriendProgress(SocialUser friend,
            WELRARIOBrainCloudWrapper.BrainCloudFriend? brainCloudFriend = null, TaskResult<bool>? updated = null)
        {
            var result = new RemoteStorage.GameProgressDownloadResult();
            if (brainCloudFriend?.SummaryFriendData != null)
            {
                Logger.Debug($"[SocialActionsManager]: use brainCloud summary data to update friend progress {friend.RaveId}");
                    
                GameProgress? progress = null;
                
                var task = System.Threading.Tasks.Task.Run(() =>
                {
                    AssetBundle.SetCurrent(Application.Bundle, false);
                    progress = new GameProgress();
                    progress.Upgrade($"fb{friend.FacebookId} - {friend.LocalizedName}");
                    
                    progress.LoadProgressFromSummaryData(brainCloudFriend.SummaryFriendData);
                });

                yield return task.YieldUntilIsCompleted();

                // A faulted or cancelled task is logged and the friend keeps the old progress.
                if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    Logger.Write(
                        $"[SocialActionsManager]: Failed to refresh friend progress: {friend.RaveId} {task.Status} {task.Exception}");
                    yield break;
                }

                // Keeping the old progress lets NewUsersListReceived compare old and new city data
                // and create events from the difference.
                friend.PreviousGameProgress = friend.GameProgress;
                friend.GameProgress = progress;
                friend.GameProgressTimestamp = TimeServer.GetTime(false);
                friend.ProfileSource = "BrainCloud";
                if (updated != null) updated.Value = true;
            }
            else
            {
                Logger.Debug($"[SocialActionsManager]: use legacy data to update friend progress - {friend.RaveId}");
                yield return RemoteStorage.DownloadGameProgressByFacebookId(friend.FacebookId, result);
                // Any status other than Ok ends the refresh with no change to the friend.
                if (result.Status != RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
                    yield break;
                GameProgress? progress = null;
                var decompressed = false;

                var task = System.Threading.Tasks.Task.Run(() =>
                {
                    // We need to make sure to decompress the data on a background thread
                    // since this is actually a very slow operation.
                    decompressed = RemoteStorage.TryDecompressGameProgress(result.CompressedData, out progress);
                    if (decompressed)
                    {
                        AssetBundle.SetCurrent(Application.Bundle, false);
                        progress.Upgrade($"fb{friend.FacebookId} - {friend.LocalizedName}");
                    }
                });

                yield return task.YieldUntilIsCompleted();
                if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    Logger.Write(
                        $"[SocialActionsManager]: Failed to refresh friend progress: {friend.RaveId} {task.Status} {task.Exception}");
                    yield break;
                }
                // A failed decompression still lets the task run to completion but leaves
                // decompressed false, so nothing is stored.
                if (decompressed)
                {
                    friend.PreviousGameProgress = friend.GameProgress;
                    friend.GameProgress = progress;
                    friend.GameProgressTimestamp = TimeServer.GetTime(false);
                    friend.ProfileSource = "Legacy";
                    if (updated != null) updated.Value = true;
                }
            }
        }

        /// <summary>
        /// Reloads avatars for users whose picture URL changed, who have no bitmap, or whose avatar
        /// is older than progressExpire, one day by default, going in list order. At most 50
        /// reloads are attempted per call, a failed reload counts toward that limit, and users past
        /// it wait for a later call.
        /// </summary>
        public IEnumerator<object> RefreshUserAvatars(List<SocialUser> users, TimeSpan? progressExpire = null,
            TaskResult<bool>? updated = null)
        {
            var avatarExpire = progressExpire ?? TimeSpan.FromDays(1);
            int limit = 50; //limit reloading of avatars to 50

            foreach (var user in users)
            {
                if (limit <= 0)
                    break;

                if (user.CurrentPictureUrl != user.NewPictureUrl |
                    (user.AvatarBitmap == null) ||
                    TimeServer.GetTime(false) - user.AvatarTimestamp > avatarExpire)
                {
                    FriendsUpdateStatus = $"Update avatar for {user.Name}";
                    Logger.Debug($"Update avatar for {user.RaveId}");
                    yield return RefreshUserAvatar(user, updated);
                    FriendsUpdateStatus = $"Update avatar for {user.Name} - completed";
                    limit--;
                }
            }
        }

        /// <summary>
        /// Tries the new picture URL first and the Facebook id as a fallback. Bitmap, timestamp and
        /// CurrentPictureUrl change only when one of them returns bytes, so a failed reload keeps
        /// the old avatar and the URL mismatch, and the next RefreshUserAvatars call tries again.
        /// </summary>
        public IEnumerator<object> RefreshUserAvatar(SocialUser user, TaskResult<bool>? updated)
        {
            var bitmap = new TaskResult<byte[]>();

            yield return DownloadUtil.DownloadAvatar(user.NewPictureUrl, bitmap);
            if (bitmap.Value == null)
            {
                yield return DownloadUtil.DownloadAvatarByFacebookId(user.FacebookId, bitmap);
            }

            if (bitmap.Value != null)
            {
                user.AvatarTimestamp = TimeServer.GetTime(false);
                user.AvatarBitmap = bitmap.Value;
                user.CurrentPictureUrl = user.NewPictureUrl;
                if (updated != null) updated.Value = true;
            }
        }
    }
}
