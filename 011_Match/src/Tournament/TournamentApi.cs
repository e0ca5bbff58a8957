/*
 * Declares the tournament backend contract and the data that registration returns. Registration
 * and the two score queries are coroutines for the task runner that report through success or
 * failure callbacks. SubmitScoreAsync and RemoveTournamentScoreCheat return at once and report
 * only a success flag through an optional callback. BrainCloudTournamentApi implements this
 * contract.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Tournament
{
	public class RegisterInTournamentResult
	{
		public string TableName;
		public long StartTime;
		public int TeamId;
		public string TournamentId;
	}

	public abstract class TournamentApi
	{
		public abstract IEnumerator<object> RegisterInTournament(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, RegisterInTournamentResult> onSuccess,
			Action onFail
		);

		public abstract void SubmitScoreAsync(
			TournamentProgress progress,
			IConfig config,
			IPlayer player,
			Action<bool> onFinish = null
		);

		public abstract IEnumerator<object> GetAllTournamentScoresAsync(
			TournamentProgress progress,
			IConfig config,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action<Exception> onFail
		);

		public abstract IEnumerator<object> GetFilteredScoresAsync(
			TournamentProgress progress,
			IConfig config,
			IEnumerable<string> identifiers,
			Action<TournamentProgress, List<Player>> onSuccess,
			Action<Exception> onFail
		);

		public abstract void RemoveTournamentScoreCheat(TournamentProgress progress, Action<bool> onFinish = null);
	}
}
