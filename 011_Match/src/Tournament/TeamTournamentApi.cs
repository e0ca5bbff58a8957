/*
 * Carries out the team-tournament operations by forwarding each one to
 * The.BrainCloud.TeamTournamentApi. Each coroutine method first yields until BrainCloud is
 * initialized and then issues a callback-based request. It then polls a local inProgress flag that
 * the callback clears, so the enumerator finishes only after the callback has run. Results reach
 * callers through the success and failure delegates they pass in. Score submission is not a
 * coroutine; it also records on a LocalPlayer whether its last send failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Tournament
{
	public class TeamTournamentApi : TournamentApi
	{
		public static readonly TeamTournamentApi Instance = new TeamTournamentApi();

		public override IEnumerator<object> RegisterInTournament(TournamentProgress progress, IConfig config, Action<TournamentProgress, RegisterInTournamentResult> onSuccess, Action onFail)
		{
			bool inProgress = true;
			yield return The.BrainCloud.WaitTillInitialized();
			// The cast through object throws InvalidCastException if config does not implement
			// ITeamTournamentConfig.
			The.BrainCloud.TeamTournamentApi.RegisterUser(progress, (ITeamTournamentConfig)(object)config, delegate((Response Response, RegisterInTournamentResult Result) result)
			{
				if (result.Response.IsSuccess)
				{
					// Only onSuccess is marshalled to the main thread; onFail below runs on
					// whatever thread delivers the callback.
					Application.InvokeOnMainThread(delegate
					{
						onSuccess(progress, result.Result);
					});
				}
				else
				{
					onFail();
				}
				// The flag is cleared right after onSuccess is queued, so the coroutine can resume
				// before onSuccess has actually executed.
				inProgress = false;
			});
			yield return Task.WaitWhile(() => inProgress);
			// After the request completes the coroutine still yields 2f before it ends, so callers
			// waiting on it see that extra step.
			yield return 2f;
		}

		public override IEnumerator<object> GetAllTournamentScoresAsync(TournamentProgress progress, IConfig config, Action<TournamentProgress, List<Player>> onSuccess, Action<Exception> onFail)
		{
			bool inProgress = true;
			yield return The.BrainCloud.WaitTillInitialized();
			The.BrainCloud.TeamTournamentApi.FetchLeaderboard(progress.TournamentData.TournamentId, delegate((Response Response, List<Player> Result) result)
			{
				if (result.Response.IsSuccess)
				{
					// Unlike registration, this success callback is invoked directly, without
					// switching to the main thread.
					onSuccess(progress, result.Result);
				}
				else
				{
					onFail(new TournamentApiException(result.Response.ErrorMessage));
				}
				inProgress = false;
			});
			yield return Task.WaitWhile(() => inProgress);
		}

		public override IEnumerator<object> GetFilteredScoresAsync(TournamentProgress progress, IConfig config, IEnumerable<string> identifiers, Action<TournamentProgress, List<Player>> onSuccess, Action<Exception> onFail)
		{
			bool inProgress = true;
			yield return The.BrainCloud.WaitTillInitialized();
			// The whole leaderboard is fetched and filtered on the client. Players keep their
			// leaderboard order, and an empty identifiers set yields an empty list, which still
			// counts as success.
			The.BrainCloud.TeamTournamentApi.FetchLeaderboard(progress.TournamentData.TournamentId, delegate((Response Response, List<Player> Result) result)
			{
				if (result.Response.IsSuccess)
				{
					List<Player> list = new List<Player>();
					foreach (Player item in result.Result)
					{
						if (identifiers.Contains(item.Id))
						{
							list.Add(item);
						}
					}
					onSuccess(progress, list);
				}
				else
				{
					onFail(new TournamentApiException(result.Response.ErrorMessage));
				}
				inProgress = false;
			});
			yield return Task.WaitWhile(() => inProgress);
		}

		public override void SubmitScoreAsync(TournamentProgress progress, IConfig config, IPlayer player, Action<bool> onFinish = null)
		{
			The.BrainCloud.TeamTournamentApi.PostScore(progress, player, delegate(Response response)
			{
				// onFinish always hears the result, even when player is not a LocalPlayer.
				onFinish?.Invoke(response.IsSuccess);
				bool failedToSend = !response.IsSuccess;
				LocalPlayer localPlayer = player as LocalPlayer;
				// The flag is written and application data saved only when the value flips, so
				// repeated successes or repeated failures cause no further saves.
				if (localPlayer != null && localPlayer.IsFailedToSendScoreLastTime != failedToSend)
				{
					Application.InvokeOnMainThread(delegate
					{
						localPlayer.IsFailedToSendScoreLastTime = failedToSend;
						The.ApplicationData.Save();
					});
				}
			});
		}

		public override void RemoveTournamentScoreCheat(TournamentProgress progress, Action<bool> onFinish = null)
		{
			Logger.Warn("[TeamTournamentApi.ResetTournamentScore] Does not implemented.");
			onFinish?.Invoke(obj: true);
		}
	}
}
