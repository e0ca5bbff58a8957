/*
 * Grants a gift to players returning after a lapse. TryGetWelcomeBackReward checks the enable
 * flag, the award cap and the days since last play against four tiers, tier 4 first, and picks
 * that tier's reward list by where the player seems stuck. TryShowWelcomeBackDialog applies the
 * bonuses, counts and saves the award, resets the day counter and returns the reward dialog;
 * ShouldShowWelcomeBackDialog runs the same check without granting anything. A debug menu section
 * can force the dialog or set the lapse value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs
{
	public class WelcomeBack
	{
		private enum StuckedOnType
		{
			Level = 0,
			KeyBuilding = 1,
			Unknown = 2
		}

		public static int SetDaysSinceLastPlayed;

		/// <summary>
		/// Returns null when no reward is due; otherwise the bonuses go to Toolbox.Apply and the
		/// award is counted and saved here, before the returned dialog is shown.
		/// </summary>
		public static Dialog TryShowWelcomeBackDialog(City city, Action OnClaim = null, bool getRewardSilently = false)
		{
			StuckedOnType? stuckType;
			List<ChestBonusConfig> rewardConfigs = TryGetWelcomeBackReward(out stuckType);
			if (rewardConfigs != null && rewardConfigs.Any())
			{
				List<ChestBonus> bonuses = new List<ChestBonus>();
				bonuses.AddRange(rewardConfigs.GenerateBonuses());
				Toolbox.Apply(bonuses);
				// The counter is what the cap check reads on later calls, and zeroing
				// DaysSinceLastPlayed stops the tier check from passing again right away.
				The.ApplicationData.WelcomeBackGiftGivenTimes++;
				The.Progress.ShouldShowWelcomeBack = false;
				The.ApplicationData.Save();
				The.Application.DaysSinceLastPlayed = 0;
				DataTracking.FireEventCollectChestBonus(bonuses, "welcomeback", city);
				DeeplinkPromoReward deeplinkPromoReward = new DeeplinkPromoReward(bonuses, false, true, true)
				{
					Title = "[15397]Welcome Back Gift Title",
					Description = "[15398]Welcome Back Gift Message"
				};
				// OnClaim runs on the dialog's Claimed event, not now.
				if (OnClaim != null)
				{
					deeplinkPromoReward.Claimed += OnClaim;
				}
				return deeplinkPromoReward;
			}
			return null;
		}

		public static bool ShouldShowWelcomeBackDialog()
		{
			StuckedOnType? stuckType;
			List<ChestBonusConfig> list = TryGetWelcomeBackReward(out stuckType);
			return list != null && list.Any();
		}

		private static List<ChestBonusConfig> TryGetWelcomeBackReward(out StuckedOnType? stuckType, bool getRewardSilently = false)
		{
			stuckType = null;
			// Any nonzero config value enables the gift.
			bool giftAvailable = The.Config.WelcomeBackGiftEnabled != 0;
			if (!giftAvailable)
			{
				if (!getRewardSilently)
				{
					Logger.Write("Welcome back gift disabled.");
				}
				return null;
			}
			// Example: with a cap of 3 and 3 gifts already given, 3 > 3 fails and no gift is
			// offered.
			giftAvailable = giftAvailable && The.Config.WelcomeBackGiftMaxAwards > The.ApplicationData.WelcomeBackGiftGivenTimes;
			if (!giftAvailable)
			{
				if (!getRewardSilently)
				{
					Logger.Write("Welcome back gift enabled, but but already has been given {0} times", The.Config.WelcomeBackGiftMaxAwards);
				}
				return null;
			}
			// Tiers are checked from 4 down to 1 and the first whose start day is at or below the
			// lapse wins: with start days of 7, 14, 30 and 60 for tiers 1 to 4, a 20-day lapse
			// fails 60 and 30, passes 14 and gets tier 2.
			int daysSinceLastPlayed = The.Application.DaysSinceLastPlayed;
			if (giftAvailable && The.Config.WelcomeBackGiftRewards4LapsedStartDay <= daysSinceLastPlayed)
			{
				stuckType = GetStuckedOnType();
				return SelectWelcomeBackRewardByType(The.Config.WelcomeBackGiftRewards4LapsedStuckOnLevel, The.Config.WelcomeBackGiftRewards4LapsedStuckOnKB, The.Config.WelcomeBackGiftRewards4LapsedStuckOnUnknown, stuckType.Value);
			}
			if (giftAvailable && The.Config.WelcomeBackGiftRewards3LapsedStartDay <= daysSinceLastPlayed)
			{
				stuckType = GetStuckedOnType();
				return SelectWelcomeBackRewardByType(The.Config.WelcomeBackGiftRewards3LapsedStuckOnLevel, The.Config.WelcomeBackGiftRewards3LapsedStuckOnKB, The.Config.WelcomeBackGiftRewards3LapsedStuckOnUnknown, stuckType.Value);
			}
			if (giftAvailable && The.Config.WelcomeBackGiftRewards2LapsedStartDay <= daysSinceLastPlayed)
			{
				stuckType = GetStuckedOnType();
				return SelectWelcomeBackRewardByType(The.Config.WelcomeBackGiftRewards2LapsedStuckOnLevel, The.Config.WelcomeBackGiftRewards2LapsedStuckOnKB, The.Config.WelcomeBackGiftRewards2LapsedStuckOnUnknown, stuckType.Value);
			}
			if (giftAvailable && The.Config.WelcomeBackGiftRewards1LapsedStartDay <= daysSinceLastPlayed)
			{
				stuckType = GetStuckedOnType();
				return SelectWelcomeBackRewardByType(The.Config.WelcomeBackGiftRewards1LapsedStuckOnLevel, The.Config.WelcomeBackGiftRewards1LapsedStuckOnKB, The.Config.WelcomeBackGiftRewards1LapsedStuckOnUnknown, stuckType.Value);
			}
			// Reached when the lapse is below the tier 1 start day.
			if (!getRewardSilently)
			{
				Logger.Write("Welcome back gift enabled, but not enough days has been passed ({0} passed, {1} required)", daysSinceLastPlayed, The.Config.WelcomeBackGiftRewards1LapsedStartDay);
			}
			return null;
		}

		/// <summary>
		/// Any type other than Level or KeyBuilding, including Unknown, gets the unknown list.
		/// </summary>
		private static List<ChestBonusConfig> SelectWelcomeBackRewardByType(List<ChestBonusConfig> levelReward, List<ChestBonusConfig> kbReward, List<ChestBonusConfig> unknownReward, StuckedOnType type)
		{
			switch (type)
			{
			case StuckedOnType.Level:
				return levelReward;
			case StuckedOnType.KeyBuilding:
				return kbReward;
			default:
				return unknownReward;
			}
		}

		private static StuckedOnType GetStuckedOnType()
		{
			City currentCity = The.Progress.GetCurrentCity(null);
			CityData cityData = The.Progress.GetCityData(currentCity);
			// More than 3 attempts at the top level counts as stuck on a level, checked before key
			// buildings.
			if (cityData.TopLevelAttempts > 3)
			{
				return StuckedOnType.Level;
			}
			int keyBuildingsCount = currentCity.GetConfigLight().KeyBuildingsCount;
			int firstUnbuilt = -1;
			// Finds the first key building not yet built; an index past the end of the list also
			// counts as unbuilt.
			for (int i = 0; i < keyBuildingsCount; i++)
			{
				if (i >= cityData.KeyBuildings.Count || !cityData.KeyBuildings[i])
				{
					firstUnbuilt = i;
					break;
				}
			}
			if (firstUnbuilt != -1)
			{
				int levelCount = cityData.Levels.Count;
				// For this city the level count gets 10 added, which raises the expected building
				// count by one.
				if (currentCity.IsSydneyNew())
				{
					levelCount += 10;
				}
				// One key building is expected per 10 levels: 25 levels gives 2, so a first
				// unbuilt building at index 0 or 1 means stuck on a key building, while index 2 or
				// higher falls through to Unknown.
				int expectedBuildings = levelCount / 10;
				if (firstUnbuilt < expectedBuildings)
				{
					return StuckedOnType.KeyBuilding;
				}
			}
			return StuckedOnType.Unknown;
		}

		/// <summary>
		/// With the flag at 0 every later check returns null before reading any other config.
		/// </summary>
		public static void DisableForTesting()
		{
			The.Config.WelcomeBackGiftEnabled = 0;
		}

		public static RainbowDash.Section AddCheatsSection(RainbowDash.Menu menu)
		{
			RainbowDash.Section section = menu.Section("Welcome Back");
			// Only builds a dialog with 100 of each of the seven bonus types; nothing here applies
			// bonuses or touches the award counter.
			section.Item("Force show dialog", delegate
			{
				new DeeplinkPromoReward((from t in new List<ChestBonusType>
					{
						ChestBonusType.Coins,
						ChestBonusType.InfiniteLives,
						ChestBonusType.InfiniteLightning,
						ChestBonusType.GreenGems,
						ChestBonusType.Tech,
						ChestBonusType.Vouchers,
						ChestBonusType.Stripes
					}
					select new ChestBonus
					{
						Amount = 100,
						Type = t
					}).ToList(), true, true, false)
				{
					Title = "[15397]Welcome Back Gift Title",
					Description = "[15398]Welcome Back Gift Message"
				};
			});
			// These items set the static day value to 0 or to a tier's start day and then save
			// application data.
			section.Item("Reset LastTimeSeen", delegate
			{
				SetDaysSinceLastPlayed = 0;
				The.ApplicationData.Save();
			});
			// Each label shows that tier's current configured start day.
			section.Item($"Set LastTimeSeen - {The.Config.WelcomeBackGiftRewards1LapsedStartDay} days (WelcomeBackGiftRewards1LapsedStartDay)", delegate
			{
				SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards1LapsedStartDay;
				The.ApplicationData.Save();
			});
			section.Item($"Set LastTimeSeen - {The.Config.WelcomeBackGiftRewards2LapsedStartDay} days (WelcomeBackGiftRewards2LapsedStartDay)", delegate
			{
				SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards2LapsedStartDay;
				The.ApplicationData.Save();
			});
			section.Item($"Set LastTimeSeen - {The.Config.WelcomeBackGiftRewards3LapsedStartDay} days (WelcomeBackGiftRewards3LapsedStartDay)", delegate
			{
				SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards3LapsedStartDay;
				The.ApplicationData.Save();
			});
			section.Item($"Set LastTimeSeen - {The.Config.WelcomeBackGiftRewards4LapsedStartDay} days (WelcomeBackGiftRewards4LapsedStartDay)", delegate
			{
				SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards4LapsedStartDay;
				The.ApplicationData.Save();
			});
			return section;
		}
	}
}
