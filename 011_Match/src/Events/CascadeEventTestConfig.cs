/*
 * Supplies the settings for a cascade event. CascadeEventConfig reads every value from The.Config,
 * and Enabled also writes back to it. All its members are virtual, so the disabled and test
 * configs override only what they fix. The test config builds a full event: a window around the
 * current server time, marbles of kind Marble4, and twelve thresholds with twelve matching
 * rewards.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types;

namespace Match.Events
{
	public class CascadeEventConfig : ICascadeEventConfig
	{
		public virtual bool Enabled
		{
			get => The.Config.CascadeEventEnabled;
			set => The.Config.CascadeEventEnabled = value;
		}
		public virtual string Name => The.Config.CascadeEventName;
		public virtual UnlockRange UnlockRange => The.Config.CascadeEventUnlockRange;
		public virtual CascadeEventType Type => The.Config.CascadeEventType;
		public virtual int[] Thresholds => The.Config.CascadeEventThresholds;
		public virtual List<RewardList> Rewards => The.Config.CascadeEventRewards;
		public virtual ItemKind CollectedMarble => The.Config.CascadeEventCollectedMarble;
		
		public virtual int MinLevelsCompleted => The.Config.CascadeEventMinLevelsCompleted;
		
		public virtual bool SydneyResourceCutEnabled => The.Config.CascadeEventSydneyResourceCutEnabled;
	}

	public class CascadeEventDisabledConfig : CascadeEventConfig
	{
		/// <summary>
		/// Only the getter is overridden. Reads always return false, while the inherited setter
		/// still writes to The.Config.
		/// </summary>
		public override bool Enabled => false;
	}
	

	public class CascadeEventTestConfig : CascadeEventConfig
	{
		/// <summary>
		/// The field is static, so every new CascadeEventTestConfig resets the window shared by all
		/// instances.
		/// </summary>
		private static UnlockRange unlockRange;
		
		public CascadeEventTestConfig()
		{
			// The window runs from one day before to one day after the server time at
			// construction, so the event is already open.
			unlockRange = new UnlockRange
			{
				Begin = TimeServer.GetTime() - TimeSpan.FromDays(1),
				End = TimeServer.GetTime() + TimeSpan.FromDays(1)
			};
		}
		
		public override bool Enabled => true;
		public override string Name => "CascadeEvent";
		public override UnlockRange UnlockRange => unlockRange;
		public override CascadeEventType Type => CascadeEventType.Marbles;

		/// <summary>
		/// A new array is built on each read. Its 12 entries match the 12 reward lists below, which
		/// satisfies the equal-count check in CascadeEventProgress.IsValid.
		/// </summary>
		public override int[] Thresholds => new[]
		{
			100,
			200,

			250,
			350,

			200,
			300,

			400,
			550,

			500,
			600,

			700,
			1020,
		};
		
		/// <summary>
		/// A new list is built on each read. The trailing numbers mark the zero-based indices 0, 4
		/// and 8.
		/// </summary>
		public override List<RewardList> Rewards => 
			new List<RewardList>
			{
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.InfiniteLives, 1800) }), // 0
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Shovel, 1) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.InfiniteEnergy, 1800) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Shuffle, 1), new ChestBonus(ChestBonusType.Earthquake, 1) }),

				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.InfiniteLives, 1800) }), // 4
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.InfiniteEnergy, 1800) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Wind, 1), new ChestBonus(ChestBonusType.Earthquake, 1) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.InfiniteLightning, 1800) }),

				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Energy, 2), new ChestBonus(ChestBonusType.Shuffle, 2) }), // 8
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Coins, 100) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Coins, 300) }),
				RewardList.Create(new List<ChestBonus> { new ChestBonus(ChestBonusType.Coins, 1000) }),
			};
		
		public override ItemKind CollectedMarble => ItemKind.Marble4;
		public override int MinLevelsCompleted => 25;
	}

}
