/*
 * Handles per-level leaderboards on brainCloud: it builds leaderboard ids from a city and level,
 * posts the player's level scores, and fetches a leaderboard made up of the player's friends.
 * FetchFriendsLeaderboard first asks FriendsApi.FetchFriends for friends including the player.
 * FetchLeaderboardForGivenFriends then requests scores for their brainCloud ids and joins each
 * returned entry back to its SocialUser. Each server call checks network and authentication, then
 * runs a named server script. The reply is parsed on a thread-pool task, and any exception thrown
 * there is passed to the callback.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Match.Tournament;
using Yuzu;
using BrainCloud;
using Match.LevelLeaderboards;
using Match.Social;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public class BrainCloudLevelLeaderboardsApi
		{
			private readonly WELRARIOBrainCloudWrapper wrapper;

			public BrainCloudLevelLeaderboardsApi(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			/// <summary>Starts the level scores' upload loop unless it runs already.</summary>
			public static void SilentlySync() => The.LevelLeaderboardSynchronizer.Start();

			/// <summary>
			/// Both indexes are zero-based and become one-based in the id. With levelIndex 4 and
			/// subLevelIndex 0 the id is "{city}_5_1". With subLevelIndex -1 the real sublevel is
			/// 0, so the id is "{city}_5"; any negative subLevelIndex means the level has no
			/// sublevel.
			/// </summary>
			public static string GetLeaderboardId(City city, int levelIndex, int subLevelIndex)
			{
				var realLevelIndex = levelIndex + 1;
				var realSubLevelIndex = subLevelIndex + 1;
				return realSubLevelIndex <= 0
					? $"{city.Id()}_{realLevelIndex}"
					: $"{city.Id()}_{realLevelIndex}_{realSubLevelIndex}";
			}

			public void PostLevelLeaderboardScores(
				string raveId,
				Dictionary<string, int> scoresToSynchronize,
				Action<(Response, Dictionary<string, int>)> callback
			)
			{
				// An empty score set is reported as Error and no request is sent, so callers get
				// an error result even though nothing failed.
				if (!scoresToSynchronize.Any())
				{
					Logger.BrainCloud($"[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores]: no updates");
					callback(Response.Error.WithValue<Dictionary<string, int>>(null));
					return;
				}
				var request = new PostLevelLeaderboardScoresRequest
				{
					LevelLeaderboardScores = scoresToSynchronize,
					RaveId = raveId,
				};

				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<Dictionary<string, int>>(null));
						return;
					}
					// The scores are bound to the RaveId passed in; if a different user is logged
					// in once authentication finishes, the post is refused rather than sent under
					// the wrong account.
					if (request.RaveId != this.wrapper.wrapperData.RaveId)
					{
						Logger.BrainCloud("[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores.UserChanged]");
						callback(Response.Error.WithValue<Dictionary<string, int>>(null));
						return;
					}

					this.wrapper.client.ScriptService.RunScript(
						"levelLeaderboards_postScores",
						Toolbox.WriteToJsonString(this.wrapper.Persistence, request),
						new SuccessCallback((string jsonResponse, object cbObject) =>
						{
							var task = System.Threading.Tasks.Task.Run(() =>
							{
								Logger.BrainCloud("[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores.Response]: " + jsonResponse);
								var data = this.wrapper.Persistence.ReadFromString<PostLevelLeaderboardScoresResponse>(jsonResponse);
								if (data.IsOk() && data.Data.Response != null)
								{
									// On success the callback receives the server's
									// LevelLeaderboardUpdatesResponse dictionary, not the scores
									// that were sent.
									callback(Response.Success.WithValue(data.Data.Response.LevelLeaderboardUpdatesResponse));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores.Fail]:");
									callback(Response.Error.WithValue<Dictionary<string, int>>(null));
								}
							});
							Toolbox.LogExceptions(task);
							task.ContinueWith((t) =>
							{
								Logger.BrainCloud($"[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores.Exception] : {t.Exception}");
								callback(Response.FromException(t.Exception).WithValue<Dictionary<string, int>>(null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						}),
						new FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.BrainCloud($"[BrainCloud.LevelLeaderboards.PostLevelLeaderboardScores.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode).WithValue<Dictionary<string, int>>(null));
						}), null
					);
				});
			}

			public void FetchFriendsLeaderboard(
				City city,
				int levelIndex,
				int subLevelIndex,
				Action<(Response, List<LevelLeaderboardItem>)> callback
			)
			{
				var leaderboardId = GetLeaderboardId(city, levelIndex, subLevelIndex);

				// includeSelf is true so the player's own score can appear on the board; a failed
				// friends fetch passes its Response through unchanged.
				this.wrapper.FriendsApi.FetchFriends(true, (apiResult) =>
				{
					if (!apiResult.Item1.IsSuccess)
					{
						Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard] Failed to fetch friends");
						callback(apiResult.Item1.WithValue<List<LevelLeaderboardItem>>(null));
						return;
					}

					FetchLeaderboardForGivenFriends(apiResult.Item2, leaderboardId, callback);
				});
			}

			private void FetchLeaderboardForGivenFriends(
				List<SocialUser> friends,
				string leaderboardId,
				Action<(Response, List<LevelLeaderboardItem>)> callback
			)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard] No network connection");
					callback(Response.NoNetworkConnection.WithValue<List<LevelLeaderboardItem>>(null));
					return;
				}

				// Friends without a brainCloud id are left out; if none remain, the result is
				// Error rather than an empty board.
				var brainCloudIds = friends.Select(u => u.BrainCloudId).Where(id => !string.IsNullOrWhiteSpace(id)).ToList();
				if (brainCloudIds == null || brainCloudIds.Count == 0)
				{
					Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard] No friends");
					callback(Response.Error.WithValue<List<LevelLeaderboardItem>>(null));
					return;
				}

				var request = new FetchLevelLeaderboardData
				{
					LeaderboardId = leaderboardId,
					Players = brainCloudIds
				};

				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<List<LevelLeaderboardItem>>(null));
						return;
					}

					this.wrapper.client.ScriptService.RunScript(
						"levelLeaderboards_getLeaderboard",
						Toolbox.WriteToJsonString(this.wrapper.Persistence, request),
						new SuccessCallback((string jsonResponse, object cbObject) =>
						{
							var task = System.Threading.Tasks.Task.Run(() =>
							{
								Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard.Response]: " + jsonResponse);
								var data = this.wrapper.Persistence.ReadFromString<FetchLevelLeaderboardResponse>(jsonResponse);
								if (data.IsOk() && data.Data.Response != null)
								{
									var leaderboardItems = new List<LevelLeaderboardItem>();
									// Each server entry is matched against the friends list by
									// BrainCloudId. Entries with no matching friend are skipped,
									// and the item order follows the server's order.
									foreach (var userData in data.Data.Response)
									{
										foreach (var friend in friends)
										{
											if (userData.BrainCloudId == friend.BrainCloudId)
											{
												// Each item gets a fresh GameProgress: Upgrade
												// receives a label built from the friend's Facebook
												// id and localized name, and the progress is then
												// loaded from the entry's summary data.
												var gameProgress = new GameProgress();
												gameProgress.Upgrade(
													$"fb{friend.FacebookId} - {friend.LocalizedName}"
												);
												gameProgress.LoadProgressFromSummaryData(userData.SummaryFriendData);

												leaderboardItems.Add(
													new LevelLeaderboardItem
													{
														Score = userData.Score,
														Progress = gameProgress,
														User = friend,
													}
												);
												// The search stops at the first matching friend, so
												// each server entry yields at most one item.
												break;
											}
										}
									}
									Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard.Success]");
									callback(Response.Success.WithValue(leaderboardItems));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.LevelLeaderboards.FetchLeaderboard.Fail]:");
									callback(Response.Error.WithValue<List<LevelLeaderboardItem>>(null));
								}
							});
							Toolbox.LogExceptions(task);
							// This continuation runs only if the parsing task threw, and it
							// reports that exception to the caller.
							task.ContinueWith((t) =>
							{
								Logger.BrainCloud($"[BrainCloud.LevelLeaderboards.FetchLeaderboard.Exception] : {t.Exception}");
								callback(Response.FromException(t.Exception).WithValue<List<LevelLeaderboardItem>>(null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						}),
						new FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.BrainCloud($"[BrainCloud.LevelLeaderboards.FetchLeaderboard.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode).WithValue<List<LevelLeaderboardItem>>(null));
						}), null
					);
				});
			}
		}
	}
}
