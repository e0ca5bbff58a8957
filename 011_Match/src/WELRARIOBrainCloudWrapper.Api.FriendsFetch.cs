/*
 * Loads the player's social friends, attaches each friend's brainCloud id through a server script,
 * and caches the result for as long as the login data stays the same. FetchFriends checks the
 * cache, then confirms authentication and network. It copies the login data, reads users from the
 * social database and keys them by RaveId. It passes those keys to FetchBrainCloudDataForRaveIds
 * and rechecks the login before caching. ListFriends turns a callback-based ListFriends overload
 * into a WaitPredicate that the caller can wait on.
 */
using Match.LevelLeaderboards;
using System.Collections.Generic;
using System;
using BrainCloud;
using Match.Social;
using System.Linq;
using Lime;
using Match.Testing.Time;
using System.Threading.Tasks;
using Match.Tournament;
using Yuzu;
using static Match.WELRARIOBrainCloudWrapper;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public partial class BrainCloudFriendsApi
		{
			/// <summary>
			/// Holds the friends list together with the copy of wrapperData taken when the fetch
			/// began; the list is reused only while the live wrapperData shows no difference from
			/// that copy.
			/// </summary>
			class FriendsCache
			{
				public WrapperData LoginChecksum;
				public List<SocialUser> Friends;
			}

			/// <summary>
			/// The flag starts true and the callback clears it, so the returned predicate keeps
			/// waiting until the callback has run; taskResult.Value is written only on success and
			/// is left as it was on failure.
			/// </summary>
			public WaitPredicate ListFriends(TaskResult<List<BrainCloudFriend>> taskResult)
			{
				var fetchingFriendSummaryData = true;
				ListFriends((result) =>
				{
					if (result.Item1.IsSuccess)
					{
						taskResult.Value = result.Item2;
					}
					else
					{
						Logger.Write($"Failed to ListFriends: Reason Code: {result.Item1.InternalReasonCode} Exception: {result.Item1.ErrorMessage}");
					}
					// The flag is cleared on both branches so the wait also ends after a failed
					// call.
					fetchingFriendSummaryData = false;
				});
				return Lime.Task.WaitWhile(() => fetchingFriendSummaryData);
			}

			public void FetchFriends(bool includeSelf, Action<(Response, List<SocialUser>)> callback)
			{
				// On a cache hit the stored list goes to the callback without any network or auth
				// check, so it reflects the includeSelf of the call that filled the cache.
				if (this.friendsCache != null && !this.friendsCache.LoginChecksum.HasDifference(this.wrapper.wrapperData))
				{
					Logger.BrainCloud("[BrainCloud.Friends.Fetch]: loaded from cache");
					callback(Response.Success.WithValue(this.friendsCache.Friends));
					return;
				}
				// The cache is dropped before the async work starts, so a fetch that then fails
				// leaves no stale list behind.
				this.friendsCache = null;

				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (!authenticated)
					{
						this.friendsCache = null;
						Logger.BrainCloud("[BrainCloud.Friends.Fetch]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<List<SocialUser>>(null));
						return;
					}
					if (!Toolbox.IsNetworkAvailable())
					{
						Logger.BrainCloud("[BrainCloud.Friends.Fetch] No network connection");
						callback(Response.NoNetworkConnection.WithValue<List<SocialUser>>(null));
						return;
					}

					// This snapshot is compared with the live login data twice, after reading the
					// social users and after the server reply, so friends fetched for one user are
					// never returned or cached once another user has logged in.
					var loginChecksum = this.wrapper.wrapperData.Copy();

					// ToList builds a new list, so adding Me below does not change the database's
					// own collection.
					var onlineFriends = The.SocialDatabase.Users.ToList();

					if (wrapper.wrapperData.HasDifference(loginChecksum))
					{
						Logger.BrainCloud("[BrainCloud.Friends.Fetch]: user has changed");
						callback(Response.Error.WithValue<List<SocialUser>>(null));
						return;
					}

					if (onlineFriends == null)
					{
						Logger.BrainCloud("[BrainCloud.Friends.Fetch]: failed to fetch friends from rave");
						callback(Response.Error.WithValue<List<SocialUser>>(null));
						return;
					}

					if (includeSelf)
					{
						onlineFriends.Add(The.SocialDatabase.Me);
					}

					// With nothing to resolve, success is reported with the empty list and no
					// server call is made.
					if (onlineFriends.Count == 0)
					{
						Logger.BrainCloud("[BrainCloud.Friends.Fetch]: No friends");
						callback(Response.Success.WithValue(onlineFriends));
						return;
					}

					var mapRaveIdToUser = new Dictionary<string, SocialUser>();

					foreach (var user in onlineFriends)
					{
						// When included, the player's own entry may have no RaveId, so the
						// logged-in RaveId from wrapperData is used as its key; with duplicate
						// RaveIds the later user replaces the earlier one.
						var raveId = includeSelf && user.RaveId == null && user == The.SocialDatabase.Me
							? this.wrapper.wrapperData.RaveId
							: user.RaveId;

						mapRaveIdToUser[raveId] = user;
					}

					FetchBrainCloudDataForRaveIds(mapRaveIdToUser.Keys.ToList(), (apiResult) =>
					{
						if (!apiResult.Item1.IsSuccess)
						{
							Logger.BrainCloud("[BrainCloud.Friends.Fetch]: failed to get BrainCloudIds");
							callback(apiResult.Item1.WithValue<List<SocialUser>>(null));
							return;
						}

						var friends = new List<SocialUser>();
						// Only users the server returned end up in the result, so friends with no
						// brainCloud record are dropped; BrainCloudId is written onto the shared
						// SocialUser objects themselves.
						foreach (var brainCloudUserData in apiResult.Item2)
						{
							var user = mapRaveIdToUser[brainCloudUserData.RaveId];
							user.BrainCloudId = brainCloudUserData.BrainCloudId;
							friends.Add(user);
						}
						if (wrapper.wrapperData.HasDifference(loginChecksum))
						{
							Logger.BrainCloud("[BrainCloud.Friends.Fetch]: user has changed");
							callback(Response.Error.WithValue<List<SocialUser>>(null));
							return;
						}

						friendsCache = new FriendsCache
						{
							LoginChecksum = loginChecksum,
							Friends = friends,
						};

						Logger.BrainCloud("[BrainCloud.Friend.Fetch.Success]");
						callback(Response.Success.WithValue(friends));
					});
				});
			}

			/// <summary>
			/// After the network and auth checks, the RaveIds are sent as a JSON request to a
			/// server script, and the parsed BrainCloudUserData list goes to the callback. A
			/// service failure is turned into a Response from its reason code.
			/// </summary>
			public void FetchBrainCloudDataForRaveIds(
				List<string> raveIds,
				Action<(Response, List<BrainCloudUserData>)> callback
			)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.FetchBrainCloudIdForRaveIds] No network connection");
					callback(Response.NoNetworkConnection.WithValue<List<BrainCloudUserData>>(null));
					return;
				}

				var request = new FetchBrainCloudDataForRaveIdsRequestData { RaveIds = raveIds, };

				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (authenticated)
					{
						this.wrapper.client.ScriptService.RunScript(
							"profiles_fetchBrainCloudDataForRaveIds",
							Toolbox.WriteToJsonString(this.wrapper.Persistence, request),
							new SuccessCallback((string jsonResponse, object cbObject) =>
							{
								// Parsing runs on a thread-pool task, so the callback is invoked
								// on a background thread, not on the thread that called this
								// method.
								var task = System.Threading.Tasks.Task.Run(() =>
								{
									Logger.BrainCloud("[BrainCloud.FetchBrainCloudIdForRaveIds.Response]: " + jsonResponse);
									var data = this.wrapper.Persistence.ReadFromString<FetchBrainCloudDataForRaveIdsResponse>(jsonResponse);
									if (data.IsOk() && data.Data.Response != null)
									{
										Logger.BrainCloud("[BrainCloud.FetchBrainCloudIdForRaveIds.Success]");
										callback(Response.Success.WithValue(data.Data.Response));
									}
									else
									{
										Logger.BrainCloud("[BrainCloud.FetchBrainCloudIdForRaveIds.Fail]:");
										callback(Response.Error.WithValue<List<BrainCloudUserData>>(null));
									}
								});
								Toolbox.LogExceptions(task);
								// OnlyOnFaulted runs this continuation only when the task threw,
								// for example during parsing, so that the caller still gets a
								// callback built from the exception.
								task.ContinueWith((t) =>
								{
									Logger.BrainCloud($"[BrainCloud.FetchBrainCloudIdForRaveIds.Exception] : {t.Exception}");
									callback(Response.FromException(t.Exception).WithValue<List<BrainCloudUserData>>(null));
								}, TaskContinuationOptions.OnlyOnFaulted);
							}),
							new FailureCallback((status, reasonCode, jsonError, cbObject) =>
							{
								Logger.BrainCloud($"[BrainCloud.FetchBrainCloudIdForRaveIds.ServiceError]: {status} {reasonCode} {jsonError}");
								callback(Response.FromReasonCode(jsonError, reasonCode).WithValue<List<BrainCloudUserData>>(null));
							}), null
						);
					}
					else
					{
						Logger.BrainCloud("[BrainCloud.FetchBrainCloudIdForRaveIds]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<List<BrainCloudUserData>>(null));
					}
				});
			}
		}
	}
}
