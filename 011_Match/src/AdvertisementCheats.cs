/*
 * Builds the debug menu's "Advertisement" section, a tree of buttons, checkboxes and numeric
 * editors for inspecting and tweaking rewarded-video and after-level ad behaviour at runtime. Most
 * entries write straight into the shared `The.Config`, `The.AdvertisementManager` or
 * `The.Progress` objects, so a change takes effect wherever those singletons are read next. Each
 * sub-section follows the same pattern: an enable toggle, then daily view limits, cooldowns and,
 * for some, IAP probability restrictions. Several toggles also overwrite related lists, such as
 * cohort lists or reward tables, so the feature is in a usable state once it is switched on. The
 * last entries control simulated errors and delays in the advertisement manager.
 */
namespace Match;

using System;
using System.Linq;
using JetBrains.Annotations;
using Lime;
using RainbowDash;
using static DataTracking;
using Match;
using Match.Advertisement;
using Match.Testing;

#pragma warning disable IDE0130

/// <summary>
/// Holds the single static entry point that adds the advertisement debug entries to a menu. The
/// class keeps no state of its own.
/// </summary>
[PublicAPI]
public class AdvertisementCheats
{
	/// <summary>
	/// Adds every advertisement entry to `menu` in one pass. Labels built with interpolated strings
	/// are evaluated here, so they show the values current when the menu is built. The closures
	/// read and write the global singletons each time they run.
	/// </summary>
	public static void AddAdvertisementSection(Menu menu)
	{
		// All later entries hang off this section or its sub-sections, so the order of calls below
		// is the order the items appear in the menu.
		var advertisementSection = menu.Section("Advertisement");
		// The method group is passed as the item's action, so validation runs each time the item
		// is chosen, not while the menu is built.
		advertisementSection.Item("Validate IronSource", The.AdvertisementManager.ValidateIntegration);
		// The ad is shown by adding a task to the world's task list rather than by calling it
		// inline. The target-typed `new()` supplies a fresh default first argument for each press.
		advertisementSection.Item(
			"Show advertisement",
			() => The.World.Tasks.Add(The.AdvertisementManager.ShowAdvertisementTask(new(), AdvertisementLocation.DefaultRewardedVideo)));

		// The getter reads the manager's flag, and the setter goes through `ToggleTestMode`, so
		// any side effects of that method run on every click.
		advertisementSection.CheckBox(
			"Test mode",
			() => The.AdvertisementManager.TestMode,
			The.AdvertisementManager.ToggleTestMode);

		// This flag is flipped directly on the manager instance with no other side effects.
		advertisementSection.CheckBox(
			"Ignore configs",
			() => The.AdvertisementManager.TestModeIgnoresConfigs,
			() => The.AdvertisementManager.TestModeIgnoresConfigs = !The.AdvertisementManager.TestModeIgnoresConfigs);

		// The checked state comes from a static member, while the toggle goes through an instance
		// method. The label warns that a change only matters after a restart.
		advertisementSection.CheckBox(
			"Use IS Dev Appkey\n(requires app restart)",
			() => AdvertisementManager.UseGummyDropTestAppkey,
			The.AdvertisementManager.ToggleUseDevAppkey);

		// Clears the per-day view bookkeeping so daily limits start fresh: the count goes to zero
		// and the last-seen time goes to the earliest possible `DateTime`.
		advertisementSection.Item("Reset views stats", () =>
		{
			The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
			The.Progress.RewardedVideoStartLevelLastSeenDateTime = DateTime.MinValue;
			The.Progress.VideoAdsData.Clear();
			// Saving comes last so that the persisted data includes all three resets above.
			The.ApplicationData.Save();
		});

		advertisementSection.Item(
			"Toggle IS Test Suite",
			() => The.AdvertisementManager.LaunchTestSuite());

		// The label shows the payer views-per-day value from when the menu was built. It does not
		// refresh after a change until the menu is rebuilt.
		advertisementSection.Item(
			$"Set video views per day for payer, current {The.Config.PayersRewardedVideoViewsPerDay}",
			() =>
			{
				// The dialog gets a digits-only pattern, and its `Closed` handler parses the
				// entered text as an int and writes it to config.
				var ti = new TextInputDialog(
					"Enter number of views",
					new("\\d+"),
					"");
				// The handler runs when the dialog closes, so the config changes only then, not
				// when the item is pressed.
				ti.Closed += s => The.Config.PayersRewardedVideoViewsPerDay = int.Parse(s);
			});

		// This follows the same dialog pattern as above. The entered number is stored as seconds
		// between payer views.
		advertisementSection.Item(
			$"Set cooldown between views for payer, current {The.Config.PayersRewardedVideoMinTimeBetweenViews}",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter seconds between views",
					new("\\d+"),
					"");
				ti.Closed += s => The.Config.PayersRewardedVideoMinTimeBetweenViews = int.Parse(s);
			});

		// Declared outside the lambda so that the `TryGetInstance` call in the label can assign it
		// and the click handler below can capture it.
		DebugData debugData;
		// `TryGetInstance` runs once, while the label is built. If it fails, the label shows -1 as
		// the current cooldown.
		advertisementSection.Item(
			$"Set test mode cooldown (current: {(DebugData.TryGetInstance(out debugData) ? debugData.AdvertisementTestModeCooldown : -1)})",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter cooldown",
					new("\\d+"),
					"");
				// The save handler is attached only when a `DebugData` instance was found at build
				// time. Otherwise the dialog still opens, but whatever is entered is not stored.
				if (debugData != null)
				{
					ti.Closed += s =>
					{
						// The input is parsed as a float and saved straight away, so the cooldown
						// persists across runs through `DebugData`.
						debugData.AdvertisementTestModeCooldown = float.Parse(s);
						debugData.Save();
					};
				}
			});

		// Settings for ads offered during a level. `ChangeValue` pairs a getter and a setter with
		// a prompt, so each row reads the current config value and writes the user's new one.
		var inLevelPowerUpSection = advertisementSection.SubSection("In Level PowerUp");
		inLevelPowerUpSection.CheckBox(
			"Enabled",
			() => The.Config.RewardedVideoInLevelPowerUpEnabled,
			() => The.Config.RewardedVideoInLevelPowerUpEnabled = !The.Config.RewardedVideoInLevelPowerUpEnabled);

		inLevelPowerUpSection.ChangeValue(
			"Set cooldown between views in seconds",
			() => The.Config.RewardedVideoInLevelPowerUpCooldown,
			v => The.Config.RewardedVideoInLevelPowerUpCooldown = v,
			"Enter seconds between views");

		inLevelPowerUpSection.ChangeValue(
			"Set views per day",
			() => The.Config.RewardedVideoInLevelPowerUpViewsPerDay,
			v => The.Config.RewardedVideoInLevelPowerUpViewsPerDay = v,
			"Enter views per day count");

		// Sets how many attempts are needed before the in-level ad becomes available.
		inLevelPowerUpSection.ChangeValue(
			"Set Attempts for ad activation",
			() => The.Config.RewardedVideoInLevelPowerUpAttemptsForAd,
			v => The.Config.RewardedVideoInLevelPowerUpAttemptsForAd = v,
			"Enter attempts count");

		inLevelPowerUpSection.ChangeValue(
			"Set max attempts with active ad",
			() => The.Config.RewardedVideoInLevelPowerUpMaxAdEnabledAttempts,
			v => The.Config.RewardedVideoInLevelPowerUpMaxAdEnabledAttempts = v,
			"Enter attempts count");

		// Sets the number of completed levels after which the in-level ad activation is reset.
		inLevelPowerUpSection.ChangeValue(
			"Set completed levels count to reset ad",
			() => The.Config.RewardedVideoInLevelPowerUpMinLevelsToResetAdActivation,
			v => The.Config.RewardedVideoInLevelPowerUpMinLevelsToResetAdActivation = v,
			"Enter levels count");

		inLevelPowerUpSection.CheckBox(
			"Should limit ad with start level ad bonuses",
			() => The.Config.RewardedVideoInLevelPowerUpShouldLimitAdWithStartLevelAdBonuses,
			() => The.Config.RewardedVideoInLevelPowerUpShouldLimitAdWithStartLevelAdBonuses = !The.Config.RewardedVideoInLevelPowerUpShouldLimitAdWithStartLevelAdBonuses);

		// Island daily exchange offers get their own enable flag, cooldown, daily view limit and
		// IAP probability restriction.
		var offersFromIsland = advertisementSection.SubSection("Island Daily exchange offers");
		offersFromIsland.CheckBox(
			"Enabled",
			() => The.Config.RewardedVideoIslandDailyOffersEnabled,
			() => The.Config.RewardedVideoIslandDailyOffersEnabled = !The.Config.RewardedVideoIslandDailyOffersEnabled);

		offersFromIsland.ChangeValue(
			"Set cooldown between views in seconds",
			() => The.Config.RewardedVideoIslandDailyOffersCooldown,
			v => The.Config.RewardedVideoIslandDailyOffersCooldown = v,
			"Enter seconds between views");

		offersFromIsland.ChangeValue(
			"Set views per day",
			() => The.Config.RewardedVideoIslandDailyOffersViewsPerDay,
			v => The.Config.RewardedVideoIslandDailyOffersViewsPerDay = v,
			"Enter views per day count");

		// The prompt asks for a value between 0 and 1. The setter stores whatever value comes
		// back.
		offersFromIsland.ChangeValue(
			"Set IAP probability restriction",
			() => The.Config.RewardedVideoIslandDailyOffersIapProbabilityRestriction,
			v => The.Config.RewardedVideoIslandDailyOffersIapProbabilityRestriction = v,
			"Enter restriction value between 0 and 1");

		// The resource shipping ad settings mirror the island offers section, with one field per
		// setting.
		var offersForShipping = advertisementSection.SubSection("Resource shipping");
		offersForShipping.CheckBox(
			"Enabled",
			() => The.Config.RewardedVideoResourceShippingEnabled,
			() => The.Config.RewardedVideoResourceShippingEnabled = !The.Config.RewardedVideoResourceShippingEnabled);

		offersForShipping.ChangeValue(
			"Set cooldown between views in seconds",
			() => The.Config.RewardedVideoResourceShippingCooldown,
			v => The.Config.RewardedVideoResourceShippingCooldown = v,
			"Enter seconds between views");

		offersForShipping.ChangeValue(
			"Set views per day",
			() => The.Config.RewardedVideoResourceShippingViewsPerDay,
			v => The.Config.RewardedVideoResourceShippingViewsPerDay = v,
			"Enter views per day count");

		offersForShipping.ChangeValue(
			"Set IAP probability restriction",
			() => The.Config.RewardedVideoResourceShippingIapProbabilityRestriction,
			v => The.Config.RewardedVideoResourceShippingIapProbabilityRestriction = v,
			"Enter restriction value between 0 and 1");

		// The bingo ad has no views-per-day entry here. Instead it adds the number of balls
		// granted for a view.
		var offersForBingo = advertisementSection.SubSection("Bingo");
		offersForBingo.CheckBox(
			"Enabled",
			() => The.Config.RewardedVideoBingoEnabled,
			() => The.Config.RewardedVideoBingoEnabled = !The.Config.RewardedVideoBingoEnabled);

		offersForBingo.ChangeValue(
			"Set cooldown between views in seconds",
			() => The.Config.RewardedVideoBingoCooldown,
			v => The.Config.RewardedVideoBingoCooldown = v,
			"Enter seconds between views");

		offersForBingo.ChangeValue(
			"Set IAP probability restriction",
			() => The.Config.RewardedVideoBingoIapProbabilityRestriction,
			v => The.Config.RewardedVideoBingoIapProbabilityRestriction = v,
			"Enter restriction value between 0 and 1");

		offersForBingo.ChangeValue(
			"Set rewarded bingo balls count",
			() => The.Config.RewardedVideoBingoBallsCount,
			v => The.Config.RewardedVideoBingoBallsCount = v,
			"Enter balls count");

		// For start-of-level ads, most values are split into payer and non-payer variants through
		// `ChangeValuePayersDependent`.
		var startOfLevelConfig = advertisementSection.SubSection("StartOfLevel");
		// The box is shown as checked only when the active int is non-zero and `IsInCohort` passes
		// for the player's ID against the cohort list. Both conditions must hold.
		startOfLevelConfig.CheckBox(
			"Enable for payers",
			() => (The.Config.PayersRewardedVideoStartLevelActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.PayersRewardedVideoStartLevelCohorts),
			() =>
			{
				// The active flag is an int toggled between 0 and 1. A stored value of 2, for
				// example, reads as checked, and one click sets it to 0.
				The.Config.PayersRewardedVideoStartLevelActive = (The.Config.PayersRewardedVideoStartLevelActive == 0) ? 1 : 0;
				// The cohort list is replaced with the sixteen characters 0–9 and a–f on every
				// toggle, because the checkbox getter also depends on `IsInCohort` with this list.
				The.Config.PayersRewardedVideoStartLevelCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		// Takes the payer and non-payer getter and setter pairs for the coin percentage bonus
		// together, with one shared prompt.
		startOfLevelConfig.ChangeValuePayersDependent(
			"Set coin percentage bonus",
			() => The.Config.PayersRewardedVideoStartLevelRewardPercent,
			() => The.Config.NonPayersRewardedVideoStartLevelRewardPercent,
			v => The.Config.PayersRewardedVideoStartLevelRewardPercent = v,
			v => The.Config.NonPayersRewardedVideoStartLevelRewardPercent = v,
			"Enter percentage");

		// The getter checks `NonPayersRewardedVideoStartLevelActive` together with the cohort list
		// named `PayersRewardedVideoStartLevelCohorts`. That list is also the one reset by this
		// toggle.
		startOfLevelConfig.CheckBox(
			"Enable for non payers",
			() => (The.Config.NonPayersRewardedVideoStartLevelActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.PayersRewardedVideoStartLevelCohorts),
			() =>
			{
				The.Config.NonPayersRewardedVideoStartLevelActive = (The.Config.NonPayersRewardedVideoStartLevelActive == 0) ? 1 : 0;
				The.Config.PayersRewardedVideoStartLevelCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		startOfLevelConfig.CheckBox(
			"New UI",
			() => The.Config.RewardedVideoNewUIEnabled,
			() => The.Config.RewardedVideoNewUIEnabled = !The.Config.RewardedVideoNewUIEnabled);

		startOfLevelConfig.CheckBox(
			"Enable percentage bonus",
			() => The.Config.RewardedVideoPercentageBonusEnabled,
			() => The.Config.RewardedVideoPercentageBonusEnabled = !The.Config.RewardedVideoPercentageBonusEnabled);

		// The direct coin bonus is stored as an int parsed from digits-only input. The prompt text
		// reads "Enter percentage" here.
		startOfLevelConfig.Item(
			$"Set direct coin bonus, current {The.Config.RewardedVideoStartLevelRewardCoins}",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter percentage",
					new("\\d+"),
					"");
				ti.Closed += s => The.Config.RewardedVideoStartLevelRewardCoins = int.Parse(s);
			});

		// The label states that these daily view limits apply only to the direct-coins variant.
		startOfLevelConfig.ChangeValuePayersDependent(
			"Set views per day (only for direct coins)",
			() => The.Config.PayersRewardedVideoStartLevelViewsPerDay,
			() => The.Config.NonPayersRewardedVideoStartLevelViewsPerDay,
			v => The.Config.PayersRewardedVideoStartLevelViewsPerDay = v,
			v => The.Config.NonPayersRewardedVideoStartLevelViewsPerDay = v,
			"Enter number of views");

		startOfLevelConfig.ChangeValuePayersDependent(
			"Set cooldown between views in seconds",
			() => The.Config.PayersRewardedVideoStartLevelCooldown,
			() => The.Config.NonPayersRewardedVideoStartLevelCooldown,
			v => The.Config.PayersRewardedVideoStartLevelCooldown = v,
			v => The.Config.NonPayersRewardedVideoStartLevelCooldown = v,
			"Enter seconds between views");

		// Lives-restoring ads use the same pattern as start-of-level ads: an int active flag plus
		// a cohort list, checked together in the getter.
		var needLivesConfig = advertisementSection.SubSection("Need Lives");
		needLivesConfig.CheckBox(
			"Enable for payers",
			() => (The.Config.PayersRewardedVideoNeedLivesActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.PayersRewardedVideoNeedLivesCohorts),
			() =>
			{
				// This toggles the payer flag between 0 and 1, then resets the payer cohort list
				// so the getter's cohort check uses the sixteen-character list.
				The.Config.PayersRewardedVideoNeedLivesActive = (The.Config.PayersRewardedVideoNeedLivesActive == 0) ? 1 : 0;
				The.Config.PayersRewardedVideoNeedLivesCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		needLivesConfig.ChangeValuePayersDependent(
			"Set number of restored lives",
			() => The.Config.PayersRewardedVideoNeedLivesLivesRestored,
			() => The.Config.NonPayersRewardedVideoNeedLivesLivesRestored,
			v => The.Config.PayersRewardedVideoNeedLivesLivesRestored = v,
			v => The.Config.NonPayersRewardedVideoNeedLivesLivesRestored = v,
			"Enter number of restored lives");

		// Unlike the start-of-level non-payer box, this one reads and resets the non-payer cohort
		// list.
		needLivesConfig.CheckBox(
			"Enable for non payers",
			() => (The.Config.NonPayersRewardedVideoNeedLivesActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.NonPayersRewardedVideoNeedLivesCohorts),
			() =>
			{
				The.Config.NonPayersRewardedVideoNeedLivesActive = (The.Config.NonPayersRewardedVideoNeedLivesActive == 0) ? 1 : 0;
				The.Config.NonPayersRewardedVideoNeedLivesCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		needLivesConfig.ChangeValuePayersDependent(
			"Views per day",
			() => The.Config.PayersRewardedVideoNeedLivesViewsPerDay,
			() => The.Config.NonPayersRewardedVideoNeedLivesViewsPerDay,
			value => The.Config.PayersRewardedVideoNeedLivesViewsPerDay = value,
			value => The.Config.NonPayersRewardedVideoNeedLivesViewsPerDay = value,
			"Enter");

		needLivesConfig.ChangeValuePayersDependent(
			"Cooldown",
			() => The.Config.PayersRewardedVideoNeedLivesCooldown,
			() => The.Config.NonPayersRewardedVideoNeedLivesCooldown,
			value => The.Config.PayersRewardedVideoNeedLivesCooldown = value,
			value => The.Config.NonPayersRewardedVideoNeedLivesCooldown = value,
			"Enter");

		needLivesConfig.CheckBox(
			"Should Limit Non Payers",
			() => The.Config.RewardedVideoNeedLivesShouldLimitNonPayers,
			() => The.Config.RewardedVideoNeedLivesShouldLimitNonPayers = !The.Config.RewardedVideoNeedLivesShouldLimitNonPayers);

		// For reward-screen resource videos, the enable flags are plain booleans, with no cohort
		// check.
		var resourcesConfig = advertisementSection.SubSection("RewardScreenResources");
		resourcesConfig.CheckBox(
			"Enable for payers",
			() => The.Config.ResourceVideoEnabledForPayers,
			() => The.Config.ResourceVideoEnabledForPayers = !The.Config.ResourceVideoEnabledForPayers);

		resourcesConfig.CheckBox(
			"Enable for non-payers",
			() => The.Config.ResourceVideoEnabledForNonPayers,
			() => The.Config.ResourceVideoEnabledForNonPayers = !The.Config.ResourceVideoEnabledForNonPayers);

		// The multiplier accepts a decimal number. For example, "1.5" matches the pattern: the
		// integer part "1" is followed by the optional group ".5", and `float.Parse` stores 1.5.
		resourcesConfig.Item(
			$"Set resource multiplier, current: {The.Config.ResourceVideoMultiplier}",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter multiplier(for example: 2 or 1.5)",
					new("^[0-9]*(?:\\.[0-9]+)?$"),
					"");
				ti.Closed += s => The.Config.ResourceVideoMultiplier = float.Parse(s);
			});

		resourcesConfig.ChangeValuePayersDependent(
			"Set views per day",
			() => The.Config.PayersResourceVideoViewsPerDay,
			() => The.Config.NonPayersResourceVideoViewsPerDay,
			v => The.Config.PayersResourceVideoViewsPerDay = v,
			v => The.Config.NonPayersResourceVideoViewsPerDay = v,
			"Enter number of views");

		resourcesConfig.ChangeValuePayersDependent(
			"Set cooldown between views in seconds",
			() => The.Config.PayersResourceVideoCooldown,
			() => The.Config.NonPayersResourceVideoCooldown,
			v => The.Config.PayersResourceVideoCooldown = v,
			v => The.Config.NonPayersResourceVideoCooldown = v,
			"Enter seconds between views");

		// Sets the resource limit as an int parsed from digits-only input. The label shows the
		// value from when the menu was built.
		resourcesConfig.Item(
			$"Set resource limit, current {The.Config.ResourceVideoResourceLimit}",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter resource limit",
					new("\\d+"),
					"");
				ti.Closed += s => The.Config.ResourceVideoResourceLimit = int.Parse(s);
			});

		// Daily reward ad settings: an enable flag, an IAP probability restriction, the non-payer
		// limit flag and a button that fills in the doubled-reward bonuses.
		var dailyRewardConfig = advertisementSection.SubSection("Daily Reward");
		dailyRewardConfig.CheckBox(
			"Enable Ad",
			() => The.Config.RewardedVideoDailyRewardEnabled,
			() => The.Config.RewardedVideoDailyRewardEnabled = !The.Config.RewardedVideoDailyRewardEnabled);

		dailyRewardConfig.ChangeValue(
			"Probability Restriction",
			() => The.Config.RewardedVideoDailyRewardIapProbabilityRestriction,
			value => The.Config.RewardedVideoDailyRewardIapProbabilityRestriction = value,
			"Enter");

		dailyRewardConfig.CheckBox(
			"Should Limit Non Payers",
			() => The.Config.RewardedVideoShouldLimitNonPayers,
			() => The.Config.RewardedVideoShouldLimitNonPayers = !The.Config.RewardedVideoShouldLimitNonPayers);

		// Adds nine bonus entries, each with an amount range of 1 to 1000000, to the existing
		// doubled-rewards collection. The collection is not cleared first, so pressing the item
		// twice adds a second set.
		dailyRewardConfig.Item(
			"Set default bonuses",
			() =>
			{
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Shovel,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Kites,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Shuffle,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Earthquake,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Lightning,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.Energy,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.InfiniteEnergy,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.InfiniteLightning,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
				The.Config.RewardedVideoDailyRewardDoubledRewards.Add(new ChestBonusConfig
				{
					Type = ChestBonusType.InfiniteKites,
					MinAmount = 1,
					MaxAmount = 1000000,
				});
			});

		// Wheel of fortune ads use int active flags and separate payer and non-payer cohort lists,
		// like the Need Lives section.
		var wofConfig = advertisementSection.SubSection("WheelOfFortune");
		wofConfig.CheckBox(
			"Enable for payers",
			() => (The.Config.PayersRewardedVideoWOFActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.PayersRewardedVideoWOFCohorts),
			() =>
			{
				// This flips the payer flag between 0 and 1, then replaces the payer cohort list
				// read by the getter above.
				The.Config.PayersRewardedVideoWOFActive = (The.Config.PayersRewardedVideoWOFActive == 0) ? 1 : 0;
				The.Config.PayersRewardedVideoWOFCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		wofConfig.CheckBox(
			"Enable for non payers",
			() => (The.Config.NonPayersRewardedVideoWOFActive != 0) && Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.NonPayersRewardedVideoWOFCohorts),
			() =>
			{
				The.Config.NonPayersRewardedVideoWOFActive = (The.Config.NonPayersRewardedVideoWOFActive == 0) ? 1 : 0;
				The.Config.NonPayersRewardedVideoWOFCohorts = new char[]
				{
					'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
					'a', 'b', 'c', 'd', 'e', 'f',
				};
			});

		wofConfig.ChangeValuePayersDependent(
			"Set views per day",
			() => The.Config.PayersRewardedVideoWOFViewsPerDay,
			() => The.Config.NonPayersRewardedVideoWOFViewsPerDay,
			v => The.Config.PayersRewardedVideoWOFViewsPerDay = v,
			v => The.Config.NonPayersRewardedVideoWOFViewsPerDay = v,
			"Enter number of views");

		wofConfig.ChangeValuePayersDependent(
			"Set cooldown between views in seconds",
			() => The.Config.PayersRewardedVideoWOFCooldown,
			() => The.Config.NonPayersRewardedVideoWOFCooldown,
			v => The.Config.PayersRewardedVideoWOFCooldown = v,
			v => The.Config.NonPayersRewardedVideoWOFCooldown = v,
			"Enter seconds between views");

		// For the quest goal wheel, a box is shown as checked only if its enable flag is set and
		// both the rewards and weights lists are non-null.
		var questwheelConfig = advertisementSection.SubSection("Quest Goal");
		questwheelConfig.CheckBox(
			"Enable for payers",
			() => (The.Config.PayersRewardedVideoQuestWheelEnabled) && ((The.Config.RewardedVideoQuestWheelRewards != null) && (The.Config.RewardedVideoQuestWheelWeights != null)),
			() =>
			{
				// Besides flipping the flag, each click overwrites all four wheel tables. The
				// rewards come from a parsed string of ten entries, and the weights are ten values
				// of 1f, so each reward slot has an equal weight.
				The.Config.PayersRewardedVideoQuestWheelEnabled = !The.Config.PayersRewardedVideoQuestWheelEnabled;
				The.Config.RewardedVideoQuestWheelRewards = Toolbox.ParseChestBonusConfigList("Tech(500), InfiniteLives(15m), Shovel, Science(500), Tech(500), Vouchers(5), Art(500), Shuffle, GreenGems(1), InfiniteLives(10m)");
				The.Config.RewardedVideoQuestWheelWeights = new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
				// The `ForSydney` tables get their own ten larger rewards with matching equal
				// weights. Their length matches the weight array, so entries line up by index.
				The.Config.RewardedVideoQuestWheelRewardsForSydney = Toolbox.ParseChestBonusConfigList("Tech(3000), InfiniteLives(1h), Shovel(2), Science(3000), Tech(3000), Vouchers(300), Art(3000), Shuffle(3), GreenGems(15), InfiniteLives(2h)");
				The.Config.RewardedVideoQuestWheelWeightsForSydney = new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
			});

		questwheelConfig.CheckBox(
			"Enable for non payers",
			() => (The.Config.NonPayersRewardedVideoQuestWheelEnabled) && ((The.Config.RewardedVideoQuestWheelRewards != null) && (The.Config.RewardedVideoQuestWheelWeights != null)),
			() =>
			{
				// This mirrors the payer toggle: flipping either box resets the same shared reward
				// and weight tables.
				The.Config.NonPayersRewardedVideoQuestWheelEnabled = !The.Config.NonPayersRewardedVideoQuestWheelEnabled;
				The.Config.RewardedVideoQuestWheelRewards = Toolbox.ParseChestBonusConfigList("Tech(500), InfiniteLives(15m), Shovel, Science(500), Tech(500), Vouchers(5), Art(500), Shuffle, GreenGems(1), InfiniteLives(10m)");
				The.Config.RewardedVideoQuestWheelWeights = new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
				The.Config.RewardedVideoQuestWheelRewardsForSydney = Toolbox.ParseChestBonusConfigList("Tech(3000), InfiniteLives(1h), Shovel(2), Science(3000), Tech(3000), Vouchers(300), Art(3000), Shuffle(3), GreenGems(15), InfiniteLives(2h)");
				The.Config.RewardedVideoQuestWheelWeightsForSydney = new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
			});

		questwheelConfig.ChangeValuePayersDependent(
			"Set views per day",
			() => The.Config.PayersRewardedVideoQuestWheelViewsPerDay,
			() => The.Config.NonPayersRewardedVideoQuestWheelViewsPerDay,
			v => The.Config.PayersRewardedVideoQuestWheelViewsPerDay = v,
			v => The.Config.NonPayersRewardedVideoQuestWheelViewsPerDay = v,
			"Enter number of views");

		questwheelConfig.ChangeValuePayersDependent(
			"Set cooldown between views in seconds",
			() => The.Config.PayersRewardedVideoQuestWheelCooldown,
			() => The.Config.NonPayersRewardedVideoQuestWheelCooldown,
			v => The.Config.PayersRewardedVideoQuestWheelCooldown = v,
			v => The.Config.NonPayersRewardedVideoQuestWheelCooldown = v,
			"Enter seconds between views");

		// Shop coin payout ads have boolean enable flags per player group, plus payer-dependent
		// view limits, cooldowns and payout amounts.
		var shopConfig = advertisementSection.SubSection("Shop");
		shopConfig.CheckBox(
			"Enable for non payers",
			() => The.Config.ShopAdCoinPayoutEnabledForNonPayers,
			() => The.Config.ShopAdCoinPayoutEnabledForNonPayers = !The.Config.ShopAdCoinPayoutEnabledForNonPayers);

		shopConfig.CheckBox(
			"Enable for payers",
			() => The.Config.ShopAdCoinPayoutEnabledForPayers,
			() => The.Config.ShopAdCoinPayoutEnabledForPayers = !The.Config.ShopAdCoinPayoutEnabledForPayers);

		shopConfig.ChangeValuePayersDependent(
			"Set views per day",
			() => The.Config.PayersRewardedVideoShopAdCoinViewsPerDay,
			() => The.Config.NonPayersRewardedVideoShopAdCoinViewsPerDay,
			v => The.Config.PayersRewardedVideoShopAdCoinViewsPerDay = v,
			v => The.Config.NonPayersRewardedVideoShopAdCoinViewsPerDay = v,
			"Enter number of views");

		shopConfig.ChangeValuePayersDependent(
			"Set cooldown between views in seconds",
			() => The.Config.PayersRewardedVideoShopAdCoinCooldown,
			() => The.Config.NonPayersRewardedVideoShopAdCoinCooldown,
			v => The.Config.PayersRewardedVideoShopAdCoinCooldown = v,
			v => The.Config.NonPayersRewardedVideoShopAdCoinCooldown = v,
			"Enter seconds between views");

		shopConfig.ChangeValuePayersDependent(
			"Set coin payout",
			() => The.Config.ShopAdCoinPayoutAmountForPayers,
			() => The.Config.ShopAdCoinPayoutAmountForNonPayers,
			v => The.Config.ShopAdCoinPayoutAmountForPayers = v,
			v => The.Config.ShopAdCoinPayoutAmountForNonPayers = v,
			"Enter custom coin payout");

		// The lives refill flags are ints, where any non-zero value reads as enabled. A click sets
		// them to 1 from 0 and to 0 from anything else.
		var loseLevelConfig = advertisementSection.SubSection("Lose Level");
		loseLevelConfig.CheckBox(
			"Enable Lives Refill",
			() => The.Config.LivesRefillEnabled != 0,
			() => The.Config.LivesRefillEnabled = (The.Config.LivesRefillEnabled == 0) ? 1 : 0);
		loseLevelConfig.CheckBox(
			"Enable Lives Refill for payers",
			() => The.Config.PayersLivesRefillEnabled != 0,
			() => The.Config.PayersLivesRefillEnabled = (The.Config.PayersLivesRefillEnabled == 0) ? 1 : 0);
		// Sets the extra time interval, in seconds, stored as an int from digits-only input.
		loseLevelConfig.Item(
			$"Set additional timeinterval (now is {The.Config.LivesRefillTimeIntervalAfterWin}",
			() =>
			{
				var ti = new TextInputDialog(
					"Enter seconds",
					new("\\d+"),
					"");
				ti.Closed += s => The.Config.LivesRefillTimeIntervalAfterWin = int.Parse(s);
			});

		// Booster ads at the start of a level add an attempts range and a picker for the allowed
		// booster types to the usual settings.
		var boosterStartLevelConfig = advertisementSection.SubSection("Booster StartLevel");
		boosterStartLevelConfig.CheckBox(
			"Enable Booster Ads",
			() => The.Config.RewardedVideoStartLevelBoosterEnabled,
			() => The.Config.RewardedVideoStartLevelBoosterEnabled = !The.Config.RewardedVideoStartLevelBoosterEnabled);

		boosterStartLevelConfig.ChangeValue(
			"Set cooldown",
			() => The.Config.RewardedVideoStartLevelBoosterCooldown,
			value => The.Config.RewardedVideoStartLevelBoosterCooldown = value,
			"Enter");

		boosterStartLevelConfig.ChangeValue(
			"Set views per day",
			() => The.Config.RewardedVideoStartLevelBoosterViewsPerDay,
			value => The.Config.RewardedVideoStartLevelBoosterViewsPerDay = value,
			"Enter");

		// `IntRange` asks for two comma-separated ints and writes the resulting range to the
		// booster attempts setting.
		boosterStartLevelConfig.IntRange(
			"Number of unsuccessful attempts",
			"Enter int range separated by comma",
			() => The.Config.RewardedVideoStartLevelBoosterNumberOfUnsuccessfulAttempts,
			value => The.Config.RewardedVideoStartLevelBoosterNumberOfUnsuccessfulAttempts = value);

		boosterStartLevelConfig.ChangeValue(
			"Iap Probability Restriction",
			() => The.Config.RewardedVideoStartLevelBoosterIapProbabilityRestriction,
			value => The.Config.RewardedVideoStartLevelBoosterIapProbabilityRestriction = value,
			"Enter");

		// The picker's result is turned into a list with `ToList` before it is stored, because the
		// config field holds a list.
		boosterStartLevelConfig.EnumPicker(
			"Available boosters",
			"Select available boosters",
			() => The.Config.RewardedVideoStartLevelBoosterAvailableBoosters,
			range => The.Config.RewardedVideoStartLevelBoosterAvailableBoosters = range.ToList());

		boosterStartLevelConfig.CheckBox(
			"Should Limit Non Payers",
			() => The.Config.RewardedVideoStartLevelShouldLimitNonPayers,
			() => The.Config.RewardedVideoStartLevelShouldLimitNonPayers = !The.Config.RewardedVideoStartLevelShouldLimitNonPayers);

		// Extra-moves ads add a minimum completed level and an unsuccessful-attempts range to the
		// usual enable, cooldown, daily-limit and IAP settings.
		var extraMovesStartLevelConfig = advertisementSection.SubSection("Extra Moves");
		extraMovesStartLevelConfig.CheckBox(
			"Enable",
			() => The.Config.RewardedVideoStartLevelExtraMovesEnabled,
			() => The.Config.RewardedVideoStartLevelExtraMovesEnabled = !The.Config.RewardedVideoStartLevelExtraMovesEnabled);

		extraMovesStartLevelConfig.CheckBox(
			"Should limit non payers",
			() => The.Config.RewardedVideoStartLevelExtraMovesShouldLimitNonPayers,
			() => The.Config.RewardedVideoStartLevelExtraMovesShouldLimitNonPayers = !The.Config.RewardedVideoStartLevelExtraMovesShouldLimitNonPayers);

		extraMovesStartLevelConfig.ChangeValue(
			"Set cooldown",
			() => The.Config.RewardedVideoStartLevelExtraMovesCooldown,
			value => The.Config.RewardedVideoStartLevelExtraMovesCooldown = value,
			"Enter");

		extraMovesStartLevelConfig.ChangeValue(
			"Set views per day",
			() => The.Config.RewardedVideoStartLevelExtraMovesViewsPerDay,
			value => The.Config.RewardedVideoStartLevelExtraMovesViewsPerDay = value,
			"Enter");

		extraMovesStartLevelConfig.ChangeValue(
			"Iap Probability Restriction",
			() => The.Config.RewardedVideoStartLevelExtraMovesIapProbabilityRestriction,
			value => The.Config.RewardedVideoStartLevelExtraMovesIapProbabilityRestriction = value,
			"Enter");

		extraMovesStartLevelConfig.ChangeValue(
			"Min level completed",
			() => The.Config.RewardedVideoStartLevelExtraMovesMinLevelCompleted,
			value => The.Config.RewardedVideoStartLevelExtraMovesMinLevelCompleted = value,
			"Enter");

		extraMovesStartLevelConfig.IntRange(
			"Number of unsuccessful attempts",
			"Enter int range separated by comma",
			() => The.Config.RewardedVideoStartLevelExtraMovesNumberOfUnsuccessfulAttempts,
			value => The.Config.RewardedVideoStartLevelExtraMovesNumberOfUnsuccessfulAttempts = value);

		// After-level ads are configured through the nested `AfterLevelAdvertisementConfig`, with
		// separate enable flags and cooldowns for exit confirmation, lose and win.
		var afterLevelConfig = advertisementSection.SubSection("After Level Ads");
		// The switch shows the current mode by name, and each press flips between `Interstitial`
		// and `RewardedVideo`. The final argument passes the number of `AdvertisementMode` values.
		afterLevelConfig.Switch(
			"Mode",
			() => The.Config.AfterLevelAdvertisementConfig.Mode,
			m => m.ToString(),
			m => The.Config.AfterLevelAdvertisementConfig.Mode = m switch
			{
				AdvertisementMode.Interstitial => AdvertisementMode.RewardedVideo,
				AdvertisementMode.RewardedVideo => AdvertisementMode.Interstitial,
			},
			Toolbox.GetEnumValues<AdvertisementMode>().Length);
		afterLevelConfig.CheckBox(
			"Enable",
			() => The.Config.AfterLevelAdvertisementConfig.Enabled,
			() => The.Config.AfterLevelAdvertisementConfig.Enabled = !The.Config.AfterLevelAdvertisementConfig.Enabled);
		afterLevelConfig.CheckBox(
			"Enable on exit confirmation",
			() => The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Enabled,
			() => The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Enabled = !The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Enabled);
		afterLevelConfig.CheckBox(
			"Enable on lose level",
			() => The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Enabled,
			() => The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Enabled = !The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Enabled);
		afterLevelConfig.CheckBox(
			"Enable on win level",
			() => The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Enabled,
			() => The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Enabled = !The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Enabled);
		afterLevelConfig.ChangeValue(
			"Set cooldown on exit confirmation",
			() => The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Cooldown,
			value => The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Cooldown = value,
			"Enter");
		afterLevelConfig.ChangeValue(
			"Set cooldown on lose level",
			() => The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Cooldown,
			value => The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Cooldown = value,
			"Enter");
		afterLevelConfig.ChangeValue(
			"Set cooldown on win level",
			() => The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Cooldown,
			value => The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Cooldown = value,
			"Enter");
		afterLevelConfig.ChangeValue(
			"Set views per day",
			() => The.Config.AfterLevelAdvertisementConfig.ViewsPerDay,
			value => The.Config.AfterLevelAdvertisementConfig.ViewsPerDay = value,
			"Enter");
		afterLevelConfig.ChangeValue(
			"Min level completed",
			() => The.Config.AfterLevelAdvertisementConfig.MinLevelPlayed,
			value => The.Config.AfterLevelAdvertisementConfig.MinLevelPlayed = value,
			"Enter");
		// Together with the days entry below, this sets the voluntary views filter, which has a
		// view count and a day count.
		afterLevelConfig.ChangeValue(
			"Voluntary views filter - views",
			() => The.Config.AfterLevelAdvertisementConfig.VoluntaryViewsFilter.Views,
			value => The.Config.AfterLevelAdvertisementConfig.VoluntaryViewsFilter.Views = value,
			"Enter");
		afterLevelConfig.ChangeValue(
			"Voluntary views filter - days",
			() => The.Config.AfterLevelAdvertisementConfig.VoluntaryViewsFilter.Days,
			value => The.Config.AfterLevelAdvertisementConfig.VoluntaryViewsFilter.Days = value,
			"Enter");

		// One checkbox is added per `PlayerType` value. Each box shows whether that type is in the
		// `AllowedFor` array and adds or removes it when clicked.
		var allowedFors = afterLevelConfig.SubSection("Allowed for");
		foreach (var playerType in Toolbox.GetEnumValues<PlayerSegmentator.PlayerType>())
		{
			// Copying the loop value into a local gives each checkbox's closures a fixed player
			// type to test and toggle.
			var playerTypeClosured = playerType;
			allowedFors.CheckBox(
				playerTypeClosured.ToString(),
				() => The.Config.AfterLevelAdvertisementConfig.AllowedFor.Contains(playerTypeClosured),
				() =>
				{
					if (The.Config.AfterLevelAdvertisementConfig.AllowedFor.Contains(playerTypeClosured))
					{
						// Removing a type filters out every matching element, so any duplicates go
						// too, and a new, shorter array is stored.
						The.Config.AfterLevelAdvertisementConfig.AllowedFor = The.Config.AfterLevelAdvertisementConfig.AllowedFor
							.Where(p => p != playerTypeClosured)
							.ToArray();
					}
					else
					{
						// Adding a type builds an array one longer, copies the old elements in
						// order and puts the new type in the last slot. For example, [A, B] plus C
						// gives [A, B, C].
						var oldAllowedFor = The.Config.AfterLevelAdvertisementConfig.AllowedFor;
						var newAllowedFor = new PlayerSegmentator.PlayerType[oldAllowedFor.Length + 1];
						oldAllowedFor.CopyTo(newAllowedFor.AsSpan());
						newAllowedFor[^1] = playerTypeClosured;
						// A new array is assigned rather than the old one being changed in place,
						// so the config setter always receives a fresh array.
						The.Config.AfterLevelAdvertisementConfig.AllowedFor = newAllowedFor;
					}
				});
		}

		// Tells the advertisement manager to simulate an error, which is useful for testing the
		// failure paths of ad display.
		advertisementSection.CheckBox(
			"Simulate error",
			() => The.AdvertisementManager.ShouldSimulateError,
			() => The.AdvertisementManager.ShouldSimulateError = !The.AdvertisementManager.ShouldSimulateError);

		// The delay sub-section holds an enable flag and fixed buttons that set the simulated
		// delay value.
		var advertisementDelaySection = advertisementSection.SubSection("Delay");
		advertisementDelaySection.CheckBox(
			"Enable Delay",
			() => The.AdvertisementManager.ShouldSimulateDelay,
			() => The.AdvertisementManager.ShouldSimulateDelay = !The.AdvertisementManager.ShouldSimulateDelay);
		// The first loop adds the delays 1 to 4, each in steps of 1.
		for (int i = 1; i <= 4; i++)
		{
			// The local copy is needed because a `for` loop variable is shared across iterations.
			// Without it, every button would set the value `i` has after the loop ends (5 here, 60
			// in the loop below).
			int count = i;
			advertisementDelaySection.Item(
				$"Set delay to {count}",
				() => The.AdvertisementManager.SimulatedDelay = count);
		}

		// The second loop adds 5, 10, …, 55, which is eleven buttons. Together with the four
		// above, that makes fifteen delay buttons.
		for (int i = 5; i <= 55; i += 5)
		{
			int count = i;
			advertisementDelaySection.Item(
				$"Set delay to {count}",
				() => The.AdvertisementManager.SimulatedDelay = count);
		}
	}
}
