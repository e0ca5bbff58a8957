/*
 * Registers the local player in a tournament by running a server script, and on success returns
 * the table name the server assigned. The request is built before authentication from the
 * tournament's name and unlock range, the player's league and subleague, and the group size from
 * config. The reply is parsed on a thread-pool task; success needs both an OK envelope and an
 * inner status of 200. Parse exceptions reach the callback through a continuation that runs only
 * when that task faults.
 */
using BrainCloud;
using Lime;
using System.Threading.Tasks;
using System;
using Match.Tournament;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public partial class BrainCloudTournamentApi
		{
			private readonly WELRARIOBrainCloudWrapper wrapper;

			public BrainCloudTournamentApi(WELRARIOBrainCloudWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			/// <summary>Tournaments update their own state when the map shows them, so nothing is checked at login.</summary>
			public void CheckAllTournaments() { }

			public void RegisterUser(TournamentProgress progress, IConfig config, Action<(Response, RegisterInTournamentResult)> callback)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud("[BrainCloud.Tournaments.RegisterUser] No network connection");
					callback(Response.NoNetworkConnection.WithValue<RegisterInTournamentResult>(null));
					return;
				}

				// In this custom format 'T' and 'Z' are written as literal characters and no
				// time-zone conversion happens. InvariantCulture keeps the digits and the ':'
				// separator the same on every device locale.
				var request = new RegisterUserInTournamentData
				{
					Name = progress.TournamentData.Name,
					League = progress.LocalPlayer.League,
					Subleague = progress.LocalPlayer.SubLeague,
					StartTime = progress.TournamentData.UnlockRange.Begin.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture),
					EndTime = progress.TournamentData.UnlockRange.End.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture),
					GroupSize = config.LocalLeaderboardSize,
				};

				// Authentication is checked only after the request is built, so the tournament
				// data is read at the time of the call and not when authentication completes.
				this.wrapper.EnsureAuthenticated((authenticated) =>
				{
					if (!authenticated)
					{
						Logger.BrainCloud("[BrainCloud.Tournaments.RegisterUser]: Not authenticated");
						callback(Response.NotAuthenticated.WithValue<RegisterInTournamentResult>(null));
						return;
					}

					this.wrapper.client.ScriptService.RunScript(
						"tournaments_registerUser",
						Toolbox.WriteToJsonString(this.wrapper.Persistence, request),
						new SuccessCallback((string jsonResponse, object cbObject) =>
						{
							var task = System.Threading.Tasks.Task.Run(() =>
							{
								Logger.BrainCloud("[BrainCloud.Tournaments.RegisterUser.Response]: " + jsonResponse);
								var data = this.wrapper.Persistence.ReadFromString<RegisterUserInTournamentResponse>(jsonResponse);
								// The envelope must be OK and the inner response must report
								// status 200; anything else, including a missing response, gives
								// Error with no table name.
								if (
									data.IsOk()
									&& data.Data.Response != null
									&& data.Data.Response.Status == 200
								)
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.RegisterUser.Success]");
									callback(Response.Success.WithValue(new RegisterInTournamentResult
									{
										TableName = data.Data.Response.Name,
									}));
								}
								else
								{
									Logger.BrainCloud("[BrainCloud.Tournaments.RegisterUser.Fail] Failed to register in tournament");
									callback(Response.Error.WithValue<RegisterInTournamentResult>(null));
								}
							});
							Toolbox.LogExceptions(task);
							// This runs only when the parsing task faulted, and it reports the
							// exception to the caller.
							task.ContinueWith((t) =>
							{
								Logger.BrainCloud($"[BrainCloud.Tournaments.RegisterUser.Exception] : {t.Exception}");
								callback(Response.FromException(t.Exception).WithValue<RegisterInTournamentResult>(null));
							}, TaskContinuationOptions.OnlyOnFaulted);
						}),
						new FailureCallback((status, reasonCode, jsonError, cbObject) =>
						{
							Logger.BrainCloud($"[BrainCloud.Tournaments.RegisterUser.ServiceError]: {status} {reasonCode} {jsonError}");
							callback(Response.FromReasonCode(jsonError, reasonCode).WithValue<RegisterInTournamentResult>(null));
						}), null
					);
				});
			}
		}
	}
}
