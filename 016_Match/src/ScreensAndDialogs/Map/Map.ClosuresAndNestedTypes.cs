/*
 * Holds the state objects and step sequences behind several map interactions: activating a card,
 * building a key building, rewarding a level with a running worker and flying coins, and accepting
 * a map offer. Each scope class keeps a reference to the owning Map and the values one interaction
 * needs, and its methods are handed out as callbacks to dialogs, animation-stopped events and task
 * timers. The key-building sequence in bqq shares a KeyBuildingScope with the construction dialog:
 * the dialog's callbacks set its closed flag, and the sequence polls that flag before deciding
 * whether to build. Several handlers are created once, cached in fields and reused, so each
 * subscription uses the same delegate instance. The file ends with the small enums, structs and
 * delegates the map uses for refresh flags, resource locations and scrolling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Match.RewardDialogs;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		private sealed partial class bqg
		{
			/// <summary>
			/// When activated, the card's goal is removed, its secondary-level status is saved as
			/// Activated and its button click is cleared, so the card cannot be activated a second
			/// time. Otherwise the card is only shown again, with a resource hint when the city
			/// lacks any of the extra level's needed resources. In both cases the resource add
			/// buttons on the hud are shown at the end.
			/// </summary>
			internal void opz(bool activated)
			{
				if (activated)
				{
					opy.opw.opf.goals.RemoveGoal(opy.goal);
					The.SoundManager.PlaySound("CardActivate", null, 0f, 50, 1f, 0.5f, 1f, false);
					opy.opw.opf.cityData.SecondaryLevels[opy.opw.id].Status = SecondaryLevelStatus.Activated;
					opy.opw.opf.SaveViewPosAndApplicationData(true);
					opy.opw.widget.RunAnimation("ComplitCard", null);
					opy.opw.widget["Cardbtn"].Clicked = null;
					opy.opw.opf.RefreshPassportGoals();
					opy.opw.opf.OnCardActivated(opy.opw.id, opy.opw.level);
				}
				else
				{
					opy.opw.widget.RunAnimation("CardShow", null);
					Resources needResources = opy.opw.opf.cityConfig.ExtraLevels[opy.opw.id].NeedResources;
					// CalcLack gives the shortfall per resource, so a Total above zero means at
					// least one resource is short.
					if (Resources.CalcLack(opy.opw.opf.cityData.Resources, needResources).Total > 0)
					{
						opy.opw.opf.ShowGetAdditionalResourcesHint(needResources);
					}
				}
				HUD.ShowResAddButtons(hud);
			}
		}

		/// <summary>
		/// Shared state between the key-building sequence and the callbacks of its construction
		/// dialog; the sequence polls closed, and the dialog's Closed callback sets it.
		/// </summary>
		private sealed class KeyBuildingScope
		{
			public Map owner;

			public bool closed;

			public Lime.Widget hud;

			public int buildingId;

			public Lime.Widget buildAnimation;

			internal void RefreshResources(bool immediate)
			{
				owner.RefreshMoneyAndResources(immediate, RefreshFlags.All);
			}

			internal void OnConstructionDialogClosed()
			{
				// Setting closed releases the wait loop in the building sequence; clicks from
				// other dialogs, enabled when the dialog opened, are disabled again.
				closed = true;
				HUD.DisableClicksFromOtherDialogs(hud);
			}

			/// <summary>
			/// For PhnomPenh buildings 3 and 11 and Chengdu buildings 2 and 10 this returns early,
			/// so the camera keeps the bounce-off and infinite-scroll settings that CenterScreenOn
			/// applied.
			/// </summary>
			internal void OnConstructionAnimationCompleted()
			{
				if (owner.city == City.PhnomPenh)
				{
					if (buildingId == 3 || buildingId == 11)
					{
						return;
					}
				}
				if (owner.city == City.Chengdu)
				{
					if (buildingId == 2 || buildingId == 10)
					{
						return;
					}
				}
				owner.bounceCameraOnEdges = true;
				owner.infinityScroll = false;
			}

			/// <summary>
			/// Works out a camera target over the building animation and flies there, then reveals
			/// the matching Build widget and hides its Locked counterpart.
			/// </summary>
			internal void CenterScreenOn(Lime.Widget pic)
			{
				// With mapScale 0.89507 the zoom is about 1.117, and about 1.788 after the 1.6
				// factor used for every city except Johannesburg.
				float mapScale = 0.89507f;
				float zoom = 1f / mapScale;
				if (owner.city != City.Johannesburg)
				{
					zoom *= 1.6f;
				}
				Lime.Vector2 target = WidgetExtensions.CalcCenterInSpaceOf(buildAnimation, owner.map["Map"]);
				Lime.Rectangle picBounds = pic.CalcAABBInSpaceOf(The.World);
				// offset is how far the picture's centre lies from the screen centre; it is scaled
				// by zoom and subtracted, so the building ends up where the picture would
				// otherwise be.
				Lime.Vector2 offset = picBounds.Center - The.World.Size / 2f;
				target -= offset * zoom;
				// On an iPhone X the target is nudged: 20 down in portrait (12.5 for
				// Johannesburg), and in landscape about 53.7 right and 35.8 up, each divided by
				// 1.6 for Johannesburg.
				if (Toolbox.IsIPhoneX())
				{
					if (The.Application.IsPortraitOrientation)
					{
						float shift = 20f;
						if (owner.city == City.Johannesburg)
						{
							shift /= 1.6f;
						}
						target.Y += shift;
					}
					else
					{
						float shiftX = mapScale * 60f;
						float shiftY = mapScale * 40f;
						if (owner.city == City.Johannesburg)
						{
							shiftX /= 1.6f;
							shiftY /= 1.6f;
						}
						target.X += shiftX;
						target.Y -= shiftY;
					}
				}
				// Widget names are 1-based: buildingId 0 uses Build1 and Locked1.
				Lime.Widget buildWidget = owner.Root["Common"][$"Build{buildingId + 1}"];
				owner.map[$"Locked{buildingId + 1}"].Visible = false;
				buildWidget.Visible = true;
				buildWidget.TryRunAnimation("Start", null);
				owner.ZoomAndFlyTo(target, zoom, false, true, false, false, true, null);
				// Camera edge bounce is turned off and infinite scroll on while the camera focuses
				// the building; OnConstructionAnimationCompleted turns them back, except for the
				// buildings it skips.
				owner.bounceCameraOnEdges = false;
				owner.infinityScroll = true;
				float top = picBounds.Top;
				// A negative top means the picture reaches above the screen, so a zoom-out task is
				// queued toward a target moved by the gap between the world centre and the
				// picture's centre.
				if (top < 0f)
				{
					owner.Root.Tasks.Add(owner.KBAnimZoomOutTask(target - (The.World.Center - picBounds.Center)), null);
				}
			}

			internal void RefreshResourcesForBuildDialog(bool immediate)
			{
				owner.RefreshMoneyAndResources(immediate, RefreshFlags.All);
			}

			internal void OnBuildDialogClosed()
			{
				closed = true;
				HUD.DisableClicksFromOtherDialogs(hud);
			}

			internal void StopSequence()
			{
				owner.StopAnimatedSequence(null);
			}
		}

		/// <summary>
		/// Enumerator wrapper that runs the key-building steps; the public fields must be set
		/// before the first MoveNext, because Steps reads them when it starts.
		/// </summary>
		private sealed class bqq : IEnumerator, IEnumerator<object>, IDisposable
		{
			private int state;

			private object current;

			public Match.ScreensAndDialogs.Map.Map orf;

			public int buildingId;

			public Lime.Widget buildAnimation;

			private KeyBuildingScope scope;

			public Lime.Widget button;

			public Goal goal;

			public List<Lime.Widget> descButtons;

			public Lime.Widget cityblockAnimation;

			private KeyBuildingDesc building;

			private IBuildingDialog dialog;

			private bool allBuilt;

			private Lime.Widget common;

			private Lime.Widget camera;

			private string markerName;

			private LockingFrame lockingFrame;

			private IEnumerator<object> steps;

			object IEnumerator<object>.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}

			[DebuggerHidden]
			public bqq(int initialState)
			{
				state = initialState;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
			}

			/// <summary>
			/// The step sequence is created lazily on the first call, and state becomes -1 so the
			/// start check runs only once; later calls just advance the same sequence and copy its
			/// current value.
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				if (steps == null)
				{
					if (state != 0)
					{
						return false;
					}
					state = -1;
					steps = Steps();
				}
				if (!steps.MoveNext())
				{
					return false;
				}
				current = steps.Current;
				return true;
			}

			/// <summary>
			/// Opens the build dialog, waits for it to close, and, if the building was built, pays
			/// its cost, records it, plays the construction animations with input locked, and ends
			/// with the map's post-construction task.
			/// </summary>
			private IEnumerator<object> Steps()
			{
				Match.ScreensAndDialogs.Map.Map map = orf;
				scope = new KeyBuildingScope();
				scope.owner = map;
				scope.buildingId = buildingId;
				scope.buildAnimation = buildAnimation;
				building = map.cityConfig.KeyBuildings[scope.buildingId];
				if (TutorialDialog.Instance != null)
				{
					TutorialDialog.Instance.Close(false);
				}
				scope.closed = false;
				// Cities that use the small resource bar take the ResBarSmall widget, and all
				// others take ResBar; the same widget is handed to the dialog and to the scope.
				scope.hud = map.Root[CityExtensions.UsingSmallResourceBar(map.city) ? "ResBarSmall" : "ResBar"];
				HUD.ShowResAddButtons(scope.hud);
				// Cities using the new key-building animation get BuildingConstructionDialog,
				// which also receives the animation-completed and centre-screen callbacks; others
				// get BuildThisBuilding without them.
				if (CityExtensions.UsingNewKeyBuildingAnimation(map.city))
				{
					HUD.EnableClicksFromOtherDialogs(scope.hud);
					dialog = new BuildingConstructionDialog(map.city, scope.buildingId, building, scope.hud)
					{
						RefreshMoneyAndResources = scope.RefreshResources,
						Closed = scope.OnConstructionDialogClosed
					};
					BuildingConstructionDialog constructionDialog = dialog as BuildingConstructionDialog;
					constructionDialog.GoldBarProvider = map.GetGoldBar;
					constructionDialog.resBar = scope.hud;
					map.childDialog = constructionDialog;
					constructionDialog.AnimationCompletedCallback = scope.OnConstructionAnimationCompleted;
					constructionDialog.CenterScreenCallback = scope.CenterScreenOn;
				}
				else
				{
					HUD.EnableClicksFromOtherDialogs(scope.hud);
					dialog = new BuildThisBuilding(map.city, scope.buildingId, building, scope.hud)
					{
						RefreshMoneyAndResources = scope.RefreshResourcesForBuildDialog,
						Closed = scope.OnBuildDialogClosed
					};
					BuildThisBuilding buildDialog = dialog as BuildThisBuilding;
					buildDialog.GoldBarProvider = map.GetGoldBar;
					map.childDialog = buildDialog;
				}
				map.OnBuildBuildingClicked(scope.buildingId);
				// Yields 0 on each step until one of the scope's Closed callbacks sets closed.
				while (!scope.closed)
				{
					yield return 0;
				}
				// When Build fails, a hint is shown only if resources are short and helpers are
				// needed, except for building 0 in the new Sydney; old Sydney building 1 shows the
				// replay-levels tutorial instead of the hint.
				if (!dialog.Build())
				{
					if (!dialog.IsEnoughResources() && dialog.NeedFindHelpers() && (map.city != City.Sydney || !CityExtensions.IsSydneyNew(map.City) || scope.buildingId != 0))
					{
						if (map.city == City.Sydney && !CityExtensions.IsSydneyNew(map.city) && scope.buildingId == 1)
						{
							yield return map.ShowReplayLevelsTutorial();
							yield break;
						}
						map.ShowGetAdditionalResourcesHint(building.Cost);
					}
					yield break;
				}
				map.StopPlane();
				// kbBuildAnims counts construction animations in progress and is decremented near
				// the end of this sequence, after the info step.
				map.kbBuildAnims++;
				// The build button is disabled before its parent fades out, so it cannot be
				// pressed again during the fade.
				button.Clicked = null;
				yield return Toolbox.FadeOutAndKill(button.Parent.AsWidget, FlyingSpeedDampTime);
				// Costs are deducted only after Build succeeded; art, science and tech come from
				// the city data, and gems from the global progress.
				map.cityData.ArtResources -= building.CostArt;
				map.cityData.ScienceResources -= building.CostScience;
				map.cityData.TechResources -= building.CostTech;
				The.Progress.GemsResources -= building.CostGems;
				// Each nonzero cost plays its own subtraction popup and sends an analytics event
				// whose level value is (buildingId + 1) * 10, for example 30 for building 2.
				if (building.CostTech > 0)
				{
					map.Root["TechSubstract"]["Amount"].Text = Lime.NumericExtensions.Localize(building.CostTech);
					map.Root["TechSubstract"].RunAnimation("Start", null);
					Kontagent.FireEvent(CityExtensions.KontagentName(map.city), building.CostTech, (scope.buildingId + 1) * 10, "economy", "tech_spend", "landmark_built");
				}
				if (building.CostScience > 0)
				{
					map.Root["ScienceSubstract"]["Amount"].Text = Lime.NumericExtensions.Localize(building.CostScience);
					map.Root["ScienceSubstract"].RunAnimation("Start", null);
					Kontagent.FireEvent(CityExtensions.KontagentName(map.city), building.CostScience, (scope.buildingId + 1) * 10, "economy", "science_spend", "landmark_built");
				}
				if (building.CostArt > 0)
				{
					map.Root["ArtSubstract"]["Amount"].Text = Lime.NumericExtensions.Localize(building.CostArt);
					map.Root["ArtSubstract"].RunAnimation("Start", null);
					Kontagent.FireEvent(CityExtensions.KontagentName(map.city), building.CostArt, (scope.buildingId + 1) * 10, "economy", "art_spend", "landmark_built");
				}
				if (building.CostGems > 0)
				{
					map.Root["GemsSubstract"]["Amount"].Text = Lime.NumericExtensions.Localize(building.CostGems);
					map.Root["GemsSubstract"].RunAnimation("Start", null);
					Kontagent.FireEvent(CityExtensions.KontagentName(map.city), building.CostGems, (scope.buildingId + 1) * 10, "economy", "gems_spend", "landmark_built");
				}
				DataTracking.FireEventSpendSoft(building.CostGems, building.CostArt, building.CostTech, building.CostScience, $"kb_{scope.buildingId + 1}_built", map.city);
				map.cityData.KeyBuildings[scope.buildingId] = true;
				map.goals.RemoveGoal(goal);
				// Sydney buildings 1, 2 and 3 each log a custom tracking event on construction.
				if (map.city == City.Sydney && scope.buildingId == 1)
				{
					Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level11");
				}
				if (map.city == City.Sydney && scope.buildingId == 2)
				{
					Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level21");
				}
				if (map.city == City.Sydney && scope.buildingId == 3)
				{
					Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level31");
				}
				// allBuilt stays true only if every key building entry is true; builtCount counts
				// the true entries, including the one just set.
				allBuilt = true;
				int builtCount = 0;
				foreach (bool keyBuilding in map.cityData.KeyBuildings)
				{
					if (keyBuilding)
					{
						builtCount++;
					}
					else
					{
						allBuilt = false;
					}
				}
				common = map.map["Common"];
				camera = null;
				// The marker names the step from the previous count to the new one, for example
				// "2to3" when three buildings are built.
				markerName = $"{builtCount - 1}to{builtCount}";
				// By default the camera flies at MapScaleMax to 100 units above the build
				// animation's position in map space.
				float scale = map.MapScaleMax;
				Lime.Vector2 target = scope.buildAnimation.CalcPositionInSpaceOf(map.map) - new Lime.Vector2(0f, 100f);
				// In map-progress mode with a Camera node, scale and target are taken from the
				// Camera's keyframes at the marker's frame; the scale is the mean of the X and Y
				// scale, clamped between MapScaleMin and MapScaleMax. A key must sit exactly on
				// that frame to be used.
				if (map.usingMapProgressInsteadOfCityBlocks)
				{
					Lime.Node cameraNode = common.Nodes.FirstOrDefault((Lime.Node n) => n.Id == "Camera");
					if (cameraNode != null)
					{
						camera = cameraNode.AsWidget;
						int frame = common.Markers[markerName].Frame;
						Lime.IAnimator animator;
						if (camera.Animators.TryFind("Scale", out animator, null))
						{
							Lime.IKeyframe scaleKey = animator.Keys.FirstOrDefault((Lime.IKeyframe f) => f.Frame == frame);
							if (scaleKey != null)
							{
								Lime.Vector2 scaleValue = (Lime.Vector2)scaleKey.Value;
								scale = Lime.NumericExtensions.Clamp((scaleValue.X + scaleValue.Y) / 2f, map.MapScaleMin, map.MapScaleMax);
							}
						}
						Lime.IAnimator animator2;
						if (camera.Animators.TryFind("Position", out animator2, null))
						{
							Lime.IKeyframe positionKey = animator2.Keys.FirstOrDefault((Lime.IKeyframe f) => f.Frame == frame);
							if (positionKey != null)
							{
								_ = (Lime.Vector2)positionKey.Value;
								camera.CalcTransitionToSpaceOf(map.map["Common"]);
								target = camera.Position;
							}
						}
					}
				}
				map.SydneySeamanMethod(scope.buildingId);
				map.SaveViewPosAndApplicationData(true);
				map.RefreshPassportGoals();
				map.RefreshMoneyAndResources(false, RefreshFlags.All);
				// Only the older animation flies the camera here; with the new animation the
				// dialog positions the camera through CenterScreenOn.
				if (!CityExtensions.UsingNewKeyBuildingAnimation(map.city))
				{
					map.ZoomAndFlyTo(target, scale, camera == null, false, true, camera == null, false, null);
				}
				scope.buildAnimation.RunAnimation("Start", null);
				map.OnKeyBuildingBuildAnim(scope.buildingId);
				Kontagent.FireEvent(((scope.buildingId + 1) * 10).ToString(), 0, 0, "story", CityExtensions.KontagentName(map.city), "landmark_built", new
				{
					art = map.cityData.ArtResources,
					tech = map.cityData.TechResources,
					science = map.cityData.ScienceResources,
					gems = map.cityData.Resources.GreenGem,
					passport = (map.cityData.IsPassportCity() ? "1" : "0"),
					bar = map.buildKbGoalWasClicked
				}, null, false);
				// Back-button handling and a locking frame stay in place from here until after the
				// animations below, when both are released.
				map.disableBackButtonHandling = true;
				lockingFrame = new LockingFrame(The.World);
				yield return scope.buildAnimation;
				foreach (Lime.Widget descButton in descButtons)
				{
					descButton.Visible = true;
				}
				// Grid mask transition starts from the unlocked grid at fraction 1, except in
				// Casablanca and in the old Sydney.
				if (map.EnableMasks() && (map.city != City.Sydney || Toolbox.UsingSydneyNew) && map.city != City.Casablanca)
				{
					map.gridTransitionFromTex = map.gridUnlocked.MaskTexture;
					map.gridTransitionFromMask = map.gridUnlocked.CellMask;
					map.gridTransitionFraction = 1f;
					map.UpdateGridMask();
				}
				if (cityblockAnimation != null)
				{
					cityblockAnimation.RunAnimation("Ani", null);
					yield return cityblockAnimation;
				}
				if (map.usingMapProgressInsteadOfCityBlocks)
				{
					// With a camera the marker plays as an animated sequence that calls
					// StopSequence when stopped; without one the marker animation just runs.
					if (camera != null)
					{
						map.StartAnimatedSequence(common, scope.StopSequence, markerName);
						yield return common;
					}
					else
					{
						common.RunAnimation(markerName, null);
						yield return common;
					}
				}
				yield return 1f;
				map.disableBackButtonHandling = false;
				lockingFrame.Dispose();
				// The building info step is skipped for key buildings built in two stages.
				if (!CityTools.IsTwoStageKeybuildingConstruction(map.city, scope.buildingId))
				{
					yield return map.ShowBuildingInfoAfterConstructionTask(scope.buildingId);
				}
				map.kbBuildAnims--;
				map.InitPlane();
				if (map.city == City.Sydney)
				{
					Toolbox.LogCustomPlacement($"sydney_kb{scope.buildingId}_built");
				}
				// Whether every key building is now built is passed on, so the following task can
				// react to the last one.
				yield return map.AfterKeyBuildingConstructedTask(scope.buildingId, allBuilt);
			}

			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// State for a level's reward: a worker run to a resource plate, the coin fly effect, an
		/// optional bullet animation and a marathon reward; the handler fields cache delegates so
		/// each is created only once.
		/// </summary>
		private sealed class bru
		{
			public Lime.Widget plate;

			public Match.ScreensAndDialogs.Map.Map ovk;

			public int level;

			public ResourceBuildingType buildType;

			public bool unlockPlate;

			public Lime.Widget plateRoad;

			public int subLevel;

			public bool playBulletAnimation;

			public Lime.Widget bulletGroup;

			public Action afterBulletAnimation;

			public int marathonTarget;

			public Lime.Widget bullet;

			public int marathonLevel;

			public Action afterMarathonReward;

			public Action plateUnlockedHandler;

			public Action unlockPlateHandler;

			public Action coinFlyFinishedHandler;

			/// <summary>
			/// With a plate, a worker group is chosen (office people for resource-exchange levels
			/// or buildings, casino people, green-gem people, or the little worker), the map view
			/// is saved for later restore, and the camera follows the runner on each update; the
			/// run starts once the map unlocks. The gold-reward callback runs whether or not there
			/// is a plate.
			/// </summary>
			internal void ovo()
			{
				if (plate != null)
				{
					WorkerScope worker = new WorkerScope
					{
						reward = this
					};
					if (ovk.IsResourceExchangeLevel(level) || buildType == ResourceBuildingType.ResourceExchange)
					{
						worker.workerGroup = ovk.map["OfficePeople"];
					}
					else if (buildType == ResourceBuildingType.Casino)
					{
						worker.workerGroup = ovk.map["CasinoPeople"];
					}
					else if (buildType == ResourceBuildingType.GreenGemFactory)
					{
						worker.workerGroup = ovk.map["GreenGemPeople"];
					}
					else
					{
						worker.workerGroup = ovk.map["LittleWorker"];
					}
					// The first-worker tutorial is marked as shown right away, so only the first
					// worker run in the game ever shows it.
					worker.isTutorialNeeded = !TutorialTypeExtensions.IsShown(TutorialType.FirstWorker);
					if (worker.isTutorialNeeded)
					{
						TutorialTypeExtensions.SetAsShown(TutorialType.FirstWorker, null);
					}
					worker.savedViewPos = ovk.viewPos;
					worker.savedViewScale = ovk.targetViewScale;
					worker.workerUpdateHandler = worker.FollowRunner;
					worker.workerGroup.Updated += worker.workerUpdateHandler;
					worker.workerRunStopHandler = worker.OnWorkerRunStopped;
					ovk.WaitForUnlock(worker.RunWorker);
				}
				DelegateExtensions.SafeInvoke(ovk.OnAfterGoldReward);
			}

			internal void UnlockPlate()
			{
				plate.RunAnimation("Unlock", null);
				// OnPlateUnlocked runs when the unlock animation stops; it also ends the
				// running-worker handling on the map.
				plate.AnimationStopped += plateUnlockedHandler ?? (plateUnlockedHandler = OnPlateUnlocked);
			}

			internal void OnPlateUnlocked()
			{
				if (plateRoad != null)
				{
					plateRoad.RunAnimation("ShowAni", null);
				}
				ovk.handlingRunningWorker = false;
			}

			internal void ovr()
			{
				// OnCoinFlyFinished runs when the coin effect's animation stops.
				ovk.coinFlyEffect.RunAnimation("Start", null);
				ovk.coinFlyEffect.AnimationStopped += coinFlyFinishedHandler ?? (coinFlyFinishedHandler = OnCoinFlyFinished);
			}

			internal void OnCoinFlyFinished()
			{
				ovk.coinFlyEffect.Visible = false;
				ovk.coinFlyEffectSource = null;
				ovk.playedCoinCollectedAnim = true;
				// Coin widgets Gold1 to Gold7 are hidden and their alpha is reset to 255.
				for (int i = 1; i < 8; i++)
				{
					Lime.Widget gold = ovk.coinFlyEffect[$"Gold{i}"];
					gold.Visible = false;
					Lime.Color4 color = gold.Color;
					color.A = 255;
					gold.Color = color;
				}
				ovk.coinFlyEffect = null;
				// afterBulletAnimation runs after the bullet group's ToMajor animation when one is
				// played, and straight away otherwise.
				if (playBulletAnimation)
				{
					bulletGroup.RunAnimation("ToMajor", null);
					bulletGroup.AnimationStopped += afterBulletAnimation;
				}
				else
				{
					afterBulletAnimation();
				}
				if (The.Progress.MarathonCompleted && marathonTarget > 0)
				{
					ovk.ShowMarathonShare();
				}
			}

			internal void ovt()
			{
				// afterMarathonReward goes to the claim task, and a negative marathon target also
				// invokes it here at once; a target of 0 leaves it to the task only.
				ovk.Root.Tasks.Add(ovk.ClaimMarathonRewardTask(bullet, marathonTarget, marathonLevel, level, afterMarathonReward), null);
				if (marathonTarget < 0)
				{
					afterMarathonReward();
				}
			}
		}

		/// <summary>
		/// State for one worker run; it is unsubscribed from the worker group's updates when the
		/// run stops, using the same delegate instance it was subscribed with.
		/// </summary>
		private sealed class WorkerScope
		{
			public Lime.Widget workerGroup;

			public Lime.UpdateHandler workerUpdateHandler;

			public bool isTutorialNeeded;

			public Lime.Vector2 savedViewPos;

			public float savedViewScale;

			public Action workerRunStopHandler;

			public bru reward;

			public Func<Lime.Vector2> highlightPositionFunc;

			public Action restoreViewHandler;

			/// <summary>
			/// Called on every update of the worker group, keeping the camera on the Runner at
			/// MapScaleMin.
			/// </summary>
			internal void FollowRunner(float delta)
			{
				reward.ovk.ZoomAndFlyTo(workerGroup["Runner"].Position, reward.ovk.MapScaleMin, false, false, true, false, true, null);
			}

			internal void OnWorkerRunStopped()
			{
				workerGroup.Updated -= workerUpdateHandler;
				TutorialDialog tutorial = null;
				// The tutorial highlights the runner with an arrow; the position function is
				// cached so the same delegate is reused.
				if (isTutorialNeeded)
				{
					TutorialData data = new TutorialData
					{
						Text = "[87]You have a great opportunity to build Resource Building which generates resources all the time, you just need to gather them from time to time. Collect all 10 workers to get the feature.",
						Highlight = Highlight.Arrow,
						HighlightPositionFunc = highlightPositionFunc ?? (highlightPositionFunc = GetRunnerHighlightPosition)
					};
					tutorial = reward.ovk.NewTutorialDialog(data, reward.ovk.city, (Sam.Skin?)null);
				}
				reward.plate["HardHat"].RunAnimation("AddOne", null);
				// When the plate unlocks, the plate unlock follows the hard-hat animation and the
				// saved view is not restored here; otherwise the view is restored after a 1-second
				// timer and the tutorial, if any.
				if (reward.unlockPlate)
				{
					Lime.Widget hardHat = reward.plate["HardHat"];
					hardHat.AnimationStopped += reward.unlockPlateHandler ?? (reward.unlockPlateHandler = reward.UnlockPlate);
				}
				else
				{
					CoolWorkflow tasks = reward.ovk.tasks;
					tasks.Add(Toolbox.WaitTutorialAndTimer(1f, tutorial, restoreViewHandler ?? (restoreViewHandler = RestoreView)));
				}
			}

			internal Lime.Vector2 GetRunnerHighlightPosition()
			{
				// 75 units above the runner in world space.
				return workerGroup["Runner"].CalcPositionInSpaceOf(The.World) - new Lime.Vector2(0f, 75f);
			}

			internal void RestoreView()
			{
				reward.ovk.ZoomAndFlyTo(savedViewPos, savedViewScale, false, false, true, false, true, null);
				// Restoring the view also ends the running-worker handling, so the next worker can
				// be handled.
				reward.ovk.handlingRunningWorker = false;
			}

			internal void RunWorker()
			{
				reward.ovk.RunLittleWorker(workerGroup, reward.level, reward.subLevel, reward.plate, workerRunStopHandler);
			}
		}

		/// <summary>
		/// Data for one map offer: its bubble, what it needs and gives, the widgets showing each
		/// need, and a cached hide handler.
		/// </summary>
		private sealed class btl
		{
			public Lime.Widget dealBubble;

			public string offerId;

			public Match.ScreensAndDialogs.Map.Map pbh;

			public Resources needs;

			public Lime.Widget root;

			public Resources gives;

			public int level;

			public Dictionary<string, Lime.Widget> widgetForNeeds;

			public Action hideRootHandler;

			internal void pbj()
			{
				root.RunAnimation("Hide", null);
			}
		}

		/// <summary>
		/// Tracks whether the offer's deal bubble is visible and handles the offer's clicks.
		/// </summary>
		private sealed class btm
		{
			public bool bubbleVisible;

			public Match.ScreensAndDialogs.Map.Map.btl pbk;

			internal void pbl()
			{
				bubbleVisible = !bubbleVisible;
				pbk.dealBubble.RunAnimation(bubbleVisible ? "Show" : "Hide", null);
			}

			/// <summary>
			/// Only acts while the bubble is visible: it hides the bubble and, for an offer not yet
			/// accepted, shows a hint when any resource is short.
			/// </summary>
			internal void pbm()
			{
				if (!bubbleVisible)
				{
					return;
				}
				bubbleVisible = false;
				pbk.dealBubble.RunAnimation(bubbleVisible ? "Show" : "Hide", null);
				if (!The.Progress.AcceptedMapOffers.Contains(pbk.offerId))
				{
					Resources lack = Resources.CalcLack(pbk.pbh.cityData.Resources, pbk.needs);
					if (lack.Total > 0)
					{
						pbk.pbh.ShowGetAdditionalResourcesHint(pbk.needs);
					}
				}
			}

			/// <summary>
			/// An offer is accepted only once; its id is recorded first, so later clicks return at
			/// once.
			/// </summary>
			internal void pbn()
			{
				if (The.Progress.AcceptedMapOffers.Contains(pbk.offerId))
				{
					return;
				}
				Resources lack = Resources.CalcLack(pbk.pbh.cityData.Resources, pbk.needs);
				// With no shortfall the needs are paid, the gives are dropped at DropContainer
				// with the camera flying there, the button is disabled, and the offer hides after
				// 2 seconds.
				if (lack.Total == 0)
				{
					The.Progress.AcceptedMapOffers.Add(pbk.offerId);
					pbk.pbh.cityData.Resources -= pbk.needs;
					pbk.pbh.RefreshMoneyAndResources(false, RefreshFlags.All);
					pbk.pbh.DropResources(pbk.root["DropContainer"], pbk.gives, true);
					pbk.pbh.RefreshPassportGoals();
					pbk.dealBubble.RunAnimation("Hide", null);
					bubbleVisible = false;
					pbk.pbh.ZoomAndFlyTo(pbk.root["DropContainer"], pbk.pbh.MapScaleMin, false, false);
					pbk.root["Btn"].Clicked = null;
					CoolWorkflow tasks = pbk.pbh.tasks;
					float sec = 2f;
					Action hideRoot = pbk.hideRootHandler;
					if (hideRoot == null)
					{
						hideRoot = (pbk.hideRootHandler = delegate
						{
							pbk.root.RunAnimation("Hide", null);
						});
					}
					tasks.Add(Toolbox.Timer(sec, hideRoot));
					Kontagent.FireEvent(pbk.level.ToString(), 1, 1, "story", CityExtensions.KontagentName(pbk.pbh.city), "offer_collected", new
					{
						art = pbk.pbh.cityData.ArtResources,
						tech = pbk.pbh.cityData.TechResources,
						science = pbk.pbh.cityData.ScienceResources,
						gems = pbk.pbh.cityData.Resources.GreenGem
					}, null, false);
					DataTracking.FireEventResourceTransaction(pbk.needs.Gold, pbk.needs.GreenGem, pbk.needs.Art, pbk.needs.Tech, pbk.needs.Science, 0, pbk.gives.Gold, pbk.gives.GreenGem, pbk.gives.Art, pbk.gives.Tech, pbk.gives.Science, 0, "htl", pbk.pbh.city);
				}
				else
				{
					// Each resource with a nonzero shortfall plays NotEnough on its widget, so
					// every such name must be a key in widgetForNeeds.
					foreach (NameValuePair<int> item in pbk.pbh.GetNameValuePairs(lack).Where((NameValuePair<int> pair) => pair.Value != 0))
					{
						pbk.widgetForNeeds[item.Name].RunAnimation("NotEnough", null);
					}
					pbk.pbh.HandleLackOfResources(lack, "map_offer");
				}
			}
		}

		private sealed class bto
		{
			public int kb;

			public Match.ScreensAndDialogs.Map.Map.btm pbo;

			/// <summary>
			/// kb is compared 1-based: with kb 3, the offer is shown when building 2 is built. The
			/// result is false in every case.
			/// </summary>
			internal bool pbp(int buildingId)
			{
				if (buildingId == kb - 1)
				{
					pbo.pbk.root.RunAnimation("Show", null);
				}
				return false;
			}
		}

		public delegate void BeforeGoldRewardDelegate(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog);

		private struct HighlightSettings
		{
			public Lime.Vector2 Target;

			public float Radius;

			public bool ShowUnderOtherDialogs;
		}

		private enum MsgGroupStatus
		{
			None,
			Connecting,
			Connected,
			Disconnected
		}

		/// <summary>
		/// Resources is Art, Tech, Science and Gems (2+4+8+16 = 0x1E); All adds Gold for 0x1F.
		/// </summary>
		[Flags]
		protected enum RefreshFlags
		{
			Gold = 1,
			Art = 2,
			Tech = 4,
			Science = 8,
			Gems = 0x10,
			Resources = 0x1E,
			All = 0x1F
		}

		private struct ResourceLocation
		{
			public string UniqueLocationMessage;

			public ResourceLocationTag Tag;

			public Resources Resources;

			public Lime.Widget CameraTarget;

			public Lime.Widget LocationRoot;
		}

		/// <summary>
		/// Returns whether a location was found and gives it through the out parameter.
		/// </summary>
		private delegate bool ResourceLocationGetter(out ResourceLocation location);

		protected enum ResourceLocationTag
		{
			LockedCitizen,
			Citizen,
			Card,
			Offer,
			Box,
			Collectible,
			CitizenGift,
			UniqueCitizen
		}

		public enum ScrollMode
		{
			Free,
			Horizontal,
			HorizontalMixed,
			Captured
		}
	}
}
