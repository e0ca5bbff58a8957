/*
 * Runs a limited-time decorating event: the player collects items on level boards, spends them to
 * decorate numbered spots in order, and can get a collection multiplier that is free, paid or
 * trial. Init reconciles the saved progress in The.Progress with the current config and either
 * keeps, refreshes, drops or newly activates it. Most checks go through IsActiveInGameProgress,
 * which needs the event not force-disabled, the config enabled, the time inside the unlock range,
 * and the event's bundles and scene files present. Balances are Collected minus Spent. Spot prices
 * come from the thresholds stored in the progress, so a config change reaches a running event only
 * when Init copies it in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.Analytics;
using Match.DecorativeEventsLite;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Match.SocialManager;
using StatisticsEvent = Match.Analytics.StatisticsSchema.Data.EventData.Event;

namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		/// <summary>
		/// When true, Init keeps the config assigned here instead of resetting it to the default
		/// instance.
		/// </summary>
		private bool cheatConfig;

		/// <summary>
		/// Every config-dependent check reads this field, so replacing it changes enabled state,
		/// timing, rewards and thresholds for later calls.
		/// </summary>
		private IDecorativeEventLiteConfig config = DefaultDecorativeEventLiteConfig.Instance;

		private const int maxTypesCount = 3;

		/// <summary>
		/// Static cheat overrides shared by all instances; null and false both mean "not forced" in
		/// the IsXForcedByCheat helpers.
		/// </summary>
		private static bool? forcePaidMultiplier;

		private static bool? forceFreeMultiplier;

		private static bool? forceTrialMultiplier;

		/// <summary>
		/// One-entry cache of the asset check, valid only for the name in assetsAvailableEventName.
		/// </summary>
		private bool? isAssetsAvailable;

		private string assetsAvailableEventName;

		/// <summary>
		/// Set by Disable and cleared by UndoDisabling; it stops Init early and makes
		/// IsActiveInGameProgress return false.
		/// </summary>
		private bool disabledForcefully;

		/// <summary>
		/// Computed in Init from whether the multiplier badge scene resolves; IsMultiplierEnabled
		/// is false until then, even if config enables it.
		/// </summary>
		private bool hasMultiplier;

		/// <summary>
		/// Per-level counter raised by TrySetCollected and reset by OnLevelCompleted; a positive
		/// value triggers the exit confirmation.
		/// </summary>
		public int CurrentCollectedItems;

		/// <summary>
		/// Amount credited by the last OnLevelCompleted call while the event was active.
		/// </summary>
		public int CollectedItemsToAdd;

		private static bool activateWithAlmostCompletedSpotsCheat;

		public int MultiplierValue => config.MultiplierValue;

		public override string DataTrackingName => "decorative_event_lite";

		public static string GetBundleName(string eventName) => "DecorativeEventLite_" + eventName;

		/// <summary>
		/// Spawn chance in percent, falling as the board fills: 12 or fewer items (negatives
		/// included) give 10, 15 items give 7, 23 give 4, 28 give 2, and 32 or more give 0.1.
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

		/// <summary>
		/// The static-config getters return null when no entry exists for the name; only this one
		/// falls back, to a scale of 1.
		/// </summary>
		private float GetMapScaleMin(string eventName)
		{
			return DecorativeEventLiteStaticConfig.GetConfig(eventName)?.MapScaleMin ?? 1f;
		}

		private string GetEventCompletedMessage(string eventName)
		{
			return DecorativeEventLiteStaticConfig.GetConfig(eventName)?.EventCompletedMessage;
		}

		private string GetEventEndedMessage(string eventName)
		{
			return DecorativeEventLiteStaticConfig.GetConfig(eventName)?.EventEndedMessage;
		}

		private string GetMarbleDecorativeIconSpritePath()
		{
			return GetCommonFolderPath("ItemIcon");
		}

		private string GetMarbleDecorativeBigIconSpritePath()
		{
			return GetCommonFolderPath("ItemIconBig");
		}

		public string GetTapOnRedecorateButtonTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.TapOnRedecorateButtonTutorialMessage;
		}

		public string GetNewRedecorationLimitTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.NewRedecorationLimitTutorialMessage;
		}

		public string GetEndlessRedecorationLimitTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.EndlessRedecorationLimitTutorialMessage;
		}

		public string GetRedecorateSelectSpotTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.RedecorateSelectSpotTutorialMessage;
		}

		private string GetEnoughResToCompleteStageTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.EnoughResToCompleteStageTutorialMessage;
		}

		private string GetEnoughResToCompleteWholeEventTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.EnoughResToCompleteWholeEventTutorialMessage;
		}

		public string GetWelcomeTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.WelcomeTutorialMessage;
		}

		/// <summary>
		/// With no config the fallback "{0}" format yields just the inserted argument.
		/// </summary>
		public string GetUiTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.UiTutorialMessage ?? "{0}";
		}

		public string GetFirstSpotTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.FirstSpotTutorialMessage;
		}

		public string GetFirstDecorationTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.FirstDecorationTutorialMessage;
		}

		public string GetChoosingTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.ChoosingTutorialMessage;
		}

		public string GetCloseDialogTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.CloseDialogTutorialMessage;
		}

		public string GetAttentionTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.AttentionTutorialMessage;
		}

		public string GetBadgeOnMapTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.BadgeOnMapTutorialMessage;
		}

		public string GetResourceTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.ResourceTutorialMessage;
		}

		public string GetBoardTutorialMessage()
		{
			return DecorativeEventLiteStaticConfig.GetConfig(config.EventName)?.BoardTutorialMessage;
		}

		/// <summary>
		/// Parses the configured skin name case-insensitively; a blank event name, a missing config
		/// or an unknown name all give SamSkin.Default.
		/// </summary>
		public SamSkin GetSamSkin(string eventName)
		{
			if (string.IsNullOrWhiteSpace(eventName) || !Enum.TryParse(DecorativeEventLiteStaticConfig.GetConfig(eventName)?.SamSkin, ignoreCase: true, out SamSkin result))
			{
				return SamSkin.Default;
			}
			return result;
		}

		/// <summary>
		/// Only IAP types 2 and 3 are kept; anything else becomes 1, and the type maps to a 0-based
		/// product index, so type 3 reads index 2 and type 0 or 7 reads index 0.
		/// </summary>
		public string GetMultiplierIAP(int? forcedIapType = null)
		{
			int num = forcedIapType ?? The.Config.DecorativeEventLiteMultiplierIAPType;
			if (num < 2 || num > 3)
			{
				num = 1;
			}
			return Purchases.DecorativeEventLiteMultiplierProductIds[num - 1];
		}

		public static List<TestConfig> GetTestConfigs()
		{
			return The.Persistence.ReadFromCurrentBundle<List<TestConfig>>("Testing/DecorativeEventLiteTestConfigs.json");
		}

		/// <summary>
		/// Built from the event name stored in the current progress, not from the config's event
		/// name.
		/// </summary>
		protected override string GetEventPath()
		{
			return "DecorativeEventsLite/" + GetBaseEventName();
		}

		public string GetBaseEventName()
		{
			return The.Progress.DecorativeEventLiteData.CurrentProgress.EventName;
		}

		public static string GetFolderPath(DecorativeEventLiteProgress progress)
		{
			return prefixPath + "/" + progress.EventName;
		}

		public static string GetFolderPath(CompletedDecorativeEventLiteProgress progress)
		{
			return prefixPath + "/" + progress.EventName;
		}
		
		public static string GetCommonFolderPath(string path)
		{
			return prefixPath + "/DecorLiteCommon/" + path;
		}

		public override bool IsActive()
		{
			return IsActiveInGameProgress(The.Progress.DecorativeEventLiteData.CurrentProgress);
		}

		public override UnlockRange UnlockRange => config.UnlockRange;

		public override bool IsEnabled()
		{
			return config.Enabled && !IsBlocked();
		}

		public bool IsMultiplierEnabled()
		{
			return hasMultiplier && (config.MultiplierEnabled || IsPaidMultiplierForcedByCheat() || IsFreeMultiplierForcedByCheat());
		}

		public bool IsTrialMultiplierEnabled()
		{
			return (config.TrialMultiplierEnabled && IsMultiplierEnabled()) || IsTrialMultiplierForcedByCheat();
		}

		public DecorativeEventLiteProgress CurrentProgress => The.Progress.DecorativeEventLiteData.CurrentProgress;

		public UnlockRange MultiplierPaidUnlockRange => config.MultiplierPaidUnlockRange;

		public override bool IsPlayerHasSeenEvent()
		{
			return CurrentProgress.BadgeProgress.Shown;
		}

		protected override void Disable()
		{
			disabledForcefully = true;
		}

		protected override void UndoDisabling()
		{
			disabledForcefully = false;
		}

		/// <summary>
		/// Returns zero when there is no progress; after the event end the result is negative.
		/// </summary>
		public override TimeSpan GetTimeLeft()
		{
			if (The.Progress.DecorativeEventLiteData.CurrentProgress == null)
			{
				return TimeSpan.Zero;
			}
			return The.Progress.DecorativeEventLiteData.CurrentProgress.UnlockRange.End - TimeServer.GetTime();
		}

		/// <summary>
		/// Coroutine with no yielded values; every exit is a yield break or the end of the method.
		/// </summary>
		public override IEnumerator<object> Init()
		{
			if (disabledForcefully)
			{
				yield break;
			}
			// The default instance is re-read on each Init unless a cheat config was installed.
			if (!cheatConfig)
			{
				config = DefaultDecorativeEventLiteConfig.Instance;
			}
			if (!config.Enabled)
			{
				yield break;
			}
			GameProgress progress = The.Progress;
			DecorativeEventLiteProgress currentProgress = progress.DecorativeEventLiteData.CurrentProgress;
			if (currentProgress != null)
			{
				// An expired event is kept if its end message is still unshown and it ended during
				// this session or later, so the end dialog can still be shown; otherwise it is
				// treated as gone and a new event may be activated below.
				if (GetTimeLeft(currentProgress).TotalSeconds <= 0.0)
				{
					if (!currentProgress.EndMessageShown && currentProgress.UnlockRange.End >= TimeServer.GetSessionStartTime())
					{
						yield break;
					}
					currentProgress = null;
				}
				else if (currentProgress.EventName == config.EventName)
				{
					currentProgress.UnlockRange = config.UnlockRange;
					DateTime time = TimeServer.GetTime();
					// A paid multiplier that is still running is kept; otherwise a free multiplier
					// window, if effective now, replaces it.
					if (!currentProgress.PaidMultiplier || !currentProgress.MultiplierUnlockRange.IsEffective(time))
					{
						UnlockRange multiplierFreeUnlockRange = config.MultiplierFreeUnlockRange;
						if (multiplierFreeUnlockRange.IsEffective(time))
						{
							currentProgress.MultiplierUnlockRange = config.MultiplierFreeUnlockRange;
							currentProgress.PaidMultiplier = false;
						}
					}
					// Rewards are regenerated from config only when unclaimed rewards remain, so
					// an empty reward list stays empty.
					List<ChestBonus> list = ((currentProgress.Rewards != null && currentProgress.Rewards.Value.Any()) ? config.Rewards : new List<ChestBonusConfig>()).GenerateBonuses();
					list = Toolbox.ReplaceEventBonusesIfNeeded(list);
					currentProgress.Rewards = RewardList.Create(list);
					currentProgress.Thresholds = config.Thresholds;
					// The trial end is re-derived from its begin time, capped by seconds left in
					// the event: with a 3600-second trial and 1800 seconds left, End becomes Begin
					// plus 1800.
					if (currentProgress.TrialMultiplierUnlockRange.HasValue)
					{
						DateTime begin = currentProgress.TrialMultiplierUnlockRange.Value.Begin;
						int num = config.TrialMultiplierActiveTime;
						int num2 = (int)GetTimeLeft().TotalSeconds;
						num = Math.Min(num, num2);
						currentProgress.TrialMultiplierUnlockRange = new UnlockRange
						{
							Begin = begin,
							End = currentProgress.TrialMultiplierUnlockRange.Value.Begin.AddSeconds(num)
						};
					}
				}
				else
				{
					currentProgress = null;
					progress.DecorativeEventLiteData.CurrentProgress = null;
				}
			}
			// Activation happens only when no progress survived and the config event is enabled,
			// named, in range and the level requirement is met.
			if (currentProgress == null && IsAvailableInConfig(progress))
			{
				currentProgress = ActivateEvent(progress);
			}
			if (currentProgress != null)
			{
				// The multiplier is usable only if the badge scene for this event's progress
				// resolves.
				hasMultiplier = Node.ResolveScenePath(MultiplierBadge.GetBadgeScenePath(currentProgress)) != null;
			}
		}

		/// <summary>
		/// Builds fresh progress with zero balance and no spots, resets the event tutorials, stores
		/// the progress, invalidates the level-group cache and reports a "start" analytics event.
		/// </summary>
		private DecorativeEventLiteProgress ActivateEvent(GameProgress progress)
		{
			// The asset cache is cleared so the new event's files are checked again.
			ResetAssetsAvailableCache();
			List<ChestBonus> list = config.Rewards.GenerateBonuses();
			list = Toolbox.ReplaceEventBonusesIfNeeded(list);
			DecorativeEventLiteProgress currentEventProgress = new DecorativeEventLiteProgress
			{
				EventName = config.EventName,
				UnlockRange = config.UnlockRange,
				Rewards = RewardList.Create(list),
				Thresholds = config.Thresholds,
				PopupProgress = new PopupProgress(),
				MultiplierPopupProgress = new PopupProgress(),
				PaidMultiplier = false,
				SpotsProgress = new Dictionary<int, int>(),
				Collected = 0,
				Spent = 0,
				IsCompleted = false,
				EnoughResTutorialShown = false,
				TrialMultiplierUnlockRange = null,
				WasMultiplierPurchased = false
			};
			DecorativeEventLiteProgress currentEventProgress2 = currentEventProgress;
			ResetTutorials();
			progress.DecorativeEventLiteData.CurrentProgress = currentEventProgress2;
			LevelsGroup.InvalidateCache();
			City currentCity = progress.GetCurrentCity();
			DataTracking.FireEvent("meta", "decorative_event_lite", "", "start", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(currentCity), new DataTracking.UserStats(), new DataTracking.BalanceStats(currentCity), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(The.EventManager.DecorativeEventLite));
			// Cheat path: fills spots and tops up Collected right after activation.
			if (Toolbox.CheatsEnabled() && activateWithAlmostCompletedSpotsCheat)
			{
				MakeActiveEventAlmostCompleted(currentEventProgress2);
				AddEnoughResources(currentEventProgress2);
			}
			return currentEventProgress2;
		}

		/// <summary>
		/// Adds just enough to Collected, and to the lifetime total, to pay for every undecorated
		/// spot: with 30 left to pay and a balance of 10, 20 is added.
		/// </summary>
		private void AddEnoughResources(DecorativeEventLiteProgress progress)
		{
			int currentBalance = GetCurrentBalance(progress);
			int val = GetLeftEventPrice(progress) - currentBalance;
			val = Mathf.Clamp(val, 0, val);
			progress.Collected += val;
			The.Progress.DecorativeEventLiteData.TotalItemsCollected += val;
		}

		/// <summary>
		/// Resets each tutorial in the given set; the three public wrappers differ only in which
		/// set they pass.
		/// </summary>
		private static void ResetTutorials(IEnumerable<TutorialType> tutorialsToReset)
		{
			foreach (TutorialType item in tutorialsToReset)
			{
				item.Reset();
			}
		}

		public static void ResetTutorials()
		{
			ResetTutorials(TutorialsToReset);
		}

		public static void ResetTutorialsFull()
		{
			ResetTutorials(TutorialsToResetFull);
		}

		public static void ResetPassportTutorials()
		{
			ResetTutorials(PassportTutorials);
		}

		public ISprite GetFlyItemIconSprite()
		{
			string markbleDecorativeIconSpritePath = GetMarbleDecorativeIconSpritePath();
			if (markbleDecorativeIconSpritePath == null)
			{
				return null;
			}
			return new SerializableSprite(markbleDecorativeIconSpritePath);
		}

		public ISprite GetMarbleDecorativeIconSprite()
		{
			string markbleDecorativeIconSpritePath = GetMarbleDecorativeIconSpritePath();
			if (markbleDecorativeIconSpritePath == null)
			{
				return null;
			}
			return new SerializableSprite(markbleDecorativeIconSpritePath);
		}

		public ISprite GetMarbleDecorativeBigIconSprite()
		{
			string markbleDecorativeBigIconSpritePath = GetMarbleDecorativeBigIconSpritePath();
			if (markbleDecorativeBigIconSpritePath == null)
			{
				return null;
			}
			return new SerializableSprite(markbleDecorativeBigIconSpritePath);
		}

		/// <summary>
		/// Uses the stored progress's event folder, so it needs current progress to exist.
		/// </summary>
		public string GetDecorativeItemPath()
		{
			return GetFolderPath(The.Progress.DecorativeEventLiteData.CurrentProgress) + "/BoardDecorativeItem";
		}

		/// <summary>
		/// The event name must be non-blank, the time inside the inclusive unlock range and enough
		/// levels completed in the flow.
		/// </summary>
		private bool IsAvailableInConfig(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return false;
			}
			DateTime time = TimeServer.GetTime();
			if (!string.IsNullOrWhiteSpace(config.EventName) && config.UnlockRange.IsEffectiveInclusive(time))
			{
				return progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted;
			}
			return false;
		}

		/// <summary>
		/// The per-level counter is reset even when the event is inactive; totals change only while
		/// it is active.
		/// </summary>
		public void OnLevelCompleted(int collected)
		{
			CurrentCollectedItems = 0;
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (IsActiveInGameProgress(currentProgress))
			{
				currentProgress.Collected += collected;
				The.Progress.DecorativeEventLiteData.TotalItemsCollected += collected;
				currentProgress.LevelsPlayed++;
				CollectedItemsToAdd = collected;
			}
		}

		private TimeSpan GetTimeLeft(DecorativeEventLiteProgress progress)
		{
			return progress.UnlockRange.End - TimeServer.GetTime();
		}

		private bool HasPendingRewards(DecorativeEventLiteProgress progress)
		{
			return progress.Rewards?.Value?.Any() ?? false;
		}

		/// <summary>
		/// Total threshold sum minus the thresholds of spots already in SpotsProgress: thresholds
		/// [10, 20, 30] with spots 0 and 1 decorated give 60 - 30 = 30.
		/// </summary>
		public int GetLeftEventPrice(DecorativeEventLiteProgress progress)
		{
			int[] thresholds = GetThresholds(progress);
			int totalPrice = thresholds.Sum();
			int decoratedPrice = (from i in progress.SpotsProgress.Keys
				select thresholds[i]).Sum();
			return totalPrice - decoratedPrice;
		}

		/// <summary>
		/// Spots are filled in order, so the next one follows the highest decorated index: keys {0,
		/// 1} give 2, and no spots give 0.
		/// </summary>
		public int GetCurrentSpotIndex(DecorativeEventLiteProgress progress)
		{
			if (!progress.SpotsProgress.Any())
			{
				return 0;
			}
			return progress.SpotsProgress.Keys.Max() + 1;
		}

		/// <summary>
		/// True once the next index equals the spot count, meaning every spot has been decorated.
		/// </summary>
		private bool IsCompletedBySpotProgress(DecorativeEventLiteProgress progress)
		{
			return GetCurrentSpotIndex(progress) == GetSpotCount(progress);
		}

		public int GetSpotCost(DecorativeEventLiteProgress progress, int spot)
		{
			return GetThresholds(progress)[spot];
		}

		/// <summary>
		/// pendingReward is taken off the balance before comparing with the next spot's price; past
		/// the last spot the result is always false.
		/// </summary>
		public bool IsEnoughResourcesToPurchase(DecorativeEventLiteProgress progress, int pendingReward = 0)
		{
			int currentBalance = GetCurrentBalance(progress);
			int[] thresholds = GetThresholds(progress);
			int currentSpotIndex = GetCurrentSpotIndex(progress);
			if (currentSpotIndex >= thresholds.Length)
			{
				return false;
			}
			return currentBalance - pendingReward >= thresholds[currentSpotIndex];
		}

		/// <summary>
		/// The balance never goes below 0: collected 50 and spent 60 give 0.
		/// </summary>
		public int GetCurrentBalance(DecorativeEventLiteProgress progress)
		{
			int collected = progress.Collected;
			int spent = progress.Spent;
			return Mathf.Clamp(collected - spent, 0, collected);
		}

		private int[] GetThresholds(DecorativeEventLiteProgress progress)
		{
			return progress.Thresholds;
		}

		private int[] GetThresholds(IDecorativeEventLiteConfig config)
		{
			return config.Thresholds;
		}

		public int GetSpotCount(DecorativeEventLiteProgress progress)
		{
			return progress.Thresholds.Length;
		}

		public override bool IsAssetsAvailable()
		{
			return IsAssetsAvailable(The.Progress.DecorativeEventLiteData.CurrentProgress);
		}

		public override bool IsCompleted()
		{
			return IsCompleted(The.Progress.DecorativeEventLiteData.CurrentProgress);
		}

		/// <summary>
		/// Only an active event can count as completed; otherwise the stored IsCompleted flag is
		/// ignored.
		/// </summary>
		private bool IsCompleted(DecorativeEventLiteProgress progress)
		{
			if (IsActiveInGameProgress(progress))
			{
				return progress.IsCompleted;
			}
			return false;
		}

		/// <summary>
		/// Spending is refused when the event is inactive, and on refusal nothing changes.
		/// </summary>
		public bool TrySpendResources(DecorativeEventLiteProgress progress, int resourcesToSpend)
		{
			if (!IsActiveInGameProgress(progress))
			{
				return false;
			}
			// The check compares against the current balance, not against Collected.
			if (GetCurrentBalance(progress) - resourcesToSpend < 0)
			{
				return false;
			}
			// Only Spent grows; Collected stays as the lifetime total for this event.
			progress.Spent += resourcesToSpend;
			return true;
		}

		/// <summary>
		/// Counted in stats while the event is incomplete and the stored range holds now, even if
		/// assets are missing.
		/// </summary>
		public override bool ShouldBeInEventStats()
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (!IsCompleted(currentProgress))
			{
				return currentProgress != null && currentProgress.UnlockRange.IsEffective(TimeServer.GetTime());
			}
			return false;
		}

		public bool IsActiveAndNotCompleted()
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (IsActiveInGameProgress(currentProgress))
			{
				return !IsCompleted(currentProgress);
			}
			return false;
		}

		/// <summary>
		/// Items spawn on boards only after the player has seen the map badge tutorial or the event
		/// promo.
		/// </summary>
		public bool CanSpawnBoardItems()
		{
			return IsActiveAndNotCompleted() && (TutorialType.DecorativeEventLiteCityMapBadge.IsShown() || The.EventManager.DecorativeEventLite.CurrentProgress.EventPromoShown);
		}

		/// <summary>
		/// The confirmation appears only if items were collected in the current level and the event
		/// can still progress.
		/// </summary>
		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (IsActiveInGameProgress(currentProgress) && CurrentCollectedItems > 0)
			{
				return !IsCompleted(currentProgress);
			}
			return false;
		}

		/// <summary>
		/// After the enabled, incomplete and active checks, the multiplier is on if the stored
		/// multiplier window covers the time, the free cheat is set, or a trial is running.
		/// </summary>
		public bool IsMultiplierActive(DateTime dateTime)
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (!IsMultiplierEnabled() || IsCompleted(currentProgress) || !IsActiveInGameProgress(currentProgress))
			{
				return false;
			}
			if (currentProgress != null && currentProgress.MultiplierUnlockRange.IsEffectiveInclusive(dateTime))
			{
				return true;
			}
			if (IsFreeMultiplierForcedByCheat())
			{
				return true;
			}
			return IsTrialMultiplierActive(dateTime);
		}

		/// <summary>
		/// The trial window counts only while trials are enabled, whether by config or by cheat.
		/// </summary>
		public bool IsTrialMultiplierActive(DateTime dateTime)
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (!currentProgress.TrialMultiplierUnlockRange.HasValue)
			{
				return false;
			}
			if (IsTrialMultiplierEnabled())
			{
				return currentProgress.TrialMultiplierUnlockRange.Value.IsEffectiveInclusive(dateTime);
			}
			return false;
		}

		/// <summary>
		/// True once a trial has ended before the given time, so PopulateEventData stops reporting
		/// trial status.
		/// </summary>
		public bool WasTrialMultiplierActive(DateTime dateTime)
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (IsTrialMultiplierEnabled() && currentProgress.TrialMultiplierUnlockRange.HasValue)
			{
				return currentProgress.TrialMultiplierUnlockRange.Value.End < dateTime;
			}
			return false;
		}

		public bool IsTrialMultiplierForcedByCheat()
		{
			if (forceTrialMultiplier.HasValue)
			{
				return forceTrialMultiplier.Value;
			}
			return false;
		}

		public bool IsPaidMultiplierForcedByCheat()
		{
			if (forcePaidMultiplier.HasValue)
			{
				return forcePaidMultiplier.Value;
			}
			return false;
		}

		public bool IsFreeMultiplierForcedByCheat()
		{
			if (forceFreeMultiplier.HasValue)
			{
				return forceFreeMultiplier.Value;
			}
			return false;
		}

		/// <summary>
		/// Suppressed permanently once the second-spot tutorial has been shown; otherwise it needs
		/// the first spot undecorated and affordable.
		/// </summary>
		public bool ShouldShowFirstSpotTutorial()
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (TutorialType.DecorativeLiteItemSecondSpot.IsShown())
			{
				return false;
			}
			if (currentProgress != null && IsActiveAndNotCompleted() && GetCurrentSpotIndex(currentProgress) == 0 && GetCurrentBalance(currentProgress) >= GetSpotCost(currentProgress, 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// AttentionSpots are compared as 1-based numbers while SeenAttentionSpots uses the 0-based
		/// index: with AttentionSpots containing 3, index 2 unseen and its cost affordable, this
		/// returns true. It always gives way to the enough-resources tutorial.
		/// </summary>
		public bool ShouldShowAttentionTutorial()
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (currentProgress == null)
			{
				return false;
			}
			IDecorativeEventLiteConfig decorativeEventLiteConfig = config;
			IEnumerable<int> attentionSpots = decorativeEventLiteConfig.AttentionSpots;
			int currentSpotIndex = GetCurrentSpotIndex(currentProgress);
			if (!ShouldShowEnoughResToCompleteTutorial() && IsActiveAndNotCompleted() && !currentProgress.SeenAttentionSpots.Contains(currentSpotIndex) && attentionSpots.Contains(currentSpotIndex + 1) && GetCurrentBalance(currentProgress) >= GetSpotCost(currentProgress, currentSpotIndex))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shown once, when the balance covers every remaining spot of an unfinished event.
		/// </summary>
		public bool ShouldShowEnoughResToCompleteTutorial()
		{
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (currentProgress == null)
			{
				return false;
			}
			int leftEventPrice = GetLeftEventPrice(currentProgress);
			int currentBalance = GetCurrentBalance(currentProgress);
			if (IsActiveAndNotCompleted() && leftEventPrice <= currentBalance)
			{
				return !currentProgress.EnoughResTutorialShown;
			}
			return false;
		}

		/// <summary>
		/// The checks run in order and the first one that fails returns false; the asset check
		/// comes last.
		/// </summary>
		public bool IsActiveInGameProgress(DecorativeEventLiteProgress progress)
		{
			if (disabledForcefully)
			{
				return false;
			}
			if (!config.Enabled)
			{
				return false;
			}
			if (progress == null)
			{
				return false;
			}
			DateTime time = TimeServer.GetTime();
			if (!progress.UnlockRange.IsEffectiveInclusive(time))
			{
				return false;
			}
			return IsAssetsAvailable(progress);
		}

		private bool IsAssetsAvailable(DecorativeEventLiteProgress progress)
		{
			return IsAssetsAvailable(progress.EventName);
		}

		public bool IsAssetsAvailable(CompletedDecorativeEventLiteProgress progress)
		{
			return IsAssetsAvailable(progress.EventName);
		}

		/// <summary>
		/// Both the common bundle and the event's own bundle must be installed and attached.
		/// </summary>
		private bool IsAssetsAvailable(string eventName)
		{
			if (!DLCBundles.DecorativeEventCommon.Installed || !DLCBundles.DecorativeEventCommon.Attached)
			{
				return false;
			}
			DLCBundle decorativeEventLiteBundle = DLCBundles.GetDecorativeEventLiteBundle(GetBundleName(eventName));
			if (!decorativeEventLiteBundle.Installed || !decorativeEventLiteBundle.Attached)
			{
				return false;
			}
			// The cached result is checked only after both bundle checks, so bundle state is
			// re-read on every call. The cache holds one value for the last checked event name and
			// is cleared when an event is activated.
			if (isAssetsAvailable.HasValue && assetsAvailableEventName == eventName)
			{
				return isAssetsAvailable.Value;
			}
			assetsAvailableEventName = eventName;
			string path = "Shell/Events/DecorativeEventsLite/" + eventName + "/EventDialog.tan";
			string path2 = "Shell/Events/DecorativeEventsLite/" + eventName + "/EventBadge.tan";
			string path3 = "Shell/Events/DecorativeEventsLite/" + eventName + "/PromoDialog.tan";
			string path4 = "Shell/Events/DecorativeEventsLite/" + eventName + "/Spots.tan";
			// All four scene files must exist; a miss is logged and cached as false for this event
			// name.
			isAssetsAvailable = AssetBundle.Current.FileExists(path) && AssetBundle.Current.FileExists(path2) && AssetBundle.Current.FileExists(path3) && AssetBundle.Current.FileExists(path4);
			if (!isAssetsAvailable.Value)
			{
				Logger.Write("[DecorativeEventLite] Unable to find assets for " + eventName + " decorative event");
			}
			return isAssetsAvailable.Value;
		}

		private void ResetAssetsAvailableCache()
		{
			isAssetsAvailable = null;
		}

		/// <summary>
		/// Counts one collected item in the current level when the event data exists.
		/// </summary>
		public void TrySetCollected()
		{
			if (The.Progress.DecorativeEventLiteData != null)
			{
				CurrentCollectedItems++;
			}
		}

		/// <summary>
		/// Analytics fire on every call. If the event ended before this session began, the message
		/// is marked shown and no dialog is returned; otherwise the flag is saved before the dialog
		/// is built.
		/// </summary>
		public Dialog ShowEventCompletedDialog(DecorativeEventLiteProgress progress, bool share = true)
		{
			FireEndingEvent(progress);
			if (progress.UnlockRange.End <= TimeServer.GetSessionStartTime())
			{
				progress.EndMessageShown = true;
				return null;
			}
			progress.EndMessageShown = true;
			The.ApplicationData.Save();
			// Completed events get the completion text and others the ended text, both localized
			// from static config.
			string message = (progress.IsCompleted ? GetEventCompletedMessage(progress.EventName).Localize() : GetEventEndedMessage(progress.EventName).Localize());
			SamSkin skin = GetSamSkin(progress.EventName);
			return new MapHelperMessage(message, null, null, null, null, skin, SamAnimation.Tremor);
		}

		private void FireEndingEvent(DecorativeEventLiteProgress progress)
		{
			City currentCity = The.Progress.GetCurrentCity();
			DataTracking.FireEvent("meta", "decorative_event_lite", progress.IsCompleted ? "completed" : "failed", "end", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(currentCity), new DataTracking.UserStats(), new DataTracking.BalanceStats(currentCity), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(The.EventManager.DecorativeEventLite));
		}

		/// <summary>
		/// Fills a fresh statistics record from the stored progress; amount_cur is the raw
		/// difference and, unlike GetCurrentBalance, can go below 0.
		/// </summary>
		public override void PopulateEventData(StatisticsEvent data)
		{
			DateTime time = TimeServer.GetTime();
			data.decorative_event = new StatisticsEvent.Decorative_event();
			DecorativeEventLiteProgress currentProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			StatisticsEvent.Decorative_event decorative_event = new StatisticsEvent.Decorative_event
			{
				name = currentProgress.EventName,
				start = currentProgress.UnlockRange.Begin.ToString("yyyy-MM-dd"),
				end = currentProgress.UnlockRange.End.ToString("yyyy-MM-dd"),
				amount_collected = currentProgress.Collected,
				amount_spent = currentProgress.Spent,
				amount_cur = currentProgress.Collected - currentProgress.Spent,
				spots_completed = GetCurrentSpotIndex(currentProgress),
				spots_changed_times = currentProgress.SpotsChangedTimes,
				secondspassed = (float)(time - currentProgress.UnlockRange.Begin).TotalSeconds,
				secondsleft = (float)(currentProgress.UnlockRange.End - time).TotalSeconds,
				levelsplayed = currentProgress.LevelsPlayed
			};
			// The free window is checked after the paid one, so "free" wins when both cover the
			// time.
			if (IsMultiplierEnabled())
			{
				if (config.MultiplierPaidUnlockRange.IsEffectiveInclusive(time))
				{
					decorative_event.multiplier = ((currentProgress.PaidMultiplier && currentProgress.MultiplierUnlockRange.IsEffectiveInclusive(time)) ? "paid" : "can_buy");
				}
				if (config.MultiplierFreeUnlockRange.IsEffectiveInclusive(time))
				{
					decorative_event.multiplier = "free";
				}
			}
			// An enabled trial that has not ended overrides the multiplier label: "trial" once
			// started, "can_trial" before.
			if (IsTrialMultiplierEnabled() && !WasTrialMultiplierActive(time))
			{
				decorative_event.multiplier = (currentProgress.TrialMultiplierUnlockRange.HasValue ? "trial" : "can_trial");
			}
			// SpotsProgress values are spot types 0 to 2, with -1 for untyped spots, which are
			// skipped. Spot numbers are written 1-based: {0:1, 1:1, 2:0} gives type 2 "1, 2" and
			// type 1 "3".
			List<string>[] spotsByType = new List<string>[3]
			{
				new List<string>(),
				new List<string>(),
				new List<string>()
			};
			int[] thresholds = GetThresholds(currentProgress);
			for (int i = 0; i < thresholds.Length; i++)
			{
				if (currentProgress.SpotsProgress.TryGetValue(i, out var spotType) && spotType != -1)
				{
					spotsByType[spotType].Add($"{i + 1}");
				}
			}
			for (int j = 0; j < 3; j++)
			{
				string spotList = string.Empty;
				if (spotsByType[j].Any())
				{
					spotList = spotsByType[j].Aggregate((string curr, string next) => curr + ", " + next);
				}
				switch (j)
				{
				case 0:
					decorative_event.spots_with_type_1 = spotList;
					continue;
				case 1:
					decorative_event.spots_with_type_2 = spotList;
					continue;
				case 2:
					decorative_event.spots_with_type_3 = spotList;
					continue;
				}
				Toolbox.QAAlert(new SchemaFieldException($"Unknown decorlite spot type {j}"));
			}
			data.decorative_event = decorative_event;
		}

		/// <summary>
		/// Turns off the event through the global config flag.
		/// </summary>
		public static void DisableForTesting()
		{
			The.Config.DecorativeEventLiteEnabled = false;
		}
	}
}
