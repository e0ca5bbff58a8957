/*
 * Sends tournament score and leaderboard requests to brainCloud and defines the JSON shapes that
 * go to and come back from its services, mapped field by field with Yuzu attributes. Each of the
 * three request methods follows the same order: check the network, call
 * wrapper.EnsureAuthenticated, then issue the request with a success and a failure delegate. The
 * success delegate parses the reply inside Task.Run, so the caller's callback can run on a
 * thread-pool thread. Failures are reported as Response values rather than thrown.
 */
using System;
using System.Collections.Generic;
using BrainCloud;
using System.Threading.Tasks;
using Yuzu;
using Task = System.Threading.Tasks.Task;
using Match.Avatars;
using Match.Tournament;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public partial class BrainCloudTournamentApi
		{
			/// <summary>
			/// Reports the outcome only through callback. The name is cut to its first 40
			/// characters: a 55-character name is sent as 40, a 12-character name unchanged.
			/// </summary>
			public void PostScore(TournamentProgress progress, IPlayer player, Action<Response> callback)
			{
				// The network check comes before authentication, so an offline device gets
				// NoNetworkConnection at once and no login is attempted.
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.Tournaments.PostScore] No network connection");
					callback(Response.NoNetworkConnection);
					return;
				}
				// The request is built before authentication. Math.Min keeps Substring in range
				// when the name is shorter than 40 characters.
				TournamentPostScoreData request = new TournamentPostScoreData
				{
					TournamentLeaderboardId = progress.TournamentData.TableName,
					Score = player.Score,
					UserName = player.Name.Substring(0, Math.Min(player.Name.Length, 40)),
					IsCheater = player.IsCheater,
					IsNameGenerated = player.IsNameGenerated,
					RaveId = player.RaveId
				};
				// EnsureAuthenticated hands back a single bool. The script call below is made only
				// when it is true.
				wrapper.EnsureAuthenticated(delegate (bool authenticated)
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.Tournaments.PostScore]: Not authenticated");
						callback(Response.NotAuthenticated);
					}
					else
					{
						SuccessCallback success = delegate (string jsonResponse, object cbObject)
						{
							// Parsing runs in Task.Run, so the callback below is invoked on a
							// thread-pool thread, not on the thread that delivered the brainCloud
							// reply.
							Task task = Task.Run(delegate
							{
								Logger.BrainCloud("[BrainCloud.Tournaments.PostScore.Response]: " + jsonResponse);
								TournamentPostScoreResponse tournamentPostScoreResponse = wrapper.Persistence.ReadFromString<TournamentPostScoreResponse>(jsonResponse);
								// Both the envelope check and the script's own boolean must pass.
								// A reply with status 200 and success true but response false is
								// still reported as Error.
								if (tournamentPostScoreResponse.IsOk() && tournamentPostScoreResponse.Data.Response)
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.PostScore.Success]");
									callback(Response.Success);
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.PostScore.Fail]");
									callback(Response.Error);
								}
							});
							Toolbox.LogExceptions(task);
							// OnlyOnFaulted limits this continuation to a task body that threw,
							// whether in parsing or inside callback itself. t.Exception is the
							// AggregateException wrapping that throw.
							task.ContinueWith(delegate (Task t)
							{
								Logger.BrainCloud($"[BrainCloud.Tournaments.PostScore.Exception] : {t.Exception}");
								callback(Response.FromException(t.Exception));
							}, TaskContinuationOptions.OnlyOnFaulted);
						};
						// Service-level failures arrive here without a JSON body to parse. The
						// reason code and error text are turned into a Response by
						// Response.FromReasonCode.
						FailureCallback failure = delegate (int status, int reasonCode, string jsonError, object cbObject)
						{
							Logger.BrainCloud($"[BrainCloud.Tournaments.PostScore.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode));
						};
						// The score goes through the cloud script "tournaments_postScore", with
						// the request serialized by the wrapper's Persistence.
						wrapper.client.ScriptService.RunScript("tournaments_postScore", Toolbox.WriteToJsonString(wrapper.Persistence, request), success, failure);
					}
				});
			}

			/// <summary>
			/// The list in the callback is null on every non-success path. On success it is a fresh
			/// list, which may be empty.
			/// </summary>
			public void FetchLeaderboard(string leaderboardId, Action<(Response, List<Player>)> callback)
			{
				// As in PostScore, an offline device is answered before any authentication round
				// trip, here with a null player list.
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.Tournaments.FetchLeaderboard] No network connection");
					callback(Response.NoNetworkConnection.WithValue<List<Player>>(null));
					return;
				}
				TournamentFetchLeaderboardData request = new TournamentFetchLeaderboardData
				{
					TournamentLeaderboardId = leaderboardId
				};
				wrapper.EnsureAuthenticated(delegate (bool authenticated)
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.Tournaments.FetchLeaderboard]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<List<Player>>(null));
					}
					else
					{
						SuccessCallback success = delegate (string jsonResponse, object cbObject)
						{
							Task task = Task.Run(delegate
							{
								Logger.BrainCloud("[BrainCloud.Tournaments.FetchLeaderboard.Response]: " + jsonResponse);
								TournamentFetchLeaderboardResponse tournamentFetchLeaderboardResponse = wrapper.Persistence.ReadFromString<TournamentFetchLeaderboardResponse>(jsonResponse);
								// Only a null response array counts as failure. An empty array
								// passes and yields Success with an empty list.
								if (tournamentFetchLeaderboardResponse.IsOk() && tournamentFetchLeaderboardResponse.Data.Response != null)
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.FetchLeaderboard.Success]");
									List<Player> list = new List<Player>();
									// Entries are deduplicated by RaveId, keeping the first one in
									// server order. For entries A (rank 1), B (rank 2), A (rank
									// 3), two players come back, and A keeps rank 1.
									HashSet<string> hashSet = new HashSet<string>();
									// An entry whose Data is null throws here. That faults the
									// task, so the caller gets the FromException response instead
									// of a list.
									foreach (BrainCloudTournamentUserData item in tournamentFetchLeaderboardResponse.Data.Response)
									{
										if (!hashSet.Contains(item.Data.RaveId))
										{
											// Id gets the suffix ":rave", so RaveId "abc" becomes
											// "abc:rave". Environment is 'Q' in the QA execution
											// environment and 'P' otherwise, and is checked again
											// for each entry.
											Player player = new Player
											{
												Id = item.Data.RaveId + ":rave",
												Score = item.Score,
												Rank = item.Rank,
												Name = item.Data.Name,
												IsNameGenerated = item.Data.IsNameGenerated,
												IsCheater = item.Data.IsCheater,
												Environment = (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.QA) ? 'Q' : 'P'
											};
											list.Add(player);
											hashSet.Add(item.Data.RaveId);
										}
									}
									callback(Response.Success.WithValue(list));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.FetchLeaderboard.Fail]:");
									callback(Response.Error.WithValue<List<Player>>(null));
								}
							});
							Toolbox.LogExceptions(task);
							// Same fault handling as in PostScore. The list is null here because
							// parsing or the callback threw.
							task.ContinueWith(delegate (Task t)
							{
								Logger.BrainCloud($"[BrainCloud.Tournaments.FetchLeaderboard.Exception] : {t.Exception}");
								callback(Response.FromException(t.Exception).WithValue<List<Player>>(null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						};
						FailureCallback failure = delegate (int status, int reasonCode, string jsonError, object cbObject)
						{
							Logger.BrainCloud($"[BrainCloud.Tournaments.FetchLeaderboard.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode).WithValue<List<Player>>(null));
						};
						wrapper.client.ScriptService.RunScript("tournaments_getLeaderboard", Toolbox.WriteToJsonString(wrapper.Persistence, request), success, failure);
					}
				});
			}
			/// <summary>
			/// Works only in the QA environment. Elsewhere it records an exception with Crashlytics
			/// and returns without ever invoking callback, so a caller waiting on the callback gets
			/// no answer.
			/// </summary>
			public void RemoveScoreCheat(string leaderboardId, int versionId, Action<Response> callback)
			{
				if (!Toolbox.QAEnvironment())
				{
					Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore] Trying to remove score in non QA environment");
					Crashlytics.RecordException(new TryingToRemoveScoreInNonQAEnvironmentException());
					return;
				}
				// The environment check runs before the network check, so outside QA nothing is
				// reported, even when offline.
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore] No network connection");
					callback(Response.NoNetworkConnection);
					return;
				}
				wrapper.EnsureAuthenticated(delegate (bool authenticated)
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore]: Not authenticated");
						callback(Response.NotAuthenticated);
					}
					else
					{
						SuccessCallback success = delegate (string jsonResponse, object cbObject)
						{
							// This task is neither passed to Toolbox.LogExceptions nor given a
							// fault continuation. A throw inside it never reaches callback.
							Task.Run(delegate
							{
								Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore.Response]: " + jsonResponse);
								// TournamentResetScoreResponse.IsOk checks only status 200 and a
								// non-null Data. Removing zero scores still counts as Success.
								if (wrapper.Persistence.ReadFromString<TournamentResetScoreResponse>(jsonResponse).IsOk())
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore.Success]");
									callback(Response.Success);
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.RemoveScore.Fail]:");
									callback(Response.Error);
								}
							});
						};
						FailureCallback failure = delegate (int status, int reasonCode, string jsonError, object cbObject)
						{
							Logger.BrainCloud($"[BrainCloud.Tournaments.RemoveScore.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode));
						};
						// This call goes straight to the leaderboard service, addressed by
						// leaderboard id and version, not through a cloud script.
						wrapper.client.LeaderboardService.RemovePlayerScore(leaderboardId, versionId, success, failure);
					}
				});
			}
			/// <summary>
			/// Thrown at nobody: it is only created to be recorded when RemoveScoreCheat is called
			/// outside QA.
			/// </summary>
			protected class TryingToRemoveScoreInNonQAEnvironmentException : Exception
			{
				public TryingToRemoveScoreInNonQAEnvironmentException() : base("Try to remove score in non QA environment.")
				{
				}
			}
		}
		/// <summary>
		/// Common reply envelope: a top-level status and a data object holding the payload under
		/// "response" and a "success" flag. Most response types below derive from it with their
		/// payload type.
		/// </summary>
		public class BrainCloudResponse<T>
		{
			[YuzuMember("data")]
			public BrainCloudResponseData<T> Data;

			[YuzuMember("status")]
			public int Status;

			/// <summary>
			/// All three conditions must hold: HTTP-style status 200, a data object, and success
			/// true. A 200 with no data or with success false is not OK.
			/// </summary>
			public bool IsOk()
			{
				return Status == 200 && Data != null && Data.Success;
			}
		}

		public class BrainCloudResponseData<T>
		{
			[YuzuMember("response")]
			public T Response;

			[YuzuMember("success")]
			public bool Success;
		}

		/// <summary>
		/// Authentication replies are checked without a success flag. Status 200 and any data
		/// object are enough for IsOk.
		/// </summary>
		public class BrainCloudAuthenticationResponse
		{
			[YuzuMember("data")]
			public BrainCloudAuthenticationResponseData Data;

			[YuzuMember("status")]
			public int Status;

			public bool IsOk()
			{
				return Status == 200 && Data != null;
			}
		}

		public class BrainCloudAuthenticationResponseData
		{
			[YuzuMember("incoming_events")]
			public List<IncomingEvent> IncomingEvents;
		}

		/// <summary>
		/// One entry of the incoming_events list in an authentication reply. eventData is kept as
		/// an untyped dictionary.
		/// </summary>
		public class IncomingEvent
		{
			[YuzuMember("gameId")]
			public string GameId;

			[YuzuMember("createdAt")]
			public long CreatedAt;

			[YuzuMember("eventId")]
			public string EventId;

			[YuzuMember("fromPlayerId")]
			public string FromPlayerId;

			[YuzuMember("toPlayerId")]
			public string ToPlayerId;

			[YuzuMember("eventType")]
			public string EventType;

			[YuzuMember("evId")]
			public string EvId;

			[YuzuMember("eventData")]
			public Dictionary<string, object> EventData;
		}

		/// <summary>
		/// The payload has its own status field, separate from the envelope's status, so the two
		/// can differ.
		/// </summary>
		private class DownloadProgressResponse : BrainCloudResponse<DownloadProgressResponseData>
		{
		}

		private class DownloadProgressResponseData
		{
			[YuzuMember("progress")]
			public GameProgress Progress;

			[YuzuMember("protobufProgress")]
			public string ProtobufProgress;

			[YuzuMember("status")]
			public int Status;
		}

		public class ClientInfo
		{
			[YuzuMember("platform")]
			public string Platform;
			[YuzuMember("version")]
			public string Version;
		}

		/// <summary>
		/// Keys here are PascalCase ("Progress", "Cities", ...), unlike the camelCase keys
		/// elsewhere. They must match the receiving script exactly as written.
		/// </summary>
		public class SaveProgressData
		{
			[YuzuMember("Progress")]
			public GameProgress Progress;

			[YuzuMember("Cities")]
			public List<CityItem> Cities;

			[YuzuMember("ProgressDataForPhpServer")]
			public ProgressDataForPhpServer ProgressDataForPhpServer;

			[YuzuMember("ClientInfo")]
			public ClientInfo ClientInfo;

			[YuzuMember("SummaryFriendData")]
			public SummaryFriendData SummaryFriendData;
		}

		public class BrainCloudListFriendResponse
		{
			[YuzuMember("data")]
			public BrainCloudListFriendResponseData Data;

			[YuzuMember("status")]
			public int Status;

			public bool IsOk()
			{
				return Status == 200 && Data != null;
			}
		}

		public class BrainCloudListFriendResponseData
		{
			[YuzuMember("friends")]
			public List<BrainCloudFriend> Friends;
		}

		public class BrainCloudFriend
		{
			[YuzuMember("playerId")]
			public string PlayerId;

			[YuzuMember("summaryFriendData")]
			public SummaryFriendData SummaryFriendData;

			[YuzuMember("externalData")]
			public FriendExternalData ExternalData;
		}

		public class FriendExternalData
		{
			[YuzuMember("Facebook")]
			public FacebookFriend Facebook;
		}

		public class FacebookFriend
		{
			[YuzuMember("pictureUrl")]
			public string PictureURL;

			[YuzuMember("name")]
			public string Name;

			[YuzuMember("externalId")]
			public string ExternalId;
		}

		public class SummaryFriendData
		{
			[YuzuMember("raveId")]
			public string RaveId;

			[YuzuMember("updateTimeStamp")]
			public long UpdateTimeStamp;

			[YuzuMember("currentCity")]
			public string CurrentCity;

			[YuzuMember("currentLevel")]
			public int CurrentLevel;

			[YuzuMember("lastUnstuck")]
			public long LastUnstuckTimestamp;

			[YuzuMember("daysWithoutWin")]
			public int DaysWithoutWin;

			[YuzuMember("avatarData")]
			public AvatarData AvatarData;
		}

		public class ProgressDataForPhpServer
		{
			[YuzuMember("profile")]
			public string Profile;

			[YuzuMember("profile_version")]
			public string ProfileVersion;

			[YuzuMember("fb_id")]
			public string FacebookId;

			[YuzuMember("username")]
			public string UserName;

			[YuzuMember("email")]
			public string Email;
		}

		public class CityItem
		{
			/// <summary>
			/// YuzuOptional lets the key be absent on read, in which case Id keeps its default of
			/// 0.
			/// </summary>
			[YuzuOptional("Id")]
			public int Id;

			[YuzuMember("Data")]
			public CityData Data;
		}

		public class SaveProgressResponse : BrainCloudResponse<SaveProgressResponseData>
		{
		}

		/// <summary>
		/// Per-item save results: city results keyed by integer id, reskinnable city results keyed
		/// by string, plus one result for the progress entity.
		/// </summary>
		public class SaveProgressResponseData
		{
			[YuzuMember("cityDataResponseMap")]
			public Dictionary<int, SaveProgressItemResult> CityDataResponseMap;

			[YuzuMember("reskinnableCityDataResponseMap")]
			public Dictionary<string, SaveProgressItemResult> ReskinnableCityDataResponseMap;

			[YuzuMember("progressResponse")]
			public SaveProgressItemResult ProgressResponse;
		}

		public class SaveProgressItemResult
		{
			[YuzuMember("entityId")]
			public string EntityId;

			[YuzuMember("version")]
			public int Version;

			[YuzuMember("error")]
			public string Error;
		}

		private class DeleteUserRequestData
		{
			[YuzuMember("requestId")]
			public string RequestId;
		}

		private class DeleteUserRequestsData
		{
			[YuzuMember("requestIds")]
			public List<string> RequestIds;
		}

		private class DeleteUserRequestsResponse : BrainCloudResponse<List<bool>>
		{
		}

		private class DeleteUserRequestResponse : BrainCloudResponse<bool>
		{
		}

		private class FetchUserRequestsResponse : BrainCloudResponse<List<UserRequestData>>
		{
		}

		private class SendUserRequestResponse : BrainCloudResponse<bool>
		{
		}

		private class UpdateUserRequestsResponse : BrainCloudResponse<Dictionary<string, bool>>
		{
		}

		private class SendUserRequestData
		{
			[YuzuMember("userRequest")]
			public UserRequestData UserRequest;

			[YuzuMember("receiverRaveId")]
			public string ReceiverRaveId;
		}

		public class UserRequestData
		{
			[YuzuMember("id")]
			public string Id;

			[YuzuMember("type")]
			public string Type;

			[YuzuMember("from")]
			public UserData From;

			[YuzuMember("time")]
			public long Time;

			[YuzuMember("deliveredAtTime")]
			public long DeliveredAtTime;

			/// <summary>
			/// This field has no Yuzu attribute, so it is not part of the mapped JSON and is only
			/// set and read in memory.
			/// </summary>
			public bool WasDelivered;
		}

		private class UpdateUserRequestsData
		{
			[YuzuMember("requests")]
			public List<UserRequestData> Requests;
		}

		public class UserData
		{
			[YuzuMember("raveId")]
			public string RaveId;

			[YuzuMember("avatar")]
			public string Avatar;

			[YuzuMember("name")]
			public string Name;
		}

		public class RegisterUserInTournamentData
		{
			[YuzuMember("name")]
			public string Name;

			[YuzuMember("league")]
			public int League;

			[YuzuMember("subleague")]
			public int Subleague;

			[YuzuMember("startTime")]
			public string StartTime;

			[YuzuMember("endTime")]
			public string EndTime;

			[YuzuMember("groupSize")]
			public int GroupSize;
		}

		public class RegisterUserInTournamentResponseData
		{
			[YuzuMember("groupIndex")]
			public int GroupIndex;
			[YuzuMember("name")]
			public string Name;
			[YuzuMember("status")]
			public int Status;
		}

		public class RegisterUserInTournamentResponse : BrainCloudResponse<RegisterUserInTournamentResponseData>
		{
		}

		/// <summary>
		/// Sent to "tournaments_postScore". The C# names differ from the keys: UserName goes out as
		/// "name", IsCheater as "cheater", IsNameGenerated as "fakename".
		/// </summary>
		public class TournamentPostScoreData
		{
			[YuzuMember("tournamentLeaderboardId")]
			public string TournamentLeaderboardId;

			[YuzuMember("name")]
			public string UserName;
			[YuzuMember("score")]
			public long Score;
			[YuzuMember("cheater")]
			public bool IsCheater;
			[YuzuMember("fakename")]
			public bool IsNameGenerated;
			[YuzuMember("raveId")]
			public string RaveId;
		}

		/// <summary>
		/// The payload is the single boolean that PostScore requires to be true.
		/// </summary>
		public class TournamentPostScoreResponse : BrainCloudResponse<bool>
		{
		}

		public class TournamentFetchLeaderboardData
		{
			[YuzuMember("tournamentLeaderboardId")]
			public string TournamentLeaderboardId;
		}

		/// <summary>
		/// Reply to RemovePlayerScore. It has no success flag, so IsOk relies only on status and
		/// the presence of data.
		/// </summary>
		public class TournamentResetScoreResponse
		{
			[YuzuMember("data")]
			public TournamentResetScoreData Data;
			[YuzuMember("status")]
			public int Status;

			public bool IsOk()
			{
				return Status == 200 && Data != null;
			}
		}

		public class TournamentResetScoreData
		{
			[YuzuMember("numScoresRemoved")]
			public long ScoresRemoved;
		}

		/// <summary>
		/// One leaderboard row as returned by "tournaments_getLeaderboard". The custom fields
		/// posted with the score come back nested under "data".
		/// </summary>
		public class BrainCloudTournamentUserData
		{
			[YuzuMember("score")]
			public long Score;
			[YuzuMember("data")]
			public TournamentCustomUserData Data;
			[YuzuMember("rank")]
			public int Rank;
		}

		public class TournamentCustomUserData
		{
			[YuzuMember("raveId")]
			public string RaveId;
			[YuzuMember("name")]
			public string Name;
			[YuzuMember("cheater")]
			public bool IsCheater;
			[YuzuMember("fakename")]
			public bool IsNameGenerated;
		}

		public class TournamentFetchLeaderboardResponse : BrainCloudResponse<List<BrainCloudTournamentUserData>>
		{
		}

		public class FetchLevelLeaderboardData
		{
			[YuzuMember("leaderboardId")]
			public string LeaderboardId;

			[YuzuMember("players")]
			public List<string> Players;
		}

		public class LevelLeaderboardUserData
		{
			[YuzuMember("score")]
			public long Score;
			[YuzuMember("playerId")]
			public string BrainCloudId;
			[YuzuMember("summaryFriendData")]
			public SummaryFriendData SummaryFriendData;
		}

		public class FetchLevelLeaderboardResponse : BrainCloudResponse<List<LevelLeaderboardUserData>>
		{
		}

		public class FetchBrainCloudDataForRaveIdsRequestData
		{
			[YuzuMember("raveIds")]
			public List<string> RaveIds;
		}

		public class BrainCloudUserData
		{
			[YuzuMember("playerId")]
			public string BrainCloudId;
			[YuzuMember("raveId")]
			public string RaveId;
		}

		public class FetchBrainCloudDataForRaveIdsResponse : BrainCloudResponse<List<BrainCloudUserData>>
		{
		}

		public class SyncLastActiveTimestampData
		{
			/// <summary>
			/// The initializer runs at construction. Each instance carries the TimeServer time of
			/// its creation in Unix milliseconds, unless overwritten before serialization.
			/// </summary>
			[YuzuMember("timestamp")]
			public long Timestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime());
		}

		public class PostLevelLeaderboardScoresRequest
		{
			[YuzuMember("levelLeaderboardScores")]
			public Dictionary<string, int> LevelLeaderboardScores;
			[YuzuMember("raveId")]
			public string RaveId;
		}

		public class PostLevelLeaderboardScoresResponseData
		{
			[YuzuMember("levelLeaderboardUpdatesResponse")]
			public Dictionary<string, int> LevelLeaderboardUpdatesResponse;
		}

		public class PostLevelLeaderboardScoresResponse : BrainCloudResponse<PostLevelLeaderboardScoresResponseData>
		{
		}

		public class ExportFile
		{
			[YuzuMember("appId")]
			public string AppId;
			[YuzuMember("profileId")]
			public string ProfileId;
			[YuzuMember("time")]
			public string Time;
			[YuzuMember("credentials")]
			public List<Credential> Credentials;
			[YuzuMember("customEntities")]
			public CustomEntities CustomEntities;
		}

		public class CustomEntities
		{
			[YuzuMember("progress")]
			public List<CustomEntity<GameProgress>> Progress;
			[YuzuMember("cityData")]
			public List<CustomEntity<BrainCloudCityData>> CityData;
		}

		[SkipSchemaGeneration]
		public class BrainCloudCityData : CityData
		{
			/// <summary>
			/// DonotSerialize always returns false, so CityId is read when present in JSON but
			/// never written out.
			/// </summary>
			[YuzuSerializeIf("DonotSerialize")]
			[YuzuOptional("cityId")]
			public object CityId;

			public bool DonotSerialize()
			{
				return false;
			}

			/// <summary>
			/// Round-trips this object through JSON with the shared Persistence to produce a plain
			/// CityData. Because CityId is never serialized, it is dropped in the result.
			/// </summary>
			public CityData ToCityData()
			{
				string content = Toolbox.WriteToJsonString(The.BrainCloud.Persistence, this);
				return The.BrainCloud.Persistence.ReadFromString<CityData>(content);
			}

			/// <summary>
			/// Static form of the serialize-if check. It casts the instance and defers to
			/// DonotSerialize, so it returns false for every BrainCloudCityData.
			/// </summary>
			public static bool Yuzu_DonotSerialize_Static(object instance, object value)
			{
				return ((BrainCloudCityData)instance).DonotSerialize();
			}
		}

		/// <summary>
		/// Generic wrapper matching a brainCloud custom entity record. Metadata sits beside the
		/// typed payload under "data".
		/// </summary>
		public class CustomEntity<TData>
		{
			[YuzuMember("entityId")]
			public string EntityId;
			[YuzuMember("version")]
			public long Version;
			[YuzuMember("createdAt")]
			public long CreatedAt;
			[YuzuMember("updatedAt")]
			public long UpdatedAt;
			[YuzuMember("entityType")]
			public string EntityType;
			[YuzuMember("data")]
			public TData Data;
		}

		public class Credential
		{
			[YuzuMember("externalId")]
			public string ExtrenalId;
			[YuzuMember("authenticationType")]
			public string AuthenticationType;
			[YuzuMember("authSubType")]
			public string AuthSubType;
			[YuzuMember("lastUsed")]
			public long LastUsed;
		}
		private class Checksums
		{
			[YuzuMember("Remote")]
			public int Remote;

			[YuzuMember("Local")]
			public int Local;

			[YuzuMember("Current")]
			public int Current;

			[YuzuMember("LastSyncRemote")]
			public int LastSyncRemote;

			[YuzuMember("LastSyncLocal")]
			public int LastSyncLocal;
		}

		/// <summary>
		/// AnonymousId and ProfileId start as empty strings, but RaveId starts as null.
		/// </summary>
		private class WrapperData
		{
			[YuzuMember]
			public string AnonymousId = "";

			[YuzuMember]
			public string ProfileId = "";

			[YuzuMember]
			public string RaveId;

			/// <summary>
			/// Copies the three string references into a new instance. Changing the copy's fields
			/// later does not affect the original.
			/// </summary>
			public WrapperData Copy()
			{
				return new WrapperData
				{
					AnonymousId = AnonymousId,
					ProfileId = ProfileId,
					RaveId = RaveId
				};
			}

			/// <summary>
			/// Returns true if any of the three ids differs, compared by string value. With equal
			/// AnonymousId and ProfileId, RaveId null against "x" still returns true.
			/// </summary>
			public bool HasDifference(WrapperData other)
			{
				if (!(AnonymousId != other.AnonymousId) && !(ProfileId != other.ProfileId))
				{
					return RaveId != other.RaveId;
				}
				return true;
			}
		}

		/// <summary>
		/// Immutable holder for the status, reason code and error JSON given to a failure delegate.
		/// </summary>
		private class BCError
		{
			public readonly int Status;

			public readonly int Reason;

			public readonly string Json;

			public BCError(int status, int reason, string json)
			{
				Status = status;
				Reason = reason;
				Json = json;
			}
		}
		public class UnknownStatusErrorDuringDownloadProgressException : Exception
		{
			public UnknownStatusErrorDuringDownloadProgressException() : base("Unknown status for downloading progress")
			{
			}
		}

		public class BrainCloudErrorDuringDownloadProgressException : Exception
		{
			public BrainCloudErrorDuringDownloadProgressException() : base("BrainCloud error during download progress")
			{
			}
		}

		public class ScriptErrorDuringDownloadProgressException : Exception
		{
			public ScriptErrorDuringDownloadProgressException() : base("Script error duting download progress")
			{
			}
		}

		/// <summary>
		/// The only download-progress exception here that carries an inner exception, passed
		/// straight to the base constructor.
		/// </summary>
		public class ClientErrorDuringDownloadProgressException : Exception
		{
			public ClientErrorDuringDownloadProgressException(Exception e) : base("Client error during download progress", e)
			{
			}
		}
	}
}
