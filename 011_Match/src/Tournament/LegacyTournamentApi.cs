/*
 * Talks to a remote tournament HTTP service to register for a tournament, submit a player's score,
 * and fetch scores either for chosen players or for the whole table page by page. It also unpacks
 * flags carried inside player screen names. Each request builds a path and a JSON body, goes
 * through ExecuteTournamentAPIRequest, which adds the JSON and authorization headers, and reaches
 * Execute. Execute sends the request, polls it on a thread-pool thread and hands the callback an
 * ApiResult holding either a parsed JObject or an error. Coroutine methods set a done flag from
 * their callbacks and yield until it is set; the callbacks run on the pool thread unless they post
 * to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Match.Tournament
{
	public class LegacyTournamentApi : TournamentApi
	{
		private const string GameName = "GummyDrop";
		private const string AuthToken = "YOUR_TOURNAMENT_AUTH_TOKEN";
		/// <summary>
		/// Picks the test server when EoCTournament.UsingTestServer is set, otherwise the
		/// production base address.
		/// </summary>
		private static String UriBase
		{
			get
			{
				if (EoCTournament.UsingTestServer)
				{
					return $"http://10.0.50.17:9595/";
				}
				else
				{
					return "https://api.tournaments.example";
				}
			}
		}

		/// <summary>
		/// When the QA environment is active and this is non-empty, GetScores queries this table
		/// instead of the tournament's own.
		/// </summary>
		public static string OverridenTableName = "";

		/// <summary>
		/// Limit for Count!
		/// </summary>
		const int ScoreCountLimitPerRequest = 200;

		static DateTime FromUnixTime(long seconds)
		{
			return new DateTime(new DateTime(1970, 1, 1).Ticks + seconds * TimeSpan.TicksPerSecond);
		}

		/// <summary>
		/// Integer division drops any fractional second. For example, 600,000,000 ticks after the
		/// epoch gives 60.
		/// </summary>
		static long ToUnixTime(DateTime time)
		{
			long epochTicks = new DateTime(1970, 1, 1).Ticks;
			return (time.Ticks - epochTicks) / TimeSpan.TicksPerSecond;
		}

		/// <summary>
		/// Registration posts to the RemoteStorage server instead of UriBase and sends no
		/// Authorization header. The table name is read from the response's "name" field and passed
		/// to onSuccess on the main thread, while onFail runs directly on the pool thread.
		/// </summary>
		public override IEnumerator<object> RegisterInTournament(TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, RegisterInTournamentResult> onSuccess,
			Action onFail)
		{
			var done = false;
			var uri = new Uri(RemoteStorage.GetServerUrl() + "/register_in_tournament_v2.php");
			var headers = new Dictionary<string, string>
			{
				{ "Content-Type", "application/json" }
			};

			var payload = new JObject();
			payload.Add("name", config.Name);
			payload.Add("league", progress.LocalPlayer.League);
			payload.Add("subleague", progress.LocalPlayer.SubLeague);
			// The invariant culture keeps digits and separators independent of the device locale;
			// 'T' and 'Z' are copied into the text literally.
			payload.Add("startTime", progress.TournamentData.UnlockRange.Begin.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));
			payload.Add("endTime", progress.TournamentData.UnlockRange.End.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));
			payload.Add("groupSize", config.LocalLeaderboardSize);
			payload.Add("timestamp", TimeServer.GetTime().ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));
			Execute(uri, "POST", payload.ToString(Formatting.None), headers, (ApiResult apiResult) =>
			{
				if (apiResult.Error == null)
				{
					Application.InvokeOnMainThread(() =>
					{
						onSuccess(progress, new RegisterInTournamentResult
						{
							TableName = apiResult.Value["name"].ToString()
						});
					});
				}
				else
				{
					onFail();
				}
				done = true;
			});
			while (!done) yield return null;

			// After the request completes, the coroutine yields 2f once more before it ends.
			yield return 2f;
		}

		/// <summary>
		/// Returns at once; the outcome arrives through onFinish on the pool thread.
		/// </summary>
		public override void SubmitScoreAsync(TournamentProgress progress, IConfig config, IPlayer player, Action<bool> onFinish = null)
		{
			long score = player.Score;
			Logger.Info("Submitting score \"{0}\" for user \"{1}\"...", score, player.LocalizedName);
			long time = ToUnixTime(TimeServer.GetTime());
			string tournamentTableName = progress.TournamentData.TableName;
			string namePayload = player.EncodePayload();
			SubmitScore(tournamentTableName, player.Id, time, namePayload, score, (ApiResult result) =>
			{
				try
				{
					bool failed = result.Error != null;
					if (failed)
					{
						// Rethrowing sends service errors through the same logging and reporting
						// path as parse failures.
						throw result.Error;
					}
					Logger.Info("Submitted score \"{0}\" for user \"{1}\"", score, player.LocalizedName);
						onFinish?.Invoke(true);
				}
				catch (Exception ex)
				{
					Logger.Error("Failed to submit score \"{0}\" for user \"{1}\": {2}", score, player.LocalizedName, ex);
					Crashlytics.RecordException(new FailedToSubmitTournamentScoreException(ex));
					onFinish?.Invoke(false);
				}
				finally
				{
					// The finally block recomputes failed because the try block's variable is out
					// of scope here. The flag is written and the application data saved on the
					// main thread, and only when the value actually changes.
					var lp = player as LocalPlayer;

					var failed = result.Error != null;
					if (lp != null && lp.IsFailedToSendScoreLastTime != failed)
					{
						Application.InvokeOnMainThread(() =>
						{
							lp.IsFailedToSendScoreLastTime = failed;
							The.ApplicationData.Save();
						});
					}
				}
			});
		}

		public override IEnumerator<object> GetFilteredScoresAsync(
			TournamentProgress progress,
			IConfig config,
			IEnumerable<string> identifiers,
			Action<TournamentProgress,List<Player>> onSuccess,
			Action<Exception> onFail)
		{
			// The table name comes from progress, not from the identifier, so every identifier
			// lands in one batch. Empty input makes no request, and onSuccess then receives an
			// empty list.
			var tablesBatches = new Dictionary<string, List<string>>();
			foreach(var identifier in identifiers)
			{
				var tableName = progress.TournamentData.TableName;
				List<string> ids = null;
				if(!tablesBatches.TryGetValue(tableName, out ids))
				{
					tablesBatches.Add(tableName, ids = new List<string>());
				}
				ids.Add(identifier);
			}
			var allPlayers = new List<Player>();
			foreach(var kv in tablesBatches)
			{
				var done = false;
				GetUserScore(kv.Key, kv.Value, (ApiResult result) =>
				{
					try
					{
						if (result.Error != null)
						{
							onFail(result.Error);
							return;
						}
						var players = ParsePlayers(result);
						allPlayers.AddRange(players);
						Logger.Info("Fetched {0} records", players.Count);
						// onSuccess is called with each batch's players here and again after the
						// loop with all of them.
						onSuccess(progress, players);
					}
					catch(Exception e)
					{
						Logger.Error("Failed to refresh scores from table {0}: {1}", kv.Key, e.Message);
						onFail(e);
					}
					finally
					{
						done = true;
					}
				});
				// Polls every 0.2 time units until the request's callback sets done in its finally
				// block.
				while (!done) { yield return 0.2f; }
			}
			onSuccess(progress, allPlayers);
		}

		public override IEnumerator<object> GetAllTournamentScoresAsync
		(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action<Exception> onFail
		)
		{
			var done = false;
			var tableName = progress.TournamentData.TableName;
			var allPlayers = new List<Player>();
			Action<int> getNextScoresRecursive = null;
			try
			{
				// Each full page requests the next one from inside its own callback. For example,
				// 450 records arrive as pages of 200, 200 and 50; 400 records need a third request
				// that returns 0 rows and ends the loop.
				getNextScoresRecursive = (int offset) =>
				{
					GetTournamentScoresAsync
					(
						tableName,
						offset,
						ScoreCountLimitPerRequest,
						(List<Player> players) =>
						{
							
							allPlayers.AddRange(players);
							if (players.Count == ScoreCountLimitPerRequest)
							{
								//Get next records
								getNextScoresRecursive(offset + ScoreCountLimitPerRequest);
							}
							else
							{
								//End of records
								onSuccess(progress, allPlayers);
								done = true;
							}
						},
						(Exception e) =>
						{
							done = true;
							onFail(e);
						});
				};
				getNextScoresRecursive(0);
			}
			catch (Exception ex)
			{
				done = true;
				onFail(ex);
			}
			while (!done)
			{
				yield return 0.2f;
			}
		}

		public override void RemoveTournamentScoreCheat(TournamentProgress progress, Action<bool> onFinish = null)
		{
			Logger.Warn("[LegacyTournamentApi.ResetTournamentScore] Does not implemented.");
			onFinish?.Invoke(true);
		}

		/// <summary>
		/// Turns an error result, or any failure while parsing, into onFail and logs the offset and
		/// limit of the page that failed.
		/// </summary>
		static void GetTournamentScoresAsync
		(
			string tableName,
			int offset,
			int limit,
			Action<List<Player>> onSuccess,
			Action<Exception> onFail
		)
		{
			GetScores(tableName, offset, limit, (ApiResult result) =>
			{
				try
				{
					if (result.Error != null)
						throw result.Error;
					var players = ParsePlayers(result);
					Logger.Info("Fetched {0} records", players.Count);
					onSuccess(players);
				}
				catch (Exception e)
				{
					Logger.Error("Failed to refresh scores with offset {0} and limit {1}: {2}",
						offset,
						limit,
						e.ToString());
					onFail(e);
				}
			});
		}

		/// <summary>
		/// Records without "identifier" are skipped, and a missing rank or score becomes -1. The
		/// name and flags come from "userScreenName" through DecodePlayerPayload, whose exceptions
		/// propagate to the calling callback.
		/// </summary>
		static private List<Player> ParsePlayers(ApiResult result)
		{
			var players = new List<Player>();
			foreach (var record in result.Value["scores"])
			{
				var id = record["identifier"];
				if (id == null)
				{
					Logger.Warn("Fetched invalid record: {0}", record.ToString());
					continue;
				}
				string identifier = id.ToString();
				var rank = record["rank"];
				var screenName = record["userScreenName"];
				var score = record["score"];
				var p = new Player
				{
					Rank = rank == null ? -1 : (int)rank,
					Score = score == null ? -1 : (long)score,
					Id = identifier
				};
				DecodePlayerPayload(p, screenName.ToString());
				players.Add(p);
			}
			return players;
		}

		private class FailedToSubmitTournamentScoreException : Exception
		{
			public FailedToSubmitTournamentScoreException(Exception e)
				: base("Failed to submit tournament score: " + GetMessages(e))
			{
			}

			/// <summary>
			/// Walks the exception tree depth first, writing each message on its own line indented
			/// four spaces per level. An AggregateException expands every inner exception; other
			/// exceptions follow the InnerException chain.
			/// </summary>
			static string GetMessages(Exception e)
			{
				var sb = new System.Text.StringBuilder();
				void AppendDeep(int deep)
				{
					for (int i = 0; i < deep * 4; ++i)
					{
						sb.Append(' ');
					}
				}
				void GetMessagesHelper(Exception exception, System.Text.StringBuilder builder, int deep)
				{
					AppendDeep(deep);
					sb.AppendLine(exception.Message);
					if (exception is AggregateException aggregate)
					{
						AppendDeep(deep);
						foreach (var e in aggregate.InnerExceptions)
						{
							GetMessagesHelper(e, builder, deep + 1);
						}
					}
					else if (exception.InnerException != null)
					{
						GetMessagesHelper(exception.InnerException, builder, deep + 1);
					}
				}
				GetMessagesHelper(e, sb, 0);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Splits at the last '|', so the name may itself contain '|'. The tail must carry the v,
		/// cheater, env and fakename keys, or parsing throws. For example,
		/// "Ann|v=2,cheater=0,env=p,fakename=1" gives Name "Ann", IsCheater false, Environment 'p'
		/// and IsNameGenerated true. With no '|', the whole string becomes the name.
		/// </summary>
		static void DecodePlayerPayload(Player p, string payload)
		{
			var delimiter = payload.LastIndexOf('|');
			if (delimiter != -1)
			{
				var originalName = payload.Substring(0, delimiter);
				var kv = payload.Substring(delimiter + 1)
					.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
					.Select(i =>
					{
						var kvp = i.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
						return kvp;
					})
					.ToDictionary(i => i[0], i => i[1]);

				int scoreVersion = int.Parse(kv["v"]);
				bool isCheater = int.Parse(kv["cheater"]) != 0;
				char env = char.Parse(kv["env"]);
				bool isNameGenerated = int.Parse(kv["fakename"]) != 0;
				p.Name = originalName;
				p.IsCheater = isCheater;
				p.Environment = env;
				p.IsNameGenerated = isNameGenerated;
			}
			else
			{
				p.Name = payload;
				p.IsNameGenerated = false;
			}
		}

		static void GetScores(string tournamentTableName,
			int offset,
			int limit,
			Action<ApiResult> finished)
		{
			if (Toolbox.QAEnvironment() && OverridenTableName != String.Empty) //replace tournament table for QA eniviroment
			{
				tournamentTableName = OverridenTableName;
			}
			ExecuteTournamentAPIRequest(
				$"tournament/v1/games/{GameName}/tournaments/{tournamentTableName}/scores?offset={offset}&limit={limit}",
				"GET",
				null,
				finished);
		}

		static void GetUserScore(
			string tournamentTableName,
			IEnumerable<string> Identifiers,
			Action<ApiResult> finished)
		{
			var path = 
				$"tournament/v1/games/{GameName}/tournaments/{tournamentTableName}/scores/filtration";
			var data = new JObject();
			var jsonIdentifiers = JToken.FromObject(Identifiers);
			data.Add("identifiers", jsonIdentifiers);
			// The limit equals the number of identifiers requested.
			data.Add("limit", Identifiers.Count());
			ExecuteTournamentAPIRequest(path, "POST", data.ToString(Formatting.None), finished);
		}

		static void SubmitScore(
			string tournamentTableName,
			string userId,
			long time,
			string namePayload,
			long score,
			Action<ApiResult> finished)
		{
			var path = 
			$"tournament/v1/games/{GameName}/tournaments/{tournamentTableName}/scores";
			// The body carries the user id, score, Unix-seconds timestamp and encoded screen name.
			var data = new JObject();
			data.Add("user", userId);
			data.Add("score", score);
			data.Add("timestamp", time);
			data.Add("userScreenName", namePayload);
			ExecuteTournamentAPIRequest(path, "POST", data.ToString(Formatting.None), finished);
		}

		static void GetTournament(string tournamentTableName,
			Action<ApiResult> finished)
		{
			ExecuteTournamentAPIRequest(
				$"tournament/v1/games/{GameName}/tournaments/{tournamentTableName}",
				"GET",
				null,
				finished);
		}

		static void ExecuteTournamentAPIRequest(string path,
			string method,
			string payload,
			Action<ApiResult> finished)
		{
			// The path is appended after a slash to UriBase, and the Authorization header is built
			// from the AuthToken constant.
			var uri = new Uri($"{UriBase}/{path}");

			var headers = new Dictionary<string, string>
				{
					{ "Accept", "application/json" },
					{ "Authorization", $"Basic {AuthToken}" },
					{ "Content-Type", "application/json" }
				};
			Execute(uri, method, payload, headers, finished);
		}

		/// <summary>
		/// The timeout is HttpRequestTimeout from the current tournament's config multiplied by
		/// 1000. Completion is checked every 50 ms on a pool thread.
		/// </summary>
		static void Execute(Uri uri,
			string method,
			string payload,
			Dictionary<string, string> headers,
			Action<ApiResult> finished)
		{
			var reqLine = $"Tournament request: {method} {uri.ToString()}";
			Logger.Write(reqLine);
			if (payload != null)
			{
				Logger.Write("Payload: \n" + payload);
			}
			HTTP.IRequest response =
				HTTP.Send(new HTTP.RequestSettings
				{
					Data = payload == null ? null : System.Text.Encoding.UTF8.GetBytes(payload),
					Headers = headers,
					Method = method,
					URI = uri,
					Timeout = 1000  * The.EventManager.ActualTournament.Config.HttpRequestTimeout //just in case something gone terribly wrong
				});

			ThreadPool.QueueUserWorkItem((object threadState) =>
			{
				while (!response.IsDone)
				{
					System.Threading.Thread.Sleep(50);
				}
				if (response.Exception != null)
				{
					Logger.Write("Tournament request failed with exception: {0}", response.Exception.Message);
				}
				else
				if (response.Response.StatusCode != 200)
				{
					Logger.Debug("Tournament request failed with status code: {0}", response.Response.StatusCode);
				}
				else
				{
					var dataString = response.Response.Data?.Length > 0 ? HTTP.DataString(response.Response) : "<none>";
						Logger.Write("Finished tournament request {0} (status {1}): {2}", reqLine, response.Response.StatusCode, dataString);
				}
				if (finished == null)
				{
					return;
				}
				if (response.Exception != null)
				{
					finished(new ApiResult
					{
						Error = response.Exception
					});
				}
				else if (response.Response.StatusCode != 200)
				{
					JObject v = null;
					try
					{
						v = JsonConvert.DeserializeObject<JObject>(HTTP.DataString(response.Response),
							new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
					}
					catch
					{
						//Probably "none" return from the server
						//Do nothing to keep value == null
					}
					var error = new TournamentApiException
						(
							$"HTTP Status Code {response.Response.StatusCode}",
							response.Response.StatusCode,
							v
						);
					finished(new ApiResult
					{
						Error = error
					});
				}
				else
				{
					// On status 200, an empty body gives null Value and null Error. A body with an
					// "error" key, matched case-insensitively, yields both the parsed Value and an
					// Error.
					JObject obj = null;
					Exception error = null;
					try
					{
						if (response.Response.Data.Length > 0)
						{
							obj = JsonConvert.DeserializeObject<JObject>(HTTP.DataString(response.Response),
								new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
							if (obj.TryGetValue("error", StringComparison.OrdinalIgnoreCase, out var errv))
							{
								error = new Exception(errv.ToString());
							}
						}
					}
					catch (Exception ex)
					{
						//Yes, only OK statuses are returning Exception and empty Value
						error = ex;
					}
					finished(new ApiResult
					{
						Value = obj,
						Error = error
					});
				}
			});
		}
	}
}
