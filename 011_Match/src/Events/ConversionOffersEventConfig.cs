/*
 * Holds the tunable values of the conversion-offer event with built-in defaults;
 * DefaultConversionOfferEventConfig reads them from the loaded config, and the test config wraps
 * its own instance. Each of the three set configs lists its offers as chest bonuses with a wheel
 * tier, plus cooldown, restart interval, duration and target player types. Field initializers run
 * per instance, so each object gets its own lists.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Lime;

namespace Match.Events
{
	public class ConversionOffersEventConfig
	{
		public bool Enabled;
		/// <summary>
		/// Compared with the count of completed Sydney levels in ConversionOffersEvent.IsAvailable;
		/// 45 by default.
		/// </summary>
		public int MinLevelsComplete = 45;
		public TimeSpan MinTimeForBadgeBlinking = TimeSpan.FromHours(12);
		/// <summary>
		/// Minimum gap between feature screen popups in ShouldFeatureScreenPopup, 8 hours by
		/// default.
		/// </summary>
		public TimeSpan FeatureScreenPopupInterval = TimeSpan.FromHours(8);
		public TimeSpan ExpirationThreshold = TimeSpan.FromHours(12);
		/// <summary>
		/// Left unset here; the time-limited launch phase reads it to open and close the event.
		/// </summary>
		public UnlockRange UnlockRange;
		/// <summary>
		/// Three offers with a one-day duration and a five-day cooldown, aimed at NewNonPayer and
		/// NewLapsedPayer; the third offer is the largest and the only one on wheel tier 2.
		/// </summary>
		public ConversionOffersSetConfig PrimarySetConfig = new ConversionOffersSetConfig()
		{
			Content = new List<ConversionOfferConfig>
			{
				new()
				{
					// Each entry pairs a bonus type with an amount; timed bonuses are written as
					// 30 * 60 or 60 * 60.
					Content = new List<ChestBonusConfig>
					{
						new(ChestBonusType.Coins, 100),
						new(ChestBonusType.Shovel, 1),
						new(ChestBonusType.Earthquake, 2),
						new(ChestBonusType.Energy, 1),
						new(ChestBonusType.InfiniteLives, 30 * 60)
					},
					WheelTier = 1
				},
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new(ChestBonusType.Coins, 200),
						new(ChestBonusType.Shovel, 1),
						new(ChestBonusType.Lightning, 2),
						new(ChestBonusType.Energy, 3),
						new(ChestBonusType.InfiniteEnergy, 30 * 60)
					},
					WheelTier = 1
				},
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 300),
						new (ChestBonusType.Shovel, 4),
						new (ChestBonusType.Lightning, 3),
						new (ChestBonusType.ColorBomb, 2),
						new (ChestBonusType.Earthquake, 2),
						new (ChestBonusType.InfiniteEnergy, 30 * 60),
						new(ChestBonusType.InfiniteLives, 30 * 60)
					},
					WheelTier = 2
				}
			},
			Cooldown = TimeSpan.FromDays(5),
			RestartInterval = TimeSpan.Zero,
			Duration = TimeSpan.FromDays(1),
			TargetPlayers = new List<PlayerSegmentator.PlayerType>()
			{
				PlayerSegmentator.PlayerType.NewNonPayer,
				PlayerSegmentator.PlayerType.NewLapsedPayer,
			}
		};

		/// <summary>
		/// Two offers aimed at OldNonPayer, OldLapsedPayer and AbsoluteNonPayer, with the same
		/// duration and cooldown as Primary; StartNewIteration tries this set first.
		/// </summary>
		public ConversionOffersSetConfig SecondarySetConfig = new ConversionOffersSetConfig()
		{
			Content = new List<ConversionOfferConfig>
			{
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 200),
						new (ChestBonusType.Shovel, 1),
						new (ChestBonusType.Lightning, 2),
						new (ChestBonusType.Energy, 3),
						new (ChestBonusType.InfiniteEnergy, 30 * 60),
						new (ChestBonusType.InfiniteLives, 30 * 60),
					},
					WheelTier = 1
				},
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 300),
						new (ChestBonusType.Shovel, 4),
						new (ChestBonusType.Lightning, 3),
						new (ChestBonusType.ColorBomb, 2),
						new (ChestBonusType.Earthquake, 2),
						new (ChestBonusType.InfiniteEnergy, 30 * 60),
						new (ChestBonusType.InfiniteLives, 60 * 60),
					},
					WheelTier = 1
				}
			},
			Cooldown = TimeSpan.FromDays(5),
			RestartInterval = TimeSpan.Zero,
			Duration = TimeSpan.FromDays(1),
			TargetPlayers = new List<PlayerSegmentator.PlayerType>()
			{
				PlayerSegmentator.PlayerType.OldNonPayer,
				PlayerSegmentator.PlayerType.OldLapsedPayer,
				PlayerSegmentator.PlayerType.AbsoluteNonPayer,
			}
		};

		/// <summary>
		/// Three offers growing in size, with an empty TargetPlayers list and the only nonzero
		/// RestartInterval, ten days; this is the last set tried.
		/// </summary>
		public ConversionOffersSetConfig ReconversionSetConfig = new ConversionOffersSetConfig()
		{
			Content = new List<ConversionOfferConfig>
			{
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 50),
						new (ChestBonusType.Shovel, 1),
						new (ChestBonusType.Earthquake, 1),
						new (ChestBonusType.InfiniteLives, 30 * 60),
					},
					WheelTier = 1
				},
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 100),
						new (ChestBonusType.Shovel, 2),
						new (ChestBonusType.Energy, 2),
						new (ChestBonusType.Kites, 2),
						new (ChestBonusType.InfiniteLives, 30 * 60),
					},
					WheelTier = 1
				},
				new()
				{
					Content = new List<ChestBonusConfig>
					{
						new (ChestBonusType.Coins, 300),
						new (ChestBonusType.Shovel, 2),
						new (ChestBonusType.Lightning, 2),
						new (ChestBonusType.ColorBomb, 2),
						new (ChestBonusType.InfiniteEnergy, 30 * 60),
						new (ChestBonusType.InfiniteLives, 30 * 60),
					},
					WheelTier = 2
				}
			},
			Cooldown = TimeSpan.FromDays(5),
			RestartInterval = TimeSpan.FromDays(10),
			Duration = TimeSpan.FromDays(1),
			TargetPlayers = new List<PlayerSegmentator.PlayerType>()
		};
	}
}
