/*
 * Records a past tournament's name, table, unlock window, score, rank, league, sub-league and
 * goal, serializable through both protobuf and Yuzu, with two short text forms built from those
 * fields.
 */
using ProtoBuf;
using Yuzu;

namespace Match.Tournament
{
	[ProtoContract]
	public class PastTournamentProgress
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string TableName { get; set; }

		[YuzuMember]
		[ProtoMember(2)]
		public string Name { get; set; }

		[YuzuMember]
		[ProtoMember(3)]
		public UnlockRange UnlockRange { get; set; }

		[YuzuMember]
		[ProtoMember(4)]
		public long Score { get; set; }

		[YuzuMember]
		[ProtoMember(5)]
		public int Rank { get; set; }

		[YuzuMember]
		[ProtoMember(6)]
		public int League { get; set; }

		[YuzuMember]
		[ProtoMember(7)]
		public TournamentGoalType GoalType { get; set; }

		[YuzuMember]
		[ProtoMember(8)]
		public int SubLeague { get; set; }

		/// <summary>
		/// Fields are labelled by short letters; G holds GoalType and comes last, after SL.
		/// </summary>
		public override string ToString()
		{
			return string.Format("N: {0}, U: {1}, T: {2}, S: {3}, R: {4}, L: {5}, SL: {6}, G: {7}",
				Name, UnlockRange, TableName, Score, Rank, League, SubLeague, GoalType);
		}

		/// <summary>
		/// Leaves out league, sub-league and goal, keeping only the first five fields of the
		/// ToString form.
		/// </summary>
		public string ToStringEoCStyle()
		{
			return string.Format("N: {0}, U: {1}, T: {2}, S: {3}, R: {4}",
				Name, UnlockRange, TableName, Score, Rank);
		}
	}
}
