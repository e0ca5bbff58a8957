#if !GAME_TEST

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Tournament;
using Match.Tutorial;
using Match.ExtraLives;
using Match.LiveOpsLite;
using Match.BuildYourIsland;
using Yuzu;
using Match.BuildYourIsland.TicketMania;
using static Match.Utility;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using static Match.BuildYourIsland.EconomyManager;


#if WINDOWS
#endif

namespace Match
{
	public partial class GlobalMap : AsyncDialog, 
		IMapInternals, 
		// BYI interfaces
		IIslandBadgeHandler
	{
		public static bool GlobalMapTutorialsDisabled = false;
		public static bool disableFacebookShareMessagesWhenCompleteAllEventCities = false;
		static object rotationTaskTag = new object();
		
		public static bool mutableCityCrashFixDisabled = false;

		private void SetupMoveButtons()
		{
			var rightButton = Root["Ui/CityPlayGroup/CityPlay/ArrowRight"];
			rightButton.Clicked += () =>
			{
				var cityInfo = GetNextCityInfoWithPin(GetSelectedCity());
				SelectCity(cityInfo, false, false);
				var targetSlot = FindCitySlot(cityInfo);
				if (targetSlot != null)
				{
					ScrollToItemWithDynamicSpeed(targetSlot, false);
				}
			};

			var leftButton = Root["Ui/CityPlayGroup/CityPlay/ArrowLeft"];
			leftButton.Clicked += () =>
			{
				var cityInfo = GetPrevCityInfoWithPin(GetSelectedCity());
				SelectCity(cityInfo, false, false);
				var targetSlot = FindCitySlot(cityInfo);
				if (targetSlot != null)
				{
					ScrollToItemWithDynamicSpeed(targetSlot, false);
				}
			};
		}
		
		internal static IEnumerator<object> ReopenGlobalMapTask(GlobalMap currentGm)
		{
			currentGm.Close();
			yield return currentGm.WaitForDisappear();
			yield return CleanupTransition();
			var newGm = GlobalMap.Create(false, false, false, false, false, false, null, true);
			MinigameFromReopen = true;
			yield return newGm.WaitTillLoaded();
		}
		
		public void ShowExtraLivesBadgeForcefullyIfPossible(ExtraLives.ExtraLives @event)
		{
			if (@event.IsActive())
			{
				badgeManager.Badges.OfType<ExtraLives.Badge>().First(b => b.@event == @event).RequestShowImmediately();
			}
		}

		public bool CanShowRewardCalendar(bool won, int loseCount)
		{
			return false;
		}
		
		bool IsZoomOutPressed()
		{
			return Root.Input.WasKeyPressed(Key.Minus) ||
			       Root.Input.WasKeyPressed(Key.KeypadMinus) ||
			       globeInput.WasKeyPressed(Key.MouseWheelDown);
	    }

		bool IsZoomInPressed()
		{
			return Root.Input.WasKeyPressed(Key.EqualsSign) ||
			       Root.Input.WasKeyPressed(Key.KeypadPlus) ||
			       globeInput.WasKeyPressed(Key.MouseWheelUp);
	    }

		private IEnumerator<object> MarbleAndDecorativeEventAndDecorativeEventLiteBadgeInitAwaiter()
		{
			while (badgeManager == null)
			{
				yield return null;
			}

			badgeManager.GetFirstBadgeOfType<MarbleEvent.Badge>().ShowAllowed = true;
			badgeManager.GetFirstBadgeOfType<DecorativeEvents.DecorativeEvent.Badge>().ShowAllowed = true;
			badgeManager.GetFirstBadgeOfType<DecorativeEvents.DecorativeEvent.MultiplierBadge>().ShowAllowed = true;
			badgeManager.GetFirstBadgeOfType<DecorativeEventsLite.DecorativeEventLite.Badge>().ShowAllowed  = true;
			badgeManager.GetFirstBadgeOfType<DecorativeEventsLite.DecorativeEventLite.MultiplierBadge>().ShowAllowed = true;
		}
		
		public void OpenStore(ShopPages page)
		{
			OpenStore(false, page);
		}
		
		public class PuzzleCollectionsAfterDownloadEvent : MapFlowEvent<GlobalMap>
		{
			public override bool ShowOnce => !shouldShow;
			readonly City city;
			readonly DLCBundle bundle;
			bool shouldShow;

			public PuzzleCollectionsAfterDownloadEvent(City city)
			{
				this.city = city;
				this.bundle = city.GetBundle();
				shouldShow = true;
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				shouldShow = false;
				var cityInfo = map.GetCityInfo(city);
				var attachResult = new TaskResult<bool>();
				yield return city.GetBundle().AttachTask(attachResult, false);
				if (attachResult.Value)
				{
					var dialog = new ReskinnableCityPromoDialog(cityInfo.City, cityInfo.Id, onClose: (accepted, showMuchMore) =>
					{
						if (accepted)
						{
							map.PlayCity(cityInfo, false, false);
						}
					}, false);
					yield return dialog.WaitForDisappear();
				}
			}

			public override bool ShouldShow(GlobalMap map) => bundle.Installed;
		}

		class PuzzleCollectionsPassportTutorialForOldUsers : MapFlowEvent<GlobalMap>
		{
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				Tutorial.TutorialType.PuzzleEventBookmarkTutorial.Reset();
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(map);

				Tutorial.TutorialType.PuzzleCollectionsNewGlobalMapTutorialReminder.SetAsShown();
				var passportBtn = map.Root["PassportGroup/BtnPassport"];
				var tutorialInfo = new TutorialInfo
				{
					Text = "[31855]Now you can play Puzzles even more! Let’s take a look at them.",
					CalcTargetPoints = () => new[] { passportBtn.CalcCenterInSpaceOf(The.World) },
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Circle,
					CircleAccentRadius = 75,
					UpdateHighlightEveryFrame = true,
					ForceInputSource = passportBtn,
				};
				var tutor = map.ShowTutorialScene(tutorialInfo);
				using var _ = passportBtn.RestrictInputScope();
				yield return tutor.WaitForDisappear();
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return Toolbox.IsPassportAvailable()
					&& The.Config.UseNewPuzzleCollections
					&& !Tutorial.TutorialType.PuzzleCollectionsNewGlobalMapTutorialReminder.IsShown()
					&& Tutorial.TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown();
			}
		}

		class RepeatedCityTimeout : MapFlowEvent<GlobalMap>
		{
			public override bool ShowOnce => false;

			public override bool ShouldShow(GlobalMap map)
			{
				return map.pendingTimeoutCities.Any();
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				foreach (var (cityInfo, marker) in map.pendingTimeoutCities)
				{
					yield return map.ShowCityTimeoutMessageTask(cityInfo.City, marker);
				}

				map.pendingTimeoutCities.Clear();
			}
		}

		private IEnumerator<object> TrackTrialLifeLifterLivesAnimationTask()
		{
			yield return Lime.Task.WaitWhile(() => !allowToShowDialogs);
			yield return Lime.Task.WaitWhile(() => !IsTopDialog());
			var @event = The.EventManager.TrialLifeLifter;
			while (true)
			{
				if (!@event.HasLivesAttractionAnimationRequest())
				{
					yield return null;
					continue;
				}

				yield return Lime.Task.WaitWhile(() => !IsTopDialog());

				var lifePurchaseRequested = @event.HasLivesAttractionAnimationRequest();
				var badgeIntroductionRequested = @event.IsRequestedBadgeIntroduction();
				
				@event.SatisfyLivesAttractionAnimationRequest();
				@event.SatisfyBadgeIntroductionAnimationRequest();
				The.ApplicationData.Save();

				if (lifePurchaseRequested)
				{
					yield return livesComponent.ShowTrialLifeLifterAttractionAnimationTask();
				}
				var badge = badgeManager.GetFirstBadgeOfType<TrialLifeLifter.TrialLifeLifter.Badge>();
				if (badgeIntroductionRequested)
				{
					using (new LockingFrame(The.World))
					{
						yield return badge.IntroduceTask(badgeManager);
					}
					break;
				}

				yield return null;
			}
		}

		IEnumerator<object> TrackLifeLifterPurchase()
		{
			yield return Lime.Task.WaitWhile(() => !allowToShowDialogs);
			while (true)
			{
				if (The.Progress.LifeLifterPurchaseAnimationRequested && Dialog.Top == this && !WheelOfFortuneFree.WheelIsGoingToShowUp)
				{
					yield return livesComponent.ShowLifeLifterPurchaseAnimationTask(onChangeLives: () =>
					{
						The.Progress.LifeLifterPurchaseAnimationRequested = false;
					});
					The.ApplicationData.Save();
				}
				yield return null;
			}
		}

		private void SetupTrialLifeLifterTasks()
		{
			Root.Tasks.Add(LifeLifterTask);
			Root.Tasks.Add(ActivateTrialLifeLifterHandler);
			Root.Tasks.Add(TrackTrialLifeLifterLivesAnimationTask);
		}
		
		private IEnumerator<object> ShowLiveOpsLitePromoAtEventBeginning()
		{
			if (PopupManager.GetPopup(typeof(LiveOpsLite.LiveOpsLite.LiveOpsLitePopup)) != null)
			{
				yield break;
			}

			yield return Lime.Task.WaitWhile(() => PopupManager.Busy);

			yield return The.EventManager.LiveOpsLite.ShowPromoDialogTask(null, null, () =>
			{
				Root.Tasks.Add(livesComponent.ShowLiveOpsLiteAttractionAnimationTask(canShowPredicate: () => !PopupManager.Busy), LiveOpsLiteAttractionAnimationTaskTag);
			});
		}
		
		class IslandReminderTutorial : MapFlowEvent<GlobalMap>
		{
			private bool isValid;
			static BuildYourIsland.BuildYourIsland @event => The.EventManager.BuildYourIsland;
			private static bool IsFirstInstanceThisSession = true;

			public IslandReminderTutorial()
			{
				// Native app upgrade reinitializes GlobalMap, which in turn reinitializes it's FlowEvents,
				// which would result in a false positive for GlobalMap MapFlowEvents iteration completion.
				isValid = IsFirstInstanceThisSession;
				IsFirstInstanceThisSession = false;
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				if (!isValid)
				{
					yield break;
				}

				yield return @event.ModelStorage.WaitBuildingTask();
				var now = TimeServer.GetTime();
				var currentArea = @event.Model.GetCurrentArea(now);

				if (!currentArea.Upgrades.Any(u => @event.EconomyManager.CanPurchaseUpgrade(u)) &&
				    !currentArea.Spots.Any(s => @event.EconomyManager.CanBuildSpot(s, null)))
				{
					yield break;
				}

				if (@event.Progress.IslandReminderTutorialShowTime != null &&
				    @event.Progress.IslandReminderTutorialShowTime.DateTime + @event.Config.UpgradesRecurringTutorialCooldown > now)
				{
					yield break;
				}

				@event.Progress.IslandReminderTutorialShowTime = now;
				The.ApplicationData.Save();

				var info = new TutorialInfo()
				{
					Text = "[30053]Looks like you earned enough Gold Bars to build something on your Island! Check it out!",
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					SamAnimation = SamAnimation.Speech,
					CloseMode = TutorialCloseMode.ClickThrough,
					Highlight = TutorialHighlight.FingerTap,
					CalcTargetPoint = () => map.buildYourIslandBadge.Root.CalcPositionInSpaceOf(The.World),
					CustomHighlightSetup = (w) =>
					{
						w.RunAnimation("Show");
						w.Layer = 27;
						w.Scale = new Vector2(-1f, 1f);
					},
					UpdateHighlightEveryFrame = true,
				};
				var tutor = map.ShowTutorialScene(info, City.BuildYourIsland);
				using (map.buildYourIslandBadge.Root.PushToLayer(Layer.Options))
				{
					using (new LockingFrame(The.World))
					{
						yield return 0.4f;
					}
					yield return tutor.WaitClickThrough();
					yield return tutor.WaitForDisappear();
				}
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return @event.IsActive() && !@event.TicketMania.IsActive() && !@event.UpgradesReminderTutorial2Shown;
			}
		}

		class IslandUpgradesReminderTutorial2 : MapFlowEvent<GlobalMap>
		{
			static BuildYourIsland.BuildYourIsland @event => The.EventManager.BuildYourIsland;

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return @event.ModelStorage.WaitBuildingTask();
				var now = TimeServer.GetTime();
				var currentArea = @event.Model.GetCurrentArea(now);

				if (currentArea.NextArea?.IsUnlocked == true)
				{
					yield break;
				}

				if (!currentArea.Upgrades.Any(u => @event.EconomyManager.CanPurchaseUpgrade(u)))
				{
					yield break;
				}

				if (@event.Progress.UpgradesReminderTutorial2ShowTime != null &&
				    @event.Progress.UpgradesReminderTutorial2ShowTime.DateTime + @event.Config.UpgradesRecurringTutorialCooldown > now)
				{
					yield break;
				}

				@event.Progress.UpgradesReminderTutorial2ShowTime = now;
				@event.UpgradesReminderTutorial2Shown = true;
				@event.Progress.UpgradesReminderShownForAreaId = null;
				The.ApplicationData.Save();

				var info = new TutorialInfo()
				{
					Text = "[30054]You have enough Gold Bars to build a special building! Watch for you Upgrades on their tab!",
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					SamAnimation = SamAnimation.Speech,
					CloseMode = TutorialCloseMode.ClickThrough,
					Highlight = TutorialHighlight.FingerTap,
					CalcTargetPoint = () => map.buildYourIslandBadge.Root.CalcPositionInSpaceOf(The.World),
					CustomHighlightSetup = (w) =>
					{
						w.RunAnimation("Show");
						w.Layer = 27;
						w.Scale = new Vector2(-1f, 1f);
					},
					UpdateHighlightEveryFrame = true,
				};
				var tutor = map.ShowTutorialScene(info, City.BuildYourIsland);
				using (map.buildYourIslandBadge.Root.PushToLayer(Layer.Options))
				{
					using (new LockingFrame(The.World))
					{
						yield return 0.4f;
					}
					yield return tutor.WaitClickThrough();
					yield return tutor.WaitForDisappear();
				}
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return @event.IsActive() && !@event.UpgradesReminderTutorial1Shown;
			}
		}

		public class CurrentCityNavigationButton
		{
			const string RootId = "CurrentCityNavigationButton";
			const string MainButtonId = "CurrentCityButton";
			const string PlayButtonId = "PlayButton";
			const string CurrentCityTextureId = "CurrentCityTexture";

			// Animations
			const string ShowAnimationMarker = "Show";
			const string HideAnimationMarker = "Hide";
			const string HiddenAnimationMarker = "Hidden";

			// Audio
			const string AudioIdOfHideButton = "WindWhoosh";

			// Nodes
			readonly GlobalMap globalMap;
			readonly Widget root;
			readonly Button mainButton;
			readonly Button playButton;

			// Core states
			bool currentCityIsLastCity;
			CityInfo currentCityInfo;
			float showingTimer;
			bool isShowingTimerRun;
			bool isHiddenSecurely;
			bool isCityStartPlaying;
			bool isFocusKnown;

			// Properties
			public CityInfo CurrentCityInfo => currentCityInfo;
			public Widget Root => root;
			public bool IsFocused { get; private set; }

			bool isHidden = true;

			public CurrentCityNavigationButton(GlobalMap globalMap)
			{
				this.globalMap = globalMap;

				root = globalMap.Root[RootId];
				root.Visible = true;
				root.RunAnimation(HiddenAnimationMarker);
				Toolbox.UpdateOneFrame(root);

				mainButton = root[MainButtonId] as Button;
				playButton = root[PlayButtonId] as Button;
				
				mainButton.Clicked += OnMainButtonClicked;
				playButton.Clicked += OnPlayButtonClicked;

				// Additional hide logic (audio managing)
				root.DefaultAnimation.Markers[HideAnimationMarker].CustomAction += () =>
				{
					if (isHiddenSecurely || isCityStartPlaying)
					{
						root.Find<Lime.Audio>(AudioIdOfHideButton).Stop();
					}
				};

				// Updater
				SetCurrentCity(GetCurrentCityCandidate());
				globalMap.Root.Updating += OnUpdating;
			}

			public void Show(bool afterCityListHiding = false)
			{
				if (isHiddenSecurely || IsFocused)
				{
					return;
				}
				if (!isShowingTimerRun)
				{
					isShowingTimerRun = true;
					showingTimer = afterCityListHiding ? The.Config.DelayBetweenShowingNavigationButtonAfterCityListHiding : The.Config.DelayBetweenShowingNavigationButton;
				}
			}

			public void Hide()
			{
				if (isShowingTimerRun)
				{
					isShowingTimerRun = false;
					showingTimer = 0f;
					return;
				}
				if (!isHidden)
				{
					root.RunBlendedAnimation(HideAnimationMarker, 0.5f);
					isHidden = true;
				}
			}

			public void HideButtonSecurely()
			{
				isHiddenSecurely = true;
				Hide();
			}

			public void ShowButtonSecurely()
			{
				isHiddenSecurely = false;
				if (!currentCityIsLastCity)
				{
					Show(afterCityListHiding: true);
				}
			}

			public void OnFocus()
			{
				if (isFocusKnown && IsFocused)
				{
					return;
				}
				if (isFocusKnown)
				{
					Hide();
				}
				IsFocused = true;
				isFocusKnown = true;
			}

			public void OnUnfocus()
			{
				if (isFocusKnown && !IsFocused)
				{
					return;
				}
				if (currentCityIsLastCity)
				{
					return;
				}
				IsFocused = false;
				isFocusKnown = true;
				Show(afterCityListHiding: false);
			}

			public void OnPlayCity()
			{
				isCityStartPlaying = true;
				Hide();
			}

			void SetCitySprite()
			{
				var nextCityIconName = "Shell/Spots/" + currentCityInfo.Id + "Spot";
				if (nextCityIconName != "Shell/Spots/ComingSoonSpot" && !Toolbox.ImageExistsInCurrentAssetBundle(nextCityIconName))
				{
					nextCityIconName = "Shell/Spots/CitySpot";
				}
				root[CurrentCityTextureId].Sprite = new SerializableSprite(nextCityIconName);
			}

			void OnUpdating(float delta)
			{
				UpdateCurrentCity();
				CheckShowing(delta);
			}

			void UpdateCurrentCity()
			{
				var candidate = GetCurrentCityCandidate();
				var candidateIsLastCity = IsLastCity(candidate);

				var immediateChange = currentCityIsLastCity;
				var hideImmediately = false;
				var showImmediately = false;
				if (!currentCityIsLastCity && candidateIsLastCity)
				{
					immediateChange = false;
					candidate = null;
					hideImmediately = true;
				}
				else if (currentCityIsLastCity && !candidateIsLastCity)
				{
					immediateChange = false;
					showImmediately = true;
				}

				if (!immediateChange && candidate != null && candidate.Id != currentCityInfo.Id)
				{
					SetCurrentCity(candidate);
				}

				if (hideImmediately)
				{
					Hide();
				}
				else if (showImmediately)
				{
					Show();
				}
			}

			void SetCurrentCity(CityInfo candidate)
			{
				currentCityInfo = candidate;
				currentCityIsLastCity = IsLastCity(candidate);
				SetCitySprite();
				SetEventBudges();
			}

			private void SetEventBudges()
			{
				globalMap.SetupEventsBadgesFocCurrentCityNavigationButton(this);
			}

			CityInfo GetCurrentCityCandidate()
			{
				return globalMap.GetCurrentCityInfo();
			}

			void OnMainButtonClicked()
			{
				FocusAndSelectCurrentCity();
			}

			void CheckShowing(float delta)
			{
				if (!isShowingTimerRun)
				{
					return;
				}

				showingTimer -= delta;
				if (showingTimer <= 0)
				{
					if (globalMap.canShowCurrentCityButton)
					{
						isShowingTimerRun = false;
						showingTimer = 0f;
						root.RunBlendedAnimation(ShowAnimationMarker, 1f);
						isHidden = false;
					}
				}
			}

			void FocusAndSelectCurrentCity()
			{
				FocusAndSelectCity(currentCityInfo);
			}

			void FocusAndSelectCity(CityInfo cityInfo)
			{
				globalMap.SelectCity(cityInfo);
			}

			void OnPlayButtonClicked()
			{
				OpenCurrentCity();
				FireEventOnPlayButtonClicked();
			}

			void OpenCurrentCity()
			{
				OpenCity(currentCityInfo);
			}

			void OpenCity(CityInfo cityInfo)
			{
				globalMap.PlayCity(cityInfo, false, true);
			}

			bool IsLastCity(CityInfo cityInfo)
			{
				return globalMap.IsComingSoonCityInfo(cityInfo);
			}

			void FireEventOnPlayButtonClicked()
			{
				DataTracking.FireEvent("meta", "current_city_button", "", "start", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(The.Progress.CalculateCurrentCity()), new DataTracking.UserStats(), new DataTracking.BalanceStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
			}
		}
		
		partial class IslandNewMonumentStatueTutorial : MapFlowEvent<GlobalMap>
		{
			static BuildYourIsland.BuildYourIsland @event => The.EventManager.BuildYourIsland;
			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				yield return @event.ModelStorage.WaitBuildingTask();
				var statue = GetSuitableMonumentStatue();
				if (statue == null)
				{
					yield break;
				}
				
				var info = new TutorialInfo()
				{
					Text = "[28566]You've earned a new Monument! Enter your Private Island to set it in!",
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					SamAnimation = SamAnimation.Speech,
					CloseMode = TutorialCloseMode.ClickThrough,
					UpdateHighlightEveryFrame = true,
				};
				var tutor = map.ShowTutorialScene(info, City.BuildYourIsland);
				using (map.buildYourIslandBadge.Root.PushToLayer(Layer.Options))
				{
					using (new LockingFrame(The.World))
					{
						yield return 0.4f;
					}
					yield return tutor.WaitClickThrough();
					yield return tutor.WaitForDisappear();
				}
				@event.Progress.IntroducedNewMonuments.Add(statue.UniqueId);
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return @event.IsActive();
			}
		}
	}
}
#endif
