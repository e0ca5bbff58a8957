/*
 * Sends gifting requests (send, update, delete), team-tournament calls and an account-deletion
 * webhook to remote services, and loads saved game progress from remote storage. The callback
 * methods mostly follow one pattern: check the network, then call EnsureAuthenticated, serialize a
 * request object with Toolbox.WriteToJsonString and Persistence, and run a named cloud script
 * through client.ScriptService (or a custom-entity query). Each reply is deserialized inside
 * Task.Run, so callbacks can arrive on a thread-pool thread; a faulted task is turned into a
 * failure callback by an OnlyOnFaulted continuation. The nested BrainCloudTeamTournamentApi uses
 * the wrapper's client, Persistence and EnsureAuthenticated. DeleteUserAccounts and hcv are
 * coroutines: they yield until async work finishes, and DeleteUserAccounts writes its outcome into
 * the object passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Newtonsoft.Json;
using Lime;
using TravelMatch;
using TravelMatch.Types;
using Match.Social;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		/// <summary>
		/// Reports true or false rather than a Response. Unlike the other calls here, it does not
		/// check the network before authenticating.
		/// </summary>
		public void DeleteUserRequests(List<string> ids, Action<bool> callback)
		{
			// A null or empty id list counts as success. The callback fires with true at once,
			// without authenticating or contacting the server.
			if (ids == null || ids.Any() == false) 
			{
				Logger.Write ("[BrainCloud.DeleteUserRequests] Trying to delete nothing!");
				callback (true);
				return;
			}

			// EnsureAuthenticated passes the authentication outcome to the lambda, so the script
			// only runs once that outcome is known.
			EnsureAuthenticated ((bool authenticated) =>
			{
				if (authenticated)
				{
					var script = "gifting_deleteGiftingEvents";
					var request = new DeleteUserRequestsData 
					{
						RequestIds = ids
					};

					// The ids travel as the RequestIds field of DeleteUserRequestsData, serialized
					// with the same Persistence that later reads the reply.
					var data = Toolbox.WriteToJsonString (Persistence, request);

					client.ScriptService.RunScript (
						scriptName: script, 
						jsonScriptData: data,
						success: (string jsonResponse, object cbObject) => {
							// Parsing and the callback both run on the thread pool. Here ok
							// depends only on the reply envelope's IsOk, not on any payload flag.
							var task = Task.Run(() => {
								//deserialize on background thread
								Logger.Write ("[BrainCloud.DeleteUserRequests.Success]: " + jsonResponse);
								DeleteUserRequestsResponse response = Persistence.ReadFromString<DeleteUserRequestsResponse> (jsonResponse);
								var ok = response.IsOk();
								Logger.Write ($"[BrainCloud.DeleteUserRequests.Success]: {ok}");
								callback (ok);
							});
							// LogExceptions records a fault. The OnlyOnFaulted continuation then
							// reports false for any exception thrown in the task above, such as
							// unreadable JSON.
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.Write ($"[BrainCloud.DeleteUserRequests.Exception]: {t.Exception}");
								callback (false);
							}, TaskContinuationOptions.OnlyOnFaulted);
							},
						failure: (status, reasonCode, jsonError, cbObject) => {
								// This path covers a failed script call, as opposed to a reply
								// that parses but is not OK. It also reports false.
								Logger.Write ($"[BrainCloud.DeleteUserRequests.Fail]: {status} {reasonCode} {jsonError}");
								callback (false);
						}
					);
				}
				else
				{
					Logger.Write ("[BrainCloud.DeleteUserRequests]: user not authenticated");
					callback (false);
				}
			});
		}

		/// <summary>
		/// Sends a request of the given type from the local user to recipientRaveId. Offline, it
		/// returns NoNetworkConnection before trying to authenticate.
		/// </summary>
		public void SendUserRequest(string recipientRaveId, Social.SocialRequestType type, Action<Response> callback)
		{
			if (Toolbox.IsNetworkAvailable () == false)
			{
				Logger.Write ("[BrainCloud.SendUserRequest] No network connection");
				callback (Response.NoNetworkConnection);
				return;
			}

			EnsureAuthenticated ((bool authenticated) =>
			{
				if (authenticated)
				{
					// The sender's name and avatar are null when SocialDatabase or Me is null,
					// because of the ?. chains. Time is TimeServer.GetTime(false) converted to UTC
					// milliseconds by BrainCloud.TimeUtil.
					var req = new UserRequestData 
					{
						Type = type.GetId(),
						From = new UserData {
							RaveId = Toolbox.GetRaveID(),
							Name = The.SocialDatabase?.Me?.Name,
							Avatar = The.SocialDatabase?.Me?.NewPictureUrl,
						},
						Time = BrainCloud.TimeUtil.UTCDateTimeToUTCMillis(TimeServer.GetTime(false)),
					};

					// The receiver's id sits beside the request rather than inside it, so
					// UserRequestData describes only the sender, the type and the time.
					var request = new SendUserRequestData 
					{
						UserRequest = req,
						ReceiverRaveId = recipientRaveId,
					};
					var sendUserRequestDataString = Toolbox.WriteToJsonString(Persistence, request);

					client.ScriptService.RunScript (
						scriptName:"gifting_sendGiftingEvent",
						jsonScriptData: sendUserRequestDataString,
						success: (string jsonResponse, object cbObject) => {
							var task = Task.Run(() => {
								Logger.Write ("[BrainCloud.SendUserRequest.Success]: " + jsonResponse);
								var response = Persistence.ReadFromString<SendUserRequestResponse>(jsonResponse);
								// The request counts as sent only when the envelope is OK and the
								// script's reply is true.
								var ok = response.IsOk() && response.Data.Response;
								Logger.Write ($"[BrainCloud.SendUserRequest.Success]: {ok}");
								callback (ok ? Response.Success : Response.Error);
							});
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.Write ($"[BrainCloud.SendUserRequeset.Exception] : {t.Exception}");
								// A fault inside the task is mapped to a Response by
								// Response.FromException instead of a plain Error.
								callback (Response.FromException (t.Exception));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) => {
							Logger.Write ($"[BrainCloud.SendUserRequest.Fail]: {status} {reasonCode} {jsonError}");
							// Service failures keep the server's reason: Response.FromReasonCode
							// builds the Response from jsonError and reasonCode.
							callback (Response.FromReasonCode (jsonError, reasonCode));
						}
					);
				}
				else
				{
					Logger.Write ("[BrainCloud.SendUserRequest]: Not authenticated");
					callback (Response.NotAuthenticated);
				}
			});
		}

		/// <summary>
		/// Sends the full list of UserRequestData to "gifting_updateGiftingEvents". The callback
		/// receives a Response and a dictionary from the reply, and the dictionary is null on every
		/// path except a parsed reply.
		/// </summary>
		public void UpdateUserRequests(List<UserRequestData> requests, Action<(Response, Dictionary<string, bool>)> callback)
		{
			// The network is checked before the list's length, so an empty list sent offline still
			// yields NoNetworkConnection.
			if (Toolbox.IsNetworkAvailable () == false) {
				Logger.Write ("[BrainCloud.UpdateUserRequests] No network connection");
				callback ((Response.NoNetworkConnection, null));
				return;
			}

			// requests must not be null, because Count is read directly. An empty list returns
			// Success with a null dictionary, without authenticating.
			if (requests.Count == 0)
			{
				Logger.Write ("[BrainCloud.UpdateUserRequests]: Trying to update nothing");
				callback((Response.Success, null));
				return;
			}

			EnsureAuthenticated ((bool authenticated)=>
			{
				if (authenticated)
				{
					var data = new UpdateUserRequestsData
					{
						Requests = requests,
					};
					var updateUserRequestsDataString = Toolbox.WriteToJsonString (Persistence, data);
					client.ScriptService.RunScript (
						scriptName: "gifting_updateGiftingEvents",
						jsonScriptData: updateUserRequestsDataString,
						success: (string jsonResponse, object cbObject) => {
							var task = Task.Run(()=>{
								Logger.Write ("[BrainCloud.UpdateUserRequests.Success]: " + jsonResponse);
								var response = Persistence.ReadFromString<UpdateUserRequestsResponse>( jsonResponse);
								// ok is only logged here. The callback reports Success whenever
								// the reply deserializes, and passes response.Data.Response as the
								// dictionary.
								var ok = response.IsOk();
								Logger.Write ($"[BrainCloud.UpdateUserRequests.Success]: {ok}");
								callback ((Response.Success, response.Data.Response));
							});
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.Write ($"[BrainCloud.UpdateUserRequests.Exception]: {t.Exception}");
								callback ((Response.FromException(t.Exception), null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) => {
							Logger.Write ($"[BrainCloud.UpdateUserRequests.Fail]: {status} {reasonCode} {jsonError}");
							callback ((Response.FromReasonCode(jsonError, reasonCode), null));						}
					);
				}
				else
				{
					Logger.Write ("[BrainCloud.UpdateUserRequests]: Not authenticated");
					callback ((Response.NotAuthenticated, null));
				}
			});
		}
		#region Webhooks

		/// <summary>
		/// Coroutine that posts raveId plus the Leanplum app id and key to a deletion webhook. It
		/// waits for the reply and stores a DeleteUserAccountsTaskResult in
		/// deletedUserTaskResult.Value. The caller must run the enumerator to its end before
		/// reading Value.
		/// </summary>
		public System.Collections.Generic.IEnumerator<object> DeleteUserAccounts(string raveId, Lime.TaskResult<DeleteUserAccountsTaskResult> deletedUserTaskResult)
		{
			Logger.BrainCloud("Deleting User Accounts for Rave ID: {0}", raveId);

			// The URL is chosen by the execution environment's enum value plus one. An environment
			// whose value is 0, for example, reads WebhookURLs[1].
			var url = WebhookURLs[(int)Toolbox.GetExecutionEnvironment ()+1];

			var jParams = new Newtonsoft.Json.Linq.JObject
			{
				["externalId"] = raveId,
				["leanplumAppId"] = The.LeanplumManager.LeanplumAppId,
				["leanplumClientKey"] = The.LeanplumManager.LeanplumAccessKey
			};

			var deleteWebhookTask = GameHttpClient.Instance.PostJson (url, jParams, default);

			// Toolbox.YieldUntilIsCompleted suspends the coroutine until the POST task finishes,
			// so Result below is read only after completion.
			yield return Toolbox.YieldUntilIsCompleted (deleteWebhookTask);

			// These defaults are what the result reports when the HTTP call fails: every flag
			// false, and only Error set.
			string error = null;
			bool accountDeleted = false;
			bool leanplumAccountDeleted = false;
			bool braincloudAccountDeleted = false;
			bool userMarkedAsDeleted = false;

			// Any status other than Ok is treated as a transport error. The exception text becomes
			// the error, and the JSON body is not examined.
			if (deleteWebhookTask.Result.Status != GameHttpClient.StatusCode.Ok) 
			{
				Logger.BrainCloud ("Account Deletion Network/HTTPS error: " + deleteWebhookTask.Result.Exception?.ToString());
				error = deleteWebhookTask.Result.Exception.ToString ();
			}
			else
			{
				// Reading the body and converting its five fields all happen in this try. Any
				// exception there produces a result holding only that exception's text.
				try
				{
					var jsonResponseString = deleteWebhookTask.Result.Value;
					var jResponse = Newtonsoft.Json.Linq.JObject.Parse (jsonResponseString);
					error = (string)jResponse["error"];
					accountDeleted = (bool)jResponse["result"];
					leanplumAccountDeleted = (bool)jResponse["leanplumAccountDeleted"];
					braincloudAccountDeleted = (bool)jResponse["braincloudAccountDeleted"];
					userMarkedAsDeleted = (bool)jResponse["userMarkedAsDeleted"];

					// This only chooses a log line: a non-null error is logged in place of
					// success. Both values still go into the result below.
					if (error != null)
					{
						Logger.BrainCloud ("Account Deletion error: " + error);
					}
					else if (accountDeleted)
					{
						Logger.BrainCloud ("Account Deletion success");
					}
					Logger.BrainCloud ("Account deletion status - leanplum account deleted: {0}, braincloud account deleted: {1}, user marked as deleted: {2}", leanplumAccountDeleted, braincloudAccountDeleted, userMarkedAsDeleted);
				}
				catch (Exception e)
				{
					// The yield break ends the coroutine here, so the full result assembled after
					// this block is never written on this path.
					deletedUserTaskResult.Value = new DeleteUserAccountsTaskResult() { Error = e.ToString() };
					yield break;
				}
			}		

			// On the HTTP-error path this holds the error and false flags. Otherwise it holds
			// exactly what the webhook reported.
			deletedUserTaskResult.Value = new DeleteUserAccountsTaskResult()
			{
				Error = error,
				Result = accountDeleted,
				LeanplumAccountDeleted = leanplumAccountDeleted,
				BrainCloudAccountDeleted = braincloudAccountDeleted,
				UserMarkedForDeletion = userMarkedAsDeleted,
			};
		}
		#endregion

		#region DLC
		/// <summary>
		/// Static, so one value is shared by every instance of the wrapper. It starts at
		/// DateTime.MinValue, earlier than any real timestamp.
		/// </summary>
		static DateTime lastTimeChecksumUpdated = DateTime.MinValue;
		#endregion

		#region Game Progress
		/// <summary>
		/// Coroutine that downloads the current user's saved progress and applies it only when the
		/// download is Ok and decompression succeeds. It then reloads configs whatever the outcome.
		/// </summary>
		internal static System.Collections.Generic.IEnumerator<object> hcv()
		{
			var downloadResult = new RemoteStorage.GameProgressDownloadResult();
			var id = Toolbox.GetRaveID();
			// DownloadGameProgressByUserId fills downloadResult, which is read only after the
			// yielded enumerator completes.
			yield return RemoteStorage.DownloadGameProgressByUserId(
				server: RemoteStorage.ServerUrl, 
				userId: id, 
				result: downloadResult
			);
			
			if (downloadResult.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
			{
				Debug.Write ("WOW progress exists: {0}", id);
				GameProgress serverProgress;

				// Upgrade, SetProgressSafe and the notification run only when decompression succeeds.
				if (RemoteStorage.TryDecompressGameProgress (downloadResult.CompressedData, out serverProgress))
				{
					// The downloaded progress is upgraded for this id before SetProgressSafe
					// applies it. SetProgressSafe is itself yielded, so NotifyAboutProgressLoaded
					// runs only after it finishes.
					serverProgress.Upgrade(id);

					yield return The.ApplicationData.SetProgressSafe (serverProgress);
					The.SocialManager.NotifyAboutProgressLoaded(true);
				}
			}
			else if (downloadResult.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.NotExists)
			{
				Debug.Write ("progress not exists: {0}", id);
			}
			else if (downloadResult.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError)
			{
				Debug.Write ("failed to download: {0}", id);
			}

			// Runs after every outcome, including NotExists, NetworkError and a failed
			// decompression, and uses The.Progress as it stands at that point.
			CfgManager.ReloadAllConfigsAsync(id, The.Progress, true);
		}
		#endregion

		#region Team Tournaments
		public partial class BrainCloudTeamTournamentApi
		{
			/// <summary>
			/// In cheat test mode this replaces the registration start, so the window counts as
			/// open from 1 ms after the Unix epoch.
			/// </summary>
			const long minRegistrationStartTime = 1L;
			/// <summary>
			/// The only state held: the wrapper supplies the network client, the Persistence
			/// serializer and EnsureAuthenticated.
			/// </summary>
			private readonly WELRARIOBrainCloudWrapper wrapper;

			public BrainCloudTeamTournamentApi(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			/// <summary>
			/// Register user in the team tournament.
			/// </summary>
			public void RegisterUser(Tournament.TournamentProgress progress, Tournament.ITeamTournamentConfig config, Action<(Response, Tournament.RegisterInTournamentResult)> callback)
			{
				if (Toolbox.IsNetworkAvailable() == false)
				{
					Logger.BrainCloud ("[BrainCloud.TeamTournaments.RegisterUser] No network connection");

					callback((Response.NoNetworkConnection, null));
					return;
				}

				// Both window ends are sent as Unix milliseconds from config.UnlockRange. With the
				// debug time cheat on, only the start is overridden.
				var startTime = Toolbox.DateTimeToUnixTimeMilliseconds(config.UnlockRange.Begin);
				if (Match.Testing.DebugData.TryGetInstance(out var instance) && instance.TeamTournamentTimeCheatTestMode)
				{
					startTime = minRegistrationStartTime;
				}

				// The player's league is sent as its ToString() text in Segment.
				var segment = progress.LocalPlayer.League;

				// The request is built before authentication, so it captures config and progress
				// as they are at the time of the call.
				var request = new RegisterUserInTeamTournamentData
				{
					Name = config.Name,
					Duration = config.Duration,
					Segment = segment.ToString(),
					TeamCount = config.TeamCount,
					TeamSize = config.TeamSize,
					MinLeaderboardSize = config.MinLeaderboardSize,
					RegistrationStartTime = startTime,
					RegistationEndTime = Toolbox.DateTimeToUnixTimeMilliseconds(config.UnlockRange.End),
				};

				wrapper.EnsureAuthenticated ((bool authenticated) =>
				{
					if (authenticated == false)
					{
						Logger.BrainCloud ("[BrainCloud.TeamTournaments.RegisterUser]: Not authenticated");

						callback((Response.NotAuthenticated, null));
						return;
					}

					var jsonRequest = Toolbox.WriteToJsonString (wrapper.Persistence, request);

					wrapper.client.ScriptService.RunScript (scriptName: "teamtournaments/teamTournaments_registerUser", jsonScriptData: jsonRequest,
						success: (string jsonResponse, object cbObject) => {
							var task = Task.Run (()=>{
								Logger.BrainCloud ("[BrainCloud.TeamTournaments.RegisterUser.Response]: " + jsonResponse);
								var response = wrapper.Persistence.ReadFromString<RegisterUserInTeamTournamentResponse>(jsonResponse);
								// Success needs three things: an OK envelope, a non-null inner
								// response and a Status of 200 in the payload. Anything else
								// reports Error with a null result.
								if (response.IsOk () && response.Data.Response != null && response.Data.Response.Status == 200)
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.RegisterUser.Success]");
									var result = new Tournament.RegisterInTournamentResult {
										TableName = response.Data.Response.LeaderboardName,
										StartTime = response.Data.Response.StartTime,
										TeamId = response.Data.Response.TeamId,
										TournamentId = response.Data.Response.TournamentId,
									};
									callback ((Response.Success, result));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.RegisterUser.Fail] Failed to register in tournament");
									callback((Response.Error, null));
								}
							});
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.BrainCloud ($"[BrainCloud.TeamTournaments.RegisterUser.Exception] : {t.Exception}");
								callback ((Response.FromException (t.Exception), null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) => {
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.RegisterUser.ServiceError]: {status} {reasonCode} {jsonError}");

							callback ((Response.FromReasonCode (jsonError, reasonCode), null));
						}
					);
				});
			}

			/// <summary>
			/// Post score to tournament leaderboard.
			/// </summary>
			public void PostScore(Tournament.TournamentProgress progress, Tournament.IPlayer player, Action<Response> callback)
			{
				if (Toolbox.IsNetworkAvailable() == false)
				{
					Logger.BrainCloud ("[BrainCloud.TeamTournaments.PostScore] No network connection");
					callback(Response.NoNetworkConnection);
					return;
				}

				// UserName is cut to at most 40 characters. A 55-character name sends its first
				// 40, and a shorter name is sent unchanged; player.Name must not be null.
				var request = new TeamTournamentPostScoreData
				{
					TournamentId = progress.TournamentData.TournamentId,
					Score = player.Score,
					UserName = player.Name.Substring(0, Math.Min(player.Name.Length, 40)),
					IsCheater = player.IsCheater,
					IsNameGenerated = player.IsNameGenerated,
					RaveId = player.RaveId
				};

				wrapper.EnsureAuthenticated ((bool authenticated) => {

					if (authenticated == false)
					{
						Logger.BrainCloud ("[BrainCloud.TeamTournaments.PostScore]: Not authenticated");

						callback(Response.NotAuthenticated);
						return;
					}

					var jsonRequest = Toolbox.WriteToJsonString (wrapper.Persistence, request);

					wrapper.client.ScriptService.RunScript (scriptName: "teamtournaments/teamTournaments_postScore", jsonScriptData: jsonRequest,
						success: (string jsonResponse, object cbObject) => {
							var task = Task.Run (()=>{
								Logger.BrainCloud ("[BrainCloud.TeamTournaments.PostScore.Response]: " + jsonResponse);

								var response = wrapper.Persistence.ReadFromString<TournamentPostScoreResponse> (jsonResponse);

								// Data.Response is a boolean from the script. An OK envelope whose
								// flag is false still reports Error.
								if (response.IsOk () && response.Data.Response)
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.PostScore.Success]");
									callback (Response.Success);
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.PostScore.Fail]");
									callback (Response.Error);
								}
							});
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.BrainCloud ($"[BrainCloud.TeamTournaments.PostScore.Exception] : {t.Exception}");
								callback (Response.FromException (t.Exception));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) => {
							Logger.BrainCloud ($"[BrainCloud.TeamTournaments.PostScore.ServiceError]: {status} {reasonCode} {jsonError}");

							callback (Response.FromReasonCode(jsonError, reasonCode));
						}
					);
				});
			}

			/// <summary>
			/// Fetch leaderboard from the tournament.
			/// </summary>
			public void FetchLeaderboard(string tournamentId, Action<(Response, List<Tournament.Player>)> callback)
			{
				if (Toolbox.IsNetworkAvailable() == false)
				{
					Logger.BrainCloud ("[BrainCloud.TeamTournaments.FetchLeaderboard] No network connection");

					callback ((Response.NoNetworkConnection, null));
					return;
				}

				var request = new TeamTournamentFetchLeaderboardData
				{
					TournamentId = tournamentId,
				};

				wrapper.EnsureAuthenticated ((bool authenticated) =>
				{
					if (authenticated == false)
					{
						Logger.BrainCloud ("[BrainCloud.TeamTournaments.FetchLeaderboard]: Not authenticated");

						callback((Response.NotAuthenticated, null));
						return;
					}

					var jsonRequest = Toolbox.WriteToJsonString (wrapper.Persistence, request);

					wrapper.client.ScriptService.RunScript (
						scriptName: "teamtournaments/teamTournaments_getLeaderboard", jsonScriptData: jsonRequest,
						success: (string jsonResponse, object cbObject) => {
							var task = Task.Run (()=>{
							Logger.BrainCloud ("[BrainCloud.TeamTournaments.FetchLeaderboard.Response]: " + jsonResponse);

							var response = wrapper.Persistence.ReadFromString<TeamTournamentFetchLeaderboardResponse>(jsonResponse);
								if (response.IsOk () && response.Data.Response != null)
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.FetchLeaderboard.Success]");

									var list = new List<Tournament.Player>();
									// Only the first entry for each RaveId is kept, so the
									// server's order decides which entry survives. For example, [A
									// rank 1, B rank 2, A rank 3] becomes [A rank 1, B rank 2].
									var teamDistinctRaveIDs = new HashSet<string>();

									foreach (var item in response.Data.Response)
									{
										if (teamDistinctRaveIDs.Contains (item.Data.RaveId))
											continue;

										var player = new Tournament.Player
										{
											//In the past, 1st part of playerId was raveId, it's not anymore to support anonymous users, use 'rave' to not losing old users from the leaderboards.
											Id = item.Data.RaveId + ":rave",
											Score = item.Score,
											Rank = item.Rank,
											Name = item.Data.Name,
											IsNameGenerated = item.Data.IsNameGenerated,
											IsCheater = item.Data.IsCheater,
											Environment = Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Quality ? 'Q' : 'P',
											TeamId = item.Data.TeamId
										};

										list.Add(player);

										teamDistinctRaveIDs.Add (item.Data.RaveId);
									}

									// The list can be empty if the server returns no entries. It
									// is still reported as Success.
									callback((Response.Success, list));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.TeamTournaments.FetchLeaderboard.Fail]:");

									callback((Response.Error, null));
								}
							});
							task.LogExceptions();
							task.ContinueWith((Task t) => {
								Logger.BrainCloud ($"[BrainCloud.TeamTournaments.FetchLeaderboard.Exception] : {t.Exception}");
								callback ((Response.FromException (t.Exception), null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) => {
							Logger.BrainCloud ($"[BrainCloud.TeamTournaments.FetchLeaderboard.ServiceError]: {status} {reasonCode} {jsonError}");

							callback((Response.FromReasonCode(jsonError, reasonCode), null));
						}
					);
				});
			}

			/// <summary>
			/// Reads the team_tournament_user_data custom entity for one tournament and returns the
			/// raw reply as a dictionary. Success is reported whenever the reply deserializes; no
			/// envelope check is made.
			/// </summary>
			public void GetUserDataCheat(string tournamentId, Action<(Response, Dictionary<string, object>)> callback)
			{
				if (Toolbox.IsNetworkAvailable() == false)
				{
					Logger.BrainCloud ("[BrainCloud.TeamTournaments.GetUserDataCheat] No network connection");

					callback((Response.NoNetworkConnection, null));
					return;
				}

				wrapper.EnsureAuthenticated((bool authenticated) =>
				{
					if (authenticated == false)
					{
						Logger.BrainCloud("[BrainCloud.TeamTournaments.GetUserDataCheat]: Not authenticated");

						callback((Response.NotAuthenticated, null));
						return;
					}

					// The page request asks for one row (page 1 of size 1) where data.tournamentId
					// matches, sorted by createdAt ascending. It therefore returns the
					// earliest-created matching entity, and doCount false skips counting the
					// total.
					var entityPageRequest = new Dictionary<string, object>
					{
						["pagination"] = new Dictionary<string, object>
						{
							["rowsPerPage"] = 1,
							["pageNumber"] = 1,
							["doCount"] = false
						},
						["searchCriteria"] = new Dictionary<string, object>
						{
							["data.tournamentId"] = tournamentId
						},
						["sortCriteria"] = new Dictionary<string, object>
						{
							["createdAt"] = 1
						}
					};

					var jsonRequest = Toolbox.WriteToJsonString(wrapper.Persistence, entityPageRequest);

					wrapper.client.CustomEntityService.GetEntityPage("team_tournament_user_data", jsonRequest,
						success: (string jsonResponse, object cbObject) =>
						{
							var task = Task.Run(() =>
							{
								Logger.BrainCloud("[BrainCloud.TeamTournaments.GetUserDataCheat.Response]: " + jsonResponse);
								var response = wrapper.Persistence.ReadFromString<Dictionary<string, object>>(jsonResponse);
								callback((Response.Success, response));
							});
							task.LogExceptions();
							task.ContinueWith((Task t) =>
							{
								Logger.BrainCloud($"[BrainCloud.TeamTournaments.FetchLeaderboard.Exception] : {t.Exception}");
								callback((Response.FromException(t.Exception), null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						},
						failure: (status, reasonCode, jsonError, cbObject) =>
						{
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.GetUserDataCheat.ServiceError]: {status} {reasonCode} {jsonError}");

							callback((Response.FromReasonCode(jsonError, reasonCode), null));
						});
				});
			}
		}
		#endregion
	}
}
