using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Events.GummyOlympics
{
	#region GummyOlympicsConfig

	/// <summary>
	/// Per-cup chest rewards of one competition.
	/// </summary>
	[ProtoContract]
	public class GummyOlympicsCompetitionRewardsConfig
	{
		/// <summary>
		/// We have to use SortedDictionary for normal Deserialization with Yuzu from Config
		/// </summary>
		[YuzuMember]
		[ProtoMember(1)]
		public SortedDictionary<GummyOlympicsCup, List<ChestBonusConfig>> RewardsPerCup = new SortedDictionary<GummyOlympicsCup, List<ChestBonusConfig>>();
	}

	#endregion
}
