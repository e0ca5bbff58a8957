/*
 * Talks to a remote tournament service over HTTP. It registers a player, submits scores, fetches
 * scores either page by page or filtered by identifier, and reads the tournament's state. Every
 * request goes through Execute, which sends it, polls for completion on a thread-pool thread and
 * hands back an ApiResult holding either parsed JSON or an Error. The public IEnumerator methods
 * start a request and then keep yielding until the callback sets a local done flag, so a scheduler
 * must keep resuming them. Some callbacks are marshalled with Application.InvokeOnMainThread,
 * while others run directly on whichever thread completed the request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Linq;
using System.Text;
using System.Globalization;

using Lime;
using HTTP;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Match.Tournament;

namespace Match.Tournament
{

	/// <summary>
	/// Outcome of one request. Error is set on a transport failure, a non-200 status, unparseable
	/// JSON or a body containing an "error" key, and in that last case Value is also filled. Both
	/// fields are null when a 200 response has an empty body.
	/// </summary>
	public struct ApiResult
	{
		public JObject Value;
		public Exception Error;
		
		/// <summary>
		/// Error takes precedence, so a result with both fields set prints only the error.
		/// </summary>
		public override string ToString()
		{
			if (Error != null) {
				return "error: " + Error.ToString();
			}
			
			if (Value != null) {
				return "value: " + Value.ToString();
			}
			
			return "no value";
		}
	};

	public static class TournamentApi
	{
		private const string GameName = "YOUR_GAME_NAME";
		private const string AuthToken = "YOUR_AUTH_TOKEN";
		private const string UriBase = "https://api.tournament-service.example";
		private const int ScoreCountLimitPerRequest = 200;

		/// <summary>
		/// Adds whole seconds to the epoch's ticks, so 86400 gives 1970-01-02 00:00. The result has
		/// an unspecified Kind.
		/// </summary>
		private static DateTime FromUnixTime(long seconds)
		{
			return new DateTime(new DateTime(1970, 1, 1).Ticks + TimeSpan.TicksPerSecond * seconds);
		}

		/// <summary>
		/// Ignores DateTime.Kind and truncates toward zero through integer division, so a time 1.9
		/// s after the epoch gives 1.
		/// </summary>
		private static long ToUnixTime(DateTime time)
		{
			var epochTime = new DateTime(1970, 1, 1).Ticks;

			return (time.Ticks - epochTime) / TimeSpan.TicksPerSecond;
		}

		/// <summary>
		/// Posts to the RemoteStorage server rather than UriBase, and sends no Authorization
		/// header. onSuccess receives the response's "name" field on the main thread, while onFail
		/// runs on the pool thread that finished the request.
		/// </summary>
		public static IEnumerator<object> RegisterInTournament(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, string> onSuccess,
			Action onFail)
		{
			bool done = false;
			Uri uri = new Uri(RemoteStorage.GetServerUrl() + "/register_in_tournament.php", UriKind.Absolute);
			Dictionary<string, string> headers = new Dictionary<string, string> {
				{ "Content-Type", "application/json" }
			};

			var games = new JObject();
			games.Add("name", config.Name);
			games.Add("league", progress.LocalPlayer.League);
			// In these custom formats 'T' and 'Z' are copied literally, so the values are written
			// as they are, with no conversion to UTC.
			games.Add("startTime", progress.TournamentData.UnlockRange.Begin.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
			games.Add("endTime", progress.TournamentData.UnlockRange.End.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
			games.Add("groupSize", config.LocalLeaderboardSize);
			games.Add("timestamp", TimeServer.GetTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));

			var value = games.ToString(Formatting.None);

			Execute(uri, "POST", value, headers, apiResult =>
			{
				if (apiResult.Error == null) {
					Application.InvokeOnMainThread(() => {
						onSuccess(progress, apiResult.Value["name"].ToString());
					});
				} else {
					onFail();
				}
				done = true;
			});

			// Yields null on each resume until the pool-thread callback sets done.
			while (!done) {
				yield return null;
			}

		}

		/// <summary>
		/// Fire and forget, with no completion callback. The local player's score and rank are
		/// updated and saved only after the server accepts the score, and failures are only logged.
		/// </summary>
		public static void SubmitScoreAsync(TournamentProgress progress, IConfig config, IPlayer player, long score)
		{
			Logger.Info("Submitting score \"{0}\" for user \"{1}\"...", score, player.LocalizedName);

			// The timestamp is in whole seconds of server time, not device time.
			var time = ToUnixTime(TimeServer.GetTime());
			var name = progress.TournamentData.TableName;
			var pay = player.EncodePayload();

			SubmitScore(name, player.Id, time, pay, score, result => {
				try {
					if (result.Error != null) {
						throw result.Error;
					}

					Application.InvokeOnMainThread(() => {
						progress.LocalPlayer.Score = score;
						progress.LocalPlayer.LocalRank = Tournament.GetPlayerRank(progress);
						The.ApplicationData.Save();
					});


					Logger.Info("Submitted score \"{0}\" for user \"{1}\"", score, player.LocalizedName);

				} catch (Exception e) {
					Logger.Error("Failed to submit score \"{0}\" for user \"{1}\": {2}", score, player.LocalizedName, e.Message);
				}
			});
		}

		/// <summary>
		/// Groups identifiers by table, then fetches each group in turn and merges the players.
		/// Every identifier maps to the same progress table, so there is at most one request. An
		/// empty identifier list sends no request and calls onSuccess with an empty list.
		/// </summary>
		public static IEnumerator<object> GetFilteredScoresAsync(
			TournamentProgress progress,
			IConfig config,
			IEnumerable<string> identifiers,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action onFail)
		{
			Dictionary<string, List<string>> tablesIdentifiers = new Dictionary<string, List<string>>();
			foreach (string identifier in identifiers) {
				string tableName = progress.TournamentData.TableName;
				List<string> identifiersForTable = null;
				if (!tablesIdentifiers.TryGetValue(tableName, out identifiersForTable)) {
					tablesIdentifiers.Add(tableName, identifiersForTable = new List<string>());
				}
				identifiersForTable.Add(identifier);
			}

			List<Player> allPlayers = new List<Player>();
			bool failed = false;

			foreach (var kv in tablesIdentifiers) {
				bool done = false;

				// The callback runs on a pool thread. The coroutine below waits for it before
				// moving to the next table, so allPlayers is never appended to by two requests at
				// once.
				GetUserScore(kv.Key, kv.Value, result => {
					try {
						if (result.Error != null) {
							failed = true;
							onFail();

						} else {
							List<Player> currentPlayers = ParsePlayers(result);
							allPlayers.AddRange(currentPlayers);
							Logger.Info("Fetched {0} records", currentPlayers.Count);

							// onSuccess is called once, after all tables, with the merged list.
						}

					} catch (Exception e) {
						Logger.Error("Failed to refresh scores from table {0}: {1}", kv.Key, e.Message);
						failed = true;
						onFail();

					} finally {
						done = true;
					}
				});

				while (!done) {
					yield return 0.2f;
				}
			}

			// After any failure onFail has already run, so onSuccess is skipped.
			if (!failed) {
				onSuccess(progress, allPlayers);
			}
		}

		/// <summary>
		/// Fetches every score in pages of ScoreCountLimitPerRequest. A full page triggers the next
		/// offset and a short page ends the chain. With 450 records, requests at offsets 0, 200 and
		/// 400 return 200, 200 and 50 rows. With exactly 400, a third request at 400 returns 0 rows
		/// and ends the chain.
		/// </summary>
		public static IEnumerator<object> GetAllTournamentScoresAsync(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action onFail)
		{
			var tableName = progress.TournamentData.TableName;

			bool done = false;
			List<Player> allPlayers = new List<Player>();
			// Assigned null first so the lambda can call itself. Each next page is requested from
			// inside the previous callback, on a pool thread.
			Action<int> getNextScoresRecursive = null;

			try {
				getNextScoresRecursive = offset => {
					GetTournamentScoresAsync(tableName, offset, ScoreCountLimitPerRequest, 
						players => {
							allPlayers.AddRange(players);

							if (players.Count == ScoreCountLimitPerRequest) {
								getNextScoresRecursive(offset + ScoreCountLimitPerRequest);
							} else {
								onSuccess(progress, allPlayers);
								done = true;
							}
						},
						e => {
							done = true;
							onFail();
						}
					);
				};

				getNextScoresRecursive(0);

			} catch (Exception) {
				done = true;
				onFail();
			}

			while (!done) {
				yield return 0.2f;
			}
		}

		/// <summary>
		/// Turns an ApiResult into parsed players or an exception. Because onSuccess runs inside
		/// the try, an exception thrown by onSuccess is also reported through onFail.
		/// </summary>
		private static void GetTournamentScoresAsync(
			string tableName, int offset, int limit,
			Action<List<Player>> onSuccess, Action<Exception> onFail)
		{
			GetScores(tableName, offset, limit, result => {
				try {
					if (result.Error != null) {
						throw result.Error;
					}

					var currentPlayers = ParsePlayers(result);
					Logger.Info("Fetched {0} records", currentPlayers.Count);

					onSuccess(currentPlayers);

				} catch (Exception e) {
					Logger.Error("Failed to refresh scores with offset {0} and limit {1}: {2}", offset, limit, e.ToString());
					onFail(e);
				}
			});
		}

		/// <summary>
		/// Reads the "scores" array. Records without "identifier" are skipped with a warning, and a
		/// missing rank or score becomes -1.
		/// </summary>
		private static List<Player> ParsePlayers(ApiResult result)
		{
			var players = new List<Player>();
			foreach (var value in result.Value["scores"]) {
				var identifierToken = value["identifier"];
				if (identifierToken == null) {
					Logger.Warn("Fetched invalid record: {0}", value.ToString());
					continue;
				}
				var Identifier = identifierToken.ToString();

				var rankToken = value["rank"];
				var nameToken = value["userScreenName"];
				var scoreToken = value["score"];

				Player player = new Player() {
					Rank = rankToken == null ? -1 : (int)rankToken,
					Score = scoreToken == null ? -1 : (long)scoreToken,
					Id = Identifier,
				};

				DecodePlayerPayload(player, nameToken.ToString());

				players.Add(player);
			}

			return players;
		}

		/// <summary>
		/// Splits at the last '|'. The left part is the name, so "A|B|v=1,..." keeps "A|B". The
		/// right part is comma-separated key=value pairs, and v, cheater, env and fakename must all
		/// be present and parseable, or an exception propagates. For example,
		/// "Ann|v=1,cheater=0,env=a,fakename=1" gives name Ann, not a cheater, environment 'a' and
		/// a generated name. Without '|', IsCheater and Environment keep their previous values.
		/// </summary>
		private static void DecodePlayerPayload(Player p, string payload)
		{
			int vsIndex = payload.LastIndexOf('|');
			if (vsIndex != -1) {
				string name = payload.Substring(0, vsIndex);
				// RemoveEmptyEntries makes "k=" split into one element, so i[1] throws. A repeated
				// key makes ToDictionary throw.
				Dictionary<string, string> values = payload.Substring(vsIndex + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries)).ToDictionary(i => i[0], i => i[1]);

				int version = int.Parse(values["v"]);
				// Any nonzero value counts as true.
				bool isCheater = (int.Parse(values["cheater"]) == 0 ? false : true);
				char env = char.Parse(values["env"]);
				bool isGenerated = (int.Parse(values["fakename"]) == 0 ? false : true);

				p.Name = name;
				p.IsCheater = isCheater;
				p.Environment = env;
				p.IsNameGenerated = isGenerated;
			}
			else {
				p.Name = payload;
				p.IsNameGenerated = false;
			}
		}

		/// <summary>
		/// Reads start time, end time and the enabled flag of the current table. onSuccess runs on
		/// the main thread and onFail on the pool thread. The coroutine ends in either case because
		/// of the finally block.
		/// </summary>
		private static IEnumerator<object> GetTournamentStateAsync(TournamentProgress progress, IConfig config,
			Action<TournamentProgress, ServerTournamentState> onSuccess, Action onFail)
		{

			var tableName = progress.TournamentData.TableName;
			bool done = false;

			GetTournament(tableName, result => {
				try {
					if (result.Error != null) {
						throw result.Error;
					}
					Logger.Write("Fetched tournament data {0}", result.ToString());

					// Execute turns off JSON date parsing, so these arrive as strings.
					// ToUniversalTime treats a parsed value of unspecified kind as local time.
					var startTime = DateTime.Parse(result.Value.GetValue("startTime").ToString()).ToUniversalTime();
					var endTime = DateTime.Parse(result.Value.GetValue("endTime").ToString()).ToUniversalTime();

					bool enabled = false;
					JToken enabledValue;
					// A missing "enabled" key means disabled.
					if (result.Value.TryGetValue("enabled", out enabledValue))
						enabled = (bool)enabledValue;
					else
						enabled = false;

					var serverTime = TimeServer.GetTime();

					Application.InvokeOnMainThread(() => {
						onSuccess(progress, new ServerTournamentState {
							Enabled = enabled,
							UnlockRange = new UnlockRange { Begin = startTime, End = endTime },
						});
					});
				} catch (Exception e) {
					onFail();
					Logger.Error("Failed to refresh tournament data: " + e.Message);
				} finally {
					done = true;
				}
			});

			while (!done) {
				yield return 0.2f;
			}
		}

		/// <summary>
		/// Offset and limit go into the query string, and there is no body.
		/// </summary>
		private static void GetScores(string tournamentTableName, int offset, int limit, Action<ApiResult> finished)
		{
			ExecuteTournamentAPIRequest(string.Format("tournament/v1/games/{0}/tournaments/{1}/scores?offset={2}&limit={3}", GameName, tournamentTableName, offset, limit), "GET", null, finished);
		}

		/// <summary>
		/// Sends the identifiers as a JSON array, with limit equal to their count so that every
		/// match can come back.
		/// </summary>
		private static void GetUserScore(string tournamentTableName, IEnumerable<string> Identifiers, Action<ApiResult> finished)
		{
			var path = string.Format("tournament/v1/games/{0}/tournaments/{1}/scores/filtration", GameName, tournamentTableName);
			var games = new JObject();
			JToken arrayOfidentifiers = JToken.FromObject(Identifiers);
			games.Add("identifiers", arrayOfidentifiers);
			games.Add("limit", Identifiers.Count());
			var payload = games.ToString(Formatting.None);
			ExecuteTournamentAPIRequest(path, "POST", payload, finished);
		}

		/// <summary>
		/// The timestamp is Unix seconds, and userScreenName carries the encoded payload that
		/// DecodePlayerPayload later splits.
		/// </summary>
		private static void SubmitScore(string tournamentTableName, string userId, long time, string namePayload, long score, Action<ApiResult> finished)
		{
			var path = string.Format("tournament/v1/games/{0}/tournaments/{1}/scores", GameName, tournamentTableName);
			var games = new JObject();
			games.Add("user", userId);
			games.Add("score", score);
			games.Add("timestamp", time);
			games.Add("userScreenName", namePayload);
			var payload = games.ToString(Formatting.None);

			ExecuteTournamentAPIRequest(path, "POST", payload, finished);
		}

		private static void GetTournament(string tournamentTableName, Action<ApiResult> finished)
		{
			var path = string.Format("tournament/v1/games/{0}/tournaments/{1}", GameName, tournamentTableName);
			ExecuteTournamentAPIRequest(path, "GET", null, finished);
		}

		/// <summary>
		/// Every tournament-service call goes through here to get the base URI and the JSON and
		/// Basic-auth headers.
		/// </summary>
		private static void ExecuteTournamentAPIRequest(string path, string method, string payload, Action<ApiResult> finished)
		{
			var uri = new Uri(string.Format("{0}/{1}", UriBase, path), UriKind.Absolute);

			var headers = new Dictionary<string, string> {
				{ "Accept", "application/json" },
				{ "Authorization", string.Format("Basic {0}", AuthToken) },
				{ "Content-Type", "application/json" }
			};

			Execute(uri, method, payload, headers, finished);
		}

		/// <summary>
		/// The timeout setting is in seconds and is converted to milliseconds here. The outcome is
		/// checked in a fixed order: exception, then non-200 status, then JSON body. finished runs
		/// on a pool thread and may be null.
		/// </summary>
		private static void Execute(Uri uri, string method, string payload, Dictionary<string, string> headers, Action<ApiResult> finished)
		{
			string reqLine = string.Format("Tournament request: {0} {1}", method, uri.ToString());

			Logger.Debug(reqLine);
			if (payload != null) {
				Logger.Debug("Payload: \n" + payload);
			}

			var settings = new RequestSettings {
				Data = payload == null ? null : UTF8Encoding.UTF8.GetBytes(payload),
				Headers = headers,
				Method = method,
				URI = uri,
				Timeout = Tournament.Config.HttpRequestTimeout * 1000
			};

			var request = HTTP.HTTP.Send(settings);
			ThreadPool.QueueUserWorkItem((threadState) => {
				// Polls every 50 ms, holding a pool thread until the request completes or times
				// out.
				while (!request.IsDone) {
					Thread.Sleep(50);
				}

				if (request.Exception != null) {
					Logger.Debug("Tournament request failed with exception: {0}", request.Exception.Message);
				} else if (request.Response.StatusCode != 200) {
					Logger.Debug("Tournament request failed with status code: {0}", request.Response.StatusCode);
				} else {
					Logger.Debug("Finished tournament request {0} (status {1}): {2}", reqLine, request.Response.StatusCode,
						request.Response.Data != null && request.Response.Data.Length > 0 ? HTTP.HTTP.DataString(request.Response) : "<none>");
				}

				if (finished != null) {
					if (request.Exception != null) {
						finished(new ApiResult { Error = request.Exception });
					} else if (request.Response.StatusCode != 200) {
						finished(new ApiResult { Error = new Exception(string.Format("HTTP Status Code {0}", request.Response.StatusCode)) });
					} else {

						JObject json = null;
						Exception jsonException = null;
						try {
							// An empty 200 body produces a result with both Value and Error null.
							if (request.Response.Data.Length > 0) {
								json = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(
									HTTP.HTTP.DataString(request.Response),
									new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }
								);
								JToken errorValueToken;
								// A body with an "error" key, in any letter case, is turned into
								// an error even on HTTP 200, and the parsed Value is kept.
								if (json.TryGetValue("error", StringComparison.InvariantCultureIgnoreCase, out errorValueToken)) {
									jsonException = new Exception(errorValueToken.ToString());
								}
							}

						} catch (Exception e) {
							jsonException = e;
						}
						finished(new ApiResult { Value = json, Error = jsonException });
					}
				}
			});
		}
	}
}
