/*
 * Tournament player contract: ids, names, a long score, rank, flags, team id, a char environment,
 * server-player assignment and payload encoding.
 */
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

		int TeamId { get; set; }

		void AssignServerPlayer(Player player);

		string EncodePayload();
	}
}
