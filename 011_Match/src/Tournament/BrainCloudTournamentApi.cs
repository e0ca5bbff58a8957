/*
 * Connects the tournament operations to The.BrainCloud's tournament service. Registration and the
 * two score queries are coroutines. Each one first waits for the service to initialize, then sends
 * one callback-based request, then polls a local inProgress flag that the callback clears, so the
 * coroutine ends only after the callback has run. Each response is a tuple: the first item carries
 * success and the error message, the second carries the payload. Score submission and score
 * removal neither wait for initialization nor yield; they only forward the response's success
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Tournament
{
	public class BrainCloudTournamentApi : TournamentApi
	{
		public static readonly TournamentApi Instance = new BrainCloudTournamentApi();

		public override IEnumerator<object> RegisterInTournament(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, RegisterInTournamentResult> onSuccess,
			Action onFail
		)
		{
			var inProgress = true;

			yield return The.BrainCloud.WaitTillInitialized();

			The.BrainCloud.TournamentApi.RegisterUser(progress, config, result =>
			{
				if (result.Item1.IsSuccess)
				{
					// Only the success callback is marshalled to the main thread; onFail is called
					// on whatever thread delivers the response.
					Application.InvokeOnMainThread(() => onSuccess(progress, result.Item2));
				}
				else
				{
					onFail();
				}

				inProgress = false;
			});

			yield return Task.WaitWhile(() => inProgress);

			// After the result has been delivered, the coroutine yields 2f once more, so it does
			// not finish on the same step as the callback.
			yield return 2f;
		}

		public override IEnumerator<object> GetAllTournamentScoresAsync(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action<Exception> onFail
		)
		{
			var inProgress = true;

			yield return The.BrainCloud.WaitTillInitialized();

			The.BrainCloud.TournamentApi.FetchLeaderboard(progress.TournamentData.TableName, result =>
			{
				if (result.Item1.IsSuccess)
				{
					onSuccess(progress, result.Item2);
				}
				else
				{
					onFail(new TournamentApiException(result.Item1.ErrorMessage));
				}

				inProgress = false;
			});

			yield return Task.WaitWhile(() => inProgress);
		}

		public override IEnumerator<object> GetFilteredScoresAsync(
			TournamentProgress progress,
			IConfig config,
			IEnumerable<string> identifiers,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action<Exception> onFail
		)
		{
			var inProgress = true;

			yield return The.BrainCloud.WaitTillInitialized();

			The.BrainCloud.TournamentApi.FetchLeaderboard(progress.TournamentData.TableName, result =>
			{
				if (result.Item1.IsSuccess)
				{
					var players = new List<Player>();

					foreach (var it in result.Item2)
					{
						// The result keeps the leaderboard's order, not the order of identifiers:
						// with rows a, b, c and identifiers c, a, the result is a, c. An empty
						// identifier list gives an empty list, which is still passed to onSuccess.
						if (identifiers.Contains(it.Id))
						{
							players.Add(it);
						}
					}

					onSuccess(progress, players);
				}
				else
				{
					onFail(new TournamentApiException(result.Item1.ErrorMessage));
				}

				inProgress = false;
			});

			yield return Task.WaitWhile(() => inProgress);
		}

		public override void SubmitScoreAsync(
			TournamentProgress progress,
			IConfig config,
			IPlayer player,
			Action<bool> onFinish = null
		)
		{
			The.BrainCloud.TournamentApi.PostScore(progress, player, response =>
			{
				onFinish?.Invoke(response.IsSuccess);

				// onFinish runs first. The flag update and the application data save then run on
				// the main thread, and only when the outcome differs from the stored flag, so a
				// second failure in a row saves nothing.
				var failed = !response.IsSuccess;
				if (player is LocalPlayer lp && lp.IsFailedToSendScoreLastTime != failed)
				{
					Application.InvokeOnMainThread(() =>
					{
						lp.IsFailedToSendScoreLastTime = failed;
						The.ApplicationData.Save();
					});
				}
			});
		}

		public override void RemoveTournamentScoreCheat(TournamentProgress progress, Action<bool> onFinish = null)
		{
			if (progress == null || progress.TournamentData?.TableName == null)
			{
				Logger.BrainCloud("[BrainCloudTournamentApi.RemoveTournamentScore] Has no tournament data.");
				onFinish?.Invoke(false);
				return;
			}

			The.BrainCloud.TournamentApi.RemoveScoreCheat(
				progress.TournamentData.TableName,
				-1,
				response =>
				{
					onFinish?.Invoke(response.IsSuccess);
				}
			);
		}
	}
}
