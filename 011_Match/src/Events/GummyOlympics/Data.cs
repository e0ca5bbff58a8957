/*
 * Holds the saved state of the Gummy Olympics event: a progress root that carries the event data
 * plus a map from competition name to medal progress. Each stored member has both a Yuzu and a
 * protobuf attribute with a fixed tag, so the same object graph can be written by either
 * serializer. Changing a ProtoMember number would stop older saved data from reading back into the
 * right field. GummyOlympicsData also has two computed properties that look up the city data from
 * the global progress rather than storing it.
 */
using System;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Events.GummyOlympics
{
	[ProtoContract]
	public class GummyOlympicsProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public GummyOlympicsData Data { get; set; }
		
		[YuzuMember]
		[ProtoMember(2)]
		public SortedDictionary<string,GummyOlympicsCompetitionProgress> CompetitionsProgress { get; set; } = new();

		/// <summary>
		/// Copies the whole serialized graph, so the clone shares no Data object or
		/// CompetitionsProgress dictionary with the source.
		/// </summary>
		public GummyOlympicsProgress DeepClone() => LegacySerialization.Serializer.DeepClone(this);

		/// <summary>
		/// The explicit ICloneable member forwards to DeepClone, so callers that go through the
		/// interface also get a copy with no shared state.
		/// </summary>
		object ICloneable.Clone() => DeepClone();
	}

	[ProtoContract]
	public class GummyOlympicsData
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string Identifier { get; set; } = "";
		
		[YuzuMember]
		[ProtoMember(2)]
		public UnlockRange UnlockRange { get; set; }
		
		[YuzuMember]
		[ProtoMember(3)]
		public BadgeProgress BadgeProgress { get; set; } = new();
		
		[YuzuMember]
		[ProtoMember(4)]
		public List<string> Competitions { get; set; } = new();
		
		[YuzuMember]
		[ProtoMember(5)]
		public SortedDictionary<string, GummyOlympicsCompetitionRewardsConfig> CompetitionRewards { get; set; } = new();
		
		[YuzuMember]
		[ProtoMember(6)]
		public List<string> PendingRewards { get; set; } = new();

		// Indicates whether the main event reward has been received.
		[YuzuMember]
		[ProtoMember(7)]
		public bool MainRewardReceived { get; set; }
		
		[YuzuMember]
		[ProtoMember(8)]
		public int Seed { get; set; } = 0;
		
		[YuzuMember]
		[ProtoMember(9)]
		public int CurrentLevelIndex { get; set; } = 0;
		
		// Total levels count in event 
		[YuzuMember]
		[ProtoMember(10)]
		public int LevelsCount { get; set; } = 0;
		
		[YuzuMember]
		[ProtoMember(11)]
		public bool EndMessageShown { get; set; }

		/// <summary>
		/// This property has no serializer attributes and is recomputed from The.Progress on every
		/// read, so it always reflects the current global progress rather than a stored copy.
		/// </summary>
		public CityData CityData => City.GummyOlympics.Data(The.Progress);

		/// <summary>
		/// The null-conditional operator makes this null whenever CityData is null.
		/// </summary>
		public PopupProgress PopupProgress => CityData?.PopupProgress;
	}

	[ProtoContract]
	public class GummyOlympicsCompetitionProgress
	{
		[YuzuMember]
		[ProtoMember(1)]
		public int MedalCount { get; set; }
		
		[YuzuMember]
		[ProtoMember(2)]
		public ProtoDateTime LastMedalReceivingTime { get; set; }
	}
}
