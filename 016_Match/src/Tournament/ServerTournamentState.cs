/*
 * Holds whether the server enables the tournament, and its unlock window.
 */
using ProtoBuf;

namespace Match.Tournament
{
	public class ServerTournamentState
	{
		public bool Enabled { get; set; }
		public UnlockRange UnlockRange { get; set; }
	}
}
