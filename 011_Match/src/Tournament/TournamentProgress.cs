/*
 * Bundles everything saved about tournaments: the local player, current tournament data, state,
 * past results keyed by string, migration versions, a lifetime level count and badge progress.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;
using Match.Social;

namespace Match.Tournament
{
	[ProtoContract]
	public class TournamentProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public LocalPlayer LocalPlayer { get; set; }

		[YuzuMember]
		[ProtoMember(2)]
		public TournamentData TournamentData { get; set; }

		[YuzuMember]
		[ProtoMember(3)]
		public State State { get; set; }

		[YuzuMember]
		[ProtoMember(4)]
		public Dictionary<string, PastTournamentProgress> PastTournaments { get; set; } = new Dictionary<string, PastTournamentProgress>();

		[YuzuMember]
		[ProtoMember(5)]
		public List<int> MigrationVersions { get; set; } = new List<int>();

		[YuzuMember]
		[ProtoMember(6)]
		public int LifetimeCompletedLevels { get; set; }

		[YuzuMember]
		[ProtoMember(7)]
		public BadgeProgress BadgeProgress = new BadgeProgress();

		public TournamentProgress DeepClone()
		{
			// Only BadgeProgress gets its own copy; LocalPlayer, TournamentData and both
			// collections stay shared with the original.
			var clone = (TournamentProgress)this.MemberwiseClone();
			clone.BadgeProgress = this.BadgeProgress?.DeepClone();
			return clone;
		}

		object ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}
}
