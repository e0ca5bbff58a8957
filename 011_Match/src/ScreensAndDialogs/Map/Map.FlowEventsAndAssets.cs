/*
 * Defines the map's flow events: nested classes deriving from MapFlowEvent<Map>. Each one pairs a
 * ShouldShow (and sometimes CanShow) gate with a PlayEventTask coroutine that drives camera moves,
 * tutorials and dialogs on the map. Most tutorials mark themselves as shown in persistent progress
 * before displaying anything, and several lock camera dragging and restrict input to one button
 * until a release callback undoes both. Yielding a dialog's WaitTillClosed or WaitForDisappear
 * keeps a coroutine suspended until that UI closes or vanishes. MapAssets sits alongside them: it
 * preloads the city's scene assets through NodeAssetLoaders in one world task and disposes them
 * later, even when a load is still in flight.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Yuzu;
using Yuzu.Json;
using Match.Avatars;
using Match.Bullets;
using Match.Events;
using Match.Tutorial;
using static Match.Resources;
using Match.Source.ScreensAndDialogs.RewardDialogs.New;
using TravelMatch.Types.Sam;
using Match.Shop;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		public partial class TimeTrialEventActivationFlowEvent: MapFlowEvent<Map>
		{
			/// <summary>
			/// Two-tap skip handler, checked once per frame. The first mouse press plays "Show" on
			/// the skip group. The next press plays "Hide", invokes onSpeedUp once and ends the
			/// loop. isSkipButtonShown is class state rather than a local, so if it is already true
			/// when the task starts, the very first press triggers the speed-up.
			/// </summary>
			IEnumerator<object> TapToSkipTask(Map map, System.Action onSpeedUp)
			{
				
				bool shouldHandle = true;

				var skipGroup = (Widget) map.Root["SkipAniButtonGroup"];
				// Visibility is turned on here and not reset by this task; hiding is left to the
				// "Hide" animation.
				skipGroup.Visible = true;

				while (shouldHandle)
				{
					if (The.Window.Input.WasMousePressed())
					{
						if (isSkipButtonShown)
						{
							shouldHandle = false;
							skipGroup.RunAnimation("Hide");
							onSpeedUp?.Invoke();
							isSkipButtonShown = false;
						}
						else
						{
							skipGroup.RunAnimation("Show");
							isSkipButtonShown = true;
						}
					}

					yield return null;
				}
			}

			/// <summary>
			/// Points an arrow at the Time Trial bullet decoration's Box, with text that includes
			/// the configured number of levels to complete, and waits until the tutorial scene
			/// disappears.
			/// </summary>
			IEnumerator<object> EventTutorialTask(Map map)
			{
				var @event = The.EventManager.TimeTrialEvent;
				var bullet = map.BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>().Box;
				var bulletItem = bullet;
				
				var tutorial = new TutorialInfo();
				tutorial.Text = "[28256]It’s a Time Trial Challenge! Complete the next {0} levels until time runs out to claim your reward!".Localize(@event.Config.LevelsToComplete);
				tutorial.Highlight = TutorialHighlight.Arrow;
				tutorial.Accent = TutorialAccent.None;
				tutorial.UpdateHighlightEveryFrame = true;
				tutorial.CloseMode = TutorialCloseMode.TapAnywhere;
				tutorial.ForcePlacement = TutorialPlacement.Bottom;
				// The target is recomputed from GlobalCenter every frame
				// (UpdateHighlightEveryFrame), so the arrow follows the box while the map moves.
				tutorial.CalcTargetPoints = () =>  new[] { bulletItem.GlobalCenter };

				yield return map.ShowTutorialScene(tutorial).WaitForDisappear();
			}

			/// <summary>
			/// Runs only while the event's SuppressLivesCount flag is set. It then grants
			/// Config.RestoreLivesCount lives through a boxless reward dialog.
			/// </summary>
			IEnumerator<object> IncreaseLivesTask(IMapInternals map)
			{
				var @event = The.EventManager.TimeTrialEvent;

				if (!@event.SuppressLivesCount)
				{
					yield break;
				}

				var rewards = new List<ChestBonus>()
					{ new ChestBonus(ChestBonusType.Lives, @event.Config.RestoreLivesCount) };
				var rewardDialog = new BoxlessRewardDialog(rewards,
					false)
				{
					Description = "[28257]The gift to beat the Time Trial challenge!",
					Title = "[28258]Time Trial gift"
				};
				
				// Closed is subscribed and OnDialogShown is called so the map tracks this dialog
				// like its other dialogs.
				rewardDialog.Closed += map.OnDialogClosed;
				map.OnDialogShown(rewardDialog);

				yield return rewardDialog.WaitTillClosed();

				// The flag is cleared only after the dialog closes. If the coroutine stops
				// earlier, the flag stays set and the gift is offered again on the next run.
				@event.SuppressLivesCount = false;
				yield return rewardDialog.WaitForDisappear();
			}
		}

		public class TimeTrialEventCompleteFlowEvent : MapFlowEvent<Map>
		{
			private readonly TimeTrialEvent @event;
			private bool flowForced;

			/// <summary>
			/// The event is captured at construction. flowForced lets the completion flow run even
			/// after the event is no longer active.
			/// </summary>
			public TimeTrialEventCompleteFlowEvent(bool flowForced = false)
			{
				this.flowForced = flowForced;
				@event = The.EventManager.TimeTrialEvent;
			}
			
			/// <summary>
			/// All four conditions must hold: assets available, event active or flow forced, event
			/// completed, and a completion reward still due.
			/// </summary>
			public override bool ShouldShow(Map map) =>
				@event.IsAssetsAvailable() && (@event.IsActive() || flowForced) && @event.IsCompleted() &&
				@event.ShouldShowCompleteReward();

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The locking frame is held only while the camera flies and the decorations hide.
				// It is disposed before the reward dialog is created.
				var locker = new LockingFrame(map.Root, "PlayEventTask");

				var decorationBullets = map.BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>();
				
				if (decorationBullets?.Bullet != null)
				{
					// Flies to the bullet at minimum map scale, then waits for both the camera
					// flight and any resource drop to finish before hiding the decorations.
					map.ZoomAndFlyTo(decorationBullets.Bullet, map.MapScaleMin);
					yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget || map.resDropping);

					yield return decorationBullets.HideDecorationsTask(true);
				}

				locker.Dispose();				

				var rewardDialog = @event.CreateRewardDialog();
				// The badge is hidden only after the reward dialog reports IsShown.
				yield return Task.WaitWhile(() => !rewardDialog.IsShown);
				
				map.BadgeManager.GetFirstBadgeOfType<TimeTrialEventBadge>()?.HideImmediately();
				
				yield return rewardDialog.WaitForDisappear();
			}
		}

		/// <summary>
		/// Holds the loaders for one city's scenes: city stuff, the inner map, and either one
		/// combined characters scene or one scene per extra level.
		/// </summary>
		private class MapAssets
		{
			public NodeAssetLoader<Frame> CityStuffLoader;
			public NodeAssetLoader<Frame> InnerMapLoader;
			public NodeAssetLoader<Frame> AllCharactersLoader;
			public List<NodeAssetLoader<Frame>> SeparateCharactersLoaders;

			/// <summary>
			/// Yields CityStuff and InnerMap, then AllCharacters in combined mode. In
			/// separate-scene mode it yields the separate loaders, or nothing more if none exist.
			/// Entries can be null before Preload, which is why DisposeAssets skips nulls. The mode
			/// is read on every enumeration.
			/// </summary>
			IEnumerable<NodeAssetLoader<Frame>> Assets
			{
				get
				{
					yield return CityStuffLoader;
					yield return InnerMapLoader;
					if (!City.UsingSeparateCharacterScenes())
					{
						yield return AllCharactersLoader;
						yield break;
					}
					if (SeparateCharactersLoaders == null)
					{
						yield break;
					}
					foreach (var separateCharactersLoader in SeparateCharactersLoaders)
					{
						yield return separateCharactersLoader;
					}
				}
			}

			/// <summary>
			/// Non-null after the first Preload. Later Preload calls return it instead of creating
			/// new loaders.
			/// </summary>
			public WaitPredicate LoadingPredicate;

			public readonly City City;

			public MapAssets(City city)
			{
				City = city;
			}

			/// <summary>
			/// Creates every loader, then starts one world task that loads them all together. The
			/// returned predicate lets callers wait for the whole set.
			/// </summary>
			public WaitPredicate Preload()
			{
				if (LoadingPredicate != null)
				{
					return LoadingPredicate;
				}

				CityStuffLoader = new NodeAssetLoader<Frame>("Game/CityStuff", null);
				// ThrowOnFailure is off for the inner map, so a failed load of that scene does not
				// throw.
				InnerMapLoader = new NodeAssetLoader<Frame>(City.MapScenePath(), null)
				{
					ThrowOnFailure = false
				};
				if (!City.UsingSeparateCharacterScenes())
				{
					var charactersScenePath = City.GetCharactersScenePath();
					// Falls back to the shared "Shell/AllChars" scene when the city's own
					// characters scene has no ".tan" file in the current bundle.
					if (!AssetBundle.Current.FileExists(charactersScenePath + ".tan"))
					{
						charactersScenePath = "Shell/AllChars";
					}
					AllCharactersLoader = new NodeAssetLoader<Frame>(charactersScenePath, null);
				}
				else
				{
					var cityConfig = CityTools.GetConfig(City);
					// One loader is created per extra level, using soConfigs[i].Character;
					// soConfigs needs at least ExtraLevels.Count entries. For example, 3 extra
					// levels give loaders for soConfigs[0], [1] and [2]. With no extra levels the
					// list stays null.
					if (cityConfig.ExtraLevels.Count > 0)
					{
						SeparateCharactersLoaders = new List<NodeAssetLoader<Frame>>();
						var soConfigs = City.GetSOConfigs();
						for (int i = 0; i < cityConfig.ExtraLevels.Count; i++)
						{
							var separateLoader = new NodeAssetLoader<Frame>(City.GetCharacterScenePath(soConfigs[i].Character), null);
							SeparateCharactersLoaders.Add(separateLoader);
						}
					}
				}
				var t = The.World.Tasks.Add(LoadAssets());
				LoadingPredicate = t.WaitTask();
				return LoadingPredicate;
			}

			/// <summary>
			/// Goes through Assets again, so the character loaders chosen depend on
			/// UsingSeparateCharacterScenes at call time. LoadingPredicate is not cleared here, so
			/// a later Preload returns the old predicate and creates no new loaders.
			/// </summary>
			public void DisposeAssets()
			{
				foreach (var loader in Assets)
				{
					if (loader == null)
					{
						continue;
					}
					DisposePreloadingAsset(loader);
				}
			}

			/// <summary>
			/// Assets is materialised into an array once, so LoadAsync gets a fixed set of loaders.
			/// </summary>
			private IEnumerator<object> LoadAssets()
			{
				yield return AssetLoader.LoadAsync(Assets.ToArray());
			}


			/// <summary>
			/// A loaded asset is unlinked and disposed at once. An asset still loading is handed to
			/// a world task that disposes it when loading finishes.
			/// </summary>
			static void DisposePreloadingAsset(NodeAssetLoader<Frame> loader)
			{
				if (loader.IsLoaded)
				{
					loader.Asset.UnlinkAndDispose();
					return;
				}
				// Dispose this asset when loader loads it
				The.World.Tasks.Add(PostLoadDispose(loader));
			}
			
			/// <summary>
			/// Polls every frame until the loader reports IsLoaded; if that never happens, the task
			/// keeps waiting.
			/// </summary>
			static IEnumerator<object> PostLoadDispose(NodeAssetLoader<Frame> loader)
			{
				yield return Task.WaitWhile(() => !loader.IsLoaded);
				loader.Asset.Dispose();
			}
		}

		/// <summary>
		/// Fires only when the map holds a level tracker payload, and forwards it to
		/// OnLevelCompleted in a single step.
		/// </summary>
		public class LevelCompletedCityFlowEvent: MapFlowEvent<Match.ScreensAndDialogs.Map.Map>
		{
			public override IEnumerator<object> PlayEventTask(Match.ScreensAndDialogs.Map.Map map)
			{
				map.OnLevelCompleted(map.levelTrackerPayload);
				yield break;
			}

			public override bool ShouldShow(Match.ScreensAndDialogs.Map.Map map)
			{
				return map.levelTrackerPayload != null;
			}
		}
		
		/// <summary>
		/// Always eligible; it creates the city events synchronously and yields nothing.
		/// </summary>
		public class CityEventsCityFlowEvent: MapFlowEvent<Match.ScreensAndDialogs.Map.Map>
		{
			public override IEnumerator<object> PlayEventTask(Match.ScreensAndDialogs.Map.Map map)
			{
				map.cityEvents.CreateEvents();
				yield break;
			}

			public override bool ShouldShow(Match.ScreensAndDialogs.Map.Map map)
			{
				return true;
			}
		}

		/// <summary>
		/// Eligibility is decided once, in the constructor: the arrival must not have been shown
		/// yet and some basic collectible must have BaseLevel 0.
		/// </summary>
		public class AfterArrivalEvent : MapFlowEvent<Map>
		{
			private bool shouldWaitForCollectibleIntroduction;
			public AfterArrivalEvent(Map map)
			{
				var c = map.basicCollectibles;
				if (!map.cityData.ArrivalShown)
				{
					if (c.Any(c => c.BaseLevel == 0))
					{
						shouldWaitForCollectibleIntroduction = true;
					}
				}
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				if (map.basicCollectibles.Any())
				{
					// Waits, checking every frame, until the first BaseLevel 0 collectible has
					// introduced its character.
					var collectible = map.basicCollectibles.FirstOrDefault(c => c.BaseLevel == 0);
					yield return Task.WaitWhile(()=> !collectible.WasCharacterIntroduced);
				}
			}

			public override bool ShouldShow(Map map)
			{
				return shouldWaitForCollectibleIntroduction;
			}
		}
		
		public class WelcomeBackGiftEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Suspends a running animation sequence while the welcome-back dialog is open. It
			/// resumes the sequence afterwards only if the map's suspended flag is set.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				if (map.IsAnimationSequencePlaying())
					map.SuspendAnimationSequence();

				var dialog = WelcomeBack.TryShowWelcomeBackDialog(map.city, map.RefreshMoneyAndResources);
				yield return dialog.WaitForDisappear();

				if (map.animationSequenceSuspended)
					map.ResumeAnimationSequence();
			}

			public override bool ShouldShow(Map map)
			{
				return WelcomeBack.ShouldShowWelcomeBackDialog();
			}

			/// <summary>
			/// Blocked while the map is closed or closing.
			/// </summary>
			public override bool CanShow(Map map)
			{
				return !map.IsClosed && !map.closing;
			}
		}

		public class HelpStuckFriendsEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Not limited to one showing, so the event can run again whenever ShouldShow holds.
			/// </summary>
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var dlg = SelectFriends.ShowHelpStuckFriends();
				if (dlg != null)
				{
					yield return dlg.WaitTillClosed();
				}

				// Cleared whether or not a dialog was actually shown, so the map-driven attempt is
				// made only once until something sets the flag again.
				map.shouldTryToHelpStuckFriends = false;
			}

			public override bool ShouldShow(Map map)
			{
				// Requires the iOS version check to pass, then either the forced flag, or the
				// map's flag together with the stuck-friends check.
				return Toolbox.CheckiOSVersion(9, 0) && (SelectFriends.ForceHelpStuckFriendsDialog ||
				                    (map.shouldTryToHelpStuckFriends && SelectFriends.ShouldShowsstuckFriendsDialog()));
			}

			public override bool CanShow(Map map)
			{
				// Also waits until kbBuildAnims is zero.
				return base.CanShow(map) && map.kbBuildAnims == 0;
			}
		}
		
		public class SydneyResBuildMergingTutorial : MapFlowEvent<Map>
		{
			/// <summary>
			/// Records the app version as the seen "what's new" version if none is stored. It then
			/// marks this tutorial as shown and saves before any UI appears, so the flag is set
			/// even when no target is found.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				if (string.IsNullOrEmpty(The.Progress.WhatsNewSeenVersion))
				{
					The.Progress.WhatsNewSeenVersion = The.Application.GetVersion();
					The.ApplicationData.Save();
				}

				The.Progress.SydneyResBuildingMergingTutorialShown = true;
				The.ApplicationData.Save();

				int buildingIndex = -1;

				// Picks the first resource building that is already built and has type None.
				for (var i = 0; i < map.cityData.ResourceBuildings.Count; i++)
				{
					var building = map.cityData.ResourceBuildings[i];
					if (building.AlreadyBuilt && building.Type == ResourceBuildingType.None)
					{
						buildingIndex = i;
						break;
					}
				}

				// The plate name is built from the config's Levels value at the same index. A
				// missing building or widget leaves target null and skips the tutorial.
				var target = buildingIndex >= 0
					? map.Root.TryFind<Widget>($"ExtendedBuildPlate{map.cityConfig.ResourceBuildings[buildingIndex].Levels}")
					: null;

				if (target != null)
				{
					map.ZoomAndFlyTo(target, immediately: true);
					yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);
					yield return map.ShowMapTutorialTask("[11923]Sydney RB merging tutorial", target);
				}
			}

			public override bool ShouldShow(Map map)
			{
				return !The.Progress.SydneyResBuildingMergingTutorialShown;
			}
		}
		
		public class LivesTutorial : MapFlowEvent<Map>
		{
			/// <summary>
			/// Marks the tutorial shown, then points at the "Lives" widget.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.MapViewLoseLife);
				yield return map.ShowMapTutorialTask("[427]THIS INDICATES AMOUNT OF LIVES YOUR HAVE", map.Root["Lives"]);
			}

			public override bool ShouldShow(Map map)
			{
				// Only while lives are below the maximum and the tutorial has not been shown.
				return The.Progress.Lives < The.Progress.GetMaxLives() &&
				       !TutorialTypeExtensions.IsShown(TutorialType.MapViewLoseLife);
			}
		}

		public class MapShopTutorial : MapFlowEvent<Map>
		{
			private CityData cityData;

			public MapShopTutorial(CityData cityData)
			{
				this.cityData = cityData;
			}
			
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.MapViewTwoAttempts);
				yield return map.ShowMapTutorialTask("[429]IF YOU NEED ANYTHING IN YOUR JOURNEY, VISIT OUR SHOP", map.Root["StoreGroup"]);
			}

			public override bool ShouldShow(Map map)
			{
				// Uses the highest attempt count across recorded levels and TopLevelAttempts. For
				// example, level attempts {1, 3} with TopLevelAttempts 2 give 3, which is more
				// than 1, so the tutorial shows. With no recorded levels, TopLevelAttempts alone
				// decides.
				var attempts = cityData.Levels.Count == 0
					? cityData.TopLevelAttempts
					: Mathf.Max(cityData.Levels.Max(ld => ld.attempts), cityData.TopLevelAttempts);

				return attempts > 1 &&
				       !TutorialTypeExtensions.IsShown(TutorialType.MapViewTwoAttempts);
			}
		}

		public class SeparateResourceBankTutorial : MapFlowEvent<Map>
		{
			private City city;

			public SeparateResourceBankTutorial(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.MapSeparateResourceBanks);
				var tutorial = new TutorialInfo
				{
					Text = "[893]Separate resource banks", Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.Light, SamAnimation = SamAnimation.FalingFromBox
				};
				// The scene is shown for the stored city, and the coroutine waits until its dialog
				// closes.
				var tutorialScene = map.ShowTutorialScene(tutorial, city);
				TutorialSceneDialog dialog = tutorialScene.Dialog;
				yield return dialog.WaitTillClosed();
			}

			public override bool ShouldShow(Map map)
			{
				// Requires the tutorial to be unshown, the city to differ from default(City), and
				// the city not to be an event city.
				return !TutorialTypeExtensions.IsShown(TutorialType.MapSeparateResourceBanks) && city != default(City) && !city.IsEventCity();
			}
		}

		public class PassportTutorialTask : MapFlowEvent<Map>
		{
			City city;

			public PassportTutorialTask(City city)
			{
				this.city = city;
			}

			/// <summary>
			/// Locks camera dragging and restricts input to the passport button. ReleaseCallback
			/// undoes both when the tutorial releases.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.Passport);
				map.Camera.LockDragging();

				var passportButton = map.Root["BtnPassport"];
				passportButton.Input.RestrictScope();
				var tutorial = new TutorialInfo
				{
					Text = "[3969]Passport tutorial", Highlight = TutorialHighlight.Arrow,
					Accent = TutorialAccent.Circle, UpdateHighlightEveryFrame = true,
					SamAnimation = SamAnimation.FalingFromBox,
					CalcTargetPoint = () => passportButton.CalcPositionInSpaceOf(The.World),
					ReleaseCallback = _ =>
					{
						map.Camera.UnlockDragging();
						passportButton.Input.DerestrictScope();
					},
					CloseMode = TutorialCloseMode.ManualNonBlocking
				};
				var tutorialScene = map.ShowTutorialScene(tutorial, city);
				// Checked every frame; it ends on a passport tap or when the scene closes by other
				// means, and then Close is called explicitly.
				while (!passportButton.WasClicked() && !tutorialScene.Closed)
				{
					yield return null;
				}
				tutorialScene.Close();
			}

			public override bool ShouldShow(Map map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.Passport) && Toolbox.IsPassportAvailable() && !city.IsStreakEventCity();
			}
		}

		public class FTUEAvatarTutorialCityFlowEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Marks the avatar tutorials as shown, then plays the avatar intro followed by the
			/// avatar selection dialog. The camera stays locked through the whole sequence.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				AvatarLibraryHelper.MarkTutorialsAsShown();
				map.Camera.LockDragging();

				var ftueSam = new SydneyNew.FtueSam(SydneyNew.FtueSam.FtueType.Avatars);
				yield return ftueSam.WaitForDisappear();

				var selectAvatarDialog = new Match.Avatars.SelectAvatarDialog.SelectAvatarFTUEDialog();
				yield return selectAvatarDialog.WaitTillClosed();

				// Refreshes the avatar bullet decoration after selection closes but before the
				// dialog finishes disappearing, so the new avatar is in place when the map is
				// visible again.
				map.BulletsController.Decorations.GetDecorationOfType<FBAvatarBulletsDecoration>()?.Update();

				yield return selectAvatarDialog.WaitForDisappear();
				map.Camera.UnlockDragging();
			}

			public override bool ShouldShow(Map map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.AvatarMapTutorial) && !Toolbox.IsPassportAvailable();
			}
		}

		public class AvatarTutorialCityFlowEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Same locked, button-scoped pattern as the passport tutorial, but for avatar editing
			/// when the passport is available.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.AvatarMapTutorial);
				map.Camera.LockDragging();

				var passportButton = map.Root["BtnPassport"];
				passportButton.Input.RestrictScope();
				var tutorial = new TutorialInfo
				{
					ForcePlacement = TutorialPlacement.Auto,
					ForceCompact = true,
					Text = "[32227]Now you can edit your avatar! Let’s try it!",
					Accent = TutorialAccent.Circle, UpdateHighlightEveryFrame = true,
					SamAnimation = SamAnimation.FalingFromBox,
					CalcTargetPoint = () => passportButton.CalcPositionInSpaceOf(The.World),
					ReleaseCallback = _ =>
					{
						map.Camera.UnlockDragging();
						passportButton.Input.DerestrictScope();
					},
					CloseMode = TutorialCloseMode.ManualNonBlocking
				};
				var tutorialScene = map.ShowTutorialScene(tutorial);
				while (!passportButton.WasClicked() && !tutorialScene.Closed)
				{
					yield return null;
				}
				tutorialScene.Close();
			}

			public override bool ShouldShow(Map map)
			{
				// This event and the avatar intro flow event use opposite passport-availability
				// checks, so only one of them qualifies at a time.
				return !TutorialTypeExtensions.IsShown(TutorialType.AvatarMapTutorial) && Toolbox.IsPassportAvailable();
			}
		}

		public class HonoraryReward : MapFlowEvent<Map>
		{
			City city;

			public HonoraryReward(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// Back-button handling is disabled here and not re-enabled by this task. After the
				// reward disappears, the passport opens at this city.
				map.DisableBackButtonHandling = true;
				yield return new HonoraryCitizenReward().WaitForDisappear();
				map.OpenPassportAtThisCity();
			}

			public override bool ShouldShow(Map map)
			{
				return !city.IsEverest() && HonoraryCitizenReward.CanBeShown;
			}
		}

		public class DailyEventTutorial : MapFlowEvent<Map>
		{
			/// <summary>
			/// May run more than once. ShouldShow stops it once the DailyEvent tutorial is marked
			/// shown.
			/// </summary>
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				DailyEventBadge badge = map.badgeManager.GetFirstBadgeOfType<DailyEventBadge>();

				// Waits frame by frame until the badge has a root node to target.
				while (badge.Root == null)
				{
					yield return null;
				}

				map.badgeManager.ScrollTo(badge, false);
				var info = new TutorialInfo
				{
					Text =
						"[371]Daily Event just started! Collect all characters and gather whole word for great award! Look for \"!\" above levels to participate!",
					Highlight = TutorialHighlight.Arrow, Accent = TutorialAccent.Badge,
					CalcTargetPoint = () => badge.Root["DailyEventIco"].CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.TapAnywhere,
					CalcHighlightOffset = () => new Vector2(100, 0),
					CalcHighlightRotationAngle = () => 90,
					UpdateHighlightEveryFrame = true
				};
				// Marked shown before the tutorial is displayed.
				TutorialTypeExtensions.SetAsShown(TutorialType.DailyEvent);

				if (badge.Root.TryFind<Node>("DailyEventIco", out _))
				{
					TutorialScene tutorial = default;
					var reopen = true;
					// An orientation change closes the current tutorial and sets reopen. When
					// WaitForDisappear then returns, the loop scrolls to the badge again and
					// reshows the tutorial. Without a change, reopen stays false after the first
					// pass and the loop exits.
					using (Toolbox.OrientationActionLock(() =>
					{
						reopen = true;
						tutorial?.Close(false);
						tutorial = default;
					}))
					{
						while (reopen)
						{
							yield return map.badgeManager.ScrollToTask(badge);
							tutorial = map.ShowTutorialScene(info, map.city);
							// Hiding the badge closes whichever tutorial the captured variable
							// currently holds.
							badge.OnHide += () => tutorial?.Close(false);
							reopen = false;
							yield return tutorial.WaitForDisappear();
						}
					}
				}
			}
			public override bool ShouldShow(Map map)
			{
				return !TutorialTypeExtensions.IsShown(TutorialType.DailyEvent) && map.haveDailyEvent;
			}
		}

		public class NewEventDetectedGoToGlobalMapTutorial : MapFlowEvent<Map>
		{
			/// <summary>
			/// Repeatable, with a 30-day gap enforced through the stored timestamp.
			/// </summary>
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				map.Camera.LockDragging();

				var btnGlobe = map.Root["BtnGlobe"];
				btnGlobe.Input.RestrictScope();
				var tutorial = new TutorialInfo
				{
					Text = "[24690]A new awsome event is available now! Let's go Gummy there!",
					Highlight = TutorialHighlight.Arrow,
					Accent = TutorialAccent.Circle, UpdateHighlightEveryFrame = true,
					SamAnimation = SamAnimation.FalingFromBox,
					CalcTargetPoints = () => new[] { btnGlobe.CalcPositionInSpaceOf(The.World) },
					ReleaseCallback = _ =>
					{
						map.Camera.UnlockDragging();
						btnGlobe.Input.DerestrictScope();
					},
					CloseMode = TutorialCloseMode.ManualNonBlocking
				};
				var tutorialScene = map.ShowTutorialScene(tutorial, map.city);
				while (!btnGlobe.WasClicked() && !tutorialScene.Closed)
				{
					yield return null;
				}

				// The timestamp is written when the loop ends, whether by a globe tap or by
				// closing the scene, which restarts the 30-day wait.
				The.Progress.NewEventMessageShownTimestamp = TimeServer.GetTime();
				tutorialScene.Close();
			}

			public override bool ShouldShow(Map map)
			{
				// Only for players without an unlocked passport who haven't seen the passport
				// tutorial, and only when some event city is available, unlocked and not
				// completed.
				if (!The.Progress.IsPassportUnlocked() && !TutorialTypeExtensions.IsShown(TutorialType.Passport) &&
				    Toolbox.GetEnumValues<City>().Any(c =>
					    c.IsEventCity() && c.IsAvailable() && CityTools.IsUnlocked(c) && !CityTools.IsCompleted(c)))
					return TimeServer.GetTime() - The.Progress.NewEventMessageShownTimestamp >
					       TimeSpan.FromDays(30);

				return false;
			}
		}

		/// <summary>
		/// Template for key-building highlights. Subclasses set keyBuildingIndex; PlayEventTask
		/// resolves the widgets, runs the subclass hook, then shows the key-building helper text.
		/// </summary>
		public abstract class HighlightKeyBuilding : MapFlowEvent<Map>
		{
			protected CityData cityData;
			protected int keyBuildingIndex;

			protected Widget pic;
			protected Widget anim;
			protected Widget buildButton;

			public HighlightKeyBuilding(CityData cityData)
			{
				this.cityData = cityData;
			}

			public sealed override IEnumerator<object> PlayEventTask(Map map)
			{
				// An already built key building ends the event. ShouldShow keeps the index
				// non-negative before this lookup.
				if (cityData.KeyBuildings[keyBuildingIndex])
					yield break;

				Initialize(map);
				yield return AfterInitializationTask(map);
				yield return map.ShowHelperKeyBuildingTextTask(keyBuildingIndex,
					GetHighlightTarget(map));
			}

			protected abstract IEnumerator<object> AfterInitializationTask(Map map);

			Widget GetHighlightTarget(Map map)
			{
				return map.city.ShouldFocusKBHighlightOnButton() ? buildButton : anim;
			}

			/// <summary>
			/// Widget names mix 1-based and 0-based indices. For index 0 the names are "Build1",
			/// "Building_1Ani", and "BtnResourse_0" or, in time-gate cities,
			/// "RewardAni1"/"GiftBox".
			/// </summary>
			void Initialize(Map map)
			{
				Widget mapWidget = map.map;
				pic = mapWidget.TryFind<Widget>($"Build{keyBuildingIndex + 1}");
				anim = mapWidget.TryFindNode($"Building_{keyBuildingIndex + 1}Ani")?.AsWidget;
				if (map.city.IsTimeGateCity())
				{
					var animWg = mapWidget[("RewardAni" + (keyBuildingIndex + 1)).ToString()];
					anim = buildButton = animWg["GiftBox"];
				}
				else
				{
					buildButton = mapWidget[$"BtnResourse_{keyBuildingIndex}"];
				}

				// Sets the map's shouldShowKBText flag before the text task runs.
				map.shouldShowKBText = true;
			}

			public override bool ShouldShow(Map map)
			{
				// Eligible when the invitations list is too short to hold this index, or its entry
				// is false.
				var shouldShowEvent = keyBuildingIndex >= 0 &&
				                      (cityData.ShownKeyBuildingsInvitations.Count <= keyBuildingIndex ||
				                       !cityData.ShownKeyBuildingsInvitations[keyBuildingIndex]);
				// Reskinnable cities and a set dontShowKeyBuildingTutorials flag both block the
				// highlight.
				return !map.City.IsReskinnableCity() && !dontShowKeyBuildingTutorials & shouldShowEvent;
			}
		}
		
		public class HighlightMissedUnlockedKeyBuilding : HighlightKeyBuilding
		{
			public HighlightMissedUnlockedKeyBuilding(CityData cityData) : base(cityData)
			{
				// Index of the first unbuilt key building, or -1 when all are built, which fails
				// the base ShouldShow.
				keyBuildingIndex = cityData.KeyBuildings.IndexOf(false);
			}

			protected override IEnumerator<object> AfterInitializationTask(Map map)
			{
				yield return null;
			}

			public override bool ShouldShow(Map map)
			{
				// Each key building needs ten levels per position; for example, index 2 needs at
				// least 30 levels. The last clause is grouped as (IsCityWithKB0 && !ArrivalShown).
				if (map.progressAdvancedBranch == -1
				    || cityData.Levels.Count < (keyBuildingIndex + 1) * 10
				    || map.city.IsCityWithKB0() && !cityData.ArrivalShown)
				{
					return false;
				}

				return base.ShouldShow(map);
			}
		}
		
		public partial class AnimateBulletOnWin : MapFlowEvent<Map>
		{
			private int level;
			private int subLevel;
			private Rewards rewards;

			/// <summary>
			/// level and subLevel identify the bullet through GetBullet.
			/// </summary>
			public AnimateBulletOnWin(int level, int subLevel, Rewards rewards)
			{
				this.level = level;
				this.subLevel = subLevel;
				this.rewards = rewards;
			}

			/// <summary>
			/// Requires both a rewards object and a bullet on the map for this level and sub-level.
			/// </summary>
			public override bool ShouldShow(Map map) => rewards != null && map.GetBullet(level, subLevel) != null;

			/// <summary>The level's rewards are shown once, by the level's completion (OnLevelCompleted).</summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield break;
			}
		}
	}
}
