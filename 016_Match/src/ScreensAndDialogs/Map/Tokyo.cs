/*
 * Builds the Tokyo city map: the greeting, music and arrival path, four collectible characters
 * that each gather ten pieces from one band of levels, and a set of one-time map offers and reward
 * spots. The dozer, green gem guy, robot and train station each follow the same cycle: Init reads
 * saved progress and picks a status, a key-building handler reveals the character, a
 * before-gold-reward handler sets the piece shown in the claim dialog, and an after-gold-reward
 * step animates the piece toward the character. Each character keeps a root widget, a status and a
 * bubble-visible flag, and this status gates every handler. The cutscenes and camera moves run as
 * tasks that wait until the map is the top dialog. One-time offers are recorded in
 * The.Progress.AcceptedMapOffers, and each one checks that set again before it pays out.
 */
using Lime;
using Match.Common;
using Match.Dialogs;
using Match.Progression;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Match.Widgets;
using RaveSDK.Core.Cubes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public class Tokyo : Map
	{
		/// <summary>
		/// Adds the Tokyo offers to the city's event list and builds their map widgets after the
		/// base events.
		/// </summary>
		new public class Events : Map.CityEvents
		{
			/// <summary>
			/// The Tokyo widgets are created after base.CreateEvents has run.
			/// </summary>
			public override void CreateEvents()
			{
				base.CreateEvents();
				var m = (Tokyo)this.m;
				m.CreateTokyoEvents();
			}

			/// <summary>
			/// Appends one entry per Tokyo offer. Each entry counts as completed once its offer id
			/// is in AcceptedMapOffers. The LevelIndex values 48, 93, 7 and 12 match the level
			/// indices that CreateTokyoRoad49, CreateTokyoRoad94 and the two resource offers check
			/// before they show.
			/// </summary>
			public override List<Map.CityEvents.Info> EnumerateEvents(GameProgress progress)
			{
				var events = base.EnumerateEvents(progress);
				events.AddRange(new[] {
					new Map.CityEvents.Info {
						LevelIndex = 48,
						Completed = progress.AcceptedMapOffers.Contains("TokyoLevel49Present"),
						HintArea = map.FindSafe("Level49-3Spot", "BtnOpenBox")
					},
					new Map.CityEvents.Info {
						LevelIndex = 93,
						Completed = progress.AcceptedMapOffers.Contains("TokyoLevel94Present"),
						HintArea = map.FindSafe("Level94-4Unlock", "BtnActivate")
					},
					new Map.CityEvents.Info {
						LevelIndex = 7,
						Completed = progress.AcceptedMapOffers.Contains("TokyoGemOffer"),
						HintArea = map.FindSafe("Level8-2GemOffer", "Btn")
					},
					new Map.CityEvents.Info {
						LevelIndex = 12,
						Completed = progress.AcceptedMapOffers.Contains("TokyoManekiNekoReward"),
						HintArea = map.FindSafe("Level13ManekiNeko", "Btn")
					},
				});
				return events;
			}
		}
		
		/// <summary>
		/// Per-character state: the root widget under the map, the lifecycle status, and whether
		/// the speech bubble is currently toggled open. Only the click handlers flip the bubble
		/// flags.
		/// </summary>
		private Widget dozerRoot;
		private DozerStatus dozerStatus;
		private bool dozerBubbleVisible;

		private Widget gggRoot;
		private GGGStatus gggStatus;
		private bool gggBubbleVisible;

		private Widget robotRoot;
		private RobotStatus robotStatus;
		private bool robotBubbleVisible;
		/// <summary>
		/// Set in memory when the robot is Done but the saved reward is still pending. The next
		/// robot click then hands out the reward instead of toggling the bubble.
		/// </summary>
		private bool robotRewardPending;

		private Widget trainStationRoot;
		private TrainStationStatus trainStationStatus;
		private bool trainStationBubbleVisible;

		/// <summary>
		/// True while the level-96 cutscene has not been accepted.
		/// AreUncompletedBulletsShouldBeHidden reads it, so uncompleted bullets stay hidden until
		/// the cutscene ends.
		/// </summary>
		private bool bulletsLockedByTokyoBridge;
	
		enum Collectibles
		{
			GreenGemGuy,
			TrainStation,
			Robot,
		}

		protected override bool AnOldCity { get { return true; } }

		protected override void SetupControls()
		{
			base.SetupControls();
			// custom branch animation order for tokyo
			AnimateBranchBullet(71, 2, 1);
		}

		/// <summary>
		/// The async setup path repeats the same Tokyo branch animation order as SetupControls, so
		/// both ways of setting up give the same result.
		/// </summary>
		protected override System.Collections.Generic.IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			// custom branch animation order for tokyo
			AnimateBranchBullet(71, 2, 1);
		}

		/// <summary>
		/// Folder precedence: UseNewTokyo is checked first, then the Shanghai replacement, then the
		/// default Tokyo voice folder.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder(CityExtensions.UseNewTokyo ? "TokyoNew/Welcome" : Toolbox.TokyoReplacedWithShanghai() ? "Shanghai/Welcome" : "Tokyo/Welcome");
		}

		/// <summary>
		/// Unlike PlayGreetings, this checks the Shanghai replacement before UseNewTokyo. The base
		/// city music plays only when neither flag is set.
		/// </summary>
		protected override void PlayCityMusic()
		{
			if (Toolbox.TokyoReplacedWithShanghai())
			{
				PlayMusicSafe("Shanghai/Map");
				return;
			}
			if (CityExtensions.UseNewTokyo)
			{
				PlayMusicSafe("TokyoNew/Map");
				return;
			}
			base.PlayCityMusic();
		}

		protected override string ArrivalAnimationName { get { return "PlaneAni"; } }

		/// <summary>
		/// Only the start point is placed. The end point is left as it was passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3.128352f, 4.959069f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// The dozer exists only on the old Tokyo layout. Each Init subscribes its handlers to the
		/// shared gold-reward and key-building events, so all characters see every tier completion
		/// and filter on their own level range.
		/// </summary>
		protected override void CreateCollectibles()
		{
			if (!CityExtensions.UseNewTokyo)
				InitDozer();
			InitGreenGemGuy();
			InitRobot();
			InitTrainStation();
		}

		/// <summary>
		/// numTokyoTiers is Levels.Count / 10 - 1, so it equals 1 for 20 to 29 unlocked levels.
		/// While the dozer is still building in that range, or while the bridge cutscene is
		/// pending, uncompleted bullets are hidden.
		/// </summary>
		protected override bool AreUncompletedBulletsShouldBeHidden()
		{
			var numTokyoTiers = cityData.Levels.Count / 10 - 1;
			return base.AreUncompletedBulletsShouldBeHidden()
				|| dozerStatus == DozerStatus.Building && numTokyoTiers == 1
				|| bulletsLockedByTokyoBridge;
		}

		/// <summary>
		/// Wires the dozer to levels 10 to 19 and to key building 0. Key building 1 is intercepted
		/// while any dozer is missing.
		/// </summary>
		private void InitDozer()
		{
			OnBeforeGoldReward += Dozer_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += Dozer_OnKeyBuildingConstructed;
			CustomKeyBuildingClick += Dozer_CustomKBClick;
			// A count of 4 shows "4 / 10" on Counter and "3 / 10" on CounterPrev. Max(0) keeps
			// CounterPrev at "0 / 10" when nothing is collected.
			var dozersCollected = CalcCollectedDozers();
			dozerRoot = map["Level11HurricaneAni"];
			dozerRoot["CharacterBtn"].DraggableClicked(OnDozerCharacterClick);
			dozerRoot["BubbleXRed"].DraggableClicked(OnDozerCharacterClick);
			// BtnDummy is optional here, unlike on the robot and the train station, where it is
			// cast and used directly.
			var dummy = dozerRoot.TryFind<Button>("BtnDummy");
			if (dummy != null)
				dummy.Draggable = true;
			var bubble = GetCollectibleBubbleGroup(dozerRoot);
			bubble.RunAnimation("Progress", null);
			if (UseLayersForCharacterBubbles())
				bubble.Parent.Layer = 9;
			dozerRoot["Counter"].Text = string.Format("{0} / 10", dozersCollected);
			dozerRoot["CounterPrev"].Text = string.Format("{0} / 10", (dozersCollected - 1).Max(0));
			// Status choice: all ten collected hides the dozer as Done. A built key building 0
			// resumes Building at the animation named after the count. Otherwise the dozer stays
			// hidden until Dozer_OnKeyBuildingConstructed reveals it.
			if (dozersCollected == 10) {
				dozerStatus = DozerStatus.Done;
				dozerRoot.Visible = false;
			} else if (cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0]) {
				dozerStatus = DozerStatus.Building;
				dozerRoot.RunAnimation(dozersCollected.ToString(), null);
				dozerRoot["CharacterGroup"].RunAnimation("Shown", null);
				CreateDozerGoal();
				AfterLoad += () => AnimateBullets(10, true);
			} else {
				dozerStatus = DozerStatus.NotShownYet;
				dozerRoot.Visible = false;
			}
		}

		/// <summary>
		/// A piece counts as collected when a level's current tier is above its key tier. For
		/// example, levels 10 to 13 past their key tier and the rest not yet past give 4. The green
		/// shard, robot and wagon counters use the same rule on levels 20, 110 and 60 onward.
		/// </summary>
		private int CalcCollectedDozers()
		{
			return Enumerable.Range(10, 10).Count(lvl => GetTier(lvl) > levels.GetKeyTier(lvl));
		}
		
		/// <summary>
		/// Opening the bubble while building first resets its group to "Progress", so it never
		/// reopens showing a stale Get animation. Closing skips the reset.
		/// </summary>
		private void OnDozerCharacterClick()
		{
			if (!dozerBubbleVisible && dozerStatus == DozerStatus.Building) {
				GetCollectibleBubbleGroup(dozerRoot).RunAnimation("Progress", null);
			}
			dozerBubbleVisible = !dozerBubbleVisible;
			dozerRoot["Bubble"].RunAnimation(dozerBubbleVisible ? "Show" : "Hide", null);
		}
		
		/// <summary>
		/// Returns true only when key building 0 first appears while the dozer is unseen. It then
		/// reveals the dozer through a cutscene task and creates its goal.
		/// </summary>
		private bool Dozer_OnKeyBuildingConstructed(int buildingId)
		{
			if (buildingId == 0 && dozerStatus == DozerStatus.NotShownYet) {
				dozerStatus = DozerStatus.Building;
				tasks.Add(ShowDozerManTask());
				CreateDozerGoal();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Waits until the map is on top, locks dragging, fades out, shows the dozer with its own
		/// camera and bullet lock, then plays its animation sequence. Dragging is released and the
		/// bubble forced open only after that sequence finishes.
		/// </summary>
		private IEnumerator<object> ShowDozerManTask()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			Root.RunAnimation("FadeOut", null);
			yield return Root;
			dozerRoot.Visible = true;
			dozerRoot.RunAnimation("Show", null);
			camera = dozerRoot["Camera"];
			LockBullets(BulletLockKey.AnimationSequence, null);
			Root.RunAnimation("FadeInCutscene", null);
			yield return HandleAnimationSequence(dozerRoot);
			lockDragging = false;
			if (!dozerBubbleVisible) {
				GetCollectibleBubbleGroup(dozerRoot).RunAnimation("Def", null);
				dozerRoot["Bubble"].RunAnimation("Show", null);
				dozerBubbleVisible = true;
			}
		}
		
		/// <summary>
		/// Runs before the gold reward dialog pays out. A key-tier finish on levels 10 to 19 makes
		/// the dialog show a dozer. The map then shows the previous count's pose, so the
		/// after-reward step can animate the move to the new count.
		/// </summary>
		private void Dozer_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			// Skipped while NotShownYet, so tier completions before key building 0 award no dozer
			// visuals.
			if (completedKeyTier && dozerStatus != DozerStatus.NotShownYet && level >= 10 && level < 20) {
				dialog.SetTierReward("Dozer");
				var dozersCollected = CalcCollectedDozers();
				// The count already includes this tier, so for a first dozer the pose named "0" is
				// shown here and "1move" plays afterwards.
				if (dozersCollected > 0) {
					dozerRoot.Visible = true;
					dozerRoot.RunAnimation((dozersCollected - 1).ToString());
					dozerRoot["CharacterGroup"].RunAnimation("Shown");
					GetCollectibleBubbleGroup(dozerRoot).RunAnimation(dozersCollected < 10 ? "BeforeGet" : "Progress");
					dozerStatus = DozerStatus.Building;
					HideUncompleteBulletsIfNecessary();
					// Deferred until the reward dialog finishes, so the camera flight does not
					// start behind the dialog.
					OnAfterGoldReward += () => tasks.Add(AdvanceVisualDozerProgress());
				}
			}
		}
		
		/// <summary>
		/// Flies to the dozer, plays the "&lt;count&gt;move" animation and marks Done at ten. If
		/// the dozers are still incomplete or key building 1 is not built, it opens the bubble and
		/// plays Get or Done. Otherwise it reveals the hidden bullets.
		/// </summary>
		private IEnumerator<object> AdvanceVisualDozerProgress()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			ZoomAndFlyTo(dozerRoot["DozerCameraTarget"], MapScaleMin, false);
			while (flyingToViewTarget)
				yield return 0;
			// Recomputed here rather than captured, because more tiers may have completed before
			// this task gets to run.
			var dozersCollected = CalcCollectedDozers();
			if (dozersCollected > 0) {
				dozerRoot.RunAnimation(dozersCollected + "move");
				yield return dozerRoot;
			}
			if (dozersCollected == 10)
				dozerStatus = DozerStatus.Done;
			// A short pause after the move animation before the camera moves again.
			yield return 0.6f;
			// keep collectible onscreen or show bullets
			var show = cityData.KeyBuildings.Count > 1 && cityData.KeyBuildings[1];
			// The bubble is shown unless all ten are collected and key building 1 is built. Only
			// in that last case are the next bullets revealed.
			if (dozersCollected < 10 || !show) {
				if (!dozerBubbleVisible)
					OnDozerCharacterClick();
				ZoomAndFlyTo(dozerRoot["BubbleCameraTarget"], -1, false);
				while (flyingToViewTarget)
					yield return 0;
				GetCollectibleBubbleGroup(dozerRoot).RunAnimation(dozersCollected < 10 ? "Get" : "Done");
			} else {
				ShowUncompleteBulletsIfNecessary(true);
			}
			lockDragging = false;
		}
		
		/// <summary>
		/// Lists levels 10 to 19 whose dozer is still missing, and creates no goal when none are
		/// missing.
		/// </summary>
		private void CreateDozerGoal()
		{
			var levelsList = new List<int>();
			for (int lvl = 10; lvl < 20; ++lvl)
				if (GetTier(lvl) <= levels.GetKeyTier(lvl))
					levelsList.Add(lvl);
			if (levelsList.Count > 0) {
				var goal = goals.CreateGoalCollectible("Dozer", Resources.Zero);
				goal.Text = "[644]Get all dozers";
				// Progress is the collected fraction. With 3 levels left the goal shows 1 - 3/10 =
				// 0.7.
				goal.Progress = 1 - levelsList.Count / 10f;
				// The closure captures the list built here, so the goal flies to the first missing
				// level as of creation time, and does nothing while dragging is locked.
				goal.Clicked = () => {
					if (!lockDragging)
						ZoomAndFlyToFromGoal(bullets[levelsList[0]], false);
				};
			}
		}
		
		/// <summary>
		/// Clicking key building 1 while fewer than ten dozers are collected shows the dozer hint
		/// instead, and the method returns true only in that case.
		/// </summary>
		private bool Dozer_CustomKBClick(int id)
		{
			if (id == 1 && CalcCollectedDozers() < 10) {
				tasks.Add(ShowDozerGuyHintTask());
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Pans to the dozer bubble and opens it if closed, so the player sees what is still
		/// missing.
		/// </summary>
		private IEnumerator<object> ShowDozerGuyHintTask()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			ZoomAndFlyTo(dozerRoot["BubbleCameraTarget"], -1, false);
			while (flyingToViewTarget)
				yield return 0;
			lockDragging = false;
			if (!dozerBubbleVisible) {
				GetCollectibleBubbleGroup(dozerRoot).RunAnimation("Def", null);
				dozerRoot["Bubble"].RunAnimation("Show", null);
				dozerBubbleVisible = true;
			}
		}
		
		/// <summary>
		/// Wires the green gem guy to levels 20 to 29 and key building 1. Once the saved reward
		/// flag is set, the widget is unlinked and gggRoot becomes null. The Done status then keeps
		/// both event handlers from touching it, since they accept only NotShownYet, Collecting or
		/// Reward.
		/// </summary>
		private void InitGreenGemGuy()
		{
			OnBeforeGoldReward += GreenGemGuy_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += GreenGemGuy_OnKeyBuildingConstructed;
			var shardsCollected = CalcCollectedGreenShards();
			gggRoot = map["Level21GemShardsAni"];
			gggRoot["CharacterBtn"].DraggableClicked(OnGreenGemGuyClick);
			gggRoot["BubbleXRed"].DraggableClicked(OnGreenGemGuyClick);
			((IText)gggRoot["BubbleGroup/Text"]).OverflowMode = TextOverflowMode.Minify;
			var dummy = gggRoot.TryFind<Button>("BtnDummy");
			if (dummy != null)
				dummy.Draggable = true;
			// The resource-location predicate is evaluated later and stays true only after key
			// building 1 is built and before the reward is collected.
			var rewards = GetGreenGemGuyReward();
			AddCollectibleResourceLocation(gggRoot,
				rewards,
				() => cityData.KeyBuildings.Count > 1 && cityData.KeyBuildings[1] && !The.Progress.TokyoGreenGemGuyRewardCollected);
			if (The.Progress.TokyoGreenGemGuyRewardCollected) {
				gggStatus = GGGStatus.Done;
				gggRoot.Unlink();
				gggRoot = null;
				return;
			}
			var bubble = GetCollectibleBubbleGroup(gggRoot);
			if (UseLayersForCharacterBubbles())
				bubble.Parent.Layer = 9;
			SetupCollectibleBubbleGroup(bubble, 0, "[647]I've seen a green meteor smashed in pieces. Find them all and I can assemble the whole Green Gem.");
			SetupCollectibleBubbleRewardGroup(gggRoot, rewards, 20);
			bubble.RunAnimation("Progress");
			gggRoot["Counter"].Text = string.Format("{0} / 10", shardsCollected);
			gggRoot["CounterPrev"].Text = string.Format("{0} / 10", (shardsCollected - 1).Max(0));
			// With all ten shards, the character button is rebound to collect the gem, in addition
			// to the bubble toggle bound above.
			if (shardsCollected == 10) {
				gggStatus = GGGStatus.Reward;
				gggRoot.RunAnimation("ShownGem");
				gggRoot["CharacterBtn"].DraggableClicked(OnGreenGemGuyCollectReward);
			} else if (cityData.KeyBuildings.Count > 1 && cityData.KeyBuildings[1]) {
				gggStatus = GGGStatus.Collecting;
				gggRoot.RunAnimation("Shown");
				CreateGreenGemGuyGoal();
				AfterLoad += () => AnimateBullets(20, true);
			} else {
				gggStatus = GGGStatus.NotShownYet;
				gggRoot.Visible = false;
			}
		}
		
		private Resources GetGreenGemGuyReward()
		{
			return CollectibleResourcesOrDefault(21, Resources.GreenGemUnit);
		}
		
		private int CalcCollectedGreenShards()
		{
			return Enumerable.Range(20, 10).Count(lvl => GetTier(lvl) > levels.GetKeyTier(lvl));
		}
		
		private void OnGreenGemGuyClick()
		{
			gggBubbleVisible = !gggBubbleVisible;
			gggRoot["Bubble"].RunAnimation(gggBubbleVisible ? "Show" : "Hide", null);
		}
		
		/// <summary>
		/// Fires once, for key building 1 while unseen. It reveals the character, starts the intro
		/// task, creates the goal and animates bullets 20 onward at once.
		/// </summary>
		private bool GreenGemGuy_OnKeyBuildingConstructed(int buildingId)
		{
			if (buildingId == 1 && gggStatus == GGGStatus.NotShownYet) {
				gggStatus = GGGStatus.Collecting;
				gggRoot.Visible = true;
				GetCollectibleBubbleGroup(gggRoot).RunAnimation("Def");
				tasks.Add(ShowGreenGemGuyTask());
				CreateGreenGemGuyGoal();
				AnimateBullets(20, true);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Pans to the bubble, plays Show, waits for it to end, then unlocks dragging and opens the
		/// bubble if closed.
		/// </summary>
		private IEnumerator<object> ShowGreenGemGuyTask()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			ZoomAndFlyTo(gggRoot["BubbleCameraTarget"], MapScaleBubble, false);
			while (flyingToViewTarget)
				yield return 0;
			gggRoot.RunAnimation("Show");
			yield return gggRoot;
			lockDragging = false;
			if (!gggBubbleVisible)
				OnGreenGemGuyClick();
		}
		
		/// <summary>
		/// Accepts Collecting or Reward, not Done, for levels 20 to 29. The flying shard starts
		/// only after the reward dialog, and its end queues the bubble update.
		/// </summary>
		private void GreenGemGuy_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (completedKeyTier && (gggStatus == GGGStatus.Collecting || gggStatus == GGGStatus.Reward) && level >= 20 && level < 30) {
				dialog.SetTierReward("GemShard");
				if (CalcCollectedGreenShards() > 0) {
					gggRoot.Visible = true;
					gggRoot.RunAnimation("Shown");
					GetCollectibleBubbleGroup(gggRoot).RunAnimation(gggStatus == GGGStatus.Reward ? "Progress" : "BeforeGet");
					// level is captured so the shard starts from that level's bullet position.
					OnAfterGoldReward += () => RunFlyingGreenShard(level, () => tasks.Add(GreenGemGuyAfterFlyingShard()));
				}
			}
		}

		/// <summary>
		/// Sends the shard group along a spline from the level's bullet. While it flies, the camera
		/// follows the item at minimum scale every frame. When the animation stops, the follow
		/// handler is removed and the camera zooms back to maximum scale at the item's last
		/// position. The robot part and wagon fly the same way.
		/// </summary>
		private void RunFlyingGreenShard(int level, Action stopHandler)
		{
			var group = map["GemShardFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false);
			};
			group.Updated += lensUpdateHandler;
			// stopHandler is subscribed before the cleanup, so the caller's task is queued in the
			// same stop event.
			group.AnimationStopped += stopHandler;
			group.AnimationStopped += () => {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false);
			};
		}
		
		/// <summary>
		/// Opens the bubble and waits for it if needed, then plays Get, or Done when the reward is
		/// ready. In the Reward case it waits for the bubble group before switching the character
		/// to GemReady.
		/// </summary>
		private IEnumerator<object> GreenGemGuyAfterFlyingShard()
		{
			while (!IsTopDialog())
				yield return 0;
			if (!gggBubbleVisible) {
				OnGreenGemGuyClick();
				yield return gggRoot["Bubble"];
			}
			GetCollectibleBubbleGroup(gggRoot).RunAnimation(gggStatus == GGGStatus.Reward ? "Done" : "Get");
			if (gggStatus == GGGStatus.Reward) {
				yield return GetCollectibleBubbleGroup(gggRoot);
				gggRoot.RunAnimation("GemReady");
			}
		}
		
		/// <summary>
		/// The saved flag guards against a second drop from repeated clicks. It is set before the
		/// resources drop.
		/// </summary>
		private void OnGreenGemGuyCollectReward()
		{
			if (!The.Progress.TokyoGreenGemGuyRewardCollected) {
				gggRoot.RunAnimation("TakeGem");
				The.Progress.TokyoGreenGemGuyRewardCollected = true;
				DropResources(gggRoot["GemDropContainer"], GetGreenGemGuyReward());
			}
		}
		
		/// <summary>
		/// Creates the goal only while fewer than ten shards are collected. Progress is shards /
		/// 10, for example 6 gives 0.6.
		/// </summary>
		private void CreateGreenGemGuyGoal()
		{
			var shardsCollected = CalcCollectedGreenShards();
			if (shardsCollected < 10) {
				var goal = goals.CreateGoalCollectible("GemShard", GetGreenGemGuyReward());
				goal.Text = "[645]Get all meteor pieces";
				goal.Progress = shardsCollected / 10f;
				// Flies to the first uncollected level in 20 to 29 whose bullet exists and is
				// visible. When no such bullet exists, it flies to the character's drop point.
				goal.Clicked = () => {
					if (!lockDragging) {
						var lvl = -1;
						for (var i = 20; i < 30; ++i)
							if (GetTier(i) <= levels.GetKeyTier(i) && i < bullets.Count && bullets[i].GloballyVisible) {
								lvl = i;
								break;
							}
						if (lvl != -1)
							ZoomAndFlyToFromGoal(bullets[lvl], false);
						else
							ZoomAndFlyToFromGoal(gggRoot["GemDropContainer"], false);
					}
				};
			}
		}

		/// <summary>
		/// Wires the robot to levels 110 to 119 and key building 10. Progress also keeps
		/// TokyoRobotDogRewardPending, which stays true until the robot's reward has been dropped.
		/// </summary>
		private void InitRobot()
		{
			OnBeforeGoldReward += Robot_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += Robot_OnKeyBuildingConstructed;
			robotRoot = map[Toolbox.TokyoReplacedWithShanghai() ? "Level110-Light" : "Level110-Robot"];
			robotRoot["CharacterBtn"].DraggableClicked(OnRobotClick);
			robotRoot["BubbleXRed"].DraggableClicked(OnRobotClick);
			(robotRoot["BtnDummy"] as Button).Draggable = true;
			var robotParts = CalcCollectedRobotParts();
			var bubble = GetCollectibleBubbleGroup(robotRoot);
			if (UseLayersForCharacterBubbles())
				bubble.Parent.Layer = 9;
			SetupCollectibleBubbleRewardGroup(robotRoot, GetRobotReward(), 110);
			SetupCollectibleBubbleGroup(bubble, 2, Toolbox.TokyoReplacedWithShanghai() ? "[1812]Whoof! I can help you sniff out the missing spotlights for the building!" : "[663]Whoof! I can help you find missing part of the building!");
			bubble.RunAnimation("Progress");
			robotRoot["Counter"].Text = string.Format("{0} / 10", robotParts);
			robotRoot["CounterPrev"].Text = string.Format("{0} / 10", (robotParts - 1).Max(0));
			// The resource location stays active after key building 10 while the robot is not
			// Done, or while the reward is still pending.
			AddCollectibleResourceLocation(robotRoot,
				GetRobotReward(),
				() => cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10] && (robotStatus != RobotStatus.Done || The.Progress.TokyoRobotDogRewardPending));
			// Key building 10 not built leaves the robot hidden and NotShownYet.
			if (cityData.KeyBuildings.Count > 10 && cityData.KeyBuildings[10]) {
				// All parts, or no pending reward, counts as Done. A Done robot with a pending
				// reward waits in the Shown pose for a click, and robotRewardPending routes that
				// click to the payout.
				if (robotParts == 10 || !The.Progress.TokyoRobotDogRewardPending) {
					robotStatus = RobotStatus.Done;
					if (The.Progress.TokyoRobotDogRewardPending) {
						robotRoot.RunAnimation("Shown");
						robotRewardPending = true;
					} else {
						robotRoot.RunAnimation("Done");
					}
					AttachViewCuller(robotRoot, 600);
				} else {
					robotStatus = RobotStatus.Collecting;
					robotRoot.RunAnimation("Shown");
					CreateRobotGoal();
					AfterLoad += () => AnimateBullets(110, true);
				}
			} else {
				robotStatus = RobotStatus.NotShownYet;
				robotRoot.Visible = false;
			}
		}
		
		private Resources GetRobotReward()
		{
			return CollectibleResourcesOrDefault(110, The.Config.TokyoRobotRewardGems * Resources.GreenGemUnit);
		}
		
		private int CalcCollectedRobotParts()
		{
			return Enumerable.Range(110, 10).Count(lvl => GetTier(lvl) > levels.GetKeyTier(lvl));
		}
		
		/// <summary>
		/// A pending reward turns the next click into the payout task and clears the flag, so a
		/// second click just toggles the bubble.
		/// </summary>
		private void OnRobotClick()
		{
			if (robotRewardPending) {
				robotRewardPending = false;
				tasks.Add(RobotAfterFlyingShard());
			} else {
				robotBubbleVisible = !robotBubbleVisible;
				robotRoot["Bubble"].RunAnimation(robotBubbleVisible ? "Show" : "Hide", null);
			}
		}
		
		/// <summary>
		/// Fires once, for key building 10 while unseen, and mirrors the green gem guy's reveal.
		/// </summary>
		private bool Robot_OnKeyBuildingConstructed(int buildingId)
		{
			if (buildingId == 10 && robotStatus == RobotStatus.NotShownYet) {
				robotStatus = RobotStatus.Collecting;
				robotRoot.Visible = true;
				GetCollectibleBubbleGroup(robotRoot).RunAnimation("Def");
				tasks.Add(ShowRobotTask());
				CreateRobotGoal();
				AnimateBullets(110, true);
				return true;
			}
			return false;
		}
		
		private IEnumerator<object> ShowRobotTask()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			ZoomAndFlyTo(robotRoot["BubbleCameraTarget"], -1, false);
			while (flyingToViewTarget)
				yield return 0;
			robotRoot.RunAnimation("Show");
			yield return robotRoot;
			lockDragging = false;
			if (!robotBubbleVisible)
				OnRobotClick();
		}
		
		/// <summary>
		/// Runs only while the saved reward is still pending. The piece name depends on the
		/// Shanghai and new-layout flags, in the same precedence as the goal icon.
		/// </summary>
		private void Robot_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (completedKeyTier && robotStatus != RobotStatus.NotShownYet && level >= 110 && level < 120 && The.Progress.TokyoRobotDogRewardPending) {
				string detail = Toolbox.TokyoReplacedWithShanghai() ? "SpotLight" : CityExtensions.UseNewTokyo ? "RobotDetailNew" : "RobotDetail";
				dialog.SetTierReward(detail);
				robotRoot.Visible = true;
				robotRoot.RunAnimation("Shown");
				GetCollectibleBubbleGroup(robotRoot).RunAnimation(robotStatus == RobotStatus.Done ? "Progress" : "BeforeGet");
				robotRewardPending = false;
				// The in-memory pending flag is cleared first, so a click during the flight cannot
				// start a second payout task.
				OnAfterGoldReward += () => RunFlyingRobotPart(level, () => tasks.Add(RobotAfterFlyingShard()));
			}
		}

		/// <summary>
		/// Same fly-and-follow pattern as RunFlyingGreenShard, using the light group on Shanghai
		/// and the engine group otherwise.
		/// </summary>
		private void RunFlyingRobotPart(int level, Action stopHandler)
		{
			var group = map[Toolbox.TokyoReplacedWithShanghai() ? "LightFlyingGroup" : "EngineFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped += () => {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false);
			};
		}

		/// <summary>
		/// While not Done, this just opens the bubble and plays Get. When Done, it closes the
		/// bubble, hides the robot, clears both pending flags and then drops the reward, so the
		/// payout happens once.
		/// </summary>
		private IEnumerator<object> RobotAfterFlyingShard()
		{
			while (!IsTopDialog())
				yield return 0;
			if (robotStatus != RobotStatus.Done) {
				if (!robotBubbleVisible) {
					OnRobotClick();
					yield return robotRoot["Bubble"];
				}
				GetCollectibleBubbleGroup(robotRoot).RunAnimation("Get");
			} else {
				if (robotBubbleVisible)
					OnRobotClick();
				robotRoot.RunAnimation("Hide");
				yield return robotRoot;
				The.Progress.TokyoRobotDogRewardPending = false;
				robotRewardPending = false;
				DropResources(robotRoot["DropContainer"], GetRobotReward());
			}
		}

		/// <summary>
		/// The goal exists only while parts are missing and the reward is still pending. Its click
		/// picks a target like the green gem guy's goal, over levels 110 to 119.
		/// </summary>
		private void CreateRobotGoal()
		{
			var robotPartsCollected = CalcCollectedRobotParts();
			if (robotPartsCollected < 10 && The.Progress.TokyoRobotDogRewardPending) {
				string detail = Toolbox.TokyoReplacedWithShanghai() ? "SpotLight" : CityExtensions.UseNewTokyo ? "RobotDetailNew" : "RobotDetail";
				var goal = goals.CreateGoalCollectible(detail, GetRobotReward());
				goal.Text = Toolbox.TokyoReplacedWithShanghai() ? "[1810]Collect all spotlights to get more Green Gems!" : "[661]Get all robot parts";
				goal.Progress = robotPartsCollected / 10f;
				goal.Clicked = () => {
					if (!lockDragging) {
						var lvl = -1;
						for (var i = 110; i < 120; ++i)
							if (GetTier(i) <= levels.GetKeyTier(i) && i < bullets.Count && bullets[i].GloballyVisible) {
								lvl = i;
								break;
							}
						if (lvl != -1)
							ZoomAndFlyToFromGoal(bullets[lvl], false);
						else
							ZoomAndFlyToFromGoal(robotRoot["DropContainer"], false);
					}
				};
			}
		}
		
		/// <summary>
		/// Wires the train station to levels 60 to 69 and key building 5. The Shanghai flag swaps
		/// the widget and the texts but keeps the same logic.
		/// </summary>
		private void InitTrainStation()
		{
			OnBeforeGoldReward += TrainStation_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += TrainStation_OnKeyBuildingConstructed;
			trainStationRoot = map[Toolbox.TokyoReplacedWithShanghai() ? "Level60-Dragon" : "Level60-Train"];
			trainStationRoot["CharacterBtn"].DraggableClicked(OnTrainStationGuyClick);
			trainStationRoot["BubbleXRed"].DraggableClicked(OnTrainStationGuyClick);
			(trainStationRoot["BtnDummy"] as Button).Draggable = true;
			var bubbleParent = GetCollectibleBubbleGroup(trainStationRoot);
			if (UseLayersForCharacterBubbles())
				bubbleParent.Parent.Layer = 9;
			(bubbleParent["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			var wagonsCollected = CalcCollectedWagons();
			SetupCollectibleBubbleGroup(bubbleParent, 1, Toolbox.TokyoReplacedWithShanghai() ? "[1813]Help me find my scales!" : "[665]We need a train!");
			SetupCollectibleBubbleRewardGroup(trainStationRoot, GetTrainStationReward(), 60);
			GetCollectibleBubbleGroup(trainStationRoot).RunAnimation("Progress");
			trainStationRoot["Counter"].Text = string.Format("{0} / 10", wagonsCollected);
			trainStationRoot["CounterPrev"].Text = string.Format("{0} / 10", (wagonsCollected - 1).Max(0));
			// The location stays active after key building 5 until the station is Done.
			AddCollectibleResourceLocation(trainStationRoot,
				GetTrainStationReward(),
				() => cityData.KeyBuildings.Count > 5 && cityData.KeyBuildings[5] && trainStationStatus != TrainStationStatus.Done);
			// Ten wagons makes the station Done regardless of key building 5. Otherwise a built
			// key building resumes Collecting, and an unbuilt one leaves it hidden.
			if (wagonsCollected == 10) {
				trainStationStatus = TrainStationStatus.Done;
				trainStationRoot.RunAnimation("Done");
			} else if (cityData.KeyBuildings.Count > 5 && cityData.KeyBuildings[5]) {
				trainStationStatus = TrainStationStatus.Collecting;
				trainStationRoot.RunAnimation("Shown");
				CreateTrainStationGoal();
				AfterLoad += () => AnimateBullets(60, true);
			} else {
				trainStationStatus = TrainStationStatus.NotShownYet;
				trainStationRoot.Visible = false;
			}
		}
		
		private Resources GetTrainStationReward()
		{
			return CollectibleResourcesOrDefault(61, The.Config.TokyoTrainStationRewardGold * Resources.GoldUnit);
		}
		
		/// <summary>
		/// Counts levels 60 to 69 whose tier is above their key tier, as with the other counters.
		/// </summary>
		private int CalcCollectedWagons()
		{
			return Enumerable.Range(60, 10).Count(lvl => GetTier(lvl) > levels.GetKeyTier(lvl));
		}
		
		private void OnTrainStationGuyClick()
		{
			trainStationBubbleVisible = !trainStationBubbleVisible;
			trainStationRoot["Bubble"].RunAnimation(trainStationBubbleVisible ? "Show" : "Hide", null);
		}
		
		private bool TrainStation_OnKeyBuildingConstructed(int buildingId)
		{
			if (buildingId == 5 && trainStationStatus == TrainStationStatus.NotShownYet) {
				trainStationStatus = TrainStationStatus.Collecting;
				trainStationRoot.Visible = true;
				GetCollectibleBubbleGroup(trainStationRoot).RunAnimation("Def");
				tasks.Add(ShowTrainStationGuyTask());
				CreateTrainStationGoal();
				AnimateBullets(60, true);
				return true;
			}
			return false;
		}
		
		private IEnumerator<object> ShowTrainStationGuyTask()
		{
			while (!IsTopDialog())
				yield return 0;
			dragging = false;
			lockDragging = true;
			ZoomAndFlyTo(trainStationRoot["BubbleCameraTarget"], -1, false);
			while (flyingToViewTarget)
				yield return 0;
			trainStationRoot.RunAnimation("Show");
			yield return trainStationRoot;
			lockDragging = false;
			if (!trainStationBubbleVisible)
				OnTrainStationGuyClick();
		}
		
		/// <summary>
		/// Filters for levels 60 to 69 after the station has appeared. The piece name follows the
		/// same Shanghai-then-new-layout precedence as CreateTrainStationGoal.
		/// </summary>
		private void TrainStation_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (completedKeyTier && trainStationStatus != TrainStationStatus.NotShownYet && level >= 60 && level < 70) {
				string wagon = Toolbox.TokyoReplacedWithShanghai() ? "DragonScale" : CityExtensions.UseNewTokyo ? "TrainWagonNew" : "TrainWagon";
				dialog.SetTierReward(wagon);
				trainStationRoot.Visible = true;
				trainStationRoot.RunAnimation("Shown");
				GetCollectibleBubbleGroup(trainStationRoot).RunAnimation(trainStationStatus == TrainStationStatus.Done ? "Progress" : "BeforeGet");
				// The wagon flies only after the reward dialog, and its landing queues the bubble
				// or payout step.
				OnAfterGoldReward += () => RunFlyingWagon(level, () => tasks.Add(TrainStationAfterFlyingWagon()));
			}
		}

		/// <summary>
		/// Same fly-and-follow pattern as the other collectibles, choosing the scale or wagon
		/// group.
		/// </summary>
		private void RunFlyingWagon(int level, Action stopHandler)
		{
			var group = map[Toolbox.TokyoReplacedWithShanghai() ? "ScaleFlyingGroup" : "WagonFlyingGroup"];
			SetupSplinyThing(group, bullets[level].Position);
			group.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delta => {
				ZoomAndFlyTo(group["Item"].Position, MapScaleMin, false);
			};
			group.Updated += lensUpdateHandler;
			group.AnimationStopped += stopHandler;
			group.AnimationStopped += () => {
				group.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(group["Item"].Position, MapScaleMax, false);
			};
		}

		/// <summary>
		/// Before Done, shows the bubble and plays Get. Once Done, closes the bubble, plays Hide,
		/// waits for it, then drops the station reward.
		/// </summary>
		private IEnumerator<object> TrainStationAfterFlyingWagon()
		{
			while (!IsTopDialog())
				yield return 0;
			if (trainStationStatus != TrainStationStatus.Done) {
				if (!trainStationBubbleVisible) {
					OnTrainStationGuyClick();
					yield return trainStationRoot["Bubble"];
				}
				GetCollectibleBubbleGroup(trainStationRoot).RunAnimation("Get");
			} else {
				if (trainStationBubbleVisible)
					OnTrainStationGuyClick();
				trainStationRoot.RunAnimation("Hide");
				yield return trainStationRoot;
				DropResources(trainStationRoot["DropContainer"], GetTrainStationReward());
			}
		}
		
		/// <summary>
		/// No goal is created once all ten wagons are in. The click target falls back to the drop
		/// container when no uncollected bullet in 60 to 69 is visible.
		/// </summary>
		private void CreateTrainStationGoal()
		{
			var wagonsCollected = CalcCollectedWagons();
			if (wagonsCollected < 10) {
				string wagon = Toolbox.TokyoReplacedWithShanghai() ? "DragonScale" : CityExtensions.UseNewTokyo ? "TrainWagonNew" : "TrainWagon";
				var goal = goals.CreateGoalCollectible(wagon, GetTrainStationReward());
				goal.Text = Toolbox.TokyoReplacedWithShanghai() ? "[1811]Collect all dragon scales to get more coins!" : "[662]Get all wagons";
				goal.Progress = wagonsCollected / 10f;
				goal.Clicked = () => {
					if (!lockDragging) {
						var lvl = -1;
						for (var i = 60; i < 70; ++i)
							if (GetTier(i) <= levels.GetKeyTier(i) && i < bullets.Count && bullets[i].GloballyVisible) {
								lvl = i;
								break;
							}
						if (lvl != -1)
							ZoomAndFlyToFromGoal(bullets[lvl], false);
						else
							ZoomAndFlyToFromGoal(trainStationRoot["DropContainer"], false);
					}
				};
			}
		}
		
		/// <summary>
		/// Builds every Tokyo map offer and reward spot. AddRewardSpot takes the level index, the
		/// bonus list, the offer id stored in progress, the spot widget and the animation widget.
		/// </summary>
		void CreateTokyoEvents()
		{
			CreateTokyoRoad49();
			CreateTokyoRoad94();
			CreateTokyoResourceOffer8();
			CreateTokyoResourceOffer13();
			ShowTokyoCutscene96();
			AddRewardSpot(
				23,
				new List<ChestBonus> { new ChestBonus { Type = ChestBonusType.Vouchers, Amount = 400 } },
				"TokyoLevel24Spot",
				"Level24BonusSpot",
				"Level24BonusUnlock");
			AddRewardSpot(
				82,
				new List<ChestBonus> { new ChestBonus { Type = ChestBonusType.Kites, Amount = 3 } },
				"TokyoLevel83Spot",
				"Level83-Spot",
				"Level83-Unlock");
		}

		/// <summary>
		/// The box at level index 48 opens only after sub-level 2 is done. Once the offer is
		/// accepted, the plane animation is unlinked and the spot stays on Done.
		/// </summary>
		void CreateTokyoRoad49()
		{
			var root = map["Level49-3Spot"];
			var ani = map["Level_49_PlaneAni"];
			string id = "TokyoLevel49Present";
			// The gift is read once and reused by the drop inside the click handler.
			var gift = GiftResourcesOrDefault(49, 2 * Resources.GreenGemUnit);
			AddBoxResourceLocation(49, id, root, gift);
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				AttachViewCuller(root, 150);
				ani.Unlink();
			} else {
				// Before sub-level 2 of index 48 is complete, the spot shows Unwatched and the
				// plane animation is removed from the map.
				if (cityData.IsLevelCompleted(48, 2)) {
					// Clicking removes the spot's own open button and plays TakeBonus. The payout
					// waits for the animation to stop.
					ani["BtnOpenBox"].Clicked = () => {
						root["BtnOpenBox"].Unlink();
						ani.RunAnimation("TakeBonus");
						ani.AnimationStopped += () => {
							// The Contains check stops a second payout if the animation stops
							// again later.
							if (!The.Progress.AcceptedMapOffers.Contains(id)) {
								The.Progress.AcceptedMapOffers.Add(id);
								DropResources(ani["DropContainer"], gift);
								RefreshPassportGoals();
								tasks.Add(Toolbox.Timer(3, () => {
									root.RunAnimation("Check");
									AttachViewCuller(root, 150);
								}));
							}
						};
					};
					if (progressAdvancedBranch == 48) {	// branch was just completed
						root.RunAnimation("Unwatched");
						StartAnimatedSequence(ani,  () => {
							StopAnimatedSequence();
							root.RunAnimation("Watch");
						});
					} else {
						root.RunAnimation("Waiting");
						ani.RunAnimation("Stopped");
					}
				} else {
					// The spot is not reached yet, so the animation widget is dropped for this
					// session.
					root.RunAnimation("Unwatched");
					AttachViewCuller(root, 150);
					ani.Unlink();
				}
			}
		}
		
		/// <summary>
		/// Same pattern as road 49 for level index 93, sub-level 3, with a gold reward from config
		/// and a 1.5-second delay before payout.
		/// </summary>
		void CreateTokyoRoad94()
		{
			var root = map["Level94-4Unlock"];
			string id = "TokyoLevel94Present";
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				AttachViewCuller(root, 150);
			} else {
				// Shown once sub-level 3 of index 93 is complete, and while not accepted the
				// Activate button starts the Fly animation.
				if (cityData.IsLevelCompleted(93, 3)) {
					root.RunAnimation("Show");
					root["BtnActivate"].Clicked = () => {
						root.RunAnimation("Fly");
						// The Contains check inside the timer stops repeated clicks from adding
						// the offer or dropping gold twice.
						tasks.Add(Toolbox.Timer(1.5f, () => {
							if (!The.Progress.AcceptedMapOffers.Contains(id)) {
								The.Progress.AcceptedMapOffers.Add(id);
								DropResources(root["DropContainer"], GiftResourcesOrDefault(94, The.Config.TokyoSkyLanternsRewardGold * Resources.GoldUnit));
								RefreshPassportGoals();
							}
						}));
					};
					// On the first gold bunch of index 93 sub-level 3, the spot is reset to Def
					// and shown again only after the reward dialog, so it appears after the reward
					// rather than behind it.
					OnBeforeGoldReward += (level, subLevel, goldBunch, completedKeyTier, dialog) =>  {
						if (level == 93 && subLevel == 3 && goldBunch == 1) {
							root.RunAnimation("Def");
							OnAfterGoldReward += () => {
								root.RunAnimation("Show");
							};
						}
					};
				} else {
					root.RunAnimation("Def");
					AttachViewCuller(root, 150);
				}
			}
		}
		
		/// <summary>
		/// The level-96 cutscene node may be absent, and then nothing is set up. With fewer than 96
		/// levels the node is removed.
		/// </summary>
		void ShowTokyoCutscene96()
		{
			var root0 = map.TryFindNode("Level96-Unlock");
			if (root0 == null)
				return;
			var root = root0.AsWidget;
			var id = "TokyoSeaManHelpAccept";
			var cityLevels = cityData.Levels.Count;
			if (cityLevels < 96)
				root.Unlink();
			else if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				AttachViewCuller(root, 700);
			} else {
				// The intro plays in full only when no branch advanced this load and the city has
				// exactly 96 levels. Otherwise the keeper is shown already in place.
				bool seeFirstTime = progressAdvancedBranch == -1 && cityLevels == 96;
				tasks.Add(TokyoCutScene96Task(root, id, seeFirstTime));
				// Hides uncompleted bullets until the cutscene ends, through
				// AreUncompletedBulletsShouldBeHidden.
				bulletsLockedByTokyoBridge = true;
			}
		}
		
		/// <summary>
		/// Waits for any of the three keeper buttons, then fades out, hides the Tanker under
		/// ResourcesPort if it is a widget, and plays the cutscene sequence. Its end records the
		/// offer, saves, and after half a second unlocks and reveals bullets.
		/// </summary>
		IEnumerator<object> TokyoCutScene96Task(Widget root, string id, bool seeFirstTime)
		{
			if (seeFirstTime) {
				yield return 1f;
				while (!IsTopDialog())
					yield return 0;
				root.RunAnimation("Show");
				// workaround: bubble otherwise begins in the middle of the sequence
				yield return root;
				ZoomAndFlyTo(root["BubbleCameraTarget"], -1, false);
			} else {
				root.RunAnimation("Shown");
			}
			// The three buttons share one closure flag that the loop below polls every frame.
			bool clicked = false;
			Action clickHandler = () => clicked = true;
			Root["BtnLighthouseKeeper"].Clicked = clickHandler;
			Root["SeaManBubbleButton"].Clicked = clickHandler;
			Root["SeamanXRed"].Clicked = clickHandler;
			while (!clicked)
				yield return 0;
			Root.RunAnimation("FadeOut");
			yield return Root;
			// Either node may be missing, and then nothing is hidden.
			var island = map.TryFindNode("ResourcesPort");
			if (island != null) {
				var scow = island.TryFindNode("Tanker");
				if (scow != null && scow is Widget) {
					(scow as Widget).Visible = false;
				}
			}
			Root.RunAnimation("FadeInCutscene");
			// Progress is saved as soon as the sequence finishes, so the cutscene does not replay
			// on the next load.
			StartAnimatedSequence(root, () => {
				StopAnimatedSequence();
				AttachViewCuller(root, 700);
				The.Progress.AcceptedMapOffers.Add(id);
				SaveViewPosAndApplicationData(false);
				RefreshPassportGoals();
				tasks.Add(Toolbox.Timer(0.5f, () => {
					bulletsLockedByTokyoBridge = false;
					ShowUncompleteBulletsIfNecessary(false);
				}));
			});
		}
		
		/// <summary>
		/// The level-8 gem offer trades the configured number of bricks, taken from
		/// TokyoData.TechResources, for one green gem. Its price label uses the config value.
		/// </summary>
		void CreateTokyoResourceOffer8()
		{
			var offerId = "TokyoGemOffer";
			var offerRoot = map["Level8-2GemOffer"];
			int numBricks = The.Config.TokyoGemGuyWantsBricks;
			offerRoot["Price"].Text = numBricks.Localize();
			AttachViewCuller(offerRoot, 800);
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else {
				offerRoot.RunAnimation("Shown");
				bool bubbleVisible = false;
				// When enough bricks are held, the offer is recorded, the bricks are subtracted,
				// the gem drops, the bubble closes, the button is cleared and tracking events are
				// sent. Otherwise only the shortfall is passed to HandleLackOfResources.
				Action update = () => {
					if (The.Progress.TokyoData.TechResources >= numBricks) {
						The.Progress.AcceptedMapOffers.Add(offerId);
						The.Progress.TokyoData.TechResources -= numBricks;
						RefreshMoneyAndResources();
						DropResources(offerRoot["DropContainer"], 1, 1, FlyResourceType.GreenGem);
						RefreshPassportGoals();
						offerRoot["DealBubble"].RunAnimation("Hide");
						bubbleVisible = false;
						ZoomAndFlyTo(offerRoot["DropContainer"], MapScaleMin, false);
						tasks.Add(Toolbox.Timer(2, () => offerRoot.RunAnimation("Hide")));
						offerRoot["Btn"].Clicked = null;
						Kontagent.FireEvent("8", 1, 1, "story", city.KontagentName(),
							"offer_collected", Kontagent.Resources(cityData.ArtResources, cityData.TechResources, cityData.ScienceResources, cityData.Resources.GreenGem), null);
						DataTracking.FireEventResourceTransaction(0, 0, 0, The.Config.TokyoGemGuyWantsBricks, 0, 0, 0, 1, 0, 0, 0, 0, "htl", city);
					} else {
						// The missing amount goes in the second Resources slot. Wanting 50 bricks
						// with 30 held passes 20.
						var resourcesToBuy = new Resources(0, The.Config.TokyoGemGuyWantsBricks - The.Progress.TokyoData.TechResources, 0, 0);
						HandleLackOfResources(resourcesToBuy, CustomIapAction.Story);
						offerRoot["NotEnough"].RunAnimation("Start");
					}
				};
				// The bubble state lives in the closure variable shared by Btn, BtnClose and the
				// purchase step.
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
				// The purchase is added with += on BtnOk rather than assigned.
				offerRoot["BtnOk"].Clicked += update;
				// Before level index 7 sub-level 1 is complete, Btn's Clicked is assigned the
				// unreached-thing handler.
				if (!cityData.IsLevelCompleted(7, 1)) {
					offerRoot["Btn"].Clicked = this.CreateUnreachedThingClickHandler(7, offerRoot["Btn"]);
				}
				AddOfferResourceLocation(8, offerId, offerRoot, Resources.GreenGemUnit);
			}
		}
		
		/// <summary>
		/// Shows the cat once sub-level 2 of index 12 is complete. A click pays the configured gold
		/// one time, and the Contains guard blocks repeats.
		/// </summary>
		private void CreateTokyoResourceOffer13()
		{
			var offerId = "TokyoManekiNekoReward";
			var offerRoot = map["Level13ManekiNeko"];
			AttachViewCuller(offerRoot, 300);
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else {
				if (!cityData.IsLevelCompleted(12, 2)) {
					offerRoot.RunAnimation("Hidden");
				} else {
					offerRoot.RunAnimation("Shown");
					offerRoot["Btn"].DraggableClicked(() => {
						if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
							The.Progress.AcceptedMapOffers.Add(offerId);
							DropResources(offerRoot["DropContainer"], GiftResourcesOrDefault(13, The.Config.TokyoManekiNekoRewardGold * Resources.GoldUnit));
							RefreshPassportGoals();
							offerRoot.RunAnimation("GetCoins");
							offerRoot["Btn"].Clicked = null;
							DataTracking.FireEventCollectGold(The.Config.TokyoManekiNekoRewardGold, "spot", city, "", 0);
						}
					});
					// On the first gold bunch of index 12 sub-level 2, the cat stays Hidden until
					// the reward dialog ends, then plays Show.
					OnBeforeGoldReward += (level, subLevel, goldBunch, completedKeyTier, dialog) =>  {
						if (level == 12 && subLevel == 2 && goldBunch == 1) {
							offerRoot.RunAnimation("Hidden");
							OnAfterGoldReward += () => {
								offerRoot.RunAnimation("Show");
							};
						}
					};
				}
			}
		}

		/// <summary>
		/// Sets up a chest spot that grants a fixed ChestBonus list once, recorded under offerId.
		/// The click handler is wired in every state, so the chosen animation state decides whether
		/// the box is reachable.
		/// </summary>
		void AddRewardSpot(int level, List<ChestBonus> reward, string offerId, string spot, string animation)
		{
			var cityLevels = cityData.Levels.Count;
			// && binds tighter than ||, so the first-time case is either no branch advanced with
			// level as the last unlocked index, or the cutscene debug level.
			var seeFirstTime = progressAdvancedBranch == -1 && level == cityLevels - 1 ||
				level == cheatShowCutscene;
			var isRewardUnlocked = The.Progress.AcceptedMapOffers.Contains(offerId);
			var root = map[spot];
			var ani = map[animation];
			var box = ani["BtnOpenBox"];
			box.Clicked = () => {
				// Clearing Clicked first means a quick second tap cannot open a second dialog.
				box.Clicked = null;
				ani.RunAnimation("TakeBonus");
				lockDragging = true;
				var dialog = new RandomRewardDialog(reward, RewardDialog.BoxType.Medium);
				// On claim, the bonus is applied, the offer recorded and the data saved right
				// away. The zoom-out and box hiding wait one second.
				dialog.OnClaim = () => {
					lockDragging = false;
					tasks.Add(Toolbox.Timer(1, () => {
						// zoom out
						targetViewScale = MapScaleMax;
						root.RunAnimation("DoneAni");
						box.Visible = false;
					}));
					Toolbox.Apply(reward);
					The.Progress.AcceptedMapOffers.Add(offerId);
					The.ApplicationData.Save();
					RefreshMoneyAndResources();
					LivesChanged();
				};
			};
			// The first time, the unlock sequence plays. A reached but unclaimed spot shows the
			// box. Otherwise the animation is removed and the spot shows Done if reached, or
			// Unwatched if not.
			if (seeFirstTime && !isRewardUnlocked) {
				StartAnimatedSequence(map[animation], () => {
					root.RunAnimation("ShowAni");
					StopAnimatedSequence();
				});
			} else if (level <= cityLevels - 1 && !isRewardUnlocked) {
				// For example, with 24 levels, index 23 is reached (23 <= 23) and still shows its
				// box while unclaimed.
				ani.RunAnimation("Shown");
				root.RunAnimation("Visible");
			} else {
				ani.Unlink();
				root.RunAnimation(level < cityLevels ? "Done" : "Unwatched");
			}
			AttachViewCuller(root, 300);
		}

		/// <summary>
		/// Like AddRewardSpot, but it opens a MapHelperNewBonus dialog instead of granting
		/// resources. alreadyUnlocked suppresses the first-time sequence.
		/// </summary>
		private void HandleTokyoBonusUnlock(int level, bool alreadyUnlocked, string spot, string animation, string bonus, string helperText, string cheerSound)
		{
			var cityLevels = cityData.Levels.Count;
			var seeFirstTime = progressAdvancedBranch == -1 && level == cityLevels - 1 || level == cheatShowCutscene;
			if (alreadyUnlocked) {
				seeFirstTime = false;
			}
			var root = map[spot];
			var ani = map[animation];
			if (seeFirstTime) {
				// Bullets stay locked under the NewBonus key, and this key is released only inside
				// the box click handler.
				LockBullets(BulletLockKey.NewBonus, ani["BtnOpenBox"] as Button);
				StartAnimatedSequence(map[animation], () => {
					root.RunAnimation("ShowAni");
					StopAnimatedSequence();
					var box = ani["BtnOpenBox"];
					box.Clicked = () => {
						box.Clicked = null;
						ani.RunAnimation("TakeBonus");
						lockDragging = true;
						var dialog = new MapHelperNewBonus(bonus, helperText, cheerSound, box);
						dialog.Closed = () => {
							lockDragging = false;
							tasks.Add(Toolbox.Timer(1, () => {
								// zoom out
								targetViewScale = MapScaleMax;
								root.RunAnimation("DoneAni");
								box.Visible = false;
							}));
						};
						UnlockBullets(BulletLockKey.NewBonus);
					};
				});
			} else if (level < cityLevels || alreadyUnlocked) {
				// Reached or already unlocked spots skip the animation and show Done. Others show
				// Unwatched.
				ani.Unlink();
				root.RunAnimation("Done");
			} else {
				ani.Unlink();
				root.RunAnimation("Unwatched");
			}
			AttachViewCuller(root, 300);
		}
	}
}
