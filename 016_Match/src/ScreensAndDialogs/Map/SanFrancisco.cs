/*
 * Runs the San Francisco map's character side quests and map offers. Each character owns a block
 * of ten levels, counts a level as collected when its tier is above its key tier, shows an "n /
 * 10" counter and a goal, and pays a reward at ten. CreateCollectibles wires handlers on the
 * shared gold-reward and key-building events. A completed key tier queues a flying item after the
 * payout, and its landing starts a coroutine on Root.Tasks that waits for IsTopDialog() before it
 * updates the bubble or pays out. Events adds a road-88 gift and two gem offers, recorded in
 * The.Progress.AcceptedMapOffers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map
{
	public class SanFrancisco : Map
	{
		private enum Collectibles
		{
			PaintBuilding,
			Hippie,
			Diver,
			Tourist,
			Pipes
		}

		/// <summary>
		/// Per-character state: each root is the character's widget in the map, and the status
		/// tracks its quest stage. The bubble flag mirrors whether its bubble is open, and the
		/// count holds how many of its ten levels were past their key tier when it was last
		/// computed.
		/// </summary>
		private Widget diverRoot;
		private DiverStatus diverStatus;
		private bool diverBubbleVisible;
		private int collectedOxygenTanks;
		private Widget hippieRoot;
		private HippieStatus hippieStatus;
		private bool hippieBubbleVisible;
		private Widget paintBuilder;
		private PaintBuildingStatus paintBuildingStatus;
		private bool paintBuildingBubbleVisible;
		/// <summary>
		/// Raised when the arrival animation ends, and cleared after the first qualifying close of
		/// the bubble from its X button has flown the camera to bullet 0.
		/// </summary>
		private bool paintBuilderJustIntrodiced;
		private int collectedPaintCans;
		private Widget pipeBuilder;
		private PipeBuildingStatus pipeBuildingStatus;
		private bool pipeBuildingBubbleVisible;
		private int collectedPipes;
		private Widget touristRoot;
		private TouristStatus touristStatus;
		private bool touristBubbleVisible;
		private int collectedKeys;

		protected override bool AnOldCity { get { return true; } }

		/// <summary>
		/// Extends the base city events with this map's road-88 box and two gem offers. Base events
		/// are created first, and the cast requires m to hold a SanFrancisco instance.
		/// </summary>
		public class Events : CityEvents
		{
			public override void CreateEvents()
			{
				base.CreateEvents();
				((SanFrancisco)m).CreateSanFranciscoRoad88();
				((SanFrancisco)m).CreateSanFranciscoGemOffer8();
				((SanFrancisco)m).CreateSanFranciscoGemOffer91();
			}
		}

		public SanFrancisco()
		{
		}

		public override string ArrivalAnimationName {
			get { return "ShuttleAni"; }
		}

		/// <summary>
		/// Raising the flag lets the first close of the paint builder's bubble fly the camera to
		/// bullet 0. The task runs with showing=true, so it also creates the paint goal, which
		/// InitPaintBuilding skips on a first visit.
		/// </summary>
		protected override void ArrivalAnimationFinished()
		{
			paintBuilderJustIntrodiced = true;
			Root.Tasks.Add(ShowPaintBuildingGuyTask(true));
		}

		/// <summary>
		/// Only the start point is placed here; endPoint is left as the base class set it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.128352f, 4.959069f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Each Init method restores one character from saved progress and subscribes its handlers
		/// to the shared map events.
		/// </summary>
		protected override void CreateCollectibles()
		{
			InitPaintBuilding();
			InitHippie();
			InitDiver();
			InitTourist();
			InitPipes();
		}

		/// <summary>
		/// Restores the diver into one of four states. It is Done when the reward flag is set, and
		/// NotShownYet (hidden) until key building 4 exists. It is Reward when all ten tanks from
		/// levels 50–59 count, otherwise Collecting with a goal and bullets animated after load.
		/// Handlers are subscribed before the state is known, so each one checks diverStatus
		/// itself.
		/// </summary>
		private void InitDiver()
		{
			OnBeforeGoldReward += Diver_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += Diver_OnKeyBuildingConstructed;
			collectedOxygenTanks = CalcCollectedOxygenTanks();
			diverRoot = map["Level51-Diver"];
			diverRoot["CharacterBtn"].DraggableClicked(OnDiverClick);
			diverRoot["BubbleXRed"].DraggableClicked(OnDiverClick);
			var bubbleGroup = GetCollectibleBubbleGroup(diverRoot);
			bubbleGroup["Text"].AsText().OverflowMode = TextOverflowMode.Overflow;
			if (UseLayersForCharacterBubbles())
				bubbleGroup.Parent.Layer = (int)LayersOrder.CharacterBubbles;
			var btnDummy = diverRoot.TryFind<Button>("BtnDummy");
			if (btnDummy != null)
				btnDummy.Draggable = true;
			var reward = GetDiverReward();
			// The resource location is active only while key building 4 exists and the reward has
			// not been taken; 51 is the same id GetDiverReward uses.
			AddCollectibleResourceLocation(diverRoot, reward, () => cityData.KeyBuildings.Count > 4 && cityData.KeyBuildings[4] && !The.Progress.SanFranciscoDiverRewardCollected, 51, ResourceLocationTag.Collectible);
			if (The.Progress.SanFranciscoDiverRewardCollected) {
				diverStatus = DiverStatus.Done;
				diverRoot.RunAnimation("Done");
			} else {
				SetupCollectibleBubbleGroup(bubbleGroup, 2, "[875]Find some oxygen tanks and I bring the treasure from sea!");
				SetupCollectibleBubbleRewardGroup(diverRoot, reward, 50);
				GetCollectibleBubbleGroup(diverRoot).RunAnimation("Progress");
				// Counter shows the current count and CounterPrev one less, floored by Max(0). For
				// example, 3 tanks give "3 / 10" and "2 / 10", while 0 tanks give "0 / 10" for
				// both.
				diverRoot["Counter"].Text = string.Format("{0} / 10", collectedOxygenTanks);
				diverRoot["CounterPrev"].Text = string.Format("{0} / 10", (collectedOxygenTanks - 1).Max(0));
				// KeyBuildings may hold fewer than five entries, so the count is checked before
				// index 4 is read.
				if (!(cityData.KeyBuildings.Count > 4 && cityData.KeyBuildings[4])) {
					diverStatus = DiverStatus.NotShownYet;
					diverRoot.Visible = false;
				} else if (collectedOxygenTanks == 10) {
					diverStatus = DiverStatus.Reward;
					// Each Gem child of GemGroup is paired by position with a CustomFly_ marker.
					// When the i-th marker fires, it flies the i-th gem as science from its
					// position in Root space, so the group needs at least as many such markers as
					// gems.
					var gemGroup = (Node)diverRoot["GemGroup"];
					var gems = gemGroup.Nodes.Where(n => n.Id.StartsWith("Gem")).ToArray();
					var flyMarkers = gemGroup.Markers.Where(m => m.Id != null && m.Id.StartsWith("CustomFly_")).ToArray();
					for (int i = 0; i < gems.Length; i++) {
						var gem = (Widget)gems[i];
						var flyMarker = flyMarkers[i];
						((Node)gem["ResGemGroup"]).RunAnimation("Science");
						flyMarker.CustomAction = delegate {
							Vector2 worldPosition = gem["ResGem"].CalcPositionInSpaceOf(Root);
							FlyResource(worldPosition, Vector2.One * 0.8f, FlyResourceType.Science);
						};
					}
				} else {
					diverStatus = DiverStatus.Collecting;
					diverRoot.RunAnimation("Shown");
					
					CreateDiverGoal();
					
					// Bullet animation for block 50 is deferred to AfterLoad rather than run
					// during setup.
					AfterLoad +=delegate {
						BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(50, true);
					};
				}
			}
		}

		/// <summary>
		/// Passes id 51 and a fallback of the configured gem count times GreenGemUnit to
		/// CollectibleResourcesOrDefault.
		/// </summary>
		private Resources GetDiverReward()
		{
			return CollectibleResourcesOrDefault(51, The.Config.SFDiverRewardGems * Resources.GreenGemUnit);
		}

		/// <summary>
		/// Counts the levels 50 through 59 whose tier is above their key tier, so the result is 0
		/// to 10. For example, levels 50, 53 and 57 past their key tier give 3.
		/// </summary>
		private int CalcCollectedOxygenTanks()
		{
			int count = 0;
			for (int id = 50; id < 60; id++) {
				if (GetTier(id) > levels.GetKeyTier(id))
					count++;
			}
			return count;
		}

		/// <summary>
		/// Flips the flag and plays the matching animation together. Callers that need a given
		/// state check diverBubbleVisible before calling.
		/// </summary>
		void OnDiverClick()
		{
			diverBubbleVisible = !diverBubbleVisible;
			diverRoot["Bubble"].RunAnimation(diverBubbleVisible ? "Show" : "Hide");
		}

		/// <summary>
		/// Returns false unless building 4 was just built while the diver was still hidden. In that
		/// case it shows the diver with its bubble reset to Def, queues the intro, creates the
		/// goal, animates the bullets of block 50 and returns true.
		/// </summary>
		private bool Diver_OnKeyBuildingConstructed(int buildingId)
		{
			if (!(buildingId == 4 && diverStatus == DiverStatus.NotShownYet))
				return false;
			diverStatus = DiverStatus.Collecting;
			diverRoot.Visible = true;
			GetCollectibleBubbleGroup(diverRoot).RunAnimation("Def");
			Root.Tasks.Add(ShowDiverTask());
			CreateDiverGoal();
			BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(50, true);
			return true;
		}

		/// <summary>
		/// Polls each frame until IsTopDialog() holds. It then locks camera dragging for the flight
		/// to the bubble target and the Show animation, and opens the bubble only if it is not
		/// already open.
		/// </summary>
		private IEnumerator<object> ShowDiverTask()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			Camera.ResetDragging();
			Camera.LockDragging();
			ZoomAndFlyTo(diverRoot["BubbleCameraTarget"], MapScaleBubble, false, false);
			while (Camera.IsFlyingToViewTarget)
				yield return null;
			diverRoot.RunAnimation("Show");
			// Yielding the node makes the task resume once its animation has stopped.
			yield return diverRoot;
			Camera.UnlockDragging();
			if (!diverBubbleVisible)
				OnDiverClick();
		}

		/// <summary>
		/// Called before the gold reward pays out, and acts only for a completed key tier of levels
		/// 50–59 while the diver is Collecting or Reward. It tags the dialog with the AirTank icon.
		/// If at least one tank counts, it defers the flying tank to OnAfterGoldReward so the
		/// flight starts after the payout.
		/// </summary>
		private void Diver_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (!completedKeyTier)
				return;
			if (!(diverStatus == DiverStatus.Collecting || diverStatus == DiverStatus.Reward))
				return;
			if (level < 50 || level >= 60)
				return;
			dialog.SetTierReward("AirTank");
			if (CalcCollectedOxygenTanks () <= 0)
				return;
			diverRoot.Visible = true;
			diverRoot.RunAnimation("Shown");
			// Reward keeps the Progress look; otherwise BeforeGet prepares the bubble for the Get
			// played after the flight.
			GetCollectibleBubbleGroup(diverRoot).RunAnimation(diverStatus == DiverStatus.Reward ? "Progress" : "BeforeGet");
			// The captured level selects the bullet the tank starts from, and the follow-up task
			// is queued only when the flight's animation stops.
			OnAfterGoldReward += () => RunFlyingOxygenTanks(level, () => {
					Root.Tasks.Add(DiverAfterFlyingOxygenTanks());
			});
		}

		/// <summary>
		/// Launches AirTankFlyingGroup from bullets[level] along the spline that SetupSplinyThing
		/// prepares. While it runs, an Updated handler keeps the camera at MapScaleMin on the
		/// moving Item each frame. When the animation stops, stopHandler and then the cleanup run
		/// in the order they were added; the cleanup removes the per-frame follow and zooms out to
		/// MapScaleMax at the item's last position.
		/// </summary>
		private void RunFlyingOxygenTanks(int level, Action stopHandler)
		{
			var group = map["AirTankFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position, null);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false, false, true, false, true);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped +=delegate {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false, false, true, false, true);
			};
		}

		/// <summary>
		/// Runs after the tank lands and no dialog covers the map. While collecting, it opens the
		/// bubble if needed, waits for the bubble's animation and plays Get. In Reward it plays
		/// TakeGems and sets the collected flag. It then adds the reward's science, art and tech to
		/// the city data, and its gold and green gems to global progress.
		/// </summary>
		private IEnumerator<object> DiverAfterFlyingOxygenTanks()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			if (diverStatus != DiverStatus.Reward) {
				if (!diverBubbleVisible) {
					OnDiverClick();
					yield return diverRoot["Bubble"];
				}
				GetCollectibleBubbleGroup(diverRoot).RunAnimation(diverStatus == DiverStatus.Reward ? "Done" : "Get");
			} else {
				diverRoot.RunAnimation("TakeGems");
				The.Progress.SanFranciscoDiverRewardCollected = true;
				Resources rewards = GetDiverReward();
				cityData.ScienceResources += rewards.Science;
				cityData.ArtResources += rewards.Art;
				cityData.TechResources += rewards.Tech;
				The.Progress.Gold += rewards.Gold;
				The.Progress.GemsResources += rewards.GreenGem;
			}
		}
		
		/// <summary>
		/// Creates the AirTank goal only while fewer than ten tanks count, with progress as a
		/// fraction: 3 tanks give 0.3. A click is ignored while dragging is locked by an intro.
		/// Otherwise the click flies to the first level from 50 to 59 that is still at or below its
		/// key tier, has a bullet and is globally visible, or to the diver's DropContainer when
		/// none qualifies.
		/// </summary>
		private void CreateDiverGoal ()
		{
			int i = CalcCollectedOxygenTanks();
			if (i < 10) {
				Goal goal = goals.CreateGoalCollectible ("AirTank", GetDiverReward ());
				goal.Text = "[870]Get all oxygen tanks";
				goal.Progress = (float)i / 10f;
				goal.Clicked = delegate {
					if (!Camera.IsDraggingLocked) {
						int k = -1;
						for (int j = 50; j < 60; j++) {			
							if (GetTier (j) <= levels.GetKeyTier (j) && j < bullets.Count && bullets [j].GloballyVisible) {
								k = j;
								break;
							}
						}
						if (k != -1) {
							ZoomAndFlyToFromGoal (bullets [k]);
						} else {
							ZoomAndFlyToFromGoal (diverRoot["DropContainer"]);
						}
					}
				};
			}
		}

		/// <summary>
		/// Follows the diver's pattern over levels 20–29 and key building 1. A collected reward
		/// unlinks the character and nulls hippieRoot. The handlers stay subscribed, but Done
		/// matches neither NotShownYet nor Collecting/Reward, so their status checks keep them away
		/// from the null root.
		/// </summary>
		private void InitHippie()
		{
			OnBeforeGoldReward += Hippie_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += Hippie_OnKeyBuildingConstructed;
			int collectedShards = CalcCollectedGasTanks();
			hippieRoot = map["Level21-AirBallon"];
			hippieRoot["CharacterBtn"].DraggableClicked(OnHippieClick);
			hippieRoot["BubbleXRed"].DraggableClicked(OnHippieClick);
			var btnDummy = hippieRoot.TryFind<Button>("BtnDummy");
			if (btnDummy != null)
				btnDummy.Draggable = true;
			var reward = GetHippieReward();
			// Active only while key building 1 exists and the reward has not been taken; 21 is the
			// same id GetHippieReward uses.
			AddCollectibleResourceLocation(hippieRoot, reward, () => cityData.KeyBuildings.Count > 1 && cityData.KeyBuildings[1] && !The.Progress.SanFranciscoHippieRewardCollected, 21, ResourceLocationTag.Collectible);
			if (The.Progress.SanFranciscoHippieRewardCollected) {
				hippieStatus = HippieStatus.Done;
				hippieRoot.Unlink();
				hippieRoot = null;
			} else {
				var btg = GetCollectibleBubbleGroup(hippieRoot);
				SetupCollectibleBubbleGroup(btg, 1, "[877]I can help you find some Green Gems, help me with baloon first.");
				SetupCollectibleBubbleRewardGroup(hippieRoot, reward, 20);
				btg.RunAnimation("Progress");
				hippieRoot["Counter"].Text = string.Format("{0} / 10", collectedShards);
				hippieRoot["CounterPrev"].Text = string.Format("{0} / 10", (collectedShards - 1).Max(0));
				if (UseLayersForCharacterBubbles())
					btg.Parent.Layer = (int)LayersOrder.CharacterBubbles;
				// With all ten tanks at load, the balloon and lighthouse beam are shown and
				// BtnDropTreasure is wired to pay the reward; this is the only place that button
				// gets a handler.
				if (collectedShards == 10) {
					hippieStatus = HippieStatus.Reward;
					hippieRoot["AirBalloon"].RunAnimation("Shown");
					hippieRoot["LightHouseBeam"].RunAnimation("On");
					hippieRoot["BtnDropTreasure"].DraggableClicked(() => Root.Tasks.Add(OnHippieCollectReward()));

				} else {
					if (cityData.KeyBuildings.Count > 1 && cityData.KeyBuildings[1]) {
						hippieStatus = HippieStatus.Collecting;
						hippieRoot.RunAnimation("Shown");

						CreateHippieGoal();

						AfterLoad +=delegate {
							BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(20, true);
						};
					} else {
						hippieStatus = HippieStatus.NotShownYet;
						hippieRoot.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Passes id 21 with a fixed fallback of six green gems, where the other characters use
		/// configured amounts.
		/// </summary>
		private Resources GetHippieReward()
		{
			return CollectibleResourcesOrDefault(21, 6 * Resources.GreenGemUnit);
		}

		/// <summary>
		/// Counts levels 20 through 29 whose tier is above their key tier, giving 0 to 10.
		/// </summary>
		private int CalcCollectedGasTanks()
		{
			int count = 0;
			for (int id = 20; id < 30; id++) {
				if (GetTier(id) > levels.GetKeyTier(id))
					count++;
			}
			return count;
		}

		void OnHippieClick()
		{
			hippieBubbleVisible = !hippieBubbleVisible;
			hippieRoot["Bubble"].RunAnimation(hippieBubbleVisible ? "Show" : "Hide");
		}

		/// <summary>
		/// Reveals the hippie when building 1 is built while it is still hidden, as the diver's
		/// handler does for building 4. Any other building or state returns false with nothing
		/// changed.
		/// </summary>
		private bool Hippie_OnKeyBuildingConstructed(int buildingId)
		{
			if (!(buildingId == 1 && hippieStatus == HippieStatus.NotShownYet))
				return false;
			hippieStatus = HippieStatus.Collecting;
			hippieRoot.Visible = true;
			GetCollectibleBubbleGroup(hippieRoot).RunAnimation("Def");
			Root.Tasks.Add(ShowHippieTask());
			CreateHippieGoal();
			BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(20, true);
			return true;
		}

		/// <summary>
		/// Same intro as the diver's, but it waits a fixed 1.5 seconds after Show instead of
		/// waiting on the node.
		/// </summary>
		private IEnumerator<object> ShowHippieTask()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			Camera.ResetDragging();
			Camera.LockDragging();
			ZoomAndFlyTo(hippieRoot["BubbleCameraTarget"], MapScaleBubble, false, false);
			while (Camera.IsFlyingToViewTarget)
				yield return null;
			hippieRoot.RunAnimation("Show");
			yield return 1.5f;
			Camera.UnlockDragging();
			if (!hippieBubbleVisible)
				OnHippieClick();
		}

		/// <summary>
		/// Acts only on completed key tiers of levels 20–29 while the hippie is Collecting or
		/// Reward, and tags the dialog with GasTank. In Reward it first resets the balloon to Def
		/// and the beam to Off, so HippieAfterFlyingShard can play them in again after the flight.
		/// </summary>
		private void Hippie_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (!completedKeyTier)
				return;
			if (!(hippieStatus == HippieStatus.Collecting || hippieStatus == HippieStatus.Reward))
				return;
			if (level < 20 || level >= 30)
				return;
			dialog.SetTierReward("GasTank");
			if (CalcCollectedGasTanks () <= 0)
				return;
			hippieRoot.Visible = true;
			hippieRoot.RunAnimation("Shown");
			GetCollectibleBubbleGroup(hippieRoot).RunAnimation(hippieStatus == HippieStatus.Reward ? "Progress" : "BeforeGet");
			if (hippieStatus == HippieStatus.Reward) {
				hippieRoot["AirBalloon"].RunAnimation("Def");
				hippieRoot["LightHouseBeam"].RunAnimation("Off");
			}
			OnAfterGoldReward += () => RunFlyingGasTank(level, () => {
					Root.Tasks.Add(HippieAfterFlyingShard());
			});
		}

		/// <summary>
		/// Same flight and camera follow as RunFlyingOxygenTanks, using GasTankFlyingGroup.
		/// </summary>
		private void RunFlyingGasTank(int level, Action stopHandler)
		{
			var group = map["GasTankFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position, null);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false, false, true, false, true);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped +=delegate {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false, false, true, false, true);
			};
		}

		/// <summary>
		/// Opens the bubble if it is closed and waits for it, then plays Get, or Done in Reward. In
		/// Reward it then waits for the bubble group and pauses 0.6 s. It hides the character and
		/// closes the bubble, waits 1 s, plays the balloon in, moves the hippie graphic to the
		/// front and turns the beam on.
		/// </summary>
		private IEnumerator<object> HippieAfterFlyingShard()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			if (!hippieBubbleVisible) {
				OnHippieClick();
				yield return hippieRoot["Bubble"];
			}
			GetCollectibleBubbleGroup(hippieRoot).RunAnimation(hippieStatus == HippieStatus.Reward ? "Done" : "Get");
			if (hippieStatus == HippieStatus.Reward) {
				yield return GetCollectibleBubbleGroup(hippieRoot);
				yield return 0.6f;
				hippieRoot.RunAnimation("Hide");
				if (hippieBubbleVisible)
					OnHippieClick();
				yield return 1f;
				hippieRoot["AirBalloon"].RunAnimation("Show");
				yield return hippieRoot["AirBalloon"] ;
				MoveHippieGraphicAboveAllElse();
				hippieRoot["LightHouseBeam"].RunAnimation("Show");
			}
		}

		/// <summary>
		/// The flag is checked and set before any yield, so a second click while the beam animation
		/// runs drops nothing more. After the drop the beam hides. Once its animation ends, the
		/// balloon hides and the collection is reported to DataTracking.
		/// </summary>
		private IEnumerator<object> OnHippieCollectReward()
		{
			if (!The.Progress.SanFranciscoHippieRewardCollected) {
				The.Progress.SanFranciscoHippieRewardCollected = true;
				Resources rewards = GetHippieReward();
				DropResources(hippieRoot["DropContainer"], rewards, true);
				hippieRoot["LightHouseBeam"].RunAnimation("Hide");
				yield return hippieRoot["LightHouseBeam"];
				hippieRoot["AirBalloon"].RunAnimation("Hide");
				DataTracking.FireEventCollectSoft(rewards.Art, rewards.Tech, rewards.Science, rewards.GreenGem, "htl", city);
			}
		}

		/// <summary>
		/// GasTank goal over levels 20–29, using the same progress and click rules as
		/// CreateDiverGoal, with the hippie's DropContainer as the fallback target.
		/// </summary>
		private void CreateHippieGoal()
		{
			int collectedShards = CalcCollectedGasTanks();
			if (collectedShards < 10) {
				Goal goal = goals.CreateGoalCollectible("GasTank", GetHippieReward());
				goal.Text = "[871]Get all gas tanks";
				goal.Progress = (float)collectedShards / 10f;
				goal.Clicked = delegate {
					if (!Camera.IsDraggingLocked) {
						int indexOfBullet = -1;
						for (int i = 20; i < 30; i++) {			
							if (GetTier (i) <= levels.GetKeyTier (i) && i < bullets.Count && bullets [i].GloballyVisible) {
								indexOfBullet = i;
								break;
							}
						}
						if (indexOfBullet != -1) {
							ZoomAndFlyToFromGoal (bullets [indexOfBullet]);
						} else {
							ZoomAndFlyToFromGoal (hippieRoot["DropContainer"]);
						}
					}
				};
			}
		}

		/// <summary>
		/// Unlink detaches the node from the parent's list first, so Insert can place it at index
		/// 0, the front of the sibling order.
		/// </summary>
		private void MoveHippieGraphicAboveAllElse()
		{
			Node parent = hippieRoot.Parent;
			hippieRoot.Unlink();
			parent.Nodes.Insert(0, hippieRoot);
		}

				/// <summary>
				/// A collected reward unlinks the builder and the painted building, then returns
				/// before any handler is subscribed, so nothing later runs for levels 0–9.
				/// Otherwise the painted graphic is visible only once key building 0 exists, and
				/// the status is set to Collecting. The builder, goal and bullet animation appear
				/// here only after the arrival or once levels exist; on a first visit
				/// ArrivalAnimationFinished introduces them.
				/// </summary>
				private void InitPaintBuilding()
		{
			Widget buildingGraphic = map["Building_1Ani_Paint"];
			paintBuilder = map["Level1-PaintBuilding"];
			if (The.Progress.SanFranciscoPaintBuildingRewardCollected) {
				paintBuildingStatus = PaintBuildingStatus.Done;
				paintBuilder.Unlink();
				buildingGraphic.Unlink();
				return;
			}
			OnBeforeGoldReward += PaintBuilding_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += PaintBuilding_OnKeyBuildingConstructed;
			CustomKeyBuildingClick += PaintBuilding_CustomKBClick;
			SetupCollectibleBubbleRewardGroup(paintBuilder, GetPaintBuildingReward(), 0);
			buildingGraphic.Visible = cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0];
			paintBuilder["CharacterBtn"].DraggableClicked(PaintBuildingCharacterClick);
			// Right after the arrival intro, closing the bubble from its X button flies the camera
			// to bullet 0 if that level is still at or below its key tier and visible. The flag is
			// cleared inside that branch, so the flight happens once.
			paintBuilder["BubbleXRed"].DraggableClicked(() => {
				TogglePaintBuildingBubble();
				if (!paintBuildingBubbleVisible && paintBuilderJustIntrodiced && paintBuildingStatus == PaintBuildingStatus.Collecting) {
					int indexOfBullet = 0;
					if (GetTier (indexOfBullet) <= levels.GetKeyTier (indexOfBullet) && indexOfBullet < bullets.Count && bullets [indexOfBullet].GloballyVisible) {
						ZoomAndFlyTo (bullets[indexOfBullet], -1f, false, false);
					}
					paintBuilderJustIntrodiced = false;
				}
			});
			var bubbleGroup = GetCollectibleBubbleGroup(paintBuilder);
			bubbleGroup["Text"].AsText().OverflowMode = TextOverflowMode.Overflow;
			SetupCollectibleBubbleGroup(bubbleGroup, 0, "[874]We definetly would need cans of paint for next building.");
			if (UseLayersForCharacterBubbles())
				bubbleGroup.Parent.Layer = (int)LayersOrder.CharacterBubbles;
			var btnDummy = paintBuilder.TryFind<Button>("BtnDummy");
			if (btnDummy != null)
				btnDummy.Draggable = true;
			collectedPaintCans = CalcCollectedPaintCans();
			paintBuildingStatus = PaintBuildingStatus.Collecting;
			bubbleGroup["Counter"].Text = string.Format("{0} / 10", collectedPaintCans);
			bubbleGroup["CounterPrev"].Text = string.Format("{0} / 10", (collectedPaintCans - 1).Max(0));
			if (cityData.ArrivalShown || cityData.Levels.Count > 0) {
				paintBuilder.RunAnimation("Shown");
				CreatePaintBuildingGoal();
				AfterLoad +=delegate{
					BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(0, true);
				};
			}
		}

		/// <summary>
		/// Passes id 1 with a configured gold fallback.
		/// </summary>
		private Resources GetPaintBuildingReward()
		{
			return CollectibleResourcesOrDefault(1, The.Config.SFPaintBuildingRewardGold * Resources.GoldUnit);
		}

		/// <summary>
		/// Counts levels 0 through 9 whose tier is above their key tier, giving 0 to 10.
		/// </summary>
		private int CalcCollectedPaintCans()
		{
			int count = 0;
			for (int id = 0; id < 10; id++) {
				if (GetTier(id) > levels.GetKeyTier(id))
					count++;
			}
			return count;
		}
	

		/// <summary>
		/// Queues the reward task; paintBuilding false skips the camera flight and the building
		/// animation.
		/// </summary>
		void CollectPaintBuildingReward(bool paintBuilding = true)
		{
			Root.Tasks.Add(CollectPaintBuildingRewardTask(paintBuilding));
		}
		
		/// <summary>
		/// Marks the reward taken and hides the builder without touching the building graphic.
		/// CollectAndPaint uses it so the later task can run with hidePaintBuilder false.
		/// </summary>
		void CollectPaintLadyReward()
		{
				The.Progress.SanFranciscoPaintBuildingRewardCollected = true;
				paintBuilder.RunAnimation("Hide");
				ShowUncompleteBulletsIfNecessary();
				CreateKBOpenPassportGoalIfNeeded(0);
		}

		/// <summary>
		/// When painting, it flies to the painted building first, and the progress flag is set only
		/// after that flight. Painting hides the unpainted Building_1Ani if present and starts the
		/// painted graphic. Hiding the builder also adds the passport goal for key building 0.
		/// </summary>
		private IEnumerator<object> CollectPaintBuildingRewardTask(bool paintBuilding = true, bool hidePaintBuilder = true)
		{
			if (paintBuilding) {
				ZoomAndFlyTo(map["Building_1Ani_Paint"], -1f, false, false);
				while (Camera.IsFlyingToViewTarget)
					yield return null;
			}
			The.Progress.SanFranciscoPaintBuildingRewardCollected = true;
			if (paintBuilding) {
				var buildingGraphicPaint = map["Building_1Ani_Paint"];
				var buildingGraphicEmpty = map.TryFind<Widget>("Building_1Ani");
				if (buildingGraphicEmpty != null)
					buildingGraphicEmpty.Visible = false;
				buildingGraphicPaint.Visible = true;
				buildingGraphicPaint.RunAnimation("Start");
			}
			if (hidePaintBuilder) {
				paintBuilder.RunAnimation("Hide");
				ShowUncompleteBulletsIfNecessary();
				CreateKBOpenPassportGoalIfNeeded(0);
			}
		}

		/// <summary>
		/// At ten cans a click pays out: the building is painted only if key building 0 exists, and
		/// the reward drops either way. Below ten cans the click toggles the bubble.
		/// </summary>
		void PaintBuildingCharacterClick()
		{
			if (collectedPaintCans == 10) {
				bool paintBuilding = cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0];
				CollectPaintBuildingReward(paintBuilding);
				DropResources(paintBuilder["DropContainer"], GetPaintBuildingReward(), true);
			}
			else
				TogglePaintBuildingBubble();
		}

		/// <summary>
		/// Opening picks Def when no cans count or after a key-building intro, else Progress; for
		/// example, 4 cans with false give Progress. `|` evaluates both bools and gives the same
		/// result as `||`.
		/// </summary>
		private void TogglePaintBuildingBubble(bool afterKeyBuilding)
		{
			paintBuildingBubbleVisible = !paintBuildingBubbleVisible;
			if (paintBuildingBubbleVisible) {
				string animationName = "Progress" ;
				if (collectedPaintCans == 0 | afterKeyBuilding)
					animationName = "Def";
				GetCollectibleBubbleGroup(paintBuilder).RunAnimation(animationName);
				paintBuilder["Bubble"].RunAnimation("Show");
			} else
				paintBuilder["Bubble"].RunAnimation("Hide");
		}

		void TogglePaintBuildingBubble()
		{
			TogglePaintBuildingBubble(false);
		}
		
		/// <summary>
		/// Returns false for every id.
		/// </summary>
		private bool PaintBuilding_CustomKBClick (int id)
		{
			return false;
		}
		
		/// <summary>
		/// Runs on every key building and hides incomplete bullets first. For building 0 with all
		/// ten cans, it starts the painting reward and returns true.
		/// </summary>
		private bool PaintBuilding_OnKeyBuildingConstructed(int buildingId)
		{
			HideUncompleteBulletsIfNecessary();
			if (buildingId == 0 && collectedPaintCans == 10) {
				CollectPaintBuildingReward();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Acts for completed key tiers of any level below 10, with NonExistent as its only status
		/// gate. The bubble plays Progress when Done and BeforeGet otherwise, and the can flies
		/// after the payout.
		/// </summary>
		private void PaintBuilding_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (paintBuildingStatus == PaintBuildingStatus.NonExistent)
				return;
			if (!completedKeyTier)
				return;
			if (level >= 10)
				return;
			dialog.SetTierReward("PaintBank");
			paintBuilder.RunAnimation("Shown");
			GetCollectibleBubbleGroup(paintBuilder).RunAnimation(paintBuildingStatus == PaintBuildingStatus.Done ? "Progress" : "BeforeGet");
			OnAfterGoldReward += () => RunFlyingPaintCan(level, () => {
					Root.Tasks.Add(PaintBuildingAfterFlyingCan());
			});
		}

		/// <summary>
		/// With showing true it first flies to the character, plays Show, waits for it and creates
		/// the goal. In every case it then flies to the bubble target and opens the bubble in its
		/// Def look. Dragging stays locked from the first flight until the bubble is open.
		/// </summary>
		protected IEnumerator<object> ShowPaintBuildingGuyTask(bool showing = false)
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			Camera.ResetDragging();
			Camera.LockDragging();
			if (showing) {
				ZoomAndFlyTo(paintBuilder["Character"], -1f, false, false);
				while (Camera.IsFlyingToViewTarget)
					yield return null;
				paintBuilder.RunAnimation("Show");
				yield return paintBuilder;
				CreatePaintBuildingGoal();
			}
			ZoomAndFlyTo(paintBuilder["BubbleCameraTarget"], MapScaleBubble, false, false);
			while (Camera.IsFlyingToViewTarget)
				yield return null;
			if (!paintBuildingBubbleVisible)
				TogglePaintBuildingBubble(true);
			Camera.UnlockDragging();
			BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(0, true);
		}

		/// <summary>
		/// Same flight and camera follow as RunFlyingOxygenTanks, using PaintBankFlyingGroup.
		/// </summary>
		private void RunFlyingPaintCan(int level, Action stopHandler)
		{
			var group = map["PaintBankFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position, null);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false, false, true, false, true);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped +=delegate {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false, false, true, false, true);
			};
		}

		/// <summary>
		/// Below ten cans, the bubble is opened if needed and plays Get. At ten with key building 0
		/// built, CollectAndPaint drops the reward and paints the building. Without key building 0,
		/// the reward is collected without painting and dropped here.
		/// </summary>
		private IEnumerator<object> PaintBuildingAfterFlyingCan()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			if (collectedPaintCans != 10) {
				if (!paintBuildingBubbleVisible) {
					TogglePaintBuildingBubble();
					yield return paintBuilder["Bubble"];
				}
				GetCollectibleBubbleGroup(paintBuilder).RunAnimation("Get");
			} else {
				bool paintBuilding = cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0];
				if (paintBuilding)
					yield return CollectAndPaint();
				else {
					CollectPaintBuildingReward(paintBuilding);
					DropResources(paintBuilder["DropContainer"], GetPaintBuildingReward(), true);
				}
			}
		}

		/// <summary>
		/// Drops the reward and hides the builder at once. After 1.5 seconds it runs the painting
		/// part with hidePaintBuilder false, so the builder's hide and passport goal happen once.
		/// </summary>
		private IEnumerator<object> CollectAndPaint()
		{
			DropResources(paintBuilder["DropContainer"], GetPaintBuildingReward(), true);
			CollectPaintLadyReward();
			yield return 1.5f;
			yield return CollectPaintBuildingRewardTask(true, false);
		}

		/// <summary>
		/// Paint can goal over levels 0–9 with the same rules as CreateDiverGoal; the local
		/// collectedPaintCans shadows the field and is recomputed here.
		/// </summary>
		private void CreatePaintBuildingGoal()
		{
			int collectedPaintCans = CalcCollectedPaintCans();
			if (collectedPaintCans < 10) {
				Goal goal = goals.CreateGoalCollectible("PaintBank", GetPaintBuildingReward());
				goal.Text = "[872]Collect all paint cans";
				goal.Progress = (float)collectedPaintCans / 10f;
				goal.Clicked = delegate {
					if (!Camera.IsDraggingLocked) {
						int indexOfBullet = -1;
						for (int i = 0; i < 10; i++) {			
							if (GetTier (i) <= levels.GetKeyTier (i) && i < bullets.Count && bullets [i].GloballyVisible) {
								indexOfBullet = i;
								break;
							}
						}
						if (indexOfBullet != -1) {
							ZoomAndFlyToFromGoal (bullets [indexOfBullet]);
						} else {
							ZoomAndFlyToFromGoal (paintBuilder["DropContainer"]);
						}
					}
				};
			}
		}
		
		/// <summary>
		/// Handlers and the bubble are set up in every case, but state is restored only once key
		/// building 9 exists. Then a collected reward unlinks the builder and the water graphic.
		/// Otherwise the water-fill graphic is visible once key building 10 exists, and the builder
		/// is shown as Collecting with a goal. Before building 9 the status keeps its default
		/// value, and PipeBuilding_OnKeyBuildingConstructed brings the builder in.
		/// </summary>
		private void InitPipes()
		{
			OnBeforeGoldReward += PipeBuilding_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += PipeBuilding_OnKeyBuildingConstructed;
			CustomKeyBuildingClick += PipeBuilding_CustomKBClick;
			pipeBuilder = map["Level101-Pipes"];
			pipeBuilder["CharacterBtn"].DraggableClicked(PipesCharacterClick);
			pipeBuilder["BubbleXRed"].DraggableClicked(TogglePipeBuildingBubble);
			var bubbleGroup = GetCollectibleBubbleGroup(pipeBuilder);
			bubbleGroup["Text"].AsText().OverflowMode = TextOverflowMode.Overflow;
			SetupCollectibleBubbleRewardGroup(pipeBuilder, GetPipesReward(), 100);
			SetupCollectibleBubbleGroup(bubbleGroup, 4, "[873]We can't build next building without pipes. Lets find some!");
			var btnDummy = pipeBuilder.TryFind<Button>("BtnDummy");
			if (btnDummy != null)
				btnDummy.Draggable = true;

			if (cityData.KeyBuildings.Count > 9 && cityData.KeyBuildings[9]) {
				var buildingGraphic = map["Building_11Ani_FillWater"];
				if (The.Progress.SanFranciscoPipesRewardCollected) {
					pipeBuildingStatus = PipeBuildingStatus.Done;
					pipeBuilder.Unlink();
					buildingGraphic.Unlink();
				} else {
					buildingGraphic.Visible = cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10];
					collectedPipes = CalcCollectedPipes();
					pipeBuildingStatus = PipeBuildingStatus.Collecting;
					bubbleGroup["Counter"].Text = string.Format("{0} / 10", collectedPipes);
					bubbleGroup["CounterPrev"].Text = string.Format("{0} / 10", (collectedPipes - 1).Max(0));
					// The bubble keeps its initial look with no pipes and switches to Progress
					// from one pipe on.
					if (collectedPipes != 0)
						bubbleGroup.RunAnimation("Progress");
					if (UseLayersForCharacterBubbles())
						bubbleGroup.Parent.Layer = (int)LayersOrder.CharacterBubbles;
					pipeBuilder.RunAnimation("Shown");
					CreatePipeBuildingGoal();
					AfterLoad +=delegate {
						BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(100, true);
					};
				}
			}
		}

		/// <summary>
		/// Passes id 101 with a configured gold fallback.
		/// </summary>
		private Resources GetPipesReward()
		{
			return CollectibleResourcesOrDefault(101, The.Config.SFPipesRewardGold * Resources.GoldUnit);
		}

		/// <summary>
		/// Counts levels 100 through 109 whose tier is above their key tier, giving 0 to 10.
		/// </summary>
		private int CalcCollectedPipes()
		{
			int count = 0;
			for (int id = 100; id < 110; id++) {
				if (GetTier(id) > levels.GetKeyTier(id))
					count++;
			}
			return count;
		}

		/// <summary>
		/// The parameter named paintBuilding is passed on as applyPipes.
		/// </summary>
		void CollectPipeBuildingReward(bool paintBuilding = true, bool hideBuilder = true)
		{
			Root.Tasks.Add(CollectPipeBuildingRewardTask(paintBuilding, hideBuilder));
		}
		
		/// <summary>
		/// Mirrors CollectPaintBuildingRewardTask for Building_11Ani_FillWater, hiding
		/// Building_11Ani when it is present; hiding the builder adds the passport goal for key
		/// building 10.
		/// </summary>
		private IEnumerator<object> CollectPipeBuildingRewardTask(bool applyPipes, bool hidePipeBuilder = true)
		{
			if (applyPipes) {
				ZoomAndFlyTo(map["Building_11Ani_FillWater"], -1f, false, false);
				while (Camera.IsFlyingToViewTarget)
					yield return null;
			}
			The.Progress.SanFranciscoPipesRewardCollected = true;
			if (applyPipes) {
				var buildingGraphicWater = map["Building_11Ani_FillWater"];
				var buildingGraphicOld = map.TryFind<Widget>("Building_11Ani");
				if (buildingGraphicOld != null)
					buildingGraphicOld.Visible = false;
				buildingGraphicWater.Visible = true;
				buildingGraphicWater.RunAnimation("Start");
			}
			if (hidePipeBuilder) {
				pipeBuilder.RunAnimation("Hide");
				ShowUncompleteBulletsIfNecessary();
				CreateKBOpenPassportGoalIfNeeded(10);
			}
		}

		/// <summary>
		/// Same choice as the paint bubble: Def for zero pipes or after a key-building intro, else
		/// Progress.
		/// </summary>
		private void TogglePipeBuildingBubble(bool afterKeyBuilding)
		{
			pipeBuildingBubbleVisible = !pipeBuildingBubbleVisible;
			if (pipeBuildingBubbleVisible) {
				string animationName = "Progress" ;
				if (collectedPipes == 0 | afterKeyBuilding)
					animationName = "Def";
				GetCollectibleBubbleGroup(pipeBuilder).RunAnimation(animationName);
				pipeBuilder["Bubble"].RunAnimation("Show");
			} else
				pipeBuilder["Bubble"].RunAnimation("Hide");
		}

		/// <summary>
		/// Pays out only with all ten pipes and key building 10 built, so the applyPipes flag
		/// computed next is always true here; otherwise the click toggles the bubble.
		/// </summary>
		void PipesCharacterClick()
		{
			if (collectedPipes == 10 && cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10]) {
				bool paintBuilding = cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10];
				CollectPipeBuildingReward(paintBuilding);
			} else
				TogglePipeBuildingBubble();
		}

		void TogglePipeBuildingBubble()
		{
			TogglePipeBuildingBubble(false);
		}
		
		private bool PipeBuilding_CustomKBClick (int id)
		{
			return false;
		}
		
		/// <summary>
		/// Hides incomplete bullets on every key building. Building 10 with all ten pipes starts
		/// the water-fill reward and returns true. Building 9 shows the builder and moves it to
		/// Collecting, returning false.
		/// </summary>
		private bool PipeBuilding_OnKeyBuildingConstructed(int buildingId)
		{
			HideUncompleteBulletsIfNecessary();
			if (buildingId == 10 && collectedPipes == 10) {
				CollectPipeBuildingReward(true, true);
				return true;
			}
			if (buildingId == 9) {
				pipeBuilder.RunAnimation("Show");
				pipeBuildingStatus = PipeBuildingStatus.Collecting;
			}
			return false;
		}

		/// <summary>
		/// Acts only for completed key tiers of levels 100–109 and tags the dialog with the Pipe
		/// icon before the flight.
		/// </summary>
		private void PipeBuilding_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (pipeBuildingStatus == PipeBuildingStatus.NonExistent)
				return;
			if (!completedKeyTier)
				return;
			if (!(level >= 100 && level < 110))
				return;
			dialog.SetTierReward("Pipe");
			pipeBuilder.RunAnimation("Shown");
			GetCollectibleBubbleGroup(pipeBuilder).RunAnimation(pipeBuildingStatus == PipeBuildingStatus.Done ? "Progress" : "BeforeGet");
			OnAfterGoldReward += () => RunFlyingPipe(level, () => {
					Root.Tasks.Add(PipeBuildingAfterFlyingPipe());
			});
		}

		/// <summary>
		/// Pipe builder's bubble intro: waits for the top dialog and flies to the bubble target
		/// with dragging locked. It then opens the bubble in its Def look and animates the bullets
		/// of block 100.
		/// </summary>
		private IEnumerator<object> ShowPipeBuildingGuyTask()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			Camera.ResetDragging();
			Camera.LockDragging();
			ZoomAndFlyTo(pipeBuilder["BubbleCameraTarget"], MapScaleBubble, false, false);
			while (Camera.IsFlyingToViewTarget)
				yield return null;
			Camera.UnlockDragging();
			if (!pipeBuildingBubbleVisible)
				TogglePipeBuildingBubble(true);
			BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(100, true);
		}

		/// <summary>
		/// Same flight and camera follow as RunFlyingOxygenTanks, using PipeFlyingGroup.
		/// </summary>
		private void RunFlyingPipe(int level, Action stopHandler)
		{
			var group = map["PipeFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position, null);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false, false, true, false, true);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped +=delegate {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false, false, true, false, true);
			};
		}

		/// <summary>
		/// At ten pipes with key building 10, the bubble is closed first and CollectAndUpgrade
		/// handles the drop and the fill. Without building 10, the reward is collected without the
		/// fill and dropped here.
		/// </summary>
		private IEnumerator<object> PipeBuildingAfterFlyingPipe()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			if (collectedPipes != 10) {
				if (!pipeBuildingBubbleVisible) {
					TogglePipeBuildingBubble();
					yield return pipeBuilder["Bubble"];
				}
				GetCollectibleBubbleGroup(pipeBuilder).RunAnimation("Get");
			} else {
				bool paintBuilding = cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10];
				if (paintBuilding) {
					if (pipeBuildingBubbleVisible)
						TogglePipeBuildingBubble();
					yield return CollectAndUpgrade();
				} else {
					CollectPipeBuildingReward(paintBuilding, true);
					DropResources(pipeBuilder["DropContainer"], GetPipesReward(), true);
				}
			}
		}

		/// <summary>
		/// Marks the pipe reward as collected; the building water
		/// fill runs 1.5 s later without hiding the builder twice.
		/// </summary>
		private IEnumerator<object> CollectAndUpgrade()
		{
			// The first call queues a separate task that, with applyPipes false, sets the flag and
			// hides the builder by itself; the flag is also set here directly.
			CollectPipeBuildingReward(false, true);
			DropResources(pipeBuilder["DropContainer"], GetPipesReward(), true);
			The.Progress.SanFranciscoPipesRewardCollected = true;
			yield return 1.5f;
			yield return CollectPipeBuildingRewardTask(true, false);
		}

		/// <summary>
		/// Pipe goal over levels 100–109 with the same progress and click rules as CreateDiverGoal.
		/// </summary>
		private void CreatePipeBuildingGoal()
		{
			int collectedPipes = CalcCollectedPipes();
			if (collectedPipes < 10) {
				Goal goal = goals.CreateGoalCollectible ("Pipe", GetPipesReward ());
				goal.Text = "[890]Collect all pipes";
				goal.Progress = (float)collectedPipes / 10f;
				goal.Clicked = delegate {
					if (!Camera.IsDraggingLocked) {
						int indexOfBullet = -1;
						for (int i = 100; i < 110; i++) {			
							if (GetTier (i) <= levels.GetKeyTier (i) && i < bullets.Count && bullets [i].GloballyVisible) {
								indexOfBullet = i;
								break;
							}
						}
						if (indexOfBullet != -1) {
							ZoomAndFlyToFromGoal (bullets [indexOfBullet]);
						} else {
							ZoomAndFlyToFromGoal (pipeBuilder["DropContainer"]);
						}
					}
				};
			}
		}
		
		
		/// <summary>
		/// Restores the tourist over levels 70–79 and key building 6. Done plays the Done
		/// animation. Ten keys put it in Reward and hook the TakeCoins marker to drop the reward
		/// when an animation on touristRoot reaches it. Below ten keys it is Collecting with a goal
		/// once building 6 exists, and hidden otherwise.
		/// </summary>
		private void InitTourist()
		{
			OnBeforeGoldReward += Tourist_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += Tourist_OnKeyBuildingConstructed;
			collectedKeys = CalcCollectedKeys();
			touristRoot = map["Level71-Tourist"];
			touristRoot["CharacterBtn"].DraggableClicked(OnTouristClick);
			touristRoot["BubbleXRed"].DraggableClicked(OnTouristClick);
			var btnDummy = touristRoot.TryFind<Button>("BtnDummy");
			if (btnDummy != null)
				btnDummy.Draggable = true;
			if (The.Progress.SanFranciscoTouristRewardCollected) {
				touristStatus = TouristStatus.Done;
				touristRoot.RunAnimation("Done");
			} else {
				var reward = GetTouristReward();
				var bubbleGroup = GetCollectibleBubbleGroup(touristRoot);
				SetupCollectibleBubbleGroup(bubbleGroup, 3, "[876]Help me, I'm tourist and I'm stuck in the cell");
				SetupCollectibleBubbleRewardGroup(touristRoot, reward, 70);
				bubbleGroup.RunAnimation("Progress");
				touristRoot["Counter"].Text = string.Format("{0} / 10", collectedKeys);
				touristRoot["CounterPrev"].Text = string.Format("{0} / 10", (collectedKeys - 1).Max(0));
				if (UseLayersForCharacterBubbles())
					bubbleGroup.Parent.Layer = (int)LayersOrder.CharacterBubbles;
				if (collectedKeys == 10) {
					touristStatus = TouristStatus.Reward;
					touristRoot.Markers["TakeCoins"].CustomAction = delegate {
						DropResources(touristRoot["DropContainer"], reward, true);
					};
				} else {
					if (cityData.KeyBuildings.Count > 6 && cityData.KeyBuildings[6]) {
						touristStatus = TouristStatus.Collecting;
						touristRoot.RunAnimation("Shown");
						
						CreateTouristGoal();

						AfterLoad +=delegate {
							BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(70, true);
						};
					} else {
						touristStatus = TouristStatus.NotShownYet;
						touristRoot.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Passes id 71 with a configured gold fallback.
		/// </summary>
		private Resources GetTouristReward()
		{
			return CollectibleResourcesOrDefault(71, The.Config.SFTouristRewardGold * Resources.GoldUnit);
		}

		/// <summary>
		/// Counts levels 70 through 79 whose tier is above their key tier, giving 0 to 10.
		/// </summary>
		private int CalcCollectedKeys()
		{
			int count = 0;
			for (int id = 70; id < 80; id++) {
				if (GetTier(id) > levels.GetKeyTier(id))
					count++;
			}
			return count;
		}

		void OnTouristClick()
		{
			touristBubbleVisible = !touristBubbleVisible;
			touristRoot["Bubble"].RunAnimation(touristBubbleVisible ? "Show" : "Hide");
		}

		/// <summary>
		/// Reveals the tourist when building 6 is built while it is still hidden, and otherwise
		/// returns false with nothing changed.
		/// </summary>
		private bool Tourist_OnKeyBuildingConstructed(int buildingId)
		{
			if (!(buildingId == 6 && touristStatus == TouristStatus.NotShownYet))
				return false;
			touristStatus = TouristStatus.Collecting;
			touristRoot.Visible = true;
			GetCollectibleBubbleGroup(touristRoot).RunAnimation("Def");
			Root.Tasks.Add(ShowTouristTask());
			CreateTouristGoal();
			BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(70, true);
			return true;
		}

		/// <summary>
		/// Same intro as the diver's: waits for the top dialog, flies to the bubble target with
		/// dragging locked, waits for Show, then opens the bubble if it is closed.
		/// </summary>
		private IEnumerator<object> ShowTouristTask()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			Camera.ResetDragging();
			Camera.LockDragging();
			ZoomAndFlyTo(touristRoot["BubbleCameraTarget"], MapScaleBubble, false, false);
			while (Camera.IsFlyingToViewTarget)
				yield return null;
			touristRoot.RunAnimation("Show");
			yield return touristRoot;
			Camera.UnlockDragging();
			if (!touristBubbleVisible)
				OnTouristClick();
		}

		/// <summary>
		/// Acts only on completed key tiers of levels 70–79 while the tourist is Collecting or
		/// Reward. It tags the dialog with GoldKey and, when at least one key counts, defers the
		/// flight until after the payout.
		/// </summary>
		private void Tourist_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (!completedKeyTier)
				return;
			if (!(touristStatus == TouristStatus.Collecting || touristStatus == TouristStatus.Reward))
				return;
			if (level < 70 || level >= 80)
				return;
			dialog.SetTierReward("GoldKey");
			if (CalcCollectedKeys() <= 0)
				return;
			touristRoot.Visible = true;
			touristRoot.RunAnimation("Shown");
			GetCollectibleBubbleGroup(touristRoot).RunAnimation(touristStatus == TouristStatus.Reward ? "Progress" : "BeforeGet");
			OnAfterGoldReward += () => RunFlyingKeys(level, () => {
					Root.Tasks.Add(TouristAfterFlyingKeys());
			});
		}

		/// <summary>
		/// Same flight and camera follow as RunFlyingOxygenTanks, using KeyFlyingGroup.
		/// </summary>
		private void RunFlyingKeys(int level, Action stopHandler)
		{
			var group = map["KeyFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position, null);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false, false, true, false, true);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped +=delegate {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false, false, true, false, true);
			};
		}

		/// <summary>
		/// In Reward it plays Open and sets the collected flag. The coins come from the TakeCoins
		/// marker action, when InitTourist has wired it.
		/// </summary>
		private IEnumerator<object> TouristAfterFlyingKeys()
		{
			for (;;) {
				if (IsTopDialog())
					break;
				yield return null;
			}
			if (touristStatus != TouristStatus.Reward) {
				if (!touristBubbleVisible) {
					OnTouristClick();
					yield return touristRoot["Bubble"];
				}
				GetCollectibleBubbleGroup(touristRoot).RunAnimation(touristStatus == TouristStatus.Reward ? "Done" : "Get");
			} else {
				touristRoot.RunAnimation("Open");
				The.Progress.SanFranciscoTouristRewardCollected = true;
			}
		}

		/// <summary>
		/// GoldKey goal over levels 70–79 with the same rules as CreateDiverGoal, falling back to
		/// the tourist's DropContainer.
		/// </summary>
		private void CreateTouristGoal()
		{
			int collectedKeys = CalcCollectedKeys();
			if (collectedKeys < 10) {
				Goal goal = goals.CreateGoalCollectible ("GoldKey", GetTouristReward ());
				goal.Text = "[891]Get all keys";
				goal.Progress = (float)collectedKeys / 10f;
				goal.Clicked = delegate {
					if (!Camera.IsDraggingLocked) {
						int indexOfBullet = -1;
						for (int i = 70; i < 80; i++) {			
							if (GetTier (i) <= levels.GetKeyTier (i) && i < bullets.Count && bullets [i].GloballyVisible) {
								indexOfBullet = i;
								break;
							}
						}
						if (indexOfBullet != -1) {
							ZoomAndFlyToFromGoal(bullets [indexOfBullet]);
						} else {
							ZoomAndFlyToFromGoal (touristRoot["DropContainer"]);
						}
					}
				};
			}
		}
		
		/// <summary>
		/// Gift box on road 88, tracked by id in AcceptedMapOffers. Once accepted, the spot plays
		/// Done under a 150 view culler and the tanker is removed. After level 87 is completed at
		/// tier 2, the tanker waits for BtnOpenBox. Otherwise the spot stays Unwatched and the
		/// tanker is removed.
		/// </summary>
		private void CreateSanFranciscoRoad88()
		{
			var spot = map["Level88-Spot"];
			var ani = map["Level88-Tanker"];
			string id = "SanFranciscoLevel88Present";
			// Five green gems unless GiftResourcesOrDefault supplies another amount for 88.
			var gift = GiftResourcesOrDefault(88, 5 * Resources.GreenGemUnit);
			AddBoxResourceLocation(88, "SanFranciscoLevel88Present", spot, gift);
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				spot.RunAnimation("Done");
				MapViewCullerHelper.AttachViewCuller(spot, 150f);
				ani.Unlink();
			} else if (cityData.IsLevelCompleted(87, 2)) {
				// The button is unlinked on the first click so TakeBonus cannot be restarted. The
				// stop handler re-checks the id so the gift drops once, and after 3 seconds the
				// spot plays Check.
				ani["BtnOpenBox"].Clicked = delegate {
					ani["BtnOpenBox"].Unlink();
					ani.RunAnimation("TakeBonus");
					ani.AnimationStopped += delegate {
						if (!The.Progress.AcceptedMapOffers.Contains(id)) {
							The.Progress.AcceptedMapOffers.Add(id);
							DropResources(ani["DropContainer"], gift, true);
							RefreshPassportGoals();
							Root.Tasks.Add(Toolbox.Timer(3f, delegate {
									spot.RunAnimation("Check");
									MapViewCullerHelper.AttachViewCuller(spot, 150f);
							}));
						}
					};
				};
				// When progress has just advanced on branch 87, the Start sequence plays and ends
				// with the spot in Watch. Otherwise the spot waits and the tanker shows Stopped.
				if (progressAdvancedBranch == 87) {
					spot.RunAnimation("Unwatched");
					StartAnimatedSequence(ani, delegate {
						StopAnimatedSequence();
						spot.RunAnimation("Watch");
					}, "Start");
				} else {
					spot.RunAnimation("Waiting");
					ani.RunAnimation("Stopped");
				}
			} else {
				spot.RunAnimation("Unwatched");
				MapViewCullerHelper.AttachViewCuller(spot, 150f);
				ani.Unlink();
			}
		}

		/// <summary>
		/// Tech-for-gem offer at level 8, priced by RequiresResources for id 8 both on the label
		/// and at purchase. Once accepted it shows Done. Before level 7 tier 2 is completed it
		/// stays Hidden. After that, Btn toggles the deal bubble and BtnClose closes it, all
		/// through the local bubbleVisible captured by every lambda. The resource location is
		/// registered whenever the offer is not accepted, hidden or not.
		/// </summary>
		private void CreateSanFranciscoGemOffer8()
		{
			var offerRoot = map["Level8-4GemOffer"];
			string offerId = "SanFranciscoGemOffer84";
			var techPrice = RequiresResources(8, Resources.TechUnit * The.Config.SFGemGuy8WantsTech);
			offerRoot["Price"].Text = techPrice.Tech.Localize();
			MapViewCullerHelper.AttachViewCuller(offerRoot, 800f);
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else {
				if (!cityData.IsLevelCompleted(7, 2)) {
					offerRoot.RunAnimation("Hidden");
				} else {
					offerRoot.RunAnimation("Shown");
					bool bubbleVisible = false;
					offerRoot["Btn"].DraggableClicked(() => {
						bubbleVisible = !bubbleVisible;
						offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
					});
					offerRoot["BtnClose"].DraggableClicked(() => {
						if (bubbleVisible) {
							bubbleVisible = false;
							offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
						}
					});
					(offerRoot["BtnDummy"] as Button).Draggable = true;
					// Re-checks acceptance so repeated taps buy only once. With enough tech in
					// SanFranciscoData it records the id, subtracts the cost, drops one gem, hides
					// the offer after 2 s and reports the transaction. Otherwise it passes the
					// shortfall, cost minus held (cost 30 with 12 held gives 18), to
					// HandleLackOfResources and plays NotEnough.
					offerRoot["BtnOk"].Clicked += delegate {
						if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
							Resources cost = RequiresResources(8, Resources.TechUnit * The.Config.SFGemGuy8WantsTech);
							if (The.Progress.SanFranciscoData.TechResources >= cost.Tech) {
								The.Progress.AcceptedMapOffers.Add(offerId);
								The.Progress.SanFranciscoData.TechResources -= cost.Tech;
								RefreshMoneyAndResources(false, RefreshFlags.Tech);
								DropResources(offerRoot["DropContainer"], 1, 1, FlyResourceType.GreenGem, true);
								RefreshPassportGoals();
								offerRoot["DealBubble"].RunAnimation("Hide");
								bubbleVisible = false;
								ZoomAndFlyTo(offerRoot["DropContainer"], MapScaleMin, false, false);
								Root.Tasks.Add(Toolbox.Timer(2f, () => offerRoot.RunAnimation("Hide")));
								offerRoot["Btn"].Clicked = null;
								Kontagent.FireEvent("8", 1, 1, "story", city.KontagentName(), "offer_collected", new Tuple<int, int, int, int>(cityData.ArtResources, cityData.TechResources, cityData.ScienceResources, cityData.Resources.GreenGem));
								DataTracking.FireEventResourceTransaction(0, 0, cost.Tech, 0, 0, 0, 0, 1, 0, 0, 0, 0, _purchase_reason: "spot", _purchase_location_city: city);
							} else {
								Resources deficit = new Resources(0, cost.Tech - The.Progress.SanFranciscoData.TechResources, 0, 0);
								HandleLackOfResources(deficit, "map_offer");
								offerRoot["NotEnough"].RunAnimation("Start");
							}
						}
					};
					// Before the gold reward of level 8, sublevel 3, bunch 1, the offer hides.
					// After the payout it plays Show, and when that animation stops the bubble is
					// forced open if it was closed.
					OnBeforeGoldReward += (level, subLevel, goldBunch, completedKeyTier, dialog) => {
						if (level == 8 && subLevel == 3 && goldBunch == 1) {
							offerRoot.RunAnimation("Hidden");
							Action showHandler = null;
							showHandler = () => {
								if (!bubbleVisible) {
									bubbleVisible = true;
									offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
								}
							};
							OnAfterGoldReward += delegate {
								offerRoot.RunAnimation("Show");
								offerRoot.AnimationStopped += showHandler;
							};
						}
					};
				}
				AddOfferResourceLocation(8, offerId, offerRoot, Resources.GreenGemUnit);
			}
		}

		/// <summary>
		/// Same flow as the level 8 offer, but paid in art for two gems. It is shown after level 90
		/// tier 0 is completed and replayed around the gold reward of level 90, sublevel 0, bunch
		/// 1.
		/// </summary>
		private void CreateSanFranciscoGemOffer91()
		{
			var offerRoot = map["Level91-2GemOffer"];
			string offerId = "SanFranciscoGemOffer91";
			var artPrice = RequiresResources(91, Resources.ArtUnit * The.Config.SFGemsHippie91WantsArt);
			offerRoot["Price"].Text = artPrice.Art.Localize();
			MapViewCullerHelper.AttachViewCuller(offerRoot, 800f);
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else {
				if (!cityData.IsLevelCompleted(90, 0)) {
					offerRoot.RunAnimation("Hidden");
				} else {
					offerRoot.RunAnimation("Shown");
					var bubbleVisible = false;
					offerRoot["Btn"].DraggableClicked(() => {
						bubbleVisible = !bubbleVisible;
						offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
					});
					offerRoot["BtnClose"].DraggableClicked(() => {
						if (bubbleVisible) {
							bubbleVisible = false;
							offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
						}
					});
					(offerRoot["BtnDummy"] as Button).Draggable = true;
					offerRoot["BtnOk"].Clicked += () => {
						if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
							Resources cost = RequiresResources(91, Resources.ArtUnit * The.Config.SFGemsHippie91WantsArt);
							if (The.Progress.SanFranciscoData.ArtResources >= cost.Art) {
								The.Progress.AcceptedMapOffers.Add(offerId);
								The.Progress.SanFranciscoData.ArtResources -= cost.Art;
								RefreshMoneyAndResources(false, RefreshFlags.Art);
								DropResources(offerRoot["DropContainer"], 2, 2, FlyResourceType.GreenGem, true);
								RefreshPassportGoals();
								offerRoot["DealBubble"].RunAnimation("Hide");
								bubbleVisible = false;
								ZoomAndFlyTo(offerRoot["DropContainer"], MapScaleMin, false, false);
								Root.Tasks.Add(Toolbox.Timer(2f, () => offerRoot.RunAnimation("Hide")));
								offerRoot["Btn"].Clicked = null;
								Kontagent.FireEvent("91", 1, 1, "story", city.KontagentName(), "offer_collected", new Tuple<int, int, int, int>(cityData.ArtResources, cityData.TechResources, cityData.ScienceResources, cityData.Resources.GreenGem));
								DataTracking.FireEventResourceTransaction(0, 0, cost.Art, 0, 0, 0, 0, 2, 0, 0, 0, 0, _purchase_reason: "spot", _purchase_location_city: city);
							} else {
								// The shortfall is cost minus held art, placed in a different
								// Resources slot from the tech shortfall of the level 8 offer.
								Resources deficit = new Resources(0, 0, 0, cost.Art - The.Progress.SanFranciscoData.ArtResources);
								HandleLackOfResources(deficit, "map_offer");
								offerRoot["NotEnough"].RunAnimation("Start");
							}
						}
					};
					OnBeforeGoldReward += (level, subLevel, goldBunch, completedKeyTier, dialog) => {
						if (level == 90 && subLevel == 0 && goldBunch == 1) {
							offerRoot.RunAnimation("Hidden");
							Action showHandler = null;
							showHandler = () => {
								if (!bubbleVisible) {
									bubbleVisible = true;
									offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
								}
							};
							OnAfterGoldReward += delegate {
								offerRoot.RunAnimation("Show");
								offerRoot.AnimationStopped += showHandler;
							};
						}
					};
				}
				AddOfferResourceLocation(91, offerId, offerRoot, Resources.GreenGemUnit * 2);
			}
		}

	}
}
