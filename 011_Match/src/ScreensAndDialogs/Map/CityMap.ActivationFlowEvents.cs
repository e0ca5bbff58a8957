/*
 * Defines map flow events and collectible wrappers nested in the partial Map class. Each
 * MapFlowEvent subclass reports through ShouldShow and CanShow whether it applies, and returns
 * from PlayEventTask a coroutine that the map's flow plays. AnimateRunningWorker decides in its
 * constructor whether a worker runs from a level's bullet to a building plate, then plays either a
 * camera-following full flow or a short background flow. The other events cover the resource offer
 * pack, port cargo arrival, the offer wall, and the start and end of the time trial event. Their
 * persistent state lives in progress objects reached through The.Progress and The.EventManager,
 * and several events set a flag and save it before they animate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.Bullets;
using Match.Events;
using Match.OfferWall;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using TravelMatch.Types.Configs;
using Match.CityResourceOfferPack;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		// Note. This is default map wrapper for collectible flow.
		protected class DefaultIntroduceCollectible : ExtendedCollectible
		{
			/// <summary>
			/// characterAlreadyIntroduced is true once the city has any levels or the arrival was
			/// shown, and the base level is 0.
			/// </summary>
			public DefaultIntroduceCollectible(Map owner, CollectibleMetadata metadata = null)
				: base(owner, owner.cityData.Levels.Count > 0 || owner.cityData.ArrivalShown, 0, metadata: metadata)
			{
				// In Disabled status the introduction is not run at once: it is queued on the map
				// root and waits there for the map to become idle.
				if (status == Status.Disabled)
				{
					m.Root.Tasks.Add(IntroduceTask());
				}
				else
				{
					// In Reward status the "Char" widget gets a blender only if it exists; its
					// absence is not an error.
					if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					{
						character.AttachSimpleAnimationBlender(7);
					}
				}
			}

			/// <summary>
			/// Polls once per second until the map is the top dialog and the camera is not
			/// following a target widget, then introduces the character unless the map started
			/// closing meanwhile.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing)
				{
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Records the reward in cityData.RewardedCollectibles under the dialog marker name, and
		/// IsRewardCollected reads the same key, so both overrides must agree on
		/// GetDialogMarkerName.
		/// </summary>
		protected abstract class ExtendedCollectible : BasicCollectible
		{
			public ExtendedCollectible(Map owner, bool characterAlreadyIntroduced, int baseLevel = 0, string rootName = null, string iconTexturePath = null, CollectibleMetadata metadata = null, int itemsCount = 10, bool initialTextWithIcon = false, Func<bool> shouldShow = null) : base(owner, characterAlreadyIntroduced, baseLevel, rootName, iconTexturePath, metadata, itemsCount, initialTextWithIcon, shouldShow)
			{
			}

			protected override void HideCharacterAndGiveReward()
			{
				// When a "Done" animation exists, recording and the base reward wait until it
				// stops. Otherwise both happen at once. On both paths the marker is added before
				// the base call runs.
				if (characterRoot.TryRunAnimation("Done"))
				{
					characterRoot.AnimationStopped += () =>
					{
						cityData.RewardedCollectibles.Add(GetDialogMarkerName());
						base.HideCharacterAndGiveReward();
					};
				}
				else
				{
					cityData.RewardedCollectibles.Add(GetDialogMarkerName());
					base.HideCharacterAndGiveReward();
				}
			}

			protected override bool IsRewardCollected()
			{
				return cityData.RewardedCollectibles.Contains(GetDialogMarkerName());
			}
		}

		/// <summary>
		/// Animates a worker running from a finished level's bullet to the building plate of that
		/// level's ten-level block and adds one hard hat to the plate. The constructor settles
		/// whether it shows at all.
		/// </summary>
		public class AnimateRunningWorker : MapFlowEvent<Map>
		{
			/// <summary>
			/// The camera chase starts at 15, gains cameraAcceleration times the frame delta each
			/// frame, and never exceeds this cap.
			/// </summary>
			private const float maxCameraSpeed = 50f;
			private const float cameraAcceleration = 100f; // per second per second
			private readonly int level;
			private readonly int subLevel;
			private readonly int resourceBuildingId;
			private readonly bool isUnlocked;

			private readonly ResourceBuildingType buildType;

			private readonly Widget buildPlate;
			private readonly Widget roadToBuildPlate;

			public AnimateRunningWorker(int level, int subLevel, Rewards rewards, Map map)
			{
				this.level = level;
				this.subLevel = subLevel;
				// Each plate covers ten levels: level 37 gives plate 3, widget
				// "ExtendedBuildPlate3", and road "35".
				var plateNumber = level / 10;
				buildType = map.GetResourceBuildingTypeForLevel(level);
				resourceBuildingId = map.GetResourceBuildingIdForLevel(level);
				// A worker is earned only on a main level (subLevel below 0) and only when
				// goldBunch is one past the level's key tier. For example, key tier 2 needs
				// goldBunch 3.
				bool workerCondition = subLevel < 0 && rewards.goldBunch == map.levels.GetKeyTier(level) + 1;

				// A negative building id means the level has no resource building, and the
				// already-built check is then skipped.
				var resourceBuilding = resourceBuildingId >= 0 ? map.cityData.ResourceBuildings[resourceBuildingId] : null;
				if (workerCondition && resourceBuilding is { AlreadyBuilt: true })
				{
					workerCondition = false;
				}

				// Resource exchange levels send no worker once that building is constructed or the
				// ability was bought.
				if (workerCondition && map.IsResourceExchangeLevel(level))
				{
					if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
					{
						workerCondition = false;
					}
				}

				// Green gems -> exchanged to ticket
				if (workerCondition && buildType == ResourceBuildingType.GreenGemFactory && The.Progress.IsGreenGemFactoryConstructed())
				{ 
					workerCondition = false;
				}

				// This Tokyo case forces a worker for sub-level 2 of CasinoUnlockLevel with
				// goldBunch 1, whatever the checks above decided.
				if (map.city == City.Tokyo && level == CasinoUnlockLevel && subLevel == 2 && rewards.goldBunch == 1) // case K-68574 
				{
					workerCondition = true;
				}

				// buildPlate stays null when no worker is earned or the plate widget is missing,
				// and ShouldShow then returns false.
				if (workerCondition)
				{
					if (map.map.TryFind<Widget>("ExtendedBuildPlate" + plateNumber, out buildPlate))
					{
						if (map.map.TryFind<Node>("Roads", out Node roadsGroup))
						{
							roadToBuildPlate = roadsGroup.Find<Widget>((plateNumber * 10 + 5).ToString());
						}
								
						// The plate's animation is sampled here, at construction. The flows later
						// treat a plate that is now "Enabled" and was "Unlocked" here as ready for
						// its unlock sequence.
						if (buildPlate.CurrentAnimation == "Unlocked")
						{
							// Sets fences first animation without frames
							// Need for prevent second showing of sting
							isUnlocked = true;
						}
					}
				}
			}

			/// <summary>
			/// The full flow is yielded, so the flow waits for it. The short flow is added to the
			/// root's tasks and only one frame is yielded, so later events can continue while the
			/// worker runs.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				if (ShouldShowFullFlow(map))
				{
					yield return FullFlowTask(map);
				}
				else
				{
					map.Root.Tasks.Add(ShortFlowTask(map));
					yield return null;
				}
			}

			public override bool ShouldShow(Map map)
			{
				return buildPlate != null;
			}

			/// <summary>
			/// The full flow is used when the new worker flow is off, the first-worker tutorial is
			/// still due, the plate is ready to unlock, on New York's building 0, when the memory
			/// game helper applies, or when a time trial activation is pending. Otherwise the short
			/// flow is used.
			/// </summary>
			private bool ShouldShowFullFlow(Map map)
			{
				if (!The.Config.IsNewWorkerFlowEnabled)
				{
					return true;
				}

				if (!TutorialType.FirstWorker.IsShown())
				{
					return true;
				}

				if (buildPlate.CurrentAnimation == "Enabled" && isUnlocked)
				{
					return true;
				}

				if (map.City == City.NewYork && resourceBuildingId == 0)
				{
					return true;
				}

				if (ShouldShowMemoryGameHelper(map))
				{
					return true;
				}

				var timeTrial = map.cityFlowManager.GetFirstMapFlowEvent<TimeTrialEventActivationFlowEvent>();
				if (timeTrial != null && timeTrial.ShouldShow(map))
				{
					return true;
				}

				return false;
			}

			private IEnumerator<object> FullFlowTask(Map map)
			{
				var timeTrial = map.cityFlowManager.GetFirstMapFlowEvent<TimeTrialEventActivationFlowEvent>();
				// With a time trial pending, the UI is hidden and drag and zoom are locked ahead
				// of it. TimeTrialEventActivationFlowEvent clears both locks when it ends.
				if (timeTrial != null && timeTrial.ShouldShow(map) && map.Root.CurrentAnimation != "CutsceneHideUI")
				{
					map.Root.RunAnimation("CutsceneHideUI");
					
					map.IsManualDragLocking = true;
					map.IsManualZoomLocking = true;
				}
				
				// The camera position and scale are saved so the non-unlock branch can fly back to
				// them.
				var cameraSavedPosition = map.Camera.ViewPos;
				var cameraSavedTargetScale = map.Camera.TargetViewScale;
				
				var workerGroup = GetWorkerGroupWidget(map);

				// The runner is captured here for the tutorial lambda, which recomputes its world
				// position on every frame.
				var workerGroupRunner = workerGroup["Runner"];
				var runningAnimation = RunWorkerAnimation(map, workerGroup, level, subLevel, buildPlate);

				// At 60 fps the delta is about 0.0167, so speed grows by about 1.67 per frame and
				// reaches the cap of 50 after about 21 frames. The clamp's lower bound is the
				// current speed, so speed never drops.
				var speed = 15f;
				while (runningAnimation.IsRunning)
				{
					map.ZoomAndFlyTo(workerGroup["Runner"].Position, map.MapScaleMin, false, false, true, false, true, speed);

					// speed up over time
					speed = Mathf.Clamp(speed + Task.Current.Delta * cameraAcceleration, speed, maxCameraSpeed);

					yield return null;
				}

				TutorialScene tutorial = null;
				if (!TutorialType.FirstWorker.IsShown())
				{
					// The tutorial arrow points 75 units above the runner, and the tutorial is
					// marked shown right away so later workers can take the short flow.
					var info = new TutorialInfo
					{
						Text = "[87]Collect all 10 workers to get the feature.",
						Highlight = TutorialHighlight.Arrow,
						CalcTargetPoints = () => new[] { workerGroupRunner.CalcPositionInSpaceOf(The.World) - new Vector2(0, 75) },
						SamAnimation = SamAnimation.Explaining,
						UpdateHighlightEveryFrame = true,
						Accent = TutorialAccent.Circle,
						CloseMode = TutorialCloseMode.TapAnywhere
					};

					tutorial = map.ShowTutorialScene(info, map.city);
					TutorialType.FirstWorker.SetAsShown();
				}

				// The hard-hat count animation starts before the branch, and both branches wait
				// for it first.
				var addWorkerAnimation = buildPlate["HardHat"].RunAnimation("AddOne");

				// Unlock sequence: the count, the plate's Unlock, then the road's ShowAni if a
				// road was found. Only with the new worker flow does the camera then fly to the
				// runner at the saved scale. Otherwise it stays where the chase ended.
				if (buildPlate.CurrentAnimation == "Enabled" && isUnlocked)
				{
					yield return addWorkerAnimation;
					yield return buildPlate.RunAnimation("Unlock");

					if (roadToBuildPlate != null)
					{
						yield return roadToBuildPlate.RunAnimation("ShowAni");
					}

					if (The.Config.IsNewWorkerFlowEnabled)
					{
						// Workers sequence.
						// Zoom to the new Buildering.
						map.ZoomAndFlyTo(
							workerGroup["Runner"].Position,
							cameraSavedTargetScale, false, false, true, false, true);
					}
				}
				else
				{
					yield return addWorkerAnimation;
					// If the tutorial dialog is still open, the flow waits for it to close before
					// moving the camera.
					yield return 0.3f; // wait for ConstructedBuilding plate to appear to avoid jumping
					if (tutorial?.Dialog != null)
					{
						yield return tutorial.Dialog.WaitForDisappear();
					}

					// The helper handler is invoked at once if one is returned. It points the
					// player to CasinoUnlockLevel, and its callback flies the camera back to the
					// saved view.
					if (ShouldShowMemoryGameHelper(map))
					{
						map.CreateUnreachedThingClickHandler(
							CasinoUnlockLevel,
							buildPlate,
							() => map.ZoomAndFlyTo(cameraSavedPosition, cameraSavedTargetScale, false, false, true, false, true),
							"[19423] MemoryGame : Play through the side path at level {0} to build this building")?.Invoke();
					}
					else
					{
						map.ZoomAndFlyTo(cameraSavedPosition, cameraSavedTargetScale, false, false, true, false, true);
					}
				}
			}

			/// <summary>
			/// Same run and hard-hat count as the full flow, without camera movement, tutorial or
			/// plate unlock.
			/// </summary>
			private IEnumerator<object> ShortFlowTask(Map map)
			{
				var workerGroup = GetWorkerGroupWidget(map);
				yield return RunWorkerAnimation(map, workerGroup, level, subLevel, buildPlate);
				yield return buildPlate["HardHat"].RunAnimation("AddOne");
			}

			/// <summary>
			/// Applies only in Tokyo to casino-type buildings, and never after sub-level 2 of
			/// CasinoUnlockLevel is completed. It is true if the building is already built.
			/// Otherwise it holds only when all ten levels starting at building.Levels * 10 have a
			/// tier above their key tier. For example, Levels 3 checks levels 30 to 39 and needs
			/// all ten to count.
			/// </summary>
			private bool ShouldShowMemoryGameHelper(Map map)
			{
				if (map.city != City.Tokyo
					|| (buildType != ResourceBuildingType.UnderMaintenance
					&& buildType != ResourceBuildingType.Casino
					&& buildType != ResourceBuildingType.MemoryGame))
				{
					return false;
				}

				if (The.Progress.TokyoData.IsLevelCompleted(CasinoUnlockLevel, 2))
				{
					return false;
				}

				var building = map.GetResourceBuildingDescForLevel(level);
				if (map.cityData.ResourceBuildings[resourceBuildingId].AlreadyBuilt)
				{
					return true;
				}

				int totalPlateSize = building.Levels * 10;
				int levelsLeft = 0;
				for (int i = 0; i < 10; ++i)
				{
					if (map.GetTier(totalPlateSize + i) > map.levels.GetKeyTier(totalPlateSize + i))
					{
						levelsLeft++;
					}
				}

				return levelsLeft == 10;
			}

			/// <summary>
			/// Picks the map group holding the runner for the building type. Tokyo's
			/// UnderMaintenance buildings reuse the casino people.
			/// </summary>
			private string GetWorkerGroupName(Map map)
			{
				if (map.city == City.Tokyo && buildType == ResourceBuildingType.UnderMaintenance)
				{
					return "CasinoPeople";
				}

				// Handle only workers for level up buidings
				switch (buildType)
				{
				case ResourceBuildingType.Casino: 
					return "CasinoPeople";
				case ResourceBuildingType.GreenGemFactory: 
					return "GreenGemPeople";
				case ResourceBuildingType.MemoryGame: 
					return "CasinoPeople";
				case ResourceBuildingType.ResourceExchange: // K-63321
                    return "OfficePeople";
                default:
					return "LittleWorker";
				}
			}

			/// <summary>
			/// Gives the three runner sounds a distance fade. GetOrAdd reuses an existing
			/// component, so calling this again only resets the same values. The bomb sound follows
			/// "Runner" at full volume, and both footstep sounds follow "Sh" at 0.7.
			/// </summary>
			private Widget GetWorkerGroupWidget(Map map)
			{
				var workerGroup = map.map[GetWorkerGroupName(map)];
				var runnerBombSound = workerGroup.Find<Audio>("BombAppear").Components.GetOrAdd<FadeOutAudioComponent>();
				runnerBombSound.FullVolumeRadius = 500f;
				runnerBombSound.BaseVolume = 1f;
				runnerBombSound.PositionSource = new NodeReference<Widget>("Runner");

				var runnerFS1Sound = workerGroup.Find<Audio>("FS1").Components.GetOrAdd<FadeOutAudioComponent>();
				runnerFS1Sound.FullVolumeRadius = 500f;
				runnerFS1Sound.BaseVolume = 0.7f;
				runnerFS1Sound.PositionSource = new NodeReference<Widget>("Sh");

				var runnerFS2Sound = workerGroup.Find<Audio>("FS2").Components.GetOrAdd<FadeOutAudioComponent>();
				runnerFS2Sound.FullVolumeRadius = 500f;
				runnerFS2Sound.BaseVolume = 0.7f;
				runnerFS2Sound.PositionSource = new NodeReference<Widget>("Sh");

				return workerGroup;
			}

			/// <summary>
			/// Sets up the group between the level's bullet button and the plate, picks one of
			/// eight facing sprites from the returned rotation, and starts the group's "Start"
			/// animation, which the caller waits on.
			/// </summary>
			private Animation RunWorkerAnimation(Map map, Widget workerGroup, int level, int subLevel, Widget plate)
			{
				var button = map.BulletsController[level, subLevel].Button;
				var rotation = map.SetupSplinyThing(workerGroup, button.Position, plate.Position);
				// W R R
				// W \ R
				// \ X R
				// W W R
				string id;
				// Adding 90, wrapping to 0..360, then adding 22.5 centres each 45-degree sector on
				// a direction. For example, Atan2Deg -90 gives 22.5 and "Up", 0 gives 112.5 and
				// "Right", 90 gives 202.5 and "Down", and 180 gives 292.5 and "Left".
				var angle = rotation.Atan2Deg + 90;
				if (angle < 0)
				{
					angle += 360;
				}
				angle += 22.5f;
				if (angle < 45)
				{
					id = "Up";
				}
				else if (angle < 90)
				{
					id = "RightUp";
				}
				else if (angle < 135)
				{
					id = "Right";
				}
				else if (angle < 180)
				{
					id = "RightDown";
				}
				else if (angle < 225)
				{
					id = "Down";
				}
				else if (angle < 270)
				{
					id = "LeftDown";
				}
				else if (angle < 315)
				{
					id = "Left";
				}
				else
				{
					id = "LeftUp";
				}
				// Only the chosen facing and the shadow "Sh" stay visible under the runner.
				foreach (var w in workerGroup["Runner"].Nodes.OfType<Widget>())
				{
					w.Visible = w.Id == id || w.Id == "Sh";
				}
				return workerGroup.RunAnimation("Start");
			}
		}

		/// <summary>
		/// The offer is attempted inside ShouldShow through TryMakeOfferForCurrentKB, and
		/// PlayEventTask ends at once, so this event never plays anything itself.
		/// </summary>
		public class CityResourceOfferPackActivationFlow : MapFlowEvent<Map>
		{
			private readonly CityResourceOfferPack.CityResourceOfferPack @event;

			public CityResourceOfferPackActivationFlow(CityResourceOfferPack.CityResourceOfferPack @event)
			{
				this.@event = @event;
			}

			public override IEnumerator<object> PlayEventTask(Map map) 
			{
				yield break;
			}

			public override bool ShouldShow(Map map)
			{
				return @event.TryMakeOfferForCurrentKB(map);
			}
		}

		/// <summary>
		/// ShowOnce is false, so repeats are stopped by the city progress's Introduced flag, which
		/// PlayEventTask sets.
		/// </summary>
		public class CityResourceOfferPackIntroductionFlow : MapFlowEvent<Map>
		{
			private readonly CityResourceOfferPack.CityResourceOfferPack @event;

			public override bool ShowOnce => false;

			public CityResourceOfferPackIntroductionFlow(CityResourceOfferPack.CityResourceOfferPack @event)
			{
				this.@event = @event;
			}

			public override IEnumerator<object> PlayEventTask(Map map) 
			{
				var progress = @event.Progress.GetOrAddCityProgress(map.City.Id());
				var offer = progress.Offer;
				// The promo dialog is skipped only when auto-open is disabled and the promo was
				// already shown on the current KB.
				var skipPromo = @event.Progress.DisablePromoAutoOpen && progress.PromoShownOnCurrentKB;
				var badgeManager = map.BadgeManager;
				var dialogResult = new TaskResult<CityResourceOfferPackDialog>();

				// Both flags are saved and the bullets unlocked before the dialog opens, so the
				// progress is persisted even if the dialog is left open.
				progress.Introduced = true;
				progress.PromoShownOnCurrentKB = true;
				The.ApplicationData.SaveOnNextFrame();
				map.UnlockBullets(BulletLockKey.CityResourceOfferSequence);
				
				if (!skipPromo)
				{
					yield return map.ShowResourceOfferPackDialog(offer, dialogResult);
				}

				// dialogResult.Value is read only when the dialog was shown, because the || stops
				// at skipPromo. Without a purchase, the badge is introduced instead.
				if (skipPromo || !dialogResult.Value.IsPurchased)
				{
					CityResourceOfferPackBadge badge =
						badgeManager.GetFirstBadgeOfType<CityResourceOfferPackBadge>();

					// The introduction starts first. The root is frozen while the bar scrolls to
					// the badge, and only then does the flow wait for the introduction to finish.
					WaitPredicate introduceAwait = badge.Introduce();

					yield return Task.WaitWhile(() => !badge.Shown);
					badge.Root.Frozen = true;
					yield return badgeManager.ScrollToTask(badge);
					badge.Root.Frozen = false;
					yield return introduceAwait;
				}
			}

			public override bool ShouldShow(Map map)
			{
				return
					@event.IsActive(map.City.Id())
					&& !@event.Progress.GetOrAddCityProgress(map.City.Id()).Introduced;
			}

			/// <summary>
			/// Waits while collectible sequences run or resources drop, besides the base
			/// conditions.
			/// </summary>
			public override bool CanShow(Map map)
			{
				return 
					!map.AnyCollectibleAnimationSequenceRunning() 
					&& !map.resDropping
					&& base.CanShow(map);
			}
		}

		public class ResourcePortArrivalFlow : MapFlowEvent<Map>
		{
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				City[] sourceCities = null;
				// The dialog's callback stores the source cities. They are passed on only after
				// the dialog closes, and stay null if it never calls back.
				map.ChildDialog = new Shop.ResCargoGet(map.City, srcCities => sourceCities = srcCities);
				The.SoundManager.PlayVoice("GirlCheering/YourShipIsComingIn");
				yield return map.ChildDialog.WaitTillClosed();
				map.ReceiveResourcesFromOtherCities(sourceCities);
			}

			public override bool ShouldShow(Map map)
			{
				// Needs a port on this map and at least one arrived boat for the city.
				return map.portRoot != null && The.Progress.ArrivedBoats(map.City).Any();
			}
		}

		public class OfferWallIntroduction : MapFlowEvent<Map>
		{
			public override bool ShouldShow(Map map)
			{
				// Runs only while the offer wall is available on the city map, its tutorial is
				// unseen, and a badge manager exists.
				return The.OfferWallManager.IsOfferWallAvailable(OfferWallLocation.CityMap)
					&& !TutorialTypeExtensions.IsShown(TutorialType.OfferWall)
					&& map.HasBadgeManager;
			}

			public override bool CanShow(Map map)
			{
				var badge = map.BadgeManager.GetFirstBadgeOfType<OfferWallBadge>();
				// The property pattern makes a missing badge, or one that is hiding, block the
				// event.
				return badge is { IsHiding: false } && base.CanShow(map);
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The locking frame covers the badge presentation and is disposed just before the
				// tutorial scene appears. The tutorial is marked shown at the start, so an
				// interrupted run is not repeated.
				var lockingFrame = new LockingFrame();
				TutorialType.OfferWall.SetAsShown();

				yield return AwaitForCrossfadeClosureTask();

				var badge = map.BadgeManager.GetFirstBadgeOfType<OfferWallBadge>();
				yield return map.BadgeManager.TryShowBadgeTask(badge);

				// A badge fully on screen is scaled in place. Otherwise its size is restored and
				// the bar scrolls to it.
				if (map.BadgeManager.IsFullOnScreen(badge))
				{
					yield return badge.ScaleRootTask();
				}
				else
				{
					badge.RestoreSize();
					yield return map.BadgeManager.ScrollToTask(badge);
				}

				yield return badge.ShowFirstTimeAnimationTask();
				// Tapping the accent closes the scene and forwards the tap as a badge click. If
				// the badge hides, the tutorial is closed too.
				var info = new TutorialInfo
				{
					Text = "[28554] On the Offerwall you could complete tasks outside the game to earn extra coins for Gummy Drop!",
					Accent = TutorialAccent.Badge,
					CalcTargetPoints = () => {
						var point = badge.Root["BtnEvent"].CalcPositionInSpaceOf(The.World);
						return new[] { point };
					},
					SamAnimation = SamAnimation.Explaining,
					CloseMode = TutorialCloseMode.TapAnywhere,
					UpdateHighlightEveryFrame = true,
					AccentAreaHitCallback = scene =>
					{
						scene.Close(true);
						badge.OnBadgeClick();
					}
				};
				lockingFrame.Dispose();

				var tutor = map.ShowTutorialScene(info, map.City);
				badge.OnHide += () => tutor?.Close(false);
				yield return tutor.WaitForDisappear();
			}
		}

		/// <summary>
		/// hasTutorialShownRecently is fixed at construction and vetoes the popup. Each event owns
		/// its own popup instance.
		/// </summary>
		internal class OfferWallPopupShowEvent : MapFlowEvent<Map>
		{
			private readonly bool hasTutorialShownRecently;
			private readonly OfferWallPopup popup = new OfferWallPopup();

			public OfferWallPopupShowEvent(bool hasTutorialShownRecently)
			{
				this.hasTutorialShownRecently = hasTutorialShownRecently;
			}

			public override bool ShouldShow(Map map)
			{
				return popup.ShouldShow(
						   popup.IsPromoConfigEnabled(),
						   TimeServer.GetTime(),
						   false) &&
					   !hasTutorialShownRecently;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The shown count and timer are updated with the current time before the popup
				// appears, and the popup is marked checked only after it closes.
				var now = TimeServer.GetTime();
				popup.UpdateShownCountAndTimer(now);
				yield return popup.ShowTask();
                popup.SetChecked();
			}
		}

		/// <summary>
		/// Captures the time trial event at construction. ShowOnce is false, so IsEndMessageShown
		/// is what stops a repeat.
		/// </summary>
		public class TimeTrialEndedEventOnMap : MapFlowEvent<Map>
		{
			private readonly TimeTrialEvent @event;
			public override bool ShowOnce => false;
			
			public TimeTrialEndedEventOnMap()
			{
				@event = The.EventManager.TimeTrialEvent;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// if the reward is not claimed, the decoration will be removed
				if (!@event.Progress.IsRewardClaimed)
				{
					var decoration = map.BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>();
					if (decoration != null)
					{
						// The hide task is added to the root rather than awaited, so it runs
						// alongside the end sequence.
						map.Root.Tasks.Add(decoration.HideDecorationsTask(false));
					}
				}

				// The end flag is saved and the event ended before its end animation plays.
				@event.Progress.IsEndMessageShown = true;
				@event.EndEvent();
				The.ApplicationData.Save();

				yield return @event.EndEventTask(map);
			}

			/// <summary>
			/// Shows once the event has ended by time or by completion, if the player saw it, the
			/// complete-reward case does not apply, and the end message was not shown yet.
			/// </summary>
			public override bool ShouldShow(Map map)
			{
				// event is not activated or player has not even seen the event before
				if (!@event.IsAssetsAvailable() || !@event.IsPlayerHasSeenEvent())
				{
					return false;
				}

				// player completed all labs
				if(@event.ShouldShowCompleteReward())
				{
					return false;
				}

				// event is time up or does player complete something? then show ending message
				if (@event.UnlockRange.IsEffective(TimeServer.GetTime()) && !@event.IsCompleted())
				{
					return false;
				}

				return !@event.Progress.IsEndMessageShown;
			}
		}

		public partial class TimeTrialEventActivationFlowEvent : MapFlowEvent<Map>
		{
			private bool isSkipButtonShown;
			private readonly bool isMetActivationConditions;

			public TimeTrialEventActivationFlowEvent()
			{
				// Activation conditions are evaluated once, when the flow event is built.
				isMetActivationConditions = The.EventManager.TimeTrialEvent.IsMetActivationConditions(out _);
			}

			public override bool ShouldShow(Map map)
			{
				var tsEvent = The.EventManager.TimeTrialEvent;
				return isMetActivationConditions
							 && map.City == The.Progress.GetCurrentCity()
							 && !tsEvent.Progress.IsActivationHandled;
			}

			public override bool CanShow(Map map)
			{
				return
					!map.AnyCollectibleAnimationSequenceRunning()
					&& !map.resDropping
					&& base.CanShow(map);
			}

			/// <summary>
			/// Persists IsActivationHandled before anything animates, locks camera input, drops the
			/// reward box, shows the tutorial and lives, then shows the badge and unlocks the
			/// camera.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var lockingFrame = new LockingFrame(map.Root);
				The.EventManager.TimeTrialEvent.ActivateInProgress();
				The.EventManager.TimeTrialEvent.Progress.IsActivationHandled = true;
				The.ApplicationData.Save();

				map.IsManualDragLocking = true;
				map.IsManualZoomLocking = true;

				var defaultAnimation = map.Root.DefaultAnimation;
				// A cutscene animation starts only if the default animation is idle and not
				// already at a cutscene marker. During a screen transition it uses "Cutscene",
				// otherwise "CutsceneHideUI".
				if (!defaultAnimation.IsRunning &&
				    defaultAnimation.RunningMarkerId != "Cutscene" &&
				    defaultAnimation.RunningMarkerId != "CutsceneHideUI")
				{
					map.Root.RunAnimation(TransitionScreen.IsTransitionRunning() ? "Cutscene" : "CutsceneHideUI");
				}

				// Visible collectible bubbles get up to 1.5 seconds or a tap before all bubbles
				// are closed.
				if (map.BasicCollectibles.Any(collectible => collectible.IsBubbleVisible))
				{
					yield return TaskExtensions.WaitAny(Task.WaitForInput(), TaskExtensions.Delay(1.5f));

					map.CloseAllCollectibleBubbles();
				}

				yield return AwaitForCrossfadeClosureTask();
				yield return DropTimeTrialRewardBoxTask(map);
				yield return map.Root.RunAnimation("CutsceneTimeTrialEnd");
				lockingFrame.Dispose();
				yield return EventTutorialTask(map);
				yield return IncreaseLivesTask(map);
				yield return map.BadgeManager.TryShowBadgeOfTypeTask<TimeTrialEventBadge>();
				
				map.IsManualDragLocking = false;
				map.IsManualZoomLocking = false;
			}

			private IEnumerator<object> DropTimeTrialRewardBoxTask(Map map)
			{
				var timeTrial = The.EventManager.TimeTrialEvent;
				// The spline speed follows the root animation speed. The skip action raises both
				// to 3, and the end of this method resets the root to 1.
				var splineMotion = new SplineMotion(0.5f, map.Root.AnimationSpeed);

				var tapToSkipTask = map.Root.Tasks.Add(TapToSkipTask(map, () =>
				{
					map.Root.AnimationSpeed = 3.0f;
					splineMotion.Speed = map.Root.AnimationSpeed;
				}));

				var commonGroup = map.Root["Common"];

				// A temporary widget acts as the camera's follow target along the spline and is
				// disposed once the path ends.
				var cameraTarget = new Widget();
				commonGroup.PushNode(cameraTarget);

				var decoration = map.BulletsController.GetDecorationOfType<TimeTrialBulletsDecoration>();

				// current new Bullet for BulletClicker seq.
				Button currentBullet = map.CurrentBulletButton;
				var box = decoration.Box;

				var airplaneFrame = Node.Load<Frame>(Path.Combine(timeTrial.GetFolderPath(), "DropRewardBoxCutScene"));
				commonGroup.AddNode(airplaneFrame);
				airplaneFrame.Position = box.CalcPositionInSpaceOf(commonGroup);

				cameraTarget.Pivot = new Vector2(0.5f);
				cameraTarget.Position = currentBullet.Position;
				cameraTarget.Size = airplaneFrame["Camera"].Size;
				cameraTarget.Scale = airplaneFrame["Camera"].Scale;
				// The zoom uses the mean of the cutscene camera's X and Y scales.
				var zoomScale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;

				map.ZoomAndFlyTo(cameraTarget.Position, zoomScale, true, false, true, false, true, 40f);
				// Waits until the flight ends and the view scale is within 0.001 of the target.
				yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget || Mathf.Abs(map.Camera.TargetViewScale - map.Camera.ViewScale) > 0.001f);

				map.Camera.CameraTargetWidget = cameraTarget;
				var timeTrialDecorationAnimation = currentBullet["TimeTrialDecoration"].RunAnimation("Show");
				currentBullet["TimeTrialDecoration"].RunAnimation("Highlighted", "Highlight");
				yield return timeTrialDecorationAnimation;

				// animate all indications
				var indications = new List<Widget>();
				indications.Add(map.CurrentBulletButton["TimeTrialDecoration"]);
				indications.AddRange(decoration.Indications);

				// With the current bullet and three decoration indications there are four
				// indications and six waypoints. The callback returns early on index 4, the box,
				// which has no indication.
				var waypoints = indications.Select(i => i.CalcPositionInSpaceOf(commonGroup)).ToList();
				// The box position is added twice so the spline ends on the box. The last index
				// callback is for the box, which has no indication.
				waypoints.Add(box.Position);
				waypoints.Add(box.Position);
				var points = splineMotion.Move(waypoints, null, index =>
				{
					if (index == indications.Count)
					{
						return;
					}
					var indication = indications[index];
					indication.RunAnimation("Show");
					indication.RunAnimation("Highlighted", "Highlight");
				});

				// The follow target moves one spline point per frame.
				foreach (var point in points)
				{
					cameraTarget.Position = point;
					yield return null;
				}

				map.Camera.CameraTargetWidget = null;
				cameraTarget.UnlinkAndDispose();

				// show box
				decoration.StartDecorationAnimations();
				// The camera flies to the cutscene's "Camera" node and then follows it while
				// "Start" plays.
				map.ZoomAndFlyTo(airplaneFrame["Camera"], -1F, default, true, true);
				yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);

				map.Camera.CameraTargetWidget = airplaneFrame["Camera"];

				// play cut scene
				airplaneFrame.Layer = 9;
				yield return airplaneFrame.RunAnimation("Start");
				map.Camera.CameraTargetWidget = null;
				airplaneFrame.UnlinkAndDispose();

				if (decoration.Box != null)
				{
					decoration.Box.Visible = true;
					decoration.Box.RunAnimation("Idle", "Levitate");
				}

				if (isSkipButtonShown)
				{
					map.Root["SkipAniButtonGroup"].RunAnimation("Hide");
				}

				// The skip task is removed and the animation speed restored to normal whether or
				// not the skip was used.
				map.Root.Tasks.Remove(tapToSkipTask);
				map.Root.AnimationSpeed = 1F;
			}
		}
	}
}
