/*
 * Builds a debug cheat menu for a decorative event and answers config, text and timing questions
 * about it. The cheats edit the saved progress in The.Progress.DecorativeEventData (the current
 * record plus the list of completed ones) and the live values in The.Config. Most cheats end with
 * The.ApplicationData.Save() so their edits are written out. Activating an event follows a fixed
 * order: CommonActivationActions clears the current progress, then `config` is replaced, then
 * SpecificEventCommonActivationActions copies that config into The.Config and attaches its
 * bundles. Static force flags set by the toggles override the config in the multiplier and trial
 * checks. The text getters look up per-event strings in DecorativeEventStaticConfig by event name.
 */
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using Match.Tutorial;
using RainbowDash;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TravelMatch.Types.Sam;
using static Match.Sam;
using Match.RewardDialogs.New;

namespace Match.DecorativeEvents;

public partial class DecorativeEvent : Event, IClaimRewardsEvent
{
	/// <summary>
	/// Static, so the checkbox state is shared by every instance and lasts until the process
	/// restarts.
	/// </summary>
	private static bool activateWithFullResourcesCheat;

	private static bool activateWithAlmostCompletedSpotsCheat;

	/// <summary>
	/// Set to true by the activation and disable cheats, and printed in the debug overlay to show
	/// that a cheat replaced the event setup.
	/// </summary>
	private bool cheatConfig;

	public const string Halloween2020EventName = "Halloween";

	public const string Christmas2020EventName = "Christmas2020";

	private const int maxTypesCount = 3;

	/// <summary>
	/// Three states: null means no cheat has been used, and true or false means a toggle has forced
	/// the paid multiplier on or off. The free and trial flags below work the same way.
	/// </summary>
	private static bool? forcePaidMultiplier;

	private static bool? forceFreeMultiplier;

	private static bool? forceTrialMultiplier;

	/// <summary>
	/// Matches the six threshold lists (Thresholds1Stage to Thresholds6Stage) that
	/// CompleteAllEvents reads from each test config.
	/// </summary>
	public const int StageCount = 6;

	private bool? isAssetsAvailable;

	private string assetsAvailableEventName;

	private bool disabledForcefully;

	private bool hasMultiplier;

	public int CurrentCollectedItems;

	public int CollectedItemsToAdd;

	public override void AddCheatSection(Menu menu)
	{
		Section section = menu.Section("DecorativeEvent");
		section.Item("Add collected items", AddItems, null, false, Platform.All);
		section.Item("Remove collected items", RemoveCollectedItems, null, false, Platform.All);
		section.Item("Reset progress", Reset, null, false, Platform.All);
		section.Item("Reset passport tutorial", ResetPassportTutorials, null, false, Platform.All);
		section.Item("Reset multiplier tutorial", () =>
		{
			ResetTutorials(new[] { TutorialType.DecorativeEventMultiplier });
			The.ApplicationData.Save();
		}, null, false, Platform.All);
		section.Item("Make active event almost completed", () =>
		{
			MakeActiveEventAlmostCompleted();
		}, null, false, Platform.All);
		section.Item("Disable and purge all decorative events data", DisableEvent, null, false, Platform.All);
		section.Item("Complete active event", CompleteActiveEvent, null, false, Platform.All);
		// Labels are built once, when the menu is built. They show the flag state at that moment
		// and do not update after a toggle until the menu is rebuilt.
		string arg = ((!forceTrialMultiplier.HasValue || !forceTrialMultiplier.Value) ? "Activate" : "Deactivate");
		section.Item($"{arg} trial multiplier", ToggleTrialMultiplier, null, false, Platform.All);
		string arg2 = ((!forcePaidMultiplier.HasValue || !forcePaidMultiplier.Value) ? "Activate" : "Deactivate");
		section.Item($"{arg2} paid multiplier", TogglePaidMultiplier, null, false, Platform.All);
		string arg3 = ((!forceFreeMultiplier.HasValue || !forceFreeMultiplier.Value) ? "Activate" : "Deactivate");
		section.Item($"{arg3} free multiplier", ToggleFreeMultiplier, null, false, Platform.All);
		List<TestConfig> testConfigs = GetTestConfigs();
		// The reward dialog preview uses the name of the last entry in the test config file as its
		// event.
		string lastEventName = Toolbox.Last(testConfigs).EventName;
		section.Item("Show new reward dialog", () =>
		{
			new DecorativeEventRewardDialog(this, lastEventName, UniversalRewardDialog.GenerateRandomCheatRewards(), true);
		}, null, false, Platform.All);
		section.CheckBox("Activate with full resources", () => activateWithFullResourcesCheat, () =>
		{
			activateWithFullResourcesCheat = !activateWithFullResourcesCheat;
		}, null, false, Platform.All);
		section.CheckBox("Activate with almost completed spots", () => activateWithAlmostCompletedSpotsCheat, () =>
		{
			activateWithAlmostCompletedSpotsCheat = !activateWithAlmostCompletedSpotsCheat;
		}, null, false, Platform.All);
		// The per-event activation items go in a nested "Events" subsection.
		AddActivationSection(section, testConfigs);
	}

	private void AddActivationSection(Section section, List<TestConfig> testConfigs)
	{
		Section eventsSection = section.SubSection("Events");
		foreach (TestConfig testConfig in testConfigs)
		{
			// Each menu item keeps its own config, so clicking an item activates that event and
			// not the last one in the loop.
			TestConfig localConfig = testConfig;
			eventsSection.Item(testConfig.EventName, () =>
			{
				CommonActivationActions();
				config = localConfig;
				SpecificEventCommonActivationActions();
			}, null, false, Platform.All);
		}
		eventsSection.Item("Activate custom event", () =>
		{
			TextInputDialog textInputDialog = new TextInputDialog("event name", null, "");
			// The event is activated only when the name dialog closes, and the typed name is the
			// only field set on the new config.
			textInputDialog.Closed += (string name) =>
			{
				CommonActivationActions();
				config = new TestConfig
				{
					EventName = name
				};
				SpecificEventCommonActivationActions();
			};
			// This flag is set as soon as the item is clicked, before any name is entered.
			cheatConfig = true;
		}, null, false, Platform.All);
	}

	/// <summary>
	/// Writes a completion record for each test event that has none yet, with one entry per spot in
	/// all six stages. This has a side effect: `config` is left set to the last test config that
	/// got a new record.
	/// </summary>
	public void CompleteAllEvents()
	{
		List<TestConfig> testConfigs = GetTestConfigs();
		List<CompletedDecorativeEventProgress> completedProgresses = The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses;
		foreach (TestConfig testConfig in testConfigs)
		{
			// Events that already have a completion record are skipped, so running this twice does
			// not add duplicate records.
			if (completedProgresses.Any((CompletedDecorativeEventProgress completedProgress) => completedProgress.EventName == testConfig.EventName))
			{
				continue;
			}
			config = testConfig;
			CompletedDecorativeEventProgress completedDecorativeEventProgress = new CompletedDecorativeEventProgress
			{
				EventName = config.EventName
			};
			Dictionary<int, Dictionary<int, int>> stageProgress = completedDecorativeEventProgress.StageProgress;
			List<List<int>> list = new List<List<int>>
			{
				new List<int>(config.Thresholds1Stage),
				new List<int>(config.Thresholds2Stage),
				new List<int>(config.Thresholds3Stage),
				new List<int>(config.Thresholds4Stage),
				new List<int>(config.Thresholds5Stage),
				new List<int>(config.Thresholds6Stage)
			};
			// Stage i gets spot keys 0..n-1, where n is its threshold count, and each value is 0.
			// For example, thresholds of length 3 give {0:0, 1:0, 2:0}.
			for (int i = 0; i < list.Count; i++)
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				stageProgress.Add(i, dictionary);
				for (int j = 0; j < list[i].Count; j++)
				{
					dictionary.Add(j, 0);
				}
			}
			completedProgresses.Add(completedDecorativeEventProgress);
		}
		The.ApplicationData.Save();
	}

	/// <summary>
	/// The first call turns the cheat on. Later calls flip it, and each flip also clears the
	/// multiplier unlock range in the current progress.
	/// </summary>
	private static void ToggleFreeMultiplier()
	{
		if (!forceFreeMultiplier.HasValue)
		{
			forceFreeMultiplier = true;
			return;
		}
		// Lifted negation on a bool?: once the flag has a value it alternates between true and
		// false.
		forceFreeMultiplier = !forceFreeMultiplier;
		The.Progress.DecorativeEventData.CurrentProgress.MultiplierUnlockRange = default(UnlockRange);
	}

	private static void TogglePaidMultiplier()
	{
		// The first activation of the paid cheat turns the trial cheat off and also disables the
		// trial multiplier in The.Config.
		if (!forcePaidMultiplier.HasValue)
		{
			forcePaidMultiplier = true;
			forceTrialMultiplier = false;
			The.Config.DecorativeEventTrialMultiplierEnabled = false;
			return;
		}
		forcePaidMultiplier = !forcePaidMultiplier;
		The.Progress.DecorativeEventData.CurrentProgress.MultiplierUnlockRange = default(UnlockRange);
	}

	private static void ToggleTrialMultiplier()
	{
		// Turning the trial cheat on for the first time also forces the paid multiplier on.
		if (!forceTrialMultiplier.HasValue)
		{
			forceTrialMultiplier = true;
			forcePaidMultiplier = true;
			return;
		}
		forceTrialMultiplier = !forceTrialMultiplier;
		// Turning the trial cheat off also turns the paid cheat off. Either flip then clears both
		// multiplier unlock ranges.
		if (!forceTrialMultiplier.Value)
		{
			forcePaidMultiplier = false;
		}
		DecorativeEventProgress currentProgress = The.Progress.DecorativeEventData.CurrentProgress;
		currentProgress.MultiplierUnlockRange = default(UnlockRange);
		currentProgress.TrialMultiplierUnlockRange = null;
	}

	/// <summary>
	/// Static, so it gets the threshold layout from the event instance in The.EventManager and not
	/// from `this`.
	/// </summary>
	private static void CompleteActiveEvent()
	{
		DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
		if (progress == null)
		{
			return;
		}
		// Collected and LastSeenCollected are set to int.MaxValue, so any balance or price
		// comparison reads as fully paid.
		progress.Collected = int.MaxValue;
		progress.LastSeenCollected = int.MaxValue;
		progress.Rewards = null;
		progress.IsCompleted = true;
		DecorativeEvent decorativeEvent = The.EventManager.DecorativeEvent;
		CompletedDecorativeEventProgress completedDecorativeEventProgress = new CompletedDecorativeEventProgress
		{
			StampCompletionShown = false
		};
		completedDecorativeEventProgress.EventName = progress.EventName;
		Dictionary<int, Dictionary<int, int>> stageProgress = completedDecorativeEventProgress.StageProgress;
		// The completion record copies the thresholds of the current progress, one spot entry per
		// threshold, as in CompleteAllEvents.
		List<List<int>> thresholds = decorativeEvent.GetThresholds(progress);
		for (int i = 0; i < thresholds.Count; i++)
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			stageProgress.Add(i, dictionary);
			for (int j = 0; j < thresholds[i].Count; j++)
			{
				dictionary.Add(j, 0);
			}
		}
		The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Add(completedDecorativeEventProgress);
		The.ApplicationData.Save();
	}

	/// <summary>
	/// Removes the current progress and puts `config` back to the default instance. It then clears
	/// the event name, enable flag, unlock ranges, stage thresholds 2–6, rewards and start amount
	/// in The.Config.
	/// </summary>
	private void DisableEvent()
	{
		The.Progress.DecorativeEventData.CurrentProgress = null;
		config = DefaultDecorativeEventConfig.Instance;
		The.Config.DecorativeEventEnabled = false;
		The.Config.DecorativeEventName = null;
		The.Config.DecorativeEventUnlockRange = default(UnlockRange);
		The.Config.DecorativeEventMultiplierFreeUnlockRange = default(UnlockRange);
		The.Config.DecorativeEventMinLevelsCompleted = 0;
		The.Config.DecorativeEventThresholds2Stage = null;
		The.Config.DecorativeEventThresholds3Stage = null;
		The.Config.DecorativeEventThresholds4Stage = null;
		The.Config.DecorativeEventThresholds5Stage = null;
		The.Config.DecorativeEventThresholds6Stage = null;
		The.Config.DecorativeEventRewards = null;
		The.Config.DecorativeEventStartResourcesAmount = 0;
		cheatConfig = true;
	}

	/// <summary>
	/// With no argument this works on the current progress; if there is none, it does nothing. It
	/// first marks the tutorials in TutorialsToReset as shown.
	/// </summary>
	public void MakeActiveEventAlmostCompleted(DecorativeEventProgress progress = null)
	{
		if (progress == null)
		{
			progress = The.Progress.DecorativeEventData.CurrentProgress;
		}
		if (progress != null)
		{
			// A fresh map is built, so any stage progress the record had before is replaced and
			// not merged.
			Dictionary<int, Dictionary<int, int>> stageProgress = new Dictionary<int, Dictionary<int, int>>();
			foreach (TutorialType item in TutorialsToReset)
			{
				item.SetAsShown(null, true);
			}
			List<List<int>> thresholds = The.EventManager.DecorativeEvent.GetThresholds(progress);
			bool lastSpotReached = false;
			// Fills every spot with 0 up to the last spot of the second-to-last stage, which is
			// left empty, and then stops. With six stages, stages 0–3 are full, stage 4 lacks its
			// last spot and stage 5 has no entries. With a single stage, the condition never
			// matches and every spot is filled.
			for (int i = 0; i < thresholds.Count && !lastSpotReached; i++)
			{
				for (int j = 0; j < thresholds[i].Count; j++)
				{
					if (!stageProgress.TryGetValue(i, out var value))
					{
						value = new Dictionary<int, int>();
						stageProgress.Add(i, value);
					}
					if (!value.ContainsKey(j))
					{
						// The loop stops on the spot it would skip, so the outer loop also exits
						// through lastSpotReached.
						if (i == thresholds.Count - 2 && j == thresholds[i].Count - 1)
						{
							lastSpotReached = true;
							break;
						}
						value.Add(j, 0);
					}
				}
			}
			progress.StageProgress = stageProgress;
			The.ApplicationData.Save();
		}
	}

	private void AddItems()
	{
		if (The.Progress.DecorativeEventData.CurrentProgress != null)
		{
			// The prompt shows how many items are still needed: the remaining event price minus
			// the balance the player already holds.
			int currentBalance = GetCurrentBalance(The.Progress.DecorativeEventData.CurrentProgress);
			int itemsLeft = GetLeftEventPrice(The.Progress.DecorativeEventData.CurrentProgress) - currentBalance;
			// Clamping to the range 0 to itemsLeft only removes negative values. When the balance
			// already covers the remaining price, the prompt shows 0 rather than a negative count.
			itemsLeft = Mathf.Clamp(itemsLeft, 0, itemsLeft);
			TextInputDialog textInputDialog = new TextInputDialog($"Input amount of items to collect. {itemsLeft} items left to complete event.", new Regex("\\d+"), "");
			// The typed amount is added both to the current event's Collected and to the lifetime
			// TotalItemsCollected.
			textInputDialog.Closed += (string contribution) =>
			{
				int collected = int.Parse(contribution);
				The.Progress.DecorativeEventData.CurrentProgress.Collected += collected;
				The.Progress.DecorativeEventData.TotalItemsCollected += collected;
				The.ApplicationData.Save();
			};
		}
	}

	private void RemoveCollectedItems()
	{
		if (The.Progress.DecorativeEventData.CurrentProgress != null)
		{
			// New rewards are drawn from config.Rewards, so the reward list can differ from the
			// one before.
			List<ChestBonus> bonuses = ChestBonusExtensions.GenerateBonuses(config.Rewards, false, false);
			DecorativeEventProgress currentProgress = The.Progress.DecorativeEventData.CurrentProgress;
			currentProgress.Rewards = RewardList.Create(bonuses);
			currentProgress.LastSeenCollected = 0;
			// The starting amount comes from The.Config here, while Reset takes it from
			// config.EventStartResourcesAmount.
			currentProgress.Collected = The.Config.DecorativeEventStartResourcesAmount;
			The.ApplicationData.Save();
		}
	}

	/// <summary>
	/// Puts the current event back to its starting state: rewards, stage progress, spending,
	/// completion and seen flags, popups, multiplier ranges and purchase flag. It also resets the
	/// tutorials and deletes this event's completion record.
	/// </summary>
	private void Reset()
	{
		if (The.Progress.DecorativeEventData.CurrentProgress != null)
		{
			DecorativeEventProgress decorativeEventProgress = The.Progress.DecorativeEventData.CurrentProgress;
			List<ChestBonus> bonuses = ChestBonusExtensions.GenerateBonuses(config.Rewards, false, false);
			decorativeEventProgress.MultiplierUnlockRange = default(UnlockRange);
			decorativeEventProgress.Rewards = RewardList.Create(bonuses);
			decorativeEventProgress.StageProgress = new Dictionary<int, Dictionary<int, int>>();
			decorativeEventProgress.Spent = 0;
			decorativeEventProgress.Collected = config.EventStartResourcesAmount;
			decorativeEventProgress.IsCompleted = false;
			decorativeEventProgress.EventDialogSeen = false;
			decorativeEventProgress.EndMessageShown = false;
			decorativeEventProgress.PopupProgress = new PopupProgress();
			decorativeEventProgress.MultiplierPopupProgress = new PopupProgress();
			decorativeEventProgress.TrialMultiplierUnlockRange = null;
			decorativeEventProgress.WasMultiplierPurchased = false;
			ResetTutorialsFull();
			List<CompletedDecorativeEventProgress> completedDecorativeEventProgresses = The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses;
			// Only the first completion record with the same name is removed.
			// ClearCompletedProgress removes all of them.
			CompletedDecorativeEventProgress completedDecorativeEventProgress = completedDecorativeEventProgresses.FirstOrDefault((CompletedDecorativeEventProgress p) => p.EventName.Equals(decorativeEventProgress.EventName));
			if (completedDecorativeEventProgress != null)
			{
				completedDecorativeEventProgresses.Remove(completedDecorativeEventProgress);
			}
			The.ApplicationData.Save();
		}
	}

	private void ClearCompletedProgress(string eventName)
	{
		List<CompletedDecorativeEventProgress> completedDecorativeEventProgresses = The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses;
		if (completedDecorativeEventProgresses != null)
		{
			// A null list is skipped; otherwise every record whose name matches is removed.
			completedDecorativeEventProgresses.RemoveAll((CompletedDecorativeEventProgress progress) => progress.EventName == eventName);
		}
	}

	private void CommonActivationActions()
	{
		The.Config.DecorativeEventEnabled = true;
		// Clearing the current progress here comes before `config` is replaced, so no old progress
		// is paired with the new config.
		The.Progress.DecorativeEventData.CurrentProgress = null;
		cheatConfig = true;
	}

	private void SpecificEventCommonActivationActions()
	{
		The.Config.DecorativeEventEnabled = config.Enabled;
		The.Config.DecorativeEventUnlockRange = config.UnlockRange;
		The.Config.DecorativeEventMultiplierFreeUnlockRange = config.MultiplierFreeUnlockRange;
		The.Config.DecorativeEventName = config.EventName;
		// The bundle name is built by GetBundleName, for example "Halloween" gives
		// "DecorativeEvent_Halloween".
		DLCBundle decorativeEventBundle = DLCBundles.GetDecorativeEventBundle(GetBundleName(config.EventName));
		// Bundles are attached, the old completion record is cleared and the dialog is reopened
		// only when both the event bundle and the common bundle are installed. Otherwise only the
		// config values above change.
		if (decorativeEventBundle.Installed && DLCBundles.DecorativeEventCommon.Installed)
		{
			decorativeEventBundle.Attach();
			DLCBundles.DecorativeEventCommon.Attach();
			ClearCompletedProgress(config.EventName);
			Match.Source.Utility.GlobalCheats.TryReopenDialog();
		}
	}

	protected override void FillDebugOverlay(Action<string> writeLine)
	{
		DecorativeEventProgress currentProgress = The.Progress.DecorativeEventData.CurrentProgress;
		writeLine($"IsActiveInGameProgress :{IsActiveInGameProgress(currentProgress)}");
		writeLine($"IsAvailableInConfig: {IsAvailableInConfig(The.Progress)}");
		if (currentProgress != null)
		{
			// Server time is read once for the multiplier check and read again for the Time line,
			// so the two can differ slightly.
			bool isMultiplierActive = IsMultiplierActive(TimeServer.GetTime(false));
			writeLine($"UnlockRange: {currentProgress.UnlockRange}");
			writeLine($"Time:{TimeServer.GetTime(false)}");
			writeLine($"Multiplier Unlock Range: {currentProgress.MultiplierUnlockRange}");
			writeLine($"Multiplier Free Unlock Range: {config.MultiplierFreeUnlockRange}");
			writeLine($"Multiplier Paid Unlock Range: {config.MultiplierPaidUnlockRange}");
			// Paid or Free comes from the progress flag and is shown only while the multiplier is
			// active.
			writeLine("Multiplier: " + (isMultiplierActive ? (currentProgress.PaidMultiplier ? "Paid" : "Free") : "Inactive"));
			writeLine($"Assets available: {IsAssetsAvailable()}");
			writeLine("EventName: " + currentProgress.EventName);
			writeLine($"Collected: {currentProgress.Collected}");
			writeLine($"PendingRewards: {HasPendingRewards(currentProgress)}");
			writeLine($"Cheat config: {cheatConfig}");
			writeLine($"Completed: {IsCompleted()}");
			writeLine($"Completed spots count: {GetSpotProgress(currentProgress)}");
			writeLine($"Stage: {GetStage(currentProgress)}");
			writeLine($"Free trial: {IsTrialMultiplierEnabled()}");
			// Spawn chances are printed only when the top dialog is a game screen.
			if (Dialog.Top is GameScreen gameScreen)
			{
				writeLine($"Spawn Chances: {gameScreen.GetDecorativeEventSpawnChances()}");
			}
		}
	}

	public static string GetBundleName(string eventName)
	{
		return "DecorativeEvent_" + eventName;
	}

	/// <summary>
	/// Maps the number of items on the board to a spawn chance in percent. Each band returns early:
	/// up to 12 gives 10, 13–20 gives 7, 21–25 gives 4, 26–31 gives 2, and anything above gives
	/// 0.1. For example, 15 items give 7.
	/// </summary>
	public static float GetDecorativeItemsSpawnChancePercent(int itemsOnBoard)
	{
		if (itemsOnBoard <= 12)
		{
			return 10f;
		}
		if (13 <= itemsOnBoard && itemsOnBoard <= 20)
		{
			return 7f;
		}
		if (21 <= itemsOnBoard && itemsOnBoard <= 25)
		{
			return 4f;
		}
		if (26 <= itemsOnBoard && itemsOnBoard <= 31)
		{
			return 2f;
		}
		return 0.1f;
	}

	private float GetMapScaleMin(string eventName)
	{
		// Falls back to a scale of 1 when no static config exists for the name.
		return DecorativeEventStaticConfig.GetConfig(eventName)?.MapScaleMin ?? 1f;
	}

	/// <summary>
	/// These lookups take an explicit event name. Those below use config.EventName. All return null
	/// when no static config exists for that name.
	/// </summary>
	private string GetEventCompletedMessage(string eventName)
	{
		return DecorativeEventStaticConfig.GetConfig(eventName)?.EventCompletedMessage;
	}

	private string GetEventEndedMessage(string eventName)
	{
		return DecorativeEventStaticConfig.GetConfig(eventName)?.EventEndedMessage;
	}

	private string GetMarbleDecorativeIconSpritePath(string eventName)
	{
		return DecorativeEventStaticConfig.GetConfig(eventName)?.MarbleDecorativeIconTexturePath;
	}

	private string GetMarbleDecorativeBigIconSpritePath(string eventName)
	{
		return DecorativeEventStaticConfig.GetConfig(eventName)?.MarbleDecorativeBigIconTexturePath;
	}

	public string GetExitConfirmationText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.ExitConfirmationMessage;
	}

	public string GetFreeMultiplierBecomesAvailableNotificationMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.FreeMultiplierBecomesAvailableNotificationText;
	}

	public string GetPaidMultiplierBecomesAvailableNotificationMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierBecomesAvailableNotificationText;
	}

	public string GetTrialMultiplierBecomesAvailableNotificationMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.TrialMultiplierBecomesAvailableNotificationText;
	}

	public string GetPaidMultiplierCloseToExpireNotificationMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierCloseToExpireNotificationText;
	}

	public string GetTapOnRedecorateButtonTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.TapOnRedecorateButtonTutorialMessage;
	}

	public string GetRedecorateSelectSpotTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.RedecorateSelectSpotTutorialMessage;
	}

	private string GetEnoughResToCompleteStageTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.EnoughResToCompleteStageTutorialMessage;
	}

	private string GetEnoughResToCompleteWholeEventTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.EnoughResToCompleteWholeEventTutorialMessage;
	}

	public string GetFirstDecorationTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.FirstDecorationTutorialMessage;
	}

	public string GetChoosingTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.ChoosingTutorialMessage;
	}

	public string GetBadgeOnMapTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.BadgeOnMapTutorialMessage;
	}

	public string GetResourceTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.ResourceTutorialMessage;
	}

	public string GetBoardTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.BoardTutorialMessage;
	}

	public string GetSecondDecorationTutorialMessage()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.SecondDecorationTutorialMessage;
	}

	public string GetPaidMultiplierActivePromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierActivePromoText;
	}

	public string GetPaidMultiplierInactivePromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierInactivePromoText;
	}

	public string GetPaidMultiplierProlongPromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierProlongPromoText;
	}

	public string GetPaidMultiplierInactiveWhenLeftTimeLessThanWillBeAddedPromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.PaidMultiplierInactiveWhenLeftTimeLessThanWillBeAddedPromoText;
	}

	public string GetFreeMultiplierActivePromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.FreeMultiplierActivePromoText;
	}

	public string GetTrialMultiplierActivePromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.TrialMultiplierActivePromoText;
	}

	public string GetTrialMultiplierInactivePromoText()
	{
		return DecorativeEventStaticConfig.GetConfig(config.EventName)?.TrialMultiplierInactivePromoText;
	}

	public SamSkin GetSamSkin(string eventName)
	{
		// The parse ignores case. An empty or unknown skin name falls back to SamSkin.Christmas.
		if (!Enum.TryParse<SamSkin>(DecorativeEventStaticConfig.GetConfig(eventName).SamSkin, true, out var result))
		{
			return SamSkin.Christmas;
		}
		return result;
	}

	public string GetMultiplierIAP(int? forcedIapType = null)
	{
		// A forced type wins over the config value. Any type other than 2 or 3 becomes 1, and the
		// result indexes the product id array from zero. For example, type 3 reads index 2, and
		// types 0 or 4 read index 0.
		int num = forcedIapType ?? The.Config.DecorativeEventMultiplierIAPType;
		if (num < 2 || num > 3)
		{
			num = 1;
		}
		return Purchases.DecorativeEventMultiplierProductIds[num - 1];
	}

	public int MultiplierValue => config.MultiplierValue;

	public static List<TestConfig> GetTestConfigs()
	{
		// Reads the test configs from the current bundle's
		// Testing/DecorativeEventTestConfigs.json. Both the cheat menu and CompleteAllEvents use
		// this list.
		return The.Persistence.ReadFromCurrentBundle<List<TestConfig>>("Testing/DecorativeEventTestConfigs.json", null);
	}

	protected override string GetEventPath()
	{
		// The path uses the current progress's event name, so it needs a current progress to
		// exist.
		return "DecorativeEvents/" + GetBaseEventName();
	}

	public string GetBaseEventName()
	{
		return The.Progress.DecorativeEventData.CurrentProgress.EventName;
	}

	/// <summary>
	/// These overloads join prefixPath and an event name with "/" in the same way, so a running
	/// event and its completion record point to the same folder.
	/// </summary>
	public static string GetFolderPath(DecorativeEventProgress progress)
	{
		return prefixPath + "/" + progress.EventName;
	}

	public static string GetFolderPath(CompletedDecorativeEventProgress progress)
	{
		return prefixPath + "/" + progress.EventName;
	}

	private static string GetFolderPath(string eventName)
	{
		return prefixPath + "/" + eventName;
	}

	public override bool IsActive()
	{
		return IsActiveInGameProgress(The.Progress.DecorativeEventData.CurrentProgress);
	}

	public override UnlockRange UnlockRange => config.UnlockRange;

	/// <summary>
	/// Requires the config flag and that IsBlocked() returns false.
	/// </summary>
	public override bool IsEnabled()
	{
		if (config.Enabled)
		{
			return !IsBlocked();
		}
		return false;
	}

	public bool IsMultiplierEnabled()
	{
		// hasMultiplier gates everything. When it is set, either cheat flag can enable the
		// multiplier even if config.MultiplierEnabled is false.
		if (hasMultiplier)
		{
			if (!(config.MultiplierEnabled || IsPaidMultiplierForcedByCheat()))
			{
				return IsFreeMultiplierForcedByCheat();
			}
			return true;
		}
		return false;
	}

	public bool IsTrialMultiplierEnabled()
	{
		// The trial cheat alone returns true, even when hasMultiplier is false.
		if (config.TrialMultiplierEnabled && IsMultiplierEnabled())
		{
			return true;
		}
		return IsTrialMultiplierForcedByCheat();
	}

	public override bool IsPlayerHasSeenEvent()
	{
		return CurrentProgress.BadgeProgress.Shown;
	}

	public DecorativeEventProgress CurrentProgress => The.Progress.DecorativeEventData.CurrentProgress;

	public UnlockRange MultiplierPaidUnlockRange => config.MultiplierPaidUnlockRange;

	public float SpotHelperDelay => config.SpotHelperDelay;

	protected override void Disable()
	{
		disabledForcefully = true;
	}

	protected override void UndoDisabling()
	{
		disabledForcefully = false;
	}

	public override TimeSpan GetTimeLeft()
	{
		// With no event data or no current progress, the result is zero.
		if (The.Progress.DecorativeEventData?.CurrentProgress == null)
		{
			return TimeSpan.Zero;
		}
		// The result goes negative once server time passes the end. For example, an end one hour
		// before now gives −1 hour.
		return The.Progress.DecorativeEventData.CurrentProgress.UnlockRange.End - TimeServer.GetTime(false);
	}
}
