/*
 * Declares a tournament player's identity, names, score, rank and cheater flag, plus binding to a
 * server player and payload encoding.
 */
using System;

namespace Match.Tournament
{
	public interface IPlayer
	{
		string Id { get; }
		string RaveId { get; }
		string LocalizedName { get; }
		string Name { get; set; }
		long Score { get; set; }
		int Rank { get; set; }
		bool IsCheater { get; set; }
		char Environment { get; }
		bool IsNameGenerated { get; set; }

		void AssignServerPlayer(Player player);

		string EncodePayload();
	}
}
