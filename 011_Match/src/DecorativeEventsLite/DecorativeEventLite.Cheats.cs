/*
 * Runs the decorative-event side of multiplier timing and the claim-rewards badge, and builds a
 * debug cheat menu. The menu mutates the shared current progress in
 * The.Progress.DecorativeEventLiteData and event fields in The.Config, and most actions end with
 * The.ApplicationData.Save(). Event activation first calls CommonActivationActions, then assigns
 * config, then calls SpecificEventCommonActivationActions, which copies that config into
 * The.Config. The static force flags drive the multiplier toggles. A nested popup decides when the
 * multiplier promo dialog may reappear by comparing the active multiplier window with the recorded
 * omission date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.Tutorial;

namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		public static readonly int MinDecorativeItemsCountToSpawn = 4;
		public static readonly int MaxDecorativeItemsCountToSpawn = 6;

		private static string prefixPath = "Shell/Events/DecorativeEventsLite";

		/// <summary>
		/// Tutorials marked as shown by MakeActiveEventAlmostCompleted, so a jump to the
		/// almost-finished state does not replay the intro flow.
		/// </summary>
		private static readonly IReadOnlyList<TutorialType> TutorialsToReset = new List<TutorialType>
		{
			TutorialType.DecorativeEventLiteWelcome,
			TutorialType.DecorativeEventLiteUi,
			TutorialType.DecorativeEventLiteFirstSpot,
			TutorialType.DecorativeLiteItemSecondSpot,
			TutorialType.DecorativeEventLiteCityMapBadge,
		};

		/// <summary>
		/// Broader set than TutorialsToReset; it adds the choosing, on-board, first-time second
		/// spot, close-dialog and main tutorials.
		/// </summary>
		private static readonly IReadOnlyList<TutorialType> TutorialsToResetFull = new List<TutorialType>
		{
			TutorialType.DecorativeEventLiteWelcome,
			TutorialType.DecorativeEventLiteUi,
			TutorialType.DecorativeEventLiteFirstSpot,
			TutorialType.DecorativeEventLiteChoosing,
			TutorialType.DecorativeLiteItemOnBoard,
			TutorialType.DecorativeLiteItemSecondSpot,
			TutorialType.DecorativeLiteItemSecondSpotFirstTime,
			TutorialType.DecorativeEventLiteCloseDialog,
			TutorialType.DecorativeEventLiteCityMapBadge,
			TutorialType.DecorativeEventLiteMainTutorial,
		};

		private static readonly IReadOnlyList<TutorialType> PassportTutorials = new List<TutorialType>
		{
			TutorialType.DecorativeEventLitePassport
		};

		/// <summary>
		/// Starts or extends the multiplier window by MultiplierPaidIncreaseTimerFor seconds and
		/// does nothing without current progress. A running window is extended from its current
		/// end, and an expired one restarts at now. Example: event ends 12:00, multiplier runs
		/// until 11:30, increase 3600 s; the end becomes 12:30 and is then clamped to 12:00.
		/// </summary>
		public void HandleMultiplierPurchased()
		{
			var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (progress != null)
			{
				var now = TimeServer.GetTime();
				if (progress.MultiplierUnlockRange.IsEffective(now))
				{
					progress.MultiplierUnlockRange.End = progress.MultiplierUnlockRange.End.AddSeconds(config.MultiplierPaidIncreaseTimerFor);
				}
				else
				{
					progress.MultiplierUnlockRange = new UnlockRange
					{
						Begin = now,
						End = now.AddSeconds(config.MultiplierPaidIncreaseTimerFor),
					};
				}

				progress.PaidMultiplier = true;
				
				// The multiplier never outlives the event itself, so its end is capped at the
				// event's unlock end.
				if (progress.MultiplierUnlockRange.End > progress.UnlockRange.End)
				{
					progress.MultiplierUnlockRange.End = progress.UnlockRange.End;
				}
			}
		}

		public static bool IsAvailableOnCityMap(City city)
		{
			return !city.IsStreakEventCity() && !city.IsWeekendGetawayCity();
		}

		/// <summary>
		/// Picks the trial range when a trial is active and recorded, otherwise the stored
		/// multiplier range. If that range is not effective now, it falls back to the config's paid
		/// unlock range. Without an argument it dereferences the current progress, which must
		/// therefore exist.
		/// </summary>
		public TimeSpan GetMultiplierTimeLeft(DecorativeEventLiteProgress progress = null)
		{
			progress = progress ?? The.Progress.DecorativeEventLiteData.CurrentProgress;
			var time = TimeServer.GetTime();
			UnlockRange range;
			if (IsTrialMultiplierActive(time) && progress.TrialMultiplierUnlockRange.HasValue)
			{
				range = progress.TrialMultiplierUnlockRange.Value;
			}
			else
			{
				range = progress.MultiplierUnlockRange;
			}

			if (!range.IsEffective(time))
			{
				range = config.MultiplierPaidUnlockRange;
			}

			// No clamping is applied, so the result is negative when the fallback range has
			// already ended.
			return range.End - time;
		}

		/// <summary>
		/// Loads the ClaimRewardsBadge prefab from the current event's folder, shows the rewarded
		/// item count on its like counter and starts the "Def" animation.
		/// </summary>
		public Lime.Widget GetClaimRewardsIcon(ScreensAndDialogs.Map.Rewards rewards)
		{
			var itemsCount = rewards.DecorativeEventLiteItemsCount;
			var rootNode = Node.Load<Lime.Widget>($"{GetFolderPath(The.Progress.DecorativeEventLiteData.CurrentProgress)}/ClaimRewardsBadge");
			var scoreUpdater = new ScoreUpdater(rootNode["LikeCounter/LikeCounter"]);
			scoreUpdater.Set(itemsCount, true);
			rootNode.RunAnimation("Def");
			return rootNode;
		}

		public bool ShouldShowIcon(ScreensAndDialogs.Map.Rewards rewards, City city)
		{
			// The icon needs at least one event item in the rewards and board items that are
			// currently allowed to spawn.
			return rewards.DecorativeEventLiteItemsCount > 0 && CanSpawnBoardItems();
		}

		public ScreensAndDialogs.GameScreen.GameScreenIcon GetGameScreenEventIcon()
		{
			return new DecorativeEventLiteGameScreenIcon(this);
		}

		/// <summary>
		/// Builds the cheat menu. Toggle labels are computed from the static force flags when the
		/// menu is built, so they show the state at that moment.
		/// </summary>
		public override void AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("DecorativeEventLite");

			section.Item(
				"Add collected items",
				AddItems);

			section.Item(
				"Remove collected items",
				RemoveCollectedItems
			);

			section.Item(
				"Reset progress",
				Reset
			);

			section.Item(
				"Reset passport tutorial",
				ResetPassportTutorials
			);

			section.Item(
				"Reset multiplier tutorial",
				() =>
				{
					ResetTutorials(new[] { TutorialType.DecorativeEventLiteMultiplier });
					The.ApplicationData.Save();
				});

			section.Item(
				"Make active event almost completed",
				() => MakeActiveEventAlmostCompleted()
			);

			section.Item(
				"Disable and purge all decorative events data",
				DisableEvent);

			section.Item(
				"Complete active event",
				CompleteActiveEvent);

			section.Item(
				$"{((forceTrialMultiplier.HasValue && forceTrialMultiplier.Value) ? "Deactivate" : "Activate")} trial multiplier",
				ToggleTrialMultiplier);

			section.Item(
				$"{((forcePaidMultiplier.HasValue && forcePaidMultiplier.Value) ? "Deactivate" : "Activate")} paid multiplier",
				TogglePaidMultiplier
			);

			section.Item(
				$"{((forceFreeMultiplier.HasValue && forceFreeMultiplier.Value) ? "Deactivate" : "Activate")} free multiplier",
				ToggleFreeMultiplier
			);

			var testConfigs = GetTestConfigs();
			// Last() throws when GetTestConfigs returns an empty list, so at least one test config
			// is required.
			var lastEventName = testConfigs.Last().EventName;

			section.Item("Show new reward dialog", () =>
			{
				new DecorativeEventLiteRewardDialog(this, lastEventName, RewardDialogs.New.UniversalRewardDialog.GenerateRandomCheatRewards());
			});

			// Flips activateWithAlmostCompletedSpotsCheat; the first delegate reports the current
			// value for the checkbox.
			section.CheckBox(
				"Activate with almost completed spots",
				() => activateWithAlmostCompletedSpotsCheat,
				() => activateWithAlmostCompletedSpotsCheat = !activateWithAlmostCompletedSpotsCheat,
				null
			);

			AddActivationSection(section, testConfigs);

			var spotSection = section.SubSection("Spots");

			// Spot sub-items exist only if progress existed when the menu was built, one per
			// threshold, labelled from Spot_1.
			if (The.Progress.DecorativeEventLiteData.CurrentProgress != null)
			{
				var decorativeEvent = The.EventManager.DecorativeEventLite;
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				var i = 0;
				foreach (var _ in decorativeEvent.GetThresholds(progress))
				{
					var currentSpotSection = spotSection.SubSection($"Spot_{i + 1}");
					// Copies the loop counter so each Build lambda captures its own index;
					// capturing i would give every item the final count.
					var currentIndex = i;
					currentSpotSection.Item(
						"Build",
						() =>
						{
							// Adds entries 0 through currentIndex with value 0, and TryAdd keeps
							// any existing entry. Example: Spot_3 ensures keys 0, 1 and 2.
							for (var spotIndex = 0; spotIndex < currentIndex + 1; spotIndex++)
							{
								progress.SpotsProgress.TryAdd(spotIndex, 0);
							}

							The.ApplicationData.Save();
						},
						() => currentIndex >= decorativeEvent.GetCurrentSpotIndex(progress) &&
						      currentIndex != decorativeEvent.GetSpotCount(progress) - 1);
					i++;
				}
			}
		}

		/// <summary>
		/// Adds one activation item per test config plus a custom-name item. Each item resets
		/// state, assigns config and then applies it, in that order, because
		/// SpecificEventCommonActivationActions reads config.
		/// </summary>
		private void AddActivationSection(RainbowDash.Section section, List<TestConfig> testConfigs)
		{
			var activationSection = section.SubSection("Events");

			foreach (var testConfig in testConfigs)
			{
				var localConfig = testConfig;

				activationSection.Item(
					testConfig.EventName,
					() =>
					{
						CommonActivationActions();

						config = localConfig;

						SpecificEventCommonActivationActions();
					});
			}

			activationSection.Item(
				"Activate custom event",
				() =>
				{
					var textInputDialog = new TextInputDialog("event name");
					// The custom event gets a TestConfig with only EventName set and is applied
					// only once the dialog closes with a name.
					textInputDialog.Closed += name =>
					{
						CommonActivationActions();

						config = new TestConfig
						{
							EventName = name,
						};

						SpecificEventCommonActivationActions();
					};

					// Set when the item is pressed, before the dialog returns a name.
					cheatConfig = true;
				}
			);
		}

		/// <summary>
		/// Adds a completed record for every test config not already completed by name, with spot
		/// keys 0 to Thresholds.Length-1 set to 0. Example: 4 thresholds gives keys 0 to 3. It
		/// reassigns this.config on each pass, so config ends as the last newly added test config,
		/// and it saves once at the end.
		/// </summary>
		public void CompleteAllEvents()
		{
			var testConfigs = GetTestConfigs();
			var completedProgresses = The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses;
			foreach (var testConfig in testConfigs)
			{
				if (completedProgresses.Any(completedProgress => completedProgress.EventName == testConfig.EventName))
				{
					continue;
				}

				this.config = testConfig;
				var completedProgress = new CompletedDecorativeEventLiteProgress()
				{
					EventName = this.config.EventName
				};
				var spots = completedProgress.SpotsProgress;
				var thresholds = this.config.Thresholds;
				for (var i = 0; i < thresholds.Length; i++)
				{
					spots[i] = 0;
				}

				completedProgresses.Add(completedProgress);
			}

			The.ApplicationData.Save();
		}

		/// <summary>
		/// Uses a three-state flag: the first press only sets it to true. Later presses flip it and
		/// clear the current multiplier range so the new state starts from scratch.
		/// </summary>
		private static void ToggleFreeMultiplier()
		{
			if (!forceFreeMultiplier.HasValue)
			{
				forceFreeMultiplier = true;
				return;
			}

			forceFreeMultiplier = !forceFreeMultiplier;

			The.Progress.DecorativeEventLiteData.CurrentProgress.MultiplierUnlockRange = default;
		}

		/// <summary>
		/// The first press forces paid on and turns trial off both in the force flag and in
		/// The.Config.
		/// </summary>
		private static void TogglePaidMultiplier()
		{
			if (!forcePaidMultiplier.HasValue)
			{
				forcePaidMultiplier = true;
				forceTrialMultiplier = false;
				The.Config.DecorativeEventLiteTrialMultiplierEnabled = false;
				return;
			}

			forcePaidMultiplier = !forcePaidMultiplier;

			The.Progress.DecorativeEventLiteData.CurrentProgress.MultiplierUnlockRange = default;
		}

		/// <summary>
		/// The first press forces both trial and paid on. Turning trial off later also turns paid
		/// off, and both the regular and trial multiplier ranges are cleared.
		/// </summary>
		private static void ToggleTrialMultiplier()
		{
			if (!forceTrialMultiplier.HasValue)
			{
				forceTrialMultiplier = true;
				forcePaidMultiplier = true;
				return;
			}

			forceTrialMultiplier = !forceTrialMultiplier;
			if (forceTrialMultiplier.Value == false)
			{
				forcePaidMultiplier = false;
			}

			var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			progress.MultiplierUnlockRange = default;
			progress.TrialMultiplierUnlockRange = null;
		}

		/// <summary>
		/// Marks the running event finished by maxing Collected and LastSeenCollected and dropping
		/// pending rewards. It then records a completed entry with every spot index set to 0.
		/// </summary>
		private static void CompleteActiveEvent()
		{
			var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			if (progress == null)
			{
				return;
			}

			progress.Collected = int.MaxValue;
			progress.LastSeenCollected = int.MaxValue;

			progress.Rewards = null;

			progress.IsCompleted = true;

			var decorativeEvent = The.EventManager.DecorativeEventLite;
			var completedProgress = new CompletedDecorativeEventLiteProgress()
			{
				EventName = progress.EventName
			};
			var spots = completedProgress.SpotsProgress;
			var thresholds = decorativeEvent.GetThresholds(progress);
			for (var i = 0; i < thresholds.Length; i++)
			{
				spots[i] = 0;
			}

			The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Add(completedProgress);

			The.ApplicationData.Save();
		}

		/// <summary>
		/// Drops current progress, restores the default config and blanks every event field in
		/// The.Config. The cheatConfig flag is set so the cheat state stays recorded.
		/// </summary>
		private void DisableEvent()
		{
			The.Progress.DecorativeEventLiteData.CurrentProgress = null;
			config = DefaultDecorativeEventLiteConfig.Instance;

			The.Config.DecorativeEventLiteMultiplierFreeUnlockRange = default;
			The.Config.DecorativeEventLiteEnabled = false;
			The.Config.DecorativeEventLiteName = null;
			The.Config.DecorativeEventLiteUnlockRange = default;
			The.Config.DecorativeEventLiteMinLevelsCompleted = 0;
			The.Config.DecorativeEventLiteThresholds = null;
			The.Config.DecorativeEventLiteRewards = null;

			cheatConfig = true;
		}

		/// <summary>
		/// Marks the intro tutorials shown and replaces SpotsProgress with every spot except the
		/// last. Example: 5 thresholds gives keys 0 to 3, leaving one spot to build.
		/// </summary>
		public void MakeActiveEventAlmostCompleted(DecorativeEventLiteProgress progress = null)
		{
			if (progress == null)
			{
				progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			}

			if (progress == null)
			{
				return;
			}

			foreach (var tutorialType in TutorialsToReset)
			{
				tutorialType.SetAsShown();
			}

			var decorativeEvent = The.EventManager.DecorativeEventLite;
			var spots = new Dictionary<int, int>();
			var thresholds = decorativeEvent.GetThresholds(progress);
			for (var i = 0; i < thresholds.Length; i++)
			{
				if (!spots.ContainsKey(i))
				{
					if (i == thresholds.Length - 1)
					{
						break;
					}

					spots.Add(i, 0);
				}
			}

			progress.SpotsProgress = spots;

			The.ApplicationData.Save();
		}

		private void AddItems()
		{
			if (The.Progress.DecorativeEventLiteData.CurrentProgress == null)
			{
				return;
			}

			var currentBalance = GetCurrentBalance(The.Progress.DecorativeEventLiteData.CurrentProgress);
			// Remaining price minus balance; it goes negative once enough items are held.
			var neededItems = (GetLeftEventPrice(The.Progress.DecorativeEventLiteData.CurrentProgress) - currentBalance);
			// Если эвент закончен (меньше 0 осталось набрать), то что бы не выводить отрицательные числа -> выводим 0, если эвент не закончен то выводим осталось набрать
			neededItems = Mathf.Clamp(neededItems, 0, neededItems);

			// The regex limits input to digits before it is parsed as the amount to add.
			var textInputDialog = new TextInputDialog(
				$"Input amount of items to collect. {neededItems} items left to complete event.",
				new Regex(@"\d+"));
			// Reads current progress again when the dialog closes, not when it opened.
			textInputDialog.Closed += contribution =>
			{
				The.Progress.DecorativeEventLiteData.CurrentProgress.Collected +=
					int.Parse(contribution);

				The.ApplicationData.Save();
			};
		}

		/// <summary>
		/// Regenerates rewards and derives Collected and LastSeenCollected from Spent, which clears
		/// the unspent balance without touching built spots.
		/// </summary>
		private void RemoveCollectedItems()
		{
			if (The.Progress.DecorativeEventLiteData.CurrentProgress == null)
			{
				return;
			}

			var bonuses = config.Rewards.GenerateBonuses();
			var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			progress.Rewards = RewardList.Create(bonuses);
			progress.LastSeenCollected = progress.Spent;
			progress.Collected = progress.Spent.Max(0);

			The.ApplicationData.Save();
		}

		/// <summary>
		/// Returns the current event to a fresh state. Every progress field is reset, rewards are
		/// regenerated and the full tutorial set is reset. The completed record with the same name
		/// is then removed so the event can be finished again.
		/// </summary>
		private void Reset()
		{
			if (The.Progress.DecorativeEventLiteData.CurrentProgress == null)
			{
				return;
			}

			var eventProgress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			var bonuses = config.Rewards.GenerateBonuses();
			eventProgress.MultiplierUnlockRange = default;
			eventProgress.Rewards = RewardList.Create(bonuses);
			eventProgress.SpotsProgress = new Dictionary<int, int>();
			eventProgress.LastSeenScoreOnSpots = new Dictionary<int, int>();
			eventProgress.SeenAttentionSpots = new List<int>();
			eventProgress.Spent = 0;
			eventProgress.Collected = 0;
			eventProgress.IsCompleted = false;
			eventProgress.EnoughResTutorialShown = false;
			eventProgress.EventDialogSeen = false;
			eventProgress.EndMessageShown = false;
			eventProgress.PopupProgress = new PopupProgress();
			eventProgress.MultiplierPopupProgress = new PopupProgress();
			eventProgress.TrialMultiplierUnlockRange = null;
			eventProgress.WasMultiplierPurchased = false;

			ResetTutorialsFull();

			var completedProgresses = The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses;
			// Only the first matching record is removed, unlike ClearCompletedProgress, which
			// removes every match.
			var matchingProgress = completedProgresses.FirstOrDefault(p => p.EventName.Equals(eventProgress.EventName));
			if (matchingProgress != null)
			{
				completedProgresses.Remove(matchingProgress);
			}

			The.ApplicationData.Save();
		}

		private void ClearCompletedProgress(string eventName)
		{
			var completedProgresses = The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses;
			// The null-conditional tolerates a missing list.
			completedProgresses?.RemoveAll(progress => progress.EventName == eventName);
		}

		/// <summary>
		/// Enables the event, drops any current progress and flags the config as cheat-driven; it
		/// runs before config is replaced.
		/// </summary>
		private void CommonActivationActions()
		{
			The.Config.DecorativeEventLiteEnabled = true;
			The.Progress.DecorativeEventLiteData.CurrentProgress = null;
			cheatConfig = true;
		}

		/// <summary>
		/// Copies the chosen config into The.Config first. Bundles are attached, completed records
		/// for the name cleared and the dialog reopened only when both the event bundle and the
		/// common bundle are installed.
		/// </summary>
		private void SpecificEventCommonActivationActions()
		{
			The.Config.DecorativeEventLiteEnabled = config.Enabled;
			The.Config.DecorativeEventLiteUnlockRange = config.UnlockRange;
			The.Config.DecorativeEventLiteMultiplierFreeUnlockRange = config.MultiplierFreeUnlockRange;
			The.Config.DecorativeEventLiteName = config.EventName;

			var bundle = DLCBundles.GetDecorativeEventLiteBundle(GetBundleName(config.EventName));

			if (!bundle.Installed || !DLCBundles.DecorativeEventCommon.Installed)
			{
				return;
			}

			bundle.Attach();
			DLCBundles.DecorativeEventCommon.Attach();

			ClearCompletedProgress(config.EventName);
			Source.Utility.GlobalCheats.TryReopenDialog();
		}

		/// <summary>
		/// Two availability lines are always written; everything else needs current progress.
		/// </summary>
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
			writeLine($"IsActiveInGameProgress :{IsActiveInGameProgress(progress)}");
			writeLine($"IsAvailableInConfig: {IsAvailableInConfig(The.Progress)}");

			if (progress == null)
			{
				return;
			}

			var multiplierActive = IsMultiplierActive(TimeServer.GetTime());
			writeLine($"UnlockRange: {progress.UnlockRange}");
			writeLine($"Time:{TimeServer.GetTime()}");
			writeLine($"Multiplier Unlock Range: {progress.MultiplierUnlockRange}");
			writeLine($"Multiplier Free Unlock Range: {config.MultiplierFreeUnlockRange}");
			writeLine($"Multiplier Paid Unlock Range: {config.MultiplierPaidUnlockRange}");
			// Shows Inactive, or Paid or Free according to PaidMultiplier while the multiplier is
			// active.
			writeLine($"Multiplier: {(multiplierActive ? (progress.PaidMultiplier ? "Paid" : "Free") : "Inactive")}");
			writeLine($"Assets available: {IsAssetsAvailable()}");
			writeLine($"EventName: {progress.EventName}");
			writeLine($"Collected: {progress.Collected}");
			writeLine($"PendingRewards: {HasPendingRewards(progress)}");
			writeLine($"Cheat config: {cheatConfig}");
			writeLine($"Completed: {IsCompleted()}");
			writeLine($"Completed spots count: {GetCurrentSpotIndex(progress)}");
			writeLine($"Free trial: {IsTrialMultiplierEnabled()}");

			// Spawn chances are shown only when the top dialog is the game screen.
			if (Dialog.Top is ScreensAndDialogs.GameScreen.GameScreen gameScreen)
			{
				writeLine($"Spawn Chances: {gameScreen.GetDecorativeEventLiteSpawnChances()}");
			}
		}

		/// <summary>
		/// Both overloads build the same EventDialog path from their progress type's folder.
		/// </summary>
		private static string GetEventDialogPath(DecorativeEventLiteProgress progress)
		{
			return $"{GetFolderPath(progress)}/EventDialog";
		}

		private static string GetEventDialogPath(CompletedDecorativeEventLiteProgress progress)
		{
			return $"{GetFolderPath(progress)}/EventDialog";
		}

		public IEnumerator<object> ShowDialog(IMapInternals map, Action<bool> onClose = null)
		{
			// The null is cast to TaskResult so the compiler can pick the intended Show overload.
			return DecorativeEventLiteDialog.Show(map, this, (TaskResult<DecorativeEventLiteDialog>)null, onClose);
		}

		public IEnumerator<object> ShowDialog(Lime.Widget dialogRoot, CompletedDecorativeEventLiteProgress progress, Action<bool> onClose = null)
		{
			return DecorativeEventLiteDialog.Show(dialogRoot, progress, this, onClose);
		}

		/// <summary>
		/// Decides when the multiplier promo popup may appear, keeping its popup state in the
		/// current progress's MultiplierPopupProgress.
		/// </summary>
		public class DecorativeEventLiteMultiplierPopup : EventPopup<DecorativeEventLite>
		{
			public DecorativeEventLiteMultiplierPopup(DecorativeEventLite decorativeEvent) : base(decorativeEvent)
			{
			}

			public override PopupProgress GetPopupProgress()
			{
				// Returns null when there is no current progress.
				return The.Progress.DecorativeEventLiteData.CurrentProgress?.MultiplierPopupProgress;
			}

			/// <summary>
			/// Checks in order: event enabled, multiplier enabled, guardians, then progress
			/// present, active and not completed. If a multiplier is running, the popup is hidden
			/// while the running window (trial or regular) contains the recorded omission date.
			/// Otherwise the config's paid window is checked the same way. Example: an omission at
			/// 10:00 inside a 09:00–12:00 window suppresses the popup until a new window starts.
			/// </summary>
			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!@event.IsEnabled())
				{
					return false;
				}

				if (!@event.IsMultiplierEnabled())
				{
					return false;
				}

				if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
				{
					return false;
				}

				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				if (progress == null || @event.IsCompleted(progress) || !@event.IsActiveInGameProgress(progress))
				{
					return false;
				}

				if (@event.IsMultiplierActive(now))
				{
					if (@event.IsTrialMultiplierActive(now))
					{
						// Value is read without a check, relying on the trial range being set
						// whenever a trial is active.
						return !progress.TrialMultiplierUnlockRange.Value.IsEffective(progress.MultiplierPopupProgress.OmissionDate);
					}
					else
					{
						return !progress.MultiplierUnlockRange.IsEffective(progress.MultiplierPopupProgress.OmissionDate);
					}
				}

				if (@event.config.MultiplierPaidUnlockRange.IsEffective(now))
				{
					return !@event.config.MultiplierPaidUnlockRange.IsEffective(progress.MultiplierPopupProgress.OmissionDate);
				}
				return false;
			}

			/// <summary>
			/// Shows the promo only when the event's assets are available and waits until the
			/// dialog disappears.
			/// </summary>
			public override IEnumerator<object> ShowTask()
			{
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				if (@event.IsAssetsAvailable(progress))
				{
					var decorativeEventLiteMultiplierPromoDialog = new DecorativeEventLiteMultiplierPromoDialog(
						progress,
						@event,
						onClose: (accepted, remainder) =>
						{
							// Records the omission date only when the reminder flag reported on
							// close is set; ShouldShow reads it to stay quiet for the current
							// window.
							if (remainder)
							{
								GetPopupProgress().OmissionDate = TimeServer.GetTime();
							}
						},
						showReminderCheckbox: true
					);
					yield return decorativeEventLiteMultiplierPromoDialog.WaitForDisappear();
				}
			}
		}

		public partial class DecorativeEventLiteMultiplierPromoDialog : Dialog
		{
			private readonly CloseHandler onClose;
			/// <summary>
			/// Tag that identifies the timer task so it can be stopped before being added again.
			/// </summary>
			private readonly object updateTimerTaskTag = new object();

			/// <summary>
			/// Blocks reminder checkbox toggles while the dialog closes.
			/// </summary>
			private bool closing;
			private bool hideRemainder;
			private bool networkAvailable;

			private DecorativeEventLite @event;
			private DecorativeEventLiteProgress progress;
			/// <summary>
			/// Snapshot of the multiplier state taken when the dialog is created.
			/// </summary>
			private bool isMultiplierActive;
			private bool isTrialMultiplierActive;
			
			/// <summary>
			/// Marks the multiplier tutorial shown, which the "Reset multiplier tutorial" cheat
			/// reverses. It wires the close, checkbox, buy and trial buttons and subscribes to
			/// network and purchase events.
			/// </summary>
			public DecorativeEventLiteMultiplierPromoDialog(DecorativeEventLiteProgress progress, DecorativeEventLite @event, CloseHandler onClose, bool showReminderCheckbox = true) :
				base(GetCommonFolderPath("MultiplierPromoDialog"), "Show")
			{
				TutorialType.DecorativeEventLiteMultiplier.SetAsShown();

				this.onClose = onClose;
				this.@event = @event;
				this.progress = progress;
				isMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
				isTrialMultiplierActive = @event.IsTrialMultiplierActive(TimeServer.GetTime());
				UpdateStatus(true);

				Root["BtnClose"].Clicked = () => { Close(); };
				Root["BtnOk"].Clicked = () => { Close(); };

				var reminderCheckGroup = Root["HideReminderCheckGroup"];
				if (!showReminderCheckbox)
				{
					reminderCheckGroup.Visible = false;
				}

				var reminderCheck = reminderCheckGroup["Check"];
				reminderCheckGroup["BtnCheck"].Clicked = () =>
				{
					// Ignores clicks while the check animation runs so the flag and the visual
					// stay in step.
					if (closing || reminderCheck.DefaultAnimation.IsRunning)
					{
						return;
					}
					hideRemainder = !hideRemainder;
					reminderCheck.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};

				networkAvailable = Toolbox.IsNetworkAvailable();
				NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;

				// Sets the price once now; the watcher task keeps the button updated afterwards.
				UpdateSlotPrice(Root["BtnBuy"], Purchases.GetPrice(The.EventManager.DecorativeEventLite.GetMultiplierIAP()));
				Root.Tasks.Add(PriceWatcher(Root["BtnBuy"], The.EventManager.DecorativeEventLite.GetMultiplierIAP()));
				Root["BtnBuy"].Clicked = () =>
				{
					if (@event.IsMultiplierEnabled())
					{
						Purchases.StartPurchase(The.EventManager.DecorativeEventLite.GetMultiplierIAP());
					}
				};

				// Starts a trial lasting the configured active time, capped by the event's
				// remaining time. Example: 3600 s configured with 1800 s left gives an 1800 s
				// trial. The status refreshes even when the trial is disabled.
				Root["BtnTrial"].Clicked = () =>
				{
					if (@event.IsTrialMultiplierEnabled())
					{
						var time = TimeServer.GetTime();
						var activeTime = The.Config.DecorativeEventLiteTrialMultiplierActiveTime;
						activeTime = Math.Min(activeTime, (int)@event.GetTimeLeft().TotalSeconds);
						progress.TrialMultiplierUnlockRange = new UnlockRange
						{
							Begin = time,
							End = time.AddSeconds(activeTime),
						};

						The.Progress.GetCurrentCity();
					}

					UpdateStatus(false);
				};

				BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			}

			/// <summary>
			/// Stopping by tag before adding keeps a single timer task running.
			/// </summary>
			private void RestartUpdateTimerTask()
			{
				Root.Tasks.StopByTag(updateTimerTaskTag);
				Root.Tasks.Add(updateTimerTask, updateTimerTaskTag).Advance(0);
			}

			/// <summary>
			/// Reacts only to successful purchases whose id is one of the multiplier products, then
			/// flags the purchase and refreshes the status.
			/// </summary>
			private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
			{
				if (success && Purchases.DecorativeEventLiteMultiplierProductIds.Contains(id))
				{
					progress.WasMultiplierPurchased = true;
					UpdateStatus(false);
				}
			}

			private void NetworkStatusHandler(bool isActive)
			{
				networkAvailable = isActive;
			}
		}
	}
}
