/*
 * Runs the map for reef event cities, whose levels split into an Easy and a Hard branch. Each
 * branch is drawn as a "common" widget that holds its own bullets, chest, GG group and camera.
 * Static helpers read and write the branch state kept in the player's city progress (current
 * branch, completed branches, cleared levels). They also use a shared in-memory record per city of
 * the last branch tapped. A bullet tap records the chosen branch, and ReportLevelCompleted updates
 * progress after a level. OnLevelCompleted or ClaimBranchReward then schedule BackFromLevelTask or
 * BranchFinishedTask once the level rewards have been shown. When every branch is done, the epic
 * chest opens and the next-town transition starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Sam;
using Lime;
using Match.Bullets;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.SceneElements;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Subclasses supply the per-branch reward configs and titles, plus the tutorial and reward
	/// texts held in the protected string fields.
	/// </summary>
	public abstract class ReefCityMap : EventCityMap
	{
		/// <summary>
		/// The int value is what progress stores in CurrentReefBranch and CompletedReefBranches, so
		/// None (0) means no branch in progress. Value minus one picks the level group, so Easy
		/// uses group 0 and Hard uses group 1.
		/// </summary>
		public enum ReefBranch
		{
			None,
			Easy,
			Hard
		}

		/// <summary>
		/// Map flow step that claims a branch reward after a level once the selected branch is
		/// already marked completed, handing the level payload to ClaimBranchReward.
		/// </summary>
		public class ReefCityMapClaimRewardFromBranch : MapFlowEvent<Map>
		{
			private readonly LevelTrackerPayload payload;
			private readonly bool isReefMap;

			public ReefCityMapClaimRewardFromBranch(LevelTrackerPayload payload, Map map)
			{
				this.payload = payload;
				// The map type is checked once here, so ShouldShow returns false for any other map
				// and PlayEventTask is only reached for a ReefCityMap.
				isReefMap = map is ReefCityMap;
			}

			public override bool ShouldShow(Map map)
			{
				// GetSelectedBranch falls back to lastSelectedBranch when no branch is current,
				// which is still the finished branch after ReportLevelCompleted has reset
				// CurrentReefBranch to 0.
				return isReefMap && IsBranchCompleted(GetSelectedBranch(map.City), map.City);
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var reefCityMap = map as ReefCityMap;
				yield return reefCityMap.ClaimBranchReward(payload);
			}
		}

		/// <summary>
		/// Holds only the Easy and Hard keys once OnAfterInnerMapLoaded runs; indexing it with None
		/// throws.
		/// </summary>
		protected Dictionary<ReefBranch, Widget> commons;
		protected string BulletTutorialTaskText;
		protected string EpicChestTutorialTaskText;
		protected string ChestTutorialTaskText;
		protected string CityCompletionRewardDescription;
		protected string DefaultEpicKeyAnimationOnBranchFinished;
		protected bool bulletTutorial;
		/// <summary>
		/// Set once any common's GG group has been shown and never reset by this class, so later
		/// reloads skip the fallback that shows the first common's GG group.
		/// </summary>
		protected bool ggVisible;

		/// <summary>
		/// Session-only state for a reef city; -1 marks a count or level that has not been set yet.
		/// </summary>
		public class ReefCityData
		{
			public ReefBranch lastSelectedBranch;
			public ReefBranch resetLevelBranch;
			public int branchesCount = -1;
			public int resetLevel = -1;
		}

		/// <summary>
		/// Only the two listed cities have an entry, so the static helpers throw
		/// KeyNotFoundException for any other city; the entries are mutable objects shared by every
		/// map instance.
		/// </summary>
		protected static readonly IReadOnlyDictionary<City, ReefCityData> reefCitiesData = new Dictionary<City, ReefCityData>
		{
			{ City.BigBarrierReef, new ReefCityData() },
			{ City.Yucatan, new ReefCityData() }
		};

		/// <summary>
		/// Branches that ReportLevelCompleted marked completed during this session; their chests
		/// stay "Closed" instead of "Opened" until the map is closed.
		/// </summary>
		private static readonly HashSet<ReefBranch> isReefBranchCompletedJustNow = new HashSet<ReefBranch>(2);

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.48f, 0.56f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected abstract List<ChestBonusConfig> GetRewards(ReefBranch branch);

		protected abstract string GetTitle(ReefBranch branch);

		protected override void OnAfterInnerMapLoaded()
		{
			commons = new Dictionary<ReefBranch, Widget> {
				{ ReefBranch.Easy, Root["CommonEasy"] },
				{ ReefBranch.Hard, Root["CommonHard"] }
			};

			// Plays "Start" on the parent of the first common, which is taken to be the shared
			// parent of both branches.
			commons.Values.First().Parent.RunAnimation("Start");

			(BulletsController as ReefBulletsController).Paths = commons;
		}

		protected override bool SetupArrival()
		{
			// After the arrival has been seen once, the arrival animation jumps to its "Stopped"
			// marker and no arrival sequence is set up.
			if (cityData.ArrivalShown) {
				map[ArrivalAnimationName].RunAnimation("Stopped");
				return false;
			}
			else {
				return base.SetupArrival();
			}
		}

		/// <summary>
		/// Hides the play buttons of both start groups.
		/// </summary>
		protected void ReloadPlayButtons()
		{
			var evryBtnPlay = Root["Start_EasyGroup"]["BtnPlay"];
			var harBtnPlay = Root["Start_HardGroup"]["BtnPlayRed"];

			evryBtnPlay.Visible = false;
			harBtnPlay.Visible = false;
		}

		protected IEnumerator<object> BulletTutorialTask()
		{
			// Dragging stays locked for the whole tutorial and bulletTutorial is true only while
			// it is open; both are restored after the player closes it.
			Camera.LockDragging();
			yield return 0.5f;
			bulletTutorial = true;
			var info = new TutorialInfo {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = BulletTutorialTaskText,
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				CircleAccentRadius = 120,
				Accent = TutorialAccent.Circle,
				SamAnimation = SamAnimation.Stand,
				CalcHighlightRotationAngle = () => 0,
				FadeOutSpeed = 3,
				CalcHighlightOffset = () => new Vector2(0, -50),
				DimMode = TutorialBackgroundDim.Dark,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => {
					// Recomputed every frame (UpdateHighlightEveryFrame), so the highlight follows
					// both start groups while they expand.
					return new [] {
						Root["Start_EasyGroup"].CalcPositionInSpaceOf(The.World),
						Root["Start_HardGroup"].CalcPositionInSpaceOf(The.World)
					};
				},
			};
			var tutorial = new TutorialScene(info, Layer.ScreenTutorial, city);
			tutorial.ReloadFrame();
			yield return 0.3f;
			// The start groups expand while the tutorial is on screen and shrink back once it is
			// closed.
			Root["Start_EasyGroup"].RunAnimation("Expand");
			Root["Start_HardGroup"].RunAnimation("Expand");
			while (!tutorial.Closed) {
				yield return null;
			}
			Root["Start_EasyGroup"].RunAnimation("Shrink");
			Root["Start_HardGroup"].RunAnimation("Shrink");

			bulletTutorial = false;
			Camera.UnlockDragging();
		}

		/// <summary>
		/// Points at the epic chest with no arrow, waits for a tap to close, then starts the
		/// skull-to-chest animation.
		/// </summary>
		protected IEnumerator<object> EpicChestTutorialTask()
		{
			var info = new TutorialInfo {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = EpicChestTutorialTaskText,
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.None,
				Accent = TutorialAccent.Circle,
				FadeOutSpeed = 3,
				SamAnimation = SamAnimation.Stand,
				DimMode = TutorialBackgroundDim.Dark,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => {
					return new [] { GetEpicChest().CalcPositionInSpaceOf(The.World) };
				},
			};
			var tutorial = new TutorialScene(info, Layer.DialogTutorial, city);
			tutorial.ReloadFrame();
			while (!tutorial.Closed) {
				yield return null;
			}
			//Now activate skull<->chest animation manually
			Root["Pic01"]["Island"].RunAnimation("SkullClose");
		}

		/// <summary>
		/// Unlike the other tutorials, this one ends right after the frame loads and does not wait
		/// for the tutorial to close.
		/// </summary>
		protected IEnumerator<object> ChestTutorialTask()
		{
			TutorialScene tutorial = new TutorialScene(new TutorialInfo {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = ChestTutorialTaskText,
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Top,
				Highlight = TutorialHighlight.None,
				ForceSize = TutorialSize.Big,
				Accent = TutorialAccent.Circle,
				FadeOutSpeed = 3,
				DimMode = TutorialBackgroundDim.Dark,
				SamAnimation = SamAnimation.Stand,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => {
					return new [] {
						commons[ReefBranch.Easy]["Chest"].CalcPositionInSpaceOf(The.World),
						commons[ReefBranch.Hard]["Chest"].CalcPositionInSpaceOf(The.World),
					};
				}
			}, Layer.DialogTutorial, city);
			tutorial.ReloadFrame();
			yield break;
		}

		/// <summary>
		/// Rebuilds the look of both branch commons from saved progress: bullet resets, progression
		/// marker, GG group, chest and key states, and the chest preview tap.
		/// </summary>
		protected void ReloadCommonProgression()
		{
			var currentBranch = GetCurrentBranch(city);
			var selectedBranch = GetSelectedBranch(city);

			foreach (var branch in commons.Keys) {
				if (branch == ReefBranch.None)
					continue;

				var common = commons[branch];

				// if no bullets were killed inside the level, then it was "restarted".
				// no visual progression needed.
				if (cityData.Levels.Count == 0) {
					common.RunAnimation("0");
				}

				// Every child whose Id starts with "Bullet" is rewound to its "Start" animation at
				// frame 0 unless it is already on it.
				foreach (var bullet in common.Nodes.Where(n => n.Id != null && n.Id.StartsWith("Bullet")))
				{
					if(bullet.CurrentAnimation != "Start"){
						bullet.TryRunAnimation("Start", null, 0);
					}
				}

				common["GGGroup"].Visible = branch == selectedBranch;
				// Accumulates across branches, so it becomes true if either branch is the selected
				// one.
				ggVisible = ggVisible || branch == selectedBranch;

				if (currentBranch != ReefBranch.None && branch == currentBranch)
				{
					// Marker equals cleared levels plus one, capped at the branch's level count.
					// Example: 3 cleared in a 10-level branch gives "4", and 10 cleared gives
					// "10".
					var idx = Math.Min(cityData.Levels.Count + 1, levels.GetLevelsCount((int)currentBranch - 1));
					if (!commons[currentBranch].TryRunAnimation(idx.ToString(), null, 0))
					{
						Logger.Write(LogLevel.Debug, "Couldn't find marker in common: {0}", idx);
					}
				}

				// chest
				var chest = common["Chest"];
				if(chest != null) {
					AttachChestViewCuller(chest, top: 300, left: 200, bottom: 200, right: 200);

					var epicKey = GetEpicKeyByBranch(branch);

					// if this branch has been completed, we make the bonus chest opaque
					bool completedChestShown = IsBranchCompleted(branch, city) && !(GetSelectedBranch(city) == branch && levelTrackerPayload != null);
					// Completed earlier shows "Opened" for chest and key. Completed just now keeps
					// the chest "Closed" for the cutscene. Not completed keeps it "Closed" and
					// puts the key in its default pose once arrival was shown.
					if (completedChestShown && !isReefBranchCompletedJustNow.Contains(branch)) {
						chest.RunAnimation("Opened");
						epicKey.RunAnimation("Opened");
					} else if (completedChestShown)
						chest.RunAnimation("Closed");
					else {
						if (cityData.ArrivalShown) {
							epicKey.RunAnimation(DefaultEpicKeyAnimationOnBranchFinished);
						}
						chest.RunAnimation("Closed");
					}

					// bonus chest opening leads to reward dialog popup
					var title = GetTitle(branch);
					var rewardConfigs = GetRewards(branch);
					// The chest tap only previews rewards: it is ignored while dragging is locked,
					// during an animation sequence, after the branch is completed, or when there
					// is no reward config.
					chest.DraggableClicked(() => {
						if (Camera.IsDraggingLocked 
							|| IsAnimationSequencePlaying()
							|| IsBranchCompleted(branch, city) 
							|| rewardConfigs == null) return;

						var rewards = rewardConfigs.GenerateBonuses(false, true).ReplaceEventBonusesIfNeeded();
						new CityRewardInfo(city, rewards, true) {
							Title = title,
						};
					});
				}
			}

			// this shows GG for unclaimed chests for BBR before completion of any branch
			if (!ggVisible && selectedBranch == ReefBranch.None && cityData.ArrivalShown) {
				commons.First().Value["GGGroup"].Visible = true;
				ggVisible = true;
			}
		}

		/// <summary>
		/// Culls the chest outside a box extending left and top by the given margins and right and
		/// bottom by the others, measured from the chest's origin; FreezeCulled is turned off.
		/// </summary>
		private void AttachChestViewCuller(Widget chest, int top = 100, int right = 100, int bottom = 100, int left = 100)
		{
			chest.AttachViewCuller(new Vector2(-left, -top), new Vector2(right, bottom)).FreezeCulled = false;
		}

		protected override void BulletClicked(int level, int subLevel)
		{
			// The bullet's sub-level carries the branch number, so 1 is Easy and 2 is Hard.
			var selecteded = (ReefBranch)subLevel;
			var currentBranch = GetCurrentBranch(city);
			var branchCompleted = IsBranchCompleted(selecteded, city);
			// A tap is allowed either on level 0 of an uncompleted branch when none is in
			// progress, or on the next uncleared level of the branch in progress. Example: with
			// Hard in progress and 3 levels cleared, only Hard level 3 passes.
			var levelAllowed = currentBranch == ReefBranch.None && level == 0 && !branchCompleted || selecteded == currentBranch && level == cityData.Levels.Count;

			if (cityData.ArrivalShown && levelAllowed) {
				// The choice is stored before the level starts because ReportLevelCompleted turns
				// it into the current branch on the first win.
				reefCitiesData[city].lastSelectedBranch = selecteded;
				base.BulletClicked(level, -1, selecteded);
			}
		}

		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			if (payload.Won && cityData.Levels.Count == 0)
				FirstWinHandler();

			// A non-win with LoseCount 0 is not a loss; it is treated below as a reset of the
			// branch.
			bool isLose = !payload.Won && payload.LoseCount > 0;
			if (isLose)
				LoseHandler();

			// If this is not a part of reef's progress - stop.
			var branch = GetSelectedBranch(city);
			if (branch == ReefBranch.None)
				return;
			// If this is the last level of the branch - win handling will be later
			bool isLastLevelWon = payload.Won && payload.Level == levels.GetLevelsCount((int)branch - 1) - 1;

			// Focus on won, loseCount only
			bool needStartLevelCompleteHandler = !isLastLevelWon && payload.Won || isLose;
			if (needStartLevelCompleteHandler)
				LevelCompletedHandler(branch, payload.Level, payload.Won);

			Action onRewardsShown = null;
			// The handler unsubscribes itself, so it runs once, on the next RewardsShown after
			// ShowRewards.
			onRewardsShown = () => {
				// A reset still replays BackFromLevelTask with won false, which ends in the fall
				// animation.
				bool needResetLevelsAnimation = !payload.Won && payload.LoseCount == 0;
				if (needStartLevelCompleteHandler) {
					Root.Tasks.Add(BackFromLevelTask(branch, payload.Level, payload.Won)).Advance(0);
				} else if (needResetLevelsAnimation) {
					Root.Tasks.Add(BackFromLevelTask(branch, payload.Level, won:false)).Advance(0);
				}
				RewardsShown -= onRewardsShown;
			};
			RewardsShown += onRewardsShown;

			ShowRewards(payload.Rewards);
		}

		/// <summary>
		/// Applies the branch reward, and the city completion reward when every branch is done,
		/// before the level rewards are shown. After RewardsShown it starts BranchFinishedTask and
		/// waits until that task has been created and has completed.
		/// </summary>
		private IEnumerator<object> ClaimBranchReward(LevelTrackerPayload payload)
		{
			var branch = GetSelectedBranch(city);
			var branchReward = ApplyBranchReward(branch);
			List<ChestBonus> completionReward = null;
			if (IsChallengeCompleted(city)) {
				completionReward = ApplyCompletionReward();
			}
			Lime.Task branchFinishedTask = null;
			Action onRewardsShown = null;
			onRewardsShown = () => {
				branchFinishedTask = Root.Tasks.Add(BranchFinishedTask(branch, payload.Level, branchReward, completionReward));
				RewardsShown -= onRewardsShown;
			};
			RewardsShown += onRewardsShown;
			ShowRewards(payload.Rewards);
			yield return Task.WaitWhile(() => branchFinishedTask == null);
			yield return Task.WaitWhile(() => !branchFinishedTask.Completed);
		}

		/// <summary>
		/// Abandons the current branch. The last cleared level is reported as lost, which resets
		/// branch progress through ReportLevelCompleted; that path never reads the level group, so
		/// null is passed for it. The branch is read before that reset clears it.
		/// </summary>
		protected IEnumerator<object> BackToBoatTask()
		{
			var branch = GetCurrentBranch(city);
			var level = cityData.Levels.Count - 1;

			ReportLevelCompleted(level, 1, false, null, city);
			cityData.Levels.Clear();
			// Example: with 3 levels cleared, level is 2, so this runs with level 3 and ends in
			// the "4Fall" sequence.
			Root.Tasks.Add(BackFromLevelTask(branch, level + 1, won:false));
			(BulletsController as ReefBulletsController).Animate = false;
			ReloadPlayButtons();
			The.ApplicationData.Save();
			yield return 1f;

			var btn = ((Widget)Root)["BtnBigBarrierReefBackToBoat"];
			btn.Visible = false;
			btn.Clicked = null;
			yield return 1f;

			// The current branch is relocked up to the next bullet, and the other branch is
			// reduced to its flashing first bullet unless it is already completed.
			LockBranchBulletsExceptFirst(commons[branch], level + 1);
			if (branch == ReefBranch.Easy && !IsBranchCompleted(ReefBranch.Hard, city)) {
				LockBranchBulletsExceptFirst(commons[ReefBranch.Hard], -1);
			} else if (branch == ReefBranch.Hard && !IsBranchCompleted(ReefBranch.Easy, city)) {
				LockBranchBulletsExceptFirst(commons[ReefBranch.Easy], -1);
			}
		}

		void FirstWinHandler()
		{
		}

		void LoseHandler()
		{
		}

		void BranchFinishedHandler(ReefBranch branch)
		{
		}

		void LevelCompletedHandler(ReefBranch branch, int level, bool won)
		{
		}

		/// <summary>
		/// Easy maps to the "SilverKey" child of the epic chest and Hard to "GoldenKey"; None
		/// throws.
		/// </summary>
		Widget GetEpicKeyByBranch(ReefBranch branch)
		{
			string keyType;
			if (branch == ReefBranch.Easy) {
				keyType = "SilverKey";
			} else if (branch == ReefBranch.Hard) {
				keyType = "GoldenKey";
			} else {
				throw new Exception("Unknown key for branch type");
			}
			return GetEpicChest()[keyType];
		}

		/// <summary>
		/// Starts the root "Cutscene" animation; with finishCutScene it also flies the camera back
		/// to the branch's GG group at the saved scale and ends the animation sequence, finishing
		/// within one step.
		/// </summary>
		private IEnumerator<object> BranchChestRewardTask(ReefBranch branch, bool finishCutScene = true)
		{
			Root.RunAnimation("Cutscene");
			if (finishCutScene) {
				ZoomAndFlyTo(commons[branch]["GGGroup"].CalcCenterInSpaceOf(map["Map"]), cityData.MapViewScale, false, false, true, false, true);
				StopAnimatedSequence();
			}

			yield break;
		}

		private IEnumerator<object> OpenEpicChest(List<ChestBonus> rewards)
		{
			yield return CustomCityCompletionTask(rewards);
		}

		/// <summary>
		/// Hides the arrival GG group, waits for the completion reward dialog, resets dragging and
		/// then runs the transition to the next town.
		/// </summary>
		protected IEnumerator<object> CustomCityCompletionTask(List<ChestBonus> rewards)
		{
			var RewardTask = RewardCompletionTask(
					CityCompletionRewardDescription,
					GiftBoxType.Tier2,
					rewards,
					false,
					false,
					true);
			Root[ArrivalAnimationName]["GG_Arrival"].Visible = false;
			yield return RewardTask;
			Camera.ResetDragging();
			yield return StartNextTownTransition(false);
		}

		/// <summary>
		/// The epic chest's "ShowRewardDialog" marker ends the cutscene and starts the chest reward
		/// task. This task waits first for that marker to create the task, then for it to complete.
		/// </summary>
		private IEnumerator<object> CompleteReefTask(ReefBranch lastBranch, List<ChestBonus> rewards)
		{
			Lime.Task openChestTask = null;

			yield return BranchChestRewardTask(lastBranch, finishCutScene: false);
			map["Pic01/ChestEpicGroup"].DefaultAnimation.Markers["ShowRewardDialog"].CustomAction = () => {
				StopAnimatedSequence("CutsceneEndArrival");
				openChestTask = Root.Tasks.Add(OpenEpicChest(rewards));
			};

			map["Pic01/ChestEpicGroup"].RunAnimation("Open");
			yield return Task.WaitWhile(()=>openChestTask == null);
			yield return Task.WaitWhile(()=>!openChestTask.Completed);
		}

		private Widget GetEpicChest()
		{
			return Root["Pic01"]["Island/ChestEpicGroup"];
		}

		/// <summary>
		/// Reward is applied and progress saved before the collect event is tracked.
		/// </summary>
		private List<ChestBonus> ApplyCompletionReward()
		{
			var completionReward = CalcCityCompletionReward();
			completionReward.Apply();
			The.ApplicationData.Save();
			DataTracking.FireEventCollectChestBonus(completionReward, "th_complete", city);
			return completionReward;
		}

		/// <summary>
		/// Finishes a branch only when one is in progress, it is not yet recorded as completed, and
		/// all its levels are cleared; otherwise it ends at once.
		/// </summary>
		protected override IEnumerator<object> TryCompleteCity()
		{
			List<int> reefBranches = The.Progress.GetCityData(city).CompletedReefBranches;
			ReefBranch currentBranch = GetCurrentBranch(city);

			List<ChestBonus> branchReward = null;
			List<ChestBonus> completionReward = null;

			if ((currentBranch != ReefBranch.None) && !reefBranches.Contains((int)currentBranch) && cityData.Levels.Count == levels.GetLevelsCount((int)currentBranch - 1)) {
				branchReward = ApplyBranchReward(currentBranch);
			} else {
				yield break;
			}

			// The list was read before this branch is added, so a non-empty list means another
			// branch was already completed and this one finishes the challenge.
			if (reefBranches.Count > 0) {
				completionReward = ApplyCompletionReward();
				cityData.ClaimedReward = true;
			}

			CityData currentCityData = The.Progress.GetCityData(city);
			// Taken before Levels is cleared below, so it is the index of the branch's last level.
			int lastPlayedLevel = currentCityData.Levels.Count - 1;

			if (!currentCityData.CompletedReefBranches.Contains((int)currentBranch)) {
				currentCityData.CompletedReefBranches.Add((int)currentBranch);
				currentCityData.Levels.Clear();
				currentCityData.CurrentReefBranch = 0;
				if (currentCityData.CompletedReefBranches.Count == GetBranchesCount(city)) {
					currentCityData.ChallengeFinishDate = TimeServer.GetTime();
					currentCityData.ChallengeWinCount++;
				}
			}
			// Started and advanced one step, but not awaited by this method.
			Root.Tasks.Add(
				BranchFinishedTask(currentBranch, lastPlayedLevel, branchReward, completionReward)
			).Advance(0);
		}

		private List<ChestBonus> ApplyBranchReward(ReefBranch branch)
		{
			var config = GetBranchReward(branch);
			List<ChestBonus> rewards = new List<ChestBonus>();
			// With no config the list starts empty but still passes through WithBingoBalls and
			// ReplaceEventBonusesIfNeeded before it is applied.
			if (config != null)
				rewards.AddRange(config.GenerateBonuses(false, false));
			rewards = rewards.WithBingoBalls().ReplaceEventBonusesIfNeeded();
			rewards.Apply();
			The.ApplicationData.Save();
			string dataTrackingContext;
			// Picks the tracking context by branch; None falls back to "th_branch".
			switch (branch) {
				case ReefBranch.Hard:
					dataTrackingContext = "th_branch_hard";
					break;
				case ReefBranch.Easy:
					dataTrackingContext = "th_branch_easy";
					break;
				default:
					dataTrackingContext = "th_branch";
					break;
			}
			DataTracking.FireEventCollectChestBonus(rewards, dataTrackingContext, city);
			return rewards;
		}

		protected abstract List<ChestBonusConfig> GetBranchReward(ReefBranch branch);
		/// <summary>
		/// Plays the branch-win sequence: it waits for no dialog above, dragging unlocked and no
		/// camera target. Rewards are shown at the "Reward" marker, and at the end either the whole
		/// reef completes or the camera returns to the branch. It finishes only when that final
		/// task completes.
		/// </summary>
		IEnumerator<object> BranchFinishedTask(ReefBranch branch, int level, List<ChestBonus> rewards, List<ChestBonus> completionReward)
		{
			GetEpicKeyByBranch(branch).RunAnimation(DefaultEpicKeyAnimationOnBranchFinished);
			// wait, wait, wait modal dialogs
			while (!IsTopDialog() || Camera.IsDraggingLocked || Camera.CameraTargetWidget != null) {
				yield return null;
			}
			Lime.Task completeAnimationTask = null;
			using (new LockingFrame(Root, "BranchFinishedTask", 533)) {
				var common = commons[branch];
				// Runs one second after the win sequence ends. It must set completeAnimationTask,
				// or the waits at the end of this method never finish.
				Action onFinish = () => {
					Root.Tasks.Add(Toolbox.RunWithDelayTask(1f, () => {
						ZoomAndFlyTo(Camera.CameraTargetWidget.CalcCenterInSpaceOf(map["Map"]), cityData.MapViewScale, false, false, true, false, true);
						SaveViewPosAndApplicationData(true);
						StopAnimatedSequence();
						if (IsChallengeCompleted(city)) {
							completeAnimationTask = Root.Tasks.Add(CompleteReefTask(branch, completionReward));
						} else {
							completeAnimationTask = Root.Tasks.Add(BranchChestRewardTask(branch, finishCutScene: true));
							common.RunAnimation("0");
						}
					}));
				};

				var SkullClosedAnim = "SkullClosed";
				var skullAnim = "Open02";
				// One completed branch closes the skull and later plays "Open01"; two use
				// "Opened01" and "Open02"; any other count keeps the defaults.
				if (cityData.CompletedReefBranches.Count == 1) {
					SkullClosedAnim = "SkullClosed";
					skullAnim = "Open01";
				}
				else if (cityData.CompletedReefBranches.Count == 2) {
					SkullClosedAnim = "Opened01";
					skullAnim = "Open02";
				}

				GetEpicChest().ParentWidget.RunAnimation(SkullClosedAnim);

				Root.RunAnimation("Cutscene");
				Camera.CameraTargetWidget = common["Camera"];
				common.RunAnimation((level + 1).ToString());
				yield return 0.5f; // delay before start of animation

				while (!IsTopDialog())
					yield return null;

				StartAnimatedSequence(common, onFinish, "Win");

				// The marker actions are attached to the common's default animation after the
				// "Win" marker is started, and stay attached to those markers afterwards.
				common.DefaultAnimation.Markers["Key"].CustomAction = () => {
					GetEpicKeyByBranch(branch).RunAnimation("Start");
				};

				common.DefaultAnimation.Markers["SkullOpenNow"].CustomAction = () => {
					GetEpicChest().ParentWidget.RunAnimation(skullAnim);
				};

				common.DefaultAnimation.Markers["Reward"].CustomAction = () => {
					// The common's animation is paused while the reward dialog is shown and
					// resumed when it closes.
					Root.Tasks.Add(RewardTask(
						branch == ReefBranch.Easy ? GiftBoxType.Easy : GiftBoxType.Hard,
						rewards,
						"[13895] Great Barrier Reef branch completion reward dialog description",
						() => common.AnimationSpeed = 0,
						() => common.AnimationSpeed = 1,
						branch : branch));
				};
			}
			yield return Task.WaitWhile(() => completeAnimationTask == null);
			yield return Task.WaitWhile(() => !completeAnimationTask.Completed);
		}

		/// <summary>
		/// The level is the 0-based cleared level, while markers and bullet Ids are 1-based.
		/// Example: level 2 plays marker "3", uses Bullet_3 and Bullet_4 and, on a win, the
		/// sequence "3to4".
		/// </summary>
		protected IEnumerator<object> BackFromLevelTask(ReefBranch branch, int level, bool won)
		{
			while (!IsTopDialog())
				yield return 0;

			using (new LockingFrame(Root, "BackFromLevelTask", 610)) {
				var common = commons[branch];
				var finishedLevelIndex = level + 1;
				var nextLevelIndex = level + 2;

				Root.RunAnimation("Cutscene");
				Camera.CameraTargetWidget = common["Camera"];
				common.RunAnimation(finishedLevelIndex.ToString());

				var prevBullet = common.TryFind<Button>("Bullet_" + finishedLevelIndex);
				var nextBullet = common.TryFind<Button>("Bullet_" + (finishedLevelIndex + 1));
				var prevBulletGroup = prevBullet?["BulletGroup"];
				var nextBulletGroup = nextBullet?["BulletGroup"];

				// move map view to next bullet
				if (nextBullet != null) {
					// Saving the view position on the next bullet makes the map reopen there.
					cityData.MapViewPos = (ProtoVector2)GetViewPosForPosition(nextBullet.CalcCenterInSpaceOf(map["Map"]));
					The.ApplicationData.Save();
				}
				if (won) {
					// visual bullet states
					if(nextBulletGroup != null){
						nextBulletGroup.RunAnimation("Locked");
					}
					if(prevBulletGroup != null){
						// The first level's bullet becomes "Normal"; later ones become "Current".
						prevBulletGroup.RunAnimation(level == 0 ? "Normal" : "Current");
						//cutscene avatar shows on new bullet
						AvatarElement.Create(prevBulletGroup["AvatarContainer"], null, null);
					}
				}
				else {
					LockBullets(BulletLockKey.AnimationSequence); // relock widgets
				}

				yield return 1.5f; // some delay

				if (won && prevBulletGroup != null) {
					Action onPrevBulletLocked = () => {
						prevBulletGroup.RunAnimation("ToMajor");
						if (nextBulletGroup != null) {
							nextBulletGroup.RunAnimation("Unlock");
						}
					};
					// On level 0 the swap runs at once. Otherwise it waits for the "Normal" marker
					// reached by "ToNormal".
					if (level == 0) {
						onPrevBulletLocked();
					} else {
						prevBulletGroup.RunAnimation("ToNormal");
						prevBulletGroup.DefaultAnimation.Markers["Normal"].CustomAction = onPrevBulletLocked;
					}
				}

				while (!IsTopDialog()) {
					yield return null;
				}
				if (won)
					StartAnimatedSequence(common, CompleteLevelFinishAnimation, $"{finishedLevelIndex}to{nextLevelIndex}");
				else
					RunFallAnimationSequence(branch, level);
			}
		}

		/// <summary>
		/// Stabilize ifish head wobbling
		/// </summary>
		private void RunFallAnimationSequence(ReefBranch branch, int level)
		{
			// Hides the fish head group when the common has one, then plays the "{level + 1}Fall"
			// sequence, with camera return as the finish action.
			var common = commons[branch];
			var ifish = common.TryFind<Widget>("Fish01HeadGroup");
			if (ifish != null) {
				ifish.Visible = false;
			}
			StartAnimatedSequence(
				common,
				CompleteLevelFinishAnimation,
				$"{level + 1}Fall");
		}

		/// <summary>
		/// Shared finish action: flies the camera back to its target at the saved scale, ends the
		/// sequence and saves the view and data.
		/// </summary>
		private void CompleteLevelFinishAnimation()
		{
			ZoomAndFlyTo(Camera.CameraTargetWidget.CalcCenterInSpaceOf(map["Map"]), cityData.MapViewScale, false, false, true, false, true);
			StopAnimatedSequence();
			SaveViewPosAndApplicationData(true);
		}

		protected IEnumerator<object> ShowBulletsTask(Widget common, double time)
		{
			// Bullets are ordered by descending Y, and the last in that order is the one shown as
			// normal and flashing.
			var bulletWidgets = common.Nodes.Where(n => n.Id != null && n.Id.StartsWith("Bullet_"))
			                        .Select(n => n.AsWidget)
			                        .OrderByDescending(n => n.Position.Y)
			                        .ToList();
			double progress = 0;
			while (progress < 1.0) {
			    progress = Mathf.Clamp(progress + Task.Current.Delta * (1.0 / time), 0.0, 1.0);
				for (int i = 0; i < bulletWidgets.Count; i++) {
			        // Bullet i appears once progress reaches 1 / (Count - i). Example: 4 bullets
			        // over 2 seconds appear at 0.25, 0.33, 0.5 and 1.0 of the time. Each slot is
			        // nulled after it runs so it plays once.
			        if (bulletWidgets[i] != null && (progress >= 1.0f / (bulletWidgets.Count - i))) {
			            var group = bulletWidgets[i]["BulletGroup"];
			            if (bulletWidgets.Count - i == 1) {
			                group.RunAnimation("ShowNormal");
			                group.AnimationStopped += () => group.RunAnimation("Flashing");
			            } else {
			                group.RunAnimation("ShowLocked");
			            }
			            bulletWidgets[i] = null;
			        }
			    }
			    yield return null;
			}
		}

		private void LockBranchBulletsExceptFirst(Widget common, int current)
		{
			// Unlike ShowBulletsTask, the bullets here are ordered by ascending Y, so index 0 is
			// the lowest Y.
			var bulletWidgets = common.Nodes.Where(n => n.Id != null && n.Id.StartsWith("Bullet_"))
				.Select(n => n.AsWidget)
				.OrderBy(n => n.Position.Y)
				.ToList();

			for (int i = 0; i < bulletWidgets.Count; i++) {
				var group = bulletWidgets[i]["BulletGroup"];

				// user exit level without winning last level of the branch
				if (current == -1) {
					// setup only first bullet, abort others
					if (i != 0) {
						break;
					}
					group.RunAnimation("LockedNormal");
					group.AnimationStopped += () => group.RunAnimation("Flashing");
					return;
				}

				// Example with current 3: bullet 0 "MajorNormal", 1 and 2 "MajorLocked", 3
				// "CurrentLocked", 4 and up "Locked".
				group.RunAnimation(i == 0 ? "MajorNormal" : (i < current ? "MajorLocked" : (i == current ? "CurrentLocked" : "Locked")));
				if (i == 0) {
					group.AnimationStopped += () => group.RunAnimation("Flashing");
				}
			}
		}

		/// <summary>
		/// Cached on first call as the enum's value count minus None, giving 2; throws for cities
		/// missing from reefCitiesData.
		/// </summary>
		public static int GetBranchesCount(City reefCity)
		{
			ReefCityData reefCityData = reefCitiesData[reefCity];
			if(reefCityData.branchesCount == -1)
				reefCityData.branchesCount = Enum.GetValues(typeof(ReefBranch)).Length - 1;
			return reefCityData.branchesCount;
		}

		public static bool IsChallengeCompleted(City reefCity)
		{
			CityData cityData = The.Progress.GetCityData(reefCity);
			// The equality holds only because completed branches are added after a Contains check,
			// so no branch is counted twice.
			return cityData.CompletedReefBranches.Count == GetBranchesCount(reefCity);
		}

		public override bool CanShowRewardCalendar(bool won, int loseCount)
		{
			// The reward calendar is withheld once every branch is completed.
			return !IsChallengeCompleted(city) && base.CanShowRewardCalendar(won, loseCount);
		}

		public static void SetLastSelectedBranch(City reefCity, ReefBranch branch)
		{
			reefCitiesData[reefCity].lastSelectedBranch = branch;
		}

		/// <summary>
		/// Drops the branch in progress and its cleared levels, but keeps completed branches.
		/// </summary>
		protected static void ResetBranchProgress(City reefCity)
		{
			CityData cityData = The.Progress.GetCityData(reefCity);
			cityData.CurrentReefBranch = 0;
			cityData.Levels.Clear();
		}

		/// <summary>
		/// Updates and saves branch progress after a level. A pending level that is lost resets the
		/// branch, and with loseCount 0 also records it as a reset. A first win with no branch
		/// commits the last tapped branch. A loss inside a branch resets it. A win on the branch's
		/// last level marks the branch completed.
		/// </summary>
		public static void ReportLevelCompleted(int level, int loseCount, bool won, LevelsGroup levels, City reefCity)
		{
			ReefBranch currentBranch = GetCurrentBranch(reefCity);
			CityData cityData = The.Progress.GetCityData(reefCity);
			ReefCityData reefCityData = reefCitiesData[reefCity];

			// if level is pending to be completed, then this sequnce isn't a part of city challenge.
			if (cityData.PendingLevelsToComplete.Contains(level)) {
				if (!won) {
					ResetBranchProgress(reefCity);
					if (loseCount == 0) {
						reefCityData.resetLevel = level;
						// Read after the reset above, so it returns the last tapped branch.
						reefCityData.resetLevelBranch = GetSelectedBranch(reefCity);
					}
				}
				cityData.PendingLevelsToComplete.Remove(level);
			}
			if (won && currentBranch == ReefBranch.None) {
				cityData.CurrentReefBranch = (int)reefCityData.lastSelectedBranch;
			}
			else if (!won && currentBranch != ReefBranch.None) {
				ResetBranchProgress(reefCity);
			}
			else if (won && currentBranch != ReefBranch.None && level == levels.GetLevelsCount((int)currentBranch - 1) - 1)
			{
				if (!cityData.CompletedReefBranches.Contains((int)currentBranch))
				{
					// Marked here so ReloadCommonProgression keeps this chest closed until the
					// finish cutscene.
					isReefBranchCompletedJustNow.Add(currentBranch);
					cityData.CompletedReefBranches.Add((int)currentBranch);
				}
				cityData.Levels.Clear();
				cityData.CurrentReefBranch = 0;
				if (cityData.CompletedReefBranches.Count == GetBranchesCount(reefCity)) {
					cityData.ChallengeFinishDate = TimeServer.GetTime();
					cityData.ChallengeWinCount++;
				}
			}
			The.ApplicationData.Save();
		}

		public static ReefBranch GetSelectedBranch(City reefCity)
		{
			var currentBranch = GetCurrentBranch(reefCity);
			// The current branch when one is in progress, otherwise the last branch the player
			// tapped.
			return currentBranch == ReefBranch.None ? reefCitiesData[reefCity].lastSelectedBranch : currentBranch;
		}

		public static ReefBranch GetCurrentBranch(City reefCity)
		{
			return (ReefBranch)The.Progress.GetCityData(reefCity).CurrentReefBranch;
		}

		public static bool IsBranchCompleted(ReefBranch branch, City reefCity) {
			return The.Progress.GetCityData(reefCity).CompletedReefBranches.Contains((int)branch);
		}

		/*
		 * Returns true if the arrival has been shown and any level has already been completed.
		 */
		protected static bool AnyProgressMade(City reefCity)
		{
			CityData cityData = The.Progress.GetCityData(reefCity);
			if (!cityData.ArrivalShown) {
				return false;
			}
			// A completed branch counts as progress even after its cleared levels were cleared.
			if (cityData.CompletedReefBranches.Count == 0 && cityData.Levels.Count == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Records the widget as the running sequence, shows it, starts it at the marker, targets
		/// the camera at its "Camera" child, hands onFinish to HandleAnimationSequence, and locks
		/// bullets.
		/// </summary>
		protected internal override void StartAnimatedSequence(Widget ani, Action onFinish, string markerId = "Start")
		{
			animationSeqience = ani;
			ani.Visible = true;
			ani.RunAnimation(markerId);
			Camera.CameraTargetWidget = ani["Camera"];
			Root.Tasks.Add(HandleAnimationSequence(ani, onFinish));
			LockBullets(BulletLockKey.AnimationSequence);
		}

		public override void Close()
		{
			// The static set outlives the map, so it is emptied here to keep just-completed flags
			// from reaching the next opening.
			isReefBranchCompletedJustNow.Clear();
			base.Close();
		}

		/// <summary>
		/// The ReefBulletsController casts elsewhere in this class depend on this concrete type.
		/// </summary>
		public override BulletsController BulletsController { get; } = new ReefBulletsController();

		protected IEnumerator<object> RewardTask(GiftBoxType boxType, List<ChestBonus> rewards, string customDescription = null,
			Action onAfterShowDialog = null, Action onClose = null, ReefBranch branch = ReefBranch.None)
		{
			// For a branch reward, one creature guide bonus matching the branch is appended to the
			// passed list itself.
			if(branch != ReefBranch.None) {
				var bonusType = branch == ReefBranch.Easy ? ChestBonusType.CreatureGuide_BBRE : ChestBonusType.CreatureGuide_BBRH;
				rewards.Add(new ChestBonus {
					Type = bonusType,
					Amount = 1
				});
			}

			var dialog = new CityRewardDialog(city, rewards, boxType, true) {
				Title = "[4021]Congratulations!",
				Description = customDescription,
				AutoOpen = true,
				OnAfterShow = onAfterShowDialog,
			};
			dialog.Closed += onClose;
			// Waits for the dialog to load and then disappear, then shows resource tips and
			// refreshes money, resources and lives.
			yield return dialog.WaitTillLoaded();
			yield return dialog.WaitForDisappear();
			PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards);
			RefreshMoneyAndResources();
			livesComponent.LivesChanged();
		}
	}
}
