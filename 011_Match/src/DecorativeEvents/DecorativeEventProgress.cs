/*
 * Holds the saved state of a running decorative event and of a completed one, serialized both by
 * protobuf member numbers and by Yuzu. Stage progress lives in a Dictionary from stage to an inner
 * int-to-int map. For Yuzu it is copied into a SortedDictionary mirror before writing and copied
 * back after reading. When Cloning is set, Yuzu also writes the plain dictionary as
 * StageProgressOrigin and keeps it on reading instead of rebuilding it. DeepClone copies the
 * arrays, the nested progress objects and both dictionaries down to their inner maps.
 */
namespace Match.DecorativeEvents
{
	using Lime;
	using System;
	using System.Collections.Generic;
	using ProtoBuf;
	using Yuzu;

	/// <summary>
	/// The protobuf member numbers fix the binary layout of saved data, so an existing number must
	/// keep its field.
	/// </summary>
	[ProtoContract]
	public class DecorativeEventProgress : ICloneable
	{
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
		[ProtoMember(4)]
		public int[] Thresholds1Stage;
		[YuzuMember]
		[ProtoMember(5)]
		public int[] Thresholds2Stage;
		[YuzuMember]
		[ProtoMember(6)]
		public int[] Thresholds3Stage;
		[YuzuMember]
		[ProtoMember(7)]
		public int[] Thresholds4Stage;
		[YuzuMember]
		[ProtoMember(8)]
		public int[] Thresholds5Stage;
		[YuzuMember]
		[ProtoMember(9)]
		public int[] Thresholds6Stage;
		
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
		
		/// <summary>
		/// Protobuf member 17. Yuzu writes it only while Cloning is true, under the name
		/// StageProgressOrigin.
		/// </summary>
		[ProtoMember(17)]
		[YuzuSerializeIf(nameof(DecorativeEventProgress.SerializeIfCloning))]
		[YuzuOptional("StageProgressOrigin")]
		public Dictionary<int,Dictionary<int,int>> StageProgress = new Dictionary<int, Dictionary<int, int>>();
	
		/// <summary>
		/// A Yuzu-only mirror written under the name StageProgress and filled by
		/// BeforeYuzuSerialization. It has no ProtoMember, so protobuf ignores it.
		/// </summary>
		[YuzuMember("StageProgress")]
		public SortedDictionary<int, SortedDictionary<int, int>> StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();

		[ProtoMember(18)]
		[YuzuMember]
		public int Spent;

		[ProtoMember(19)]
		[YuzuMember]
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
		
		[YuzuMember]
		[ProtoMember(23)]
		public UnlockRange? TrialMultiplierUnlockRange;
		
		[YuzuMember]
		[ProtoMember(24)]
		public bool WasMultiplierPurchased;
		
		[YuzuMember]
		[ProtoMember(25)]
		public BadgeProgress BadgeProgress = new BadgeProgress();
		
		/// <summary>
		/// Not a protobuf member. Yuzu writes it only when it is true.
		/// </summary>
		[YuzuOptional, YuzuSerializeIf(nameof(SerializeIfCloning))]
		public bool Cloning;

		[YuzuMember]
		[ProtoMember(26)]
		public bool EventPromoShown;
		
		public bool SerializeIfCloning()
		{
			return Cloning;
		}

		/// <summary>
		/// Rebuilds the sorted mirror from StageProgress before each Yuzu write, and a null
		/// StageProgress gives a null mirror.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			if (StageProgress == null)
			{
				StageProgressSorted = null;
				return;
			}

			StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();
			foreach (var kvp in StageProgress)
			{
				StageProgressSorted.Add(kvp.Key, new SortedDictionary<int, int>(kvp.Value));
			}
		}

		[YuzuAfterDeserialization]
		public void AfterYuzuDeserialization()
		{
			// A cloning round-trip already read StageProgress from StageProgressOrigin, so
			// rebuilding it from the mirror is skipped.
			if (Cloning)
			{
				return;
			}
			
			if (StageProgressSorted == null)
			{
				StageProgress = null;
				return;
			}

			StageProgress = new Dictionary<int, Dictionary<int, int>>();
			foreach (var kvp in StageProgressSorted)
			{
				StageProgress.Add(kvp.Key, new Dictionary<int, int>(kvp.Value));
			}
		}

		/// <summary>
		/// MemberwiseClone gives the clone the same value fields and the same references. Null
		/// sources stay null through ?. and the null checks, and an inner null map stays null.
		/// </summary>
		public DecorativeEventProgress DeepClone()
		{
			// Arrays and the progress objects are copied below. The StageProgress dictionaries
			// are copied together with their inner per-stage dictionaries.
			var clone = (DecorativeEventProgress)MemberwiseClone();
			clone.Thresholds1Stage = (int[])Thresholds1Stage?.Clone();
			clone.Thresholds2Stage = (int[])Thresholds2Stage?.Clone();
			clone.Thresholds3Stage = (int[])Thresholds3Stage?.Clone();
			clone.Thresholds4Stage = (int[])Thresholds4Stage?.Clone();
			clone.Thresholds5Stage = (int[])Thresholds5Stage?.Clone();
			clone.Thresholds6Stage = (int[])Thresholds6Stage?.Clone();
			clone.Rewards = Rewards?.DeepClone();
			clone.PopupProgress = PopupProgress?.DeepClone();
			if (StageProgress != null)
			{
				clone.StageProgress = new Dictionary<int, Dictionary<int, int>>();
				foreach (var kvp in StageProgress)
				{
					clone.StageProgress.Add(kvp.Key, kvp.Value == null ? null : new Dictionary<int, int>(kvp.Value));
				}
			}
			if (StageProgressSorted != null)
			{
				clone.StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();
				foreach (var kvp in StageProgressSorted)
				{
					clone.StageProgressSorted.Add(kvp.Key, kvp.Value == null ? null : new SortedDictionary<int, int>(kvp.Value));
				}
			}
			clone.MultiplierPopupProgress = MultiplierPopupProgress?.DeepClone();
			clone.BadgeProgress = BadgeProgress?.DeepClone();
			return clone;
		}

		/// <summary>
		/// Returns the same deep copy as DeepClone.
		/// </summary>
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
	
	/// <summary>
	/// A smaller record for a finished event that uses the same stage-progress mirroring and
	/// Cloning scheme as DecorativeEventProgress.
	/// </summary>
	[ProtoContract]
	public class CompletedDecorativeEventProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string EventName;
		
		[ProtoMember(2)]
		[YuzuSerializeIf(nameof(SerializeIfCloning))]
		[YuzuOptional("StageProgressOrigin")]
		public Dictionary<int, Dictionary<int, int>> StageProgress = new Dictionary<int, Dictionary<int, int>>();

		[YuzuMember("StageProgress")]
		public SortedDictionary<int, SortedDictionary<int, int>> StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();
		
		/// <summary>
		/// New instances start with this set to true.
		/// </summary>
		[YuzuMember]
		[ProtoMember(3)]
		public bool StampCompletionShown = true;
	
		[YuzuOptional, YuzuSerializeIf(nameof(SerializeIfCloning))]
		public bool Cloning;
	
		public bool SerializeIfCloning()
		{
			return Cloning;
		}

		/// <summary>
		/// Same conversion as in DecorativeEventProgress: the sorted mirror is rebuilt before each
		/// Yuzu write.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			if (StageProgress == null)
			{
				StageProgressSorted = null;
				return;
			}

			StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();
			foreach (var kvp in StageProgress)
			{
				StageProgressSorted.Add(kvp.Key, new SortedDictionary<int, int>(kvp.Value));
			}
		}

		[YuzuAfterDeserialization]
		public void AfterYuzuDeserialization()
		{
			// With Cloning read back, StageProgress came from StageProgressOrigin and is kept.
			if (Cloning)
			{
				return;
			}
			
			if (StageProgressSorted == null)
			{
				StageProgress = null;
				return;
			}

			StageProgress = new Dictionary<int, Dictionary<int, int>>();
			foreach (var kvp in StageProgressSorted)
			{
				StageProgress.Add(kvp.Key, new Dictionary<int, int>(kvp.Value));
			}
		}

		/// <summary>
		/// Copies the outer and inner stage maps, while the other fields come straight from
		/// MemberwiseClone.
		/// </summary>
		public CompletedDecorativeEventProgress DeepClone()
		{
			var clone = (CompletedDecorativeEventProgress)MemberwiseClone();
			// As in DecorativeEventProgress, the outer dictionaries and the inner per-stage
			// dictionaries are both copied here.
			if (StageProgress != null)
			{
				clone.StageProgress = new Dictionary<int, Dictionary<int, int>>();
				foreach (var kvp in StageProgress)
				{
					clone.StageProgress.Add(kvp.Key, kvp.Value == null ? null : new Dictionary<int, int>(kvp.Value));
				}
			}
			if (StageProgressSorted != null)
			{
				clone.StageProgressSorted = new SortedDictionary<int, SortedDictionary<int, int>>();
				foreach (var kvp in StageProgressSorted)
				{
					clone.StageProgressSorted.Add(kvp.Key, kvp.Value == null ? null : new SortedDictionary<int, int>(kvp.Value));
				}
			}
			return clone;
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
