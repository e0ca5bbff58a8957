/*
 * Saved result of one level: rating, attempts, best score and optional branch sublevels with the
 * same shape.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class LevelStats
	{
		[ProtoMember(1)]
		public int rating = 0;

		[ProtoMember(2)]
		public int attempts = 0;

		[ProtoMember(3)]
		public int topScore = 0;

		/// <summary>
		/// Stays null until the level has branch sublevels; CityData treats null as having none.
		/// </summary>
		[ProtoMember(4)]
		public List<LevelStats> BranchLevels = null;

		[ProtoMember(5)]
		public int BranchTopLevelAttempts = 0;

		[ProtoMember(6)]
		public bool KeyTierAlreadyCompleted = false;
	}
}
