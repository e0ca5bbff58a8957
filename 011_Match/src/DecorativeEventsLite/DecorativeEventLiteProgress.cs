/*
 * Holds the full saved state of the running decorative event: spot choices, thresholds, rewards,
 * counters, popup and multiplier progress, and tutorial flags. It is serialized by both Yuzu and
 * protobuf. For Yuzu, the two unordered dictionaries, SpotsProgress and LastSeenScoreOnSpots, are
 * mirrored into sorted copies before writing and rebuilt from them after reading. When Cloning is
 * set, the dictionaries are also written under their "Origin" names and the rebuild is skipped.
 * DeepClone gives the clone its own copies of every collection and nested progress object.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using ProtoBuf;
using static Match.DataTracking;

namespace Match.DecorativeEventsLite;

[ProtoContract]
public class DecorativeEventLiteProgress : ICloneable
{
	[YuzuOptional("SpotsProgressOrigin")]
	[YuzuSerializeIf(nameof(SerializeIfCloning))]
	[ProtoMember(17)]
	public Dictionary<int, int> SpotsProgress = new Dictionary<int, int>();

	/// <summary>
	/// This sorted mirror takes the Yuzu name "SpotsProgress". The real dictionary is written under
	/// "SpotsProgressOrigin" only while cloning.
	/// </summary>
	[YuzuMember(nameof(SpotsProgress))]
	public SortedDictionary<int, int> SpotsProgressSorted = new SortedDictionary<int, int>();

	[YuzuMember]
	[ProtoMember(1)]
	public string EventName;

	[YuzuMember]
	[ProtoMember(2)]
	public UnlockRange UnlockRange;

	[YuzuMember]
	[ProtoMember(3)]
	public UnlockRange MultiplierUnlockRange;

	[YuzuMember]
	[ProtoMember(26)]
	public List<int> SeenAttentionSpots = new List<int>();

	[YuzuMember]
	[ProtoMember(27)]
	public BadgeProgress BadgeProgress = new BadgeProgress();

	[YuzuMember]
	[ProtoMember(4)]
	public int[] Thresholds;

	[YuzuMember]
	[ProtoMember(10)]
	public bool EndMessageShown;

	[YuzuMember]
	[ProtoMember(11)]
	public bool EventDialogSeen;

	[YuzuMember]
	[ProtoMember(12)]
	public RewardList Rewards;

	[YuzuMember]
	[ProtoMember(13)]
	public int Collected;

	[YuzuMember]
	[ProtoMember(14)]
	public int LastSeenCollected;

	[YuzuMember]
	[ProtoMember(15)]
	public PopupProgress PopupProgress;

	[YuzuMember]
	[ProtoMember(16)]
	public int LevelsPlayed;
	[YuzuMember]
	[ProtoMember(18)]
	public int Spent;

	[YuzuMember]
	[ProtoMember(19)]
	public bool IsCompleted;

	[YuzuMember]
	[ProtoMember(20)]
	public int SpotsChangedTimes;

	[YuzuMember]
	[ProtoMember(21)]
	public bool PaidMultiplier;

	[YuzuMember]
	[ProtoMember(22)]
	public PopupProgress MultiplierPopupProgress;

	/// <summary>
	/// This is nullable, so a missing trial range can be told apart from a default one.
	/// </summary>
	[YuzuMember]
	[ProtoMember(23)]
	public UnlockRange? TrialMultiplierUnlockRange;

	[YuzuMember]
	[ProtoMember(24)]
	public bool WasMultiplierPurchased;

	/// <summary>
	/// This follows the same sorted-mirror arrangement as SpotsProgressSorted, for the last seen
	/// score on each spot.
	/// </summary>
	[YuzuMember("LastSeenScoreOnSpots")]
	public SortedDictionary<int, int> LastSeenScoreOnSpotsSorted = new SortedDictionary<int, int>();

	[YuzuOptional("LastSeenScoreOnSpotsOrigin")]
	[YuzuSerializeIf(nameof(SerializeIfCloning))]
	[ProtoMember(25)]
	public Dictionary<int, int> LastSeenScoreOnSpots = new Dictionary<int, int>();

	/// <summary>
	/// Cloning is itself written only when true, and it decides whether the "Origin" dictionaries
	/// are written and whether AfterYuzuDeserialization rebuilds them.
	/// </summary>
	[YuzuOptional]
	[YuzuSerializeIf(nameof(SerializeIfCloning))]
	public bool Cloning;
	
	[YuzuMember]
	[ProtoMember(28)]
	public bool EventPromoShown;
	
	[YuzuMember]
	[ProtoMember(29)]
	public bool EnoughResTutorialShown;

	public bool SerializeIfCloning()
	{
		return Cloning;
	}

	[YuzuBeforeSerialization]
	public void BeforeYuzuSerialization()
	{
		// Both mirrors are refreshed here, so changes made to the dictionaries since the last
		// write are included. A null dictionary gives a null mirror.
		SpotsProgressSorted = SpotsProgress == null ? null : new SortedDictionary<int, int>(SpotsProgress);
		LastSeenScoreOnSpotsSorted = LastSeenScoreOnSpots == null? null : new SortedDictionary<int, int>(LastSeenScoreOnSpots);
 	}

	[YuzuAfterDeserialization]
	public void AfterYuzuDeserialization()
	{
		// While cloning, both dictionaries were read directly, so the sorted copies are not turned
		// back into them.
		if (Cloning) {
			return;
		}
		SpotsProgress = SpotsProgressSorted == null ? null : new Dictionary<int, int>(SpotsProgressSorted);
		LastSeenScoreOnSpots = LastSeenScoreOnSpotsSorted == null ? null : new Dictionary<int, int>(LastSeenScoreOnSpotsSorted);
	}

	/// <summary>
	/// This is the static form of SerializeIfCloning; the instance must be a
	/// DecorativeEventLiteProgress, or the cast fails.
	/// </summary>
	public static bool Yuzu_SerializeIfCloning_Static(object instance, object _)
	{
		return ((DecorativeEventLiteProgress)instance).SerializeIfCloning();
	}

	public DecorativeEventLiteProgress DeepClone()
	{
		// Value fields and strings need no further work. Every collection and nested progress
		// object below is replaced, so the clone shares none of them with the original, and null
		// stays null.
		var clone = (DecorativeEventLiteProgress)MemberwiseClone();
		clone.Thresholds = (int[])Thresholds?.Clone();
		clone.Rewards = Rewards?.DeepClone();
		clone.PopupProgress = PopupProgress?.DeepClone();
		clone.SpotsProgress = SpotsProgress == null ? null : new Dictionary<int, int>(SpotsProgress);
		clone.SpotsProgressSorted = SpotsProgressSorted == null ? null : new SortedDictionary<int, int>(SpotsProgressSorted);
		clone.MultiplierPopupProgress = MultiplierPopupProgress?.DeepClone();
		clone.LastSeenScoreOnSpots = LastSeenScoreOnSpots == null ? null : new Dictionary<int, int>(LastSeenScoreOnSpots);
		clone.LastSeenScoreOnSpotsSorted = LastSeenScoreOnSpotsSorted == null ? null : new SortedDictionary<int, int>(LastSeenScoreOnSpotsSorted);
		clone.SeenAttentionSpots = SeenAttentionSpots == null ? null : new List<int>(SeenAttentionSpots);
		clone.BadgeProgress = BadgeProgress?.DeepClone();
		return clone;
	}

	object ICloneable.Clone()
	{
		return DeepClone();
	}
}
