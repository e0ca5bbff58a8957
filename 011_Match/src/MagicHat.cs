/*
 * Streak-based reward event. While it is active, winning a qualifying level in the current
 * progression city raises the multiplier index by one, clamped at the last index. Losing resets
 * the index to zero, as does a level still marked started when UpdateState runs. Rewards are
 * multiplied by Config.Multipliers at the current index. UpdateState, called from Init, moves the
 * event between inactive, active and completed using the persisted MagicHatProgress and the config
 * unlock range. The badge model is forced only on resets and cheats; a win leaves it behind so the
 * badge can animate the rise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.ConfigParser;
using RainbowDash;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Tutorial;
using Yuzu;
using TravelMatch.Types.Sam;
using Match.SocialManager;

namespace Match
{
	public partial class MagicHat : Event, IStartLevelEvent, IGlobalMapIconProvider
	{
		/// <summary>
		/// Indices 0 to 4 address the five Config.Multipliers entries. MaxMultiplierIndex is also
		/// the bound for the dialogs' card loops.
		/// </summary>
		public const int MultipliersCount = 5;
		public const int MinMultiplierIndex = 0;
		public const int MaxMultiplierIndex = 4;

		private readonly BadgeModel badgeModel;

		private bool isDisabledManualy = false;
		/// <summary>
		/// Set only when a won level was the last one before completing the city. It is cleared
		/// when Init sees a different current city, on activation and on progress reset, and it
		/// feeds ShouldShowCityFinishedMessage.
		/// </summary>
		private bool wonLastLevelOfCurrentProgreesionCityInCurrentSession = false;
		/// <summary>
		/// City seen at the last Init or activation. WasLastProgressionCityInFlowCompleted checks
		/// this city, not the live current city.
		/// </summary>
		private City? currentProgressionCity = null;

		public MagicHatProgress Progress => The.Progress.MagicHatProgress;

		public EventConfig Config => The.Config.MagicHat;

		public bool WasNextCityNotificationOpenedOnCurrentMap { get; private set; }

		public override UnlockRange UnlockRange => Config.UnlockRange;

		public override string DataTrackingName => "magic_hat";

		/// <summary>
		/// Indexes the config array directly with the persisted index, so the index must stay
		/// within 0..MaxMultiplierIndex. The setters here clamp or range-check it.
		/// </summary>
		public int CurrentMultiplier => Config.Multipliers[Progress.CurrentMultiplierIndex];

		public MagicHat() : base()
		{
			badgeModel = new BadgeModel(this);
		}

		public void UpdateState()
		{
			// When disabled in config, all state changes are frozen, including completion.
			if (!Config.Enabled) { return; }
			if (!IsCompleted()) { RunMultipliersTroubleshooting(); }

			// Completion is checked before activity, so a finished or expired run is completed
			// rather than merely reset. Only an inactive event goes through the activation checks,
			// and their status is logged every time.
			if (IsShouldBeCompleted()) { Complete(); }
			else if (IsActive()) { ResetIfLevelStarted(); }
			else
			{
				var isReadyForActivate = IsReadyToBeActivated(out var activationStatus);
				Logger.Write($"[MagicHat]: {activationStatus}");
				if (isReadyForActivate) { Activate(); }
			}
		}

		/// <summary>
		/// An out-of-range index leaves progress untouched and returns false. For example, 5 fails
		/// while 4 sets the top multiplier.
		/// </summary>
		public bool TrySetIndexMultiplier(int index, bool isNeedForceUpdateBadge = false)
		{
			if (index >= MinMultiplierIndex && index <= MaxMultiplierIndex)
			{
				Progress.CurrentMultiplierIndex = index;
				if (isNeedForceUpdateBadge) { badgeModel.ForceUpdateMultiplier(); }
				return true;
			}
			return false;
		}

		public override void AddCheatSection(Menu menu)
		{
			var section = menu.Section("Magic Hat");
			section.CheckBox("Enable Magic Hat", () => Config.Enabled, () =>
			{
				Config.Enabled = !Config.Enabled;
			});
			section.Item("Activate Magic Hat with test config", () =>
			{
				// Replacing progress clears activation, completion and streak, so the three-hour
				// test range starting now can activate.
				The.Progress.MagicHatProgress = new();
				Config.Enabled = true;
				Config.UnlockRange = new UnlockRange()
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + new TimeSpan(0, 3, 0, 0),
				};

				if (IsReadyToBeActivated(out var message))
				{
					Activate();
				}
				else
				{
					Logger.Write($"[MagicHat]: {message}");
				}
			});
			section.Item("Increase multiplier index", () =>
			{
				IncreaseMultiplierIndex(true);
			});
			section.Item("Set multiplier index", () =>
			{
				var multipliers = string.Join(", ", Config.Multipliers);
				var indexRegex = new System.Text.RegularExpressions.Regex(@"\d+");
				var dlg = new TextInputDialog($"Input index (starting from 0). Current multipliers: [{multipliers}]", indexRegex);
				dlg.Closed += (string inputNumber) =>
				{
					var index = int.Parse(inputNumber);
					// An invalid index is reported in an alert instead of being clamped.
					if (!TrySetIndexMultiplier(index, isNeedForceUpdateBadge: true))
					{
						new AlertDialog("Incorrect index", Layer.Alert);
					}
				};
			});
			section.Item("Reset multiplier index", ResetMultiplierIndex);
			section.Item("Reset Magic Hat progress", ResetProgress);
			section.Item("Reset Magic Hat tutorials", () =>
			{
				TutorialType.MagicHatTutorial.Reset();
			});
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"Enabled in config: {Config.Enabled}");
			writeLine($"Is bundle installed: {DLCBundles.MagicHat.Installed}");
			writeLine($"Is bundle atached: {DLCBundles.MagicHat.Attached}");
			writeLine($"Unlock range: {Config.UnlockRange}");
			IsReadyToBeActivated(out var activationStatus);
			writeLine("Activation status: " + activationStatus);
			writeLine($"Activation time: {Progress.ActivationTime}");
			writeLine($"Tutorial is shown: {TutorialType.MagicHatTutorial.IsShown()}");
			writeLine($"Completed: {IsCompleted()}");
			writeLine($"Completion time: {Progress.CompletionTime}");
			writeLine($"Completed message shown time: {Progress.CompletedMessageShownTime}");
			writeLine($"Current index is {Progress.CurrentMultiplierIndex} with value {CurrentMultiplier}");
			writeLine("Multiplier value: [" + string.Join(", ", Config.Multipliers) + "]");
			if (!IsMultipliersIncreasingConsistently()) { writeLine("WARNING: Multipliers isn't increasing consistently!"); }
		}

		public override IEnumerator<object> Init()
		{
			// The next-city notification flag is cleared on every Init. If the current city
			// changed since the last Init, the per-session last-level flag is cleared too, before
			// the state update.
			WasNextCityNotificationOpenedOnCurrentMap = false;
			var current = The.Progress.GetCurrentCity();
			if (currentProgressionCity != current)
			{
				currentProgressionCity = current;
				wonLastLevelOfCurrentProgreesionCityInCurrentSession = false;
			}
			UpdateState();
			yield break;
		}

		/// <summary>
		/// Both the stored activation time and the current time must fall inside the current unlock
		/// range. A new range in config therefore makes an old activation inactive until
		/// UpdateState activates the event again.
		/// </summary>
		public override bool IsActive()
		{
			var now = TimeServer.GetTime();
			return IsEnabled()
				&& !IsCompleted()
				&& UnlockRange.IsEffectiveInclusive(Progress.ActivationTime)
				&& UnlockRange.IsEffectiveInclusive(now);
		}

		/// <summary>
		/// Both the skins bundle and the MagicHat bundle must be installed and attached. IsEnabled,
		/// and through it IsActive, depend on this.
		/// </summary>
		public override bool IsAssetsAvailable()
		{
			var isSkinBundleAvailable = DLCBundles.Skins.Installed && DLCBundles.Skins.IsAttached();
			var isHatBundleAvailable = DLCBundles.MagicHat.Installed && DLCBundles.MagicHat.IsAttached();
			return isSkinBundleAvailable && isHatBundleAvailable;
		}

		public override bool IsCompleted()
		{
			// A default CompletionTime means not completed. A completion time that is still in the
			// future does not count yet.
			var wasCompleted = Progress.CompletionTime != default && Progress.CompletionTime <= TimeServer.GetTime();
			var wasCompletedByPassingAll = Progress.CompletedByPassAllLevels;
			return wasCompleted || wasCompletedByPassingAll;
		}

		public bool IsExpired()
		{
			return WasActivated() && TimeServer.GetTime() > Config.UnlockRange.End;
		}

		public bool WasActivated()
		{
			// An activation from before the current range began belongs to an earlier run and is
			// ignored.
			return Progress.ActivationTime != default && Progress.ActivationTime >= Config.UnlockRange.Begin;
		}

		/// <summary>
		/// The checks run in a fixed order and the first one that fails sets the status, so the
		/// message names the earliest blocking reason. For example, disabled in config is reported
		/// even if later checks would also fail.
		/// </summary>
		public bool IsReadyToBeActivated(out string activationStatus)
		{
			if (!Config.Enabled)
			{
				activationStatus = "Can't be activated. Disabled in config.";
				return false;
			}
			if (IsActive())
			{
				activationStatus = "Event is active.";
				return false;
			}
			if (isDisabledManualy) { 
				activationStatus = "Can't be activated. Disabled manualy.";
				return false;
			}
			if (!IsEnoughCompletedLevels(out var completedLevelsCount))
			{
					activationStatus = $"Can't be activated. Completed {completedLevelsCount} levels.\n" +
					                   $"Is less then required value: {Config.RequiredCompletedLevelsCount}.";
				return false;
			}
			if (!IsCityNotEcludedByConfigLimit(The.Progress.GetCurrentCity()))
			{
					activationStatus = $"Can't be activated.\n" +
					                   $"The current progression city is in range of excluded last cities ({Config.ExcludedLastCitiesCount}).";
				return false;
			}
			if (!IsValidTimeForActivation())
			{
				// When the time is out of range, a completion time at or after the range begin
				// means this run already completed, and that chooses the message.
				if (Progress.CompletionTime >= UnlockRange.Begin)
				{
					activationStatus = "Can't be activated. Already completed by time.";
				}
				else
				{
					activationStatus = "Can't be activated. Current time not in unlock range.";
				}
				return false;
			}
			if (Progress.CompletionTime >= UnlockRange.Begin && Progress.CompletedByPassAllLevels)
			{
				activationStatus = "Can't be activated. Already completed by passing all levels previously.";
				return false;
			}
			if (WasLastProgressionCityInFlowCompleted())
			{
				activationStatus = "Can't be activated. Last KB opened or constructed in last progression city.";
				return false;
			}
			if (The.EventManager.Backpack.IsActive())
			{
				activationStatus = "Can't be activated. Blocked by Backpack.";
				return false;
			}
			if (The.EventManager.BuildingRush.IsActive())
			{
				activationStatus = "Can't be activated. Blocked by BuildingRush.";
				return false;
			}
			if (The.EventManager.Marathon.IsActive())
			{
				// The marathon type decides which blocking event the status names.
				switch (The.EventManager.Marathon.GetMarathonType())
				{
					case MarathonType.Default:
						activationStatus = "Can't be activated. Blocked by Marathon.";
						break;
					case MarathonType.Long:
						activationStatus = "Can't be activated. Blocked by BaggageClaim.";
						break;
					default:
						activationStatus = "Can't be activated. Blocked by unknown Marathon-like event.";
						break;
				}
				return false;
			}
			if (!IsAssetsAvailable())
			{
				if (!DLCBundles.Skins.Installed) { activationStatus = "Can't be activated. Skins bundle isn't installed."; }
				else if (!DLCBundles.Skins.Attached) { activationStatus = "Can't be activated. Skins bundle isn't attached."; }
				else if (!DLCBundles.MagicHat.Installed) { activationStatus = "Can't be activated. MagicHat bundle isn't installed."; }
				else if (!DLCBundles.MagicHat.Attached) { activationStatus = "Can't be activated. MagicHat bundle isn't attached."; }
				else { activationStatus = "Can't be activated. Assets unavailable."; }
				return false;
			}

			activationStatus = "Is ready to be activated.";
			return true;
		}

		public bool IsShouldBeCompleted()
		{
			// Only an activated, not yet completed event can complete. It completes either by
			// finishing the last key building of the last progression city or by expiring.
			return !IsCompleted()
				&& WasActivated()
				&& (WasLastProgressionCityInFlowCompleted() || IsExpired());
		}

		public bool ShouldShowCityFinishedBadge(City city)
		{
			if (!IsActive()) { return false; }

			// True when the city's last level is completed and a later city exists in the flow.
			// For example, with four available cities, the city at index 3 returns false.
			var lastLevelIndex = city.GetConfigLight().LevelsCount - 1;
			var isLastLevelCompleted = city.Data(The.Progress).IsLevelCompleted(lastLevelIndex);
			var cities = Toolbox.EnumerateAvailableCitiesInFlow().ToList();
			var cityIndex = cities.IndexOf(city);
			return isLastLevelCompleted
			       && cityIndex >= 0
			       && cityIndex < cities.Count - 1;
		}

		public void ShowInfoDialog(Action? onOkClicked = null)
		{
			new EventDialog(onOkClicked);
		}

		public Rewards Multiply(City city, int level, Rewards rewards)
		{
			// Only the science, art and tech amounts are scaled, on the clone, and the multiplier
			// is recorded on it. For example, with multiplier 3, 10 science becomes 30.
			var newRewards = rewards.Clone();
			newRewards.gotSci *= CurrentMultiplier;
			newRewards.gotArt *= CurrentMultiplier;
			newRewards.gotTech *= CurrentMultiplier;
			newRewards.MagicHatMultiplier = CurrentMultiplier;
			newRewards.MagicHatMultiplierApplied = true;
			Logger.Write($"[MagicHat]: Multiplied reward resources by {CurrentMultiplier} in city {city} on level {level}");
			return newRewards;
		}

		public bool IsValidLevel(City city, int level, int subLevel, int tier)
		{
			if (!city.IsCurrentProgressCity()) return false;
			var cityData = The.Progress.GetCityData(city);
			// Without EnabledInAllTiers, only a level index equal to cityData.Levels.Count at tier
			// 0 qualifies. For example, with 7 recorded levels only level 7 counts. Tiers above 2
			// never qualify.
			if (!Config.EnabledInAllTiers)
				if (level != cityData.Levels.Count || tier > 0) return false;
			if (tier > 2) return false;
			return true;
		}

		public void IncreaseMultiplierIndex(bool isNeedForceUpdateBadge = false)
		{
			IncreaseMultiplierIndexBy(1, isNeedForceUpdateBadge);
		}

		public void IncreaseMultiplierIndexBy(int increment, bool isNeedForceUpdateBadge = false)
		{
			// Clamping holds the streak at the top multiplier after further wins; for example,
			// index 4 plus 1 stays 4.
			Progress.CurrentMultiplierIndex = System.Math.Clamp(Progress.CurrentMultiplierIndex + increment, MinMultiplierIndex, MaxMultiplierIndex);
			if (isNeedForceUpdateBadge) { badgeModel.ForceUpdateMultiplier(); }
		}

		public void ResetMultiplierIndex()
		{
			Progress.CurrentMultiplierIndex = 0;
			badgeModel.ForceUpdateMultiplier();
		}

		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new EventIcon(this);
		}

		public Widget GetStartLevelInfoIcon(StartLevelDialogData data)
		{
			var widget = Node.Load<Widget>(GetFolderPath() + "/StartLevelBadge");
			var icon = new Icon(widget["MagicHatIco"]);
			icon.SetMultiplier(CurrentMultiplier);
			widget["HatGroup"].RunAnimation("Start");
			return widget;
		}

		public bool IsActiveOnStartLevelDialog(StartLevelDialogData data)
		{
			return IsActive() && IsValidLevel(data.City, data.LevelIndex, data.SubLevelIndex, data.NormalLevelTier);
		}

		public bool ShouldShowGlobalMapIcon(CityInfo info)
		{
			return IsActive() && info.City.IsCurrentProgressCity();
		}

		public string GetGlobalMapIconName()
		{
			return "MagicHat";
		}

		public void OnLevelStarted(City city, int level, int subLevel, int tier)
		{
			// This flag is what OnLevelFinished and ResetIfLevelStarted act on, so only a valid
			// level can affect the streak.
			if (IsActive() && IsValidLevel(city, level, subLevel, tier)) { Progress.LevelStarted = true; }
		}

		public void OnLevelFinished(City city, bool won, bool isLastLevelBeforeCompleteCity)
		{
			if (IsActive() && Progress.LevelStarted)
			{
				Progress.LevelStarted = false;
				if (won)
				{
					// The badge is not forced here. BadgeModel stays behind so the map badge can
					// play its incrementing animation.
					IncreaseMultiplierIndex(isNeedForceUpdateBadge: false);
					wonLastLevelOfCurrentProgreesionCityInCurrentSession = isLastLevelBeforeCompleteCity;
				}
				else
				{
					ResetMultiplierIndex();
				}
			}
		}

		public void ResetIfLevelStarted()
		{
			// Reached from UpdateState while active. A level still marked started means the game
			// screen was left mid-level, and the streak is lost.
			if (Progress.LevelStarted)
			{
				Progress.LevelStarted = false;
				ResetMultiplierIndex();
				Logger.Write("[MagicHat]: Streak reseted because game was closed in game screen.");
			}
		}

		public override bool IsEnabled()
		{
			return !isDisabledManualy && Config.Enabled && IsAssetsAvailable();
		}

		public override bool NeedToShowExitConfirmation(City city, int level, int subLevel, int tier, bool turnMade)
		{
			// Exit confirmation is needed only when leaving would lose a streak above the first
			// index.
			return IsActive() && Progress.LevelStarted && Progress.CurrentMultiplierIndex != 0;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			var end = UnlockRange.End;
			// Dates are written as year-month-day, and time_left is the number of seconds until
			// the range end.
			data.building_rush = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Building_rush
			{
				start = Progress.ActivationTime.ToString("yyyy-MM-dd"),
				end = end.ToString("yyyy-MM-dd"),
				time_left = (float)(end - DateTime.Now.ToLocalTime()).TotalSeconds,
				multi = CurrentMultiplier,
				name = DataTrackingName,
				streak = Progress.CurrentMultiplierIndex,
			};
		}

		public override bool ShouldBeInEventStats()
		{
			return Config.Enabled && IsActive();
		}

		public void ResetProgress()
		{
			The.Progress.MagicHatProgress = new();
			badgeModel.ForceUpdateMultiplier();
			wonLastLevelOfCurrentProgreesionCityInCurrentSession = false;
			Logger.Write("[MagicHat]: Progress reseted.");
		}

		public override TimeSpan GetTimeLeft()
		{
			return UnlockRange.End - TimeServer.GetTime();
		}

		public bool ShouldShowCityFinishedMessage(Match.ScreensAndDialogs.Map.Map map)
		{
			// Requires a win on the last level before completing the current city during this
			// session, in a city that is not last in the flow.
			return IsActive() && map.City.IsCurrentProgressCity()
				&& wonLastLevelOfCurrentProgreesionCityInCurrentSession && !map.City.IsLastInFlow();
		}

		public bool ShouldShowCompletedMessage()
		{
			// The message is shown once. ShowCompletedMessage stamps CompletedMessageShownTime,
			// and this check reads that stamp.
			var wasMessageShown = Progress.CompletedMessageShownTime != default;
			return (IsCompleted() || IsExpired()) && !wasMessageShown;
		}

		public IEnumerator<object> ShowCompletedMessage()
		{
			var message = new MapHelperMessage(Lime.StringExtensions.Localize("[34371]Magic Hat is now over. Keep checking back for the next one!"),
				null, null, null, null, SamSkin.VestWithPlans, SamAnimation.JustBegin, LoginPlacement.Unknown);
			// The stamp is recorded and saved before waiting for the message to close.
			Progress.CompletedMessageShownTime = TimeServer.GetTime();
			The.ApplicationData.SaveOnNextFrame();
			Logger.Write("[MagicHat]: Completed message shown");
			yield return message.WaitTillClosed();
		}

		public bool ShouldShowIconOnFBAvatar(City city)
		{
			// The avatar icon needs the tutorial to have been shown and applies only when the
			// event is not enabled in all tiers.
			return IsActive() && city.IsCurrentProgressCity() && !Config.EnabledInAllTiers && TutorialType.MagicHatTutorial.IsShown();
		}

		public void PutGlobalMapIconIntoEventsTemplate(Widget eventsTemplate)
		{
			Widget? magicHatWidget = null;
			// The global icon is loaded at most once and cloned into every empty MagicHat slot
			// under nodes whose id starts with Icon0. Slots that already have content are skipped.
			foreach (var descendant in eventsTemplate.Descendants.Where(n => n.Id.StartsWith("Icon0")))
			{
				if (descendant.TryFind<Widget>("MagicHat") is { } eventIcon && eventIcon.Nodes.Count == 0)
				{
					if (magicHatWidget == null)
					{
						magicHatWidget = Node.Load<Widget>(GetFolderPath() + "/MagicHatGlobalIco");
					}
					eventIcon.ReplaceContent(magicHatWidget.Clone());
					eventIcon.DefaultAnimation.Run("Start");
				}
			}
		}

		public Lime.ISprite GetMagicHatSprite()
		{
			return new SerializableSprite("Shell/Ui/MagicHat/MagicHat");
		}

		protected override void Disable()
		{
			isDisabledManualy = true;
		}

		protected override string GetEventPath()
		{
			return "MagicHat";
		}

		protected override void UndoDisabling()
		{
			isDisabledManualy = false;
		}

		private void Activate()
		{
			// Resets every per-run progress field so a new unlock range starts from index 0, then
			// syncs the badge model silently.
			Progress.ActivationTime = TimeServer.GetTime();
			Progress.CurrentMultiplierIndex = 0;
			Progress.LevelStarted = false;
			Progress.CompletionTime = default;
			Progress.CompletedMessageShownTime = default;
			Progress.CompletedByPassAllLevels = false;
			badgeModel.UpdateMultiplier();
			wonLastLevelOfCurrentProgreesionCityInCurrentSession = false;
			currentProgressionCity = The.Progress.GetCurrentCity();
			Logger.Write("[MagicHat]: Event activated.");
		}

		private void Complete()
		{
			Progress.CompletionTime = TimeServer.GetTime();
			Progress.LevelStarted = false;
			// CompletedByPassAllLevels is set only when completion came from the last city, not
			// from expiry.
			if (WasLastProgressionCityInFlowCompleted()) { Progress.CompletedByPassAllLevels = true; }
			Logger.Write("[MagicHat]: Event completed.");
		}

		private bool IsEnoughCompletedLevels(out int completedLevelsCount)
		{
			completedLevelsCount = The.Progress.TotalLevelsCompletedInFlow;
			return completedLevelsCount >= Config.RequiredCompletedLevelsCount;
		}

		private bool IsCityNotEcludedByConfigLimit(City checkedCity)
		{
			// Counts available cities from the checked one onward. For example, with
			// ExcludedLastCitiesCount 2, the second-to-last city gives 2 and is excluded, while
			// the third-to-last gives 3 and passes.
			var numberOfAvailableLastCities = Toolbox.EnumerateAvailableCitiesInFlow().Where(city => city >= checkedCity).Count();
			return numberOfAvailableLastCities > Config.ExcludedLastCitiesCount;
		}

		private bool IsValidTimeForActivation()
		{
			return UnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
		}

		private bool IsBlockedByConflictiingEvents()
		{
			return The.EventManager.BuildingRush.IsActive() || The.EventManager.Backpack.IsActive() || The.EventManager.Marathon.IsActive();
		}

		private void RunMultipliersTroubleshooting()
		{
			if (Config == null) { return; }
			if (Config.Multipliers == null)
			{
				Logger.Warn("[MagicHat] Multipliers isn't seted!");
				return;
			}
			if (!IsMultipliersIncreasingConsistently()) { Logger.Warn("[MagicHat] Multipliers isn't increasing consistently!"); }
		}

		private bool IsMultipliersIncreasingConsistently()
		{
			var isIncreasing = true;
			// Checks that the values strictly increase, so equal neighbours such as {1,2,2,3,4}
			// fail. The result is used only for warnings.
			for (int i = 0; i < Config.Multipliers.Length - 1; i++)
			{
				if (Config.Multipliers[i] >= Config.Multipliers[i + 1])
				{
					isIncreasing = false;
					break;
				}
			}
			return isIncreasing;
		}

		private bool WasLastProgressionCityInFlowCompleted()
		{
			// Uses the city recorded at Init or activation. With no city recorded, the result is
			// false.
			if (currentProgressionCity is { } city && city.IsLastInFlow())
			{
				return The.Progress.GetCityData(city).IsLastKeyBuildingOpened(city);
			}
			return false;
		}
	}
}
