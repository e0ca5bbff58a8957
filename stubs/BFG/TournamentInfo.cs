// Stand-in for the publisher's SDK tournament client (namespace BFG): the score table of one named tournament, fetched
// from the publisher's server. No server is reached here, so a refresh fetches nothing, the table never loads and its
// update event never fires. Compiled into 011's project, since its records are 011's ScoreRecord.
using System;
using System.Collections.Generic;
using Match;

namespace BFG
{
	public class ScoreRecordsUpdateEventArgs : EventArgs
	{
		public readonly bool Success;
		public readonly List<ScoreRecord> ScoreRecords;

		public ScoreRecordsUpdateEventArgs(bool success, List<ScoreRecord> scoreRecords)
		{
			Success = success;
			ScoreRecords = scoreRecords;
		}
	}

	public class TournamentInfo
	{
		public readonly string Name;

		public TournamentInfo(string name) => Name = name;

		public bool Loaded => false;

		public event EventHandler<ScoreRecordsUpdateEventArgs> ScoreRecordsUpdated;

		public void RefreshTournamentStateAsync() { }
	}
}
