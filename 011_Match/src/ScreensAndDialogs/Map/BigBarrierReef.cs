/*
 * Configures the Great Barrier Reef map, a reef city split into an Easy and a Hard branch. The
 * constructor discards pending level completions, resets branch progress and saves, then sets the
 * tutorial texts. Setup runs after the base setup. If arrival has not been shown, it hooks
 * tutorials and highlights to markers in the arrival animation; otherwise it sets the island
 * animation from the number of completed branches. It then replays any recorded level reset.
 * Per-branch rewards, titles and scroll limits are supplied through overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class BigBarrierReef : ReefCityMap
	{
		/// <summary>
		/// Returns 3 until the arrival has been shown, and the base value after that.
		/// </summary>
		public override float MapScaleMax {
			get {
				if (!cityData.ArrivalShown) {
					return 3;
				}
				return base.MapScaleMax;
			}
		}

		public BigBarrierReef()
		{
			var leCityData = The.Progress.GetCityData(city);
			// If any pending level completions exist they are dropped, branch progress for this
			// city is reset, and the result is saved at once so the reset persists.
			if (leCityData.PendingLevelsToComplete.Count > 0) {
				leCityData.PendingLevelsToComplete.Clear();
				ResetBranchProgress(city);
				The.ApplicationData.Save();
			}
			BulletTutorialTaskText = "[13891] Great Barrier Reef Intro Tutorial Text".Localize();
			EpicChestTutorialTaskText = "[13906]Great Barrier Reef Purple Chest Tutorial Text".Localize();
			ChestTutorialTaskText = "[13892] Great Barrier Reef Chest Tutorial Text".Localize();
			CityCompletionRewardDescription = "[13896] Great Barrier Reef city completion reward dialog description";
			DefaultEpicKeyAnimationOnBranchFinished = "Def";
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			(Root["Start_EasyGroup"]["Text1"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Start_HardGroup"]["Text1"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// Starts the looping wave animation and the seagull animation on the island.
			Root["Pic01/Island/Waves"].RunAnimation("Loop");
			Root["Pic01/Island/Island01Group"].RunAnimation("Seaguls");
			MapViewCullerHelper.AttachCustomViewCuller(Root["Island"], new Vector2(2.85f, 2.7f), new Vector2(0, -100));
			ReloadCommonProgression();
			ReloadPlayButtons();

			// The back-to-boat button is shown only while the player is inside a branch, with the
			// group named after this city made visible.
			if (GetCurrentBranch(city) != ReefBranch.None) {
				Widget root = Root["BtnBigBarrierReefBackToBoat"];
				root[city + "Group"].Visible = true;
				root.Visible = true;
				// A click builds a RichConfirmation. Its confirm action adds BackToBoatTask to
				// Root and advances it once right away.
				root.Clicked = () => {
					var dialog = new RichConfirmation(
						city, 
						"[13889]Are you sure want to return back to boat?".Localize(), 
						(new Action(() => {
						Root.Tasks.Add(BackToBoatTask()).Advance();
					})));
				};
			}

			// Chest clicks are ignored while an animation sequence plays or once the city
			// challenge is completed; otherwise a CityRewardInfo is built with a title.
			Root["Pic01/ChestEpicGroup"].DraggableClicked(() => {
				if(!IsAnimationSequencePlaying() && !IsChallengeCompleted(city)) {
					var reward = new CityRewardInfo(city);
					reward.Title = "[13890] Complete all branches to get reward";
				}
			});

			// On first arrival, handlers are attached to markers of the arrival animation's
			// default animation, so each tutorial or highlight starts when playback reaches that
			// marker.
			if (!cityData.ArrivalShown) {
				var arrivalAnimationRoot = map[ArrivalAnimationName];
				var markerShowEpicChestTutorial = arrivalAnimationRoot.DefaultAnimation.Markers["ShowChestTutorial"];
				markerShowEpicChestTutorial.CustomAction += () => {
					Root.Tasks.Add(ChestTutorialTask);
				};
				// The highlight length is the time between the ShowBullets and ShownBullets
				// markers; markers at 2 and 3.5 give 1.5, which is passed to both branch bullet
				// tasks.
				var bulletsHighlightDuration = arrivalAnimationRoot.DefaultAnimation.Markers["ShownBullets"].Time - arrivalAnimationRoot.DefaultAnimation.Markers["ShowBullets"].Time;
				var markerShowBullets = arrivalAnimationRoot.DefaultAnimation.Markers["ShowBullets"];
				markerShowBullets.CustomAction += () => {
						Root.Tasks.Add(ShowBulletsTask(commons[ReefBranch.Easy], bulletsHighlightDuration));
						Root.Tasks.Add(ShowBulletsTask(commons[ReefBranch.Hard], bulletsHighlightDuration));
				};
				var markerJumpAvatarHere = arrivalAnimationRoot.DefaultAnimation.Markers["JumpAvatarHere"];
				markerJumpAvatarHere.CustomAction += () => {
						// Shows the avatar group on the first common entry and records it in
						// ggVisible.
						commons.First().Value["GGGroup"].Visible = ggVisible = true;
				};
				var markerShowBulletsTutorial = arrivalAnimationRoot.DefaultAnimation.Markers["ShowBulletsTutorial"];
				markerShowBulletsTutorial.CustomAction += () => {
					Root.Tasks.Add(BulletTutorialTask);
				};

				var markerShowEpicChestTutorialTutorial = arrivalAnimationRoot.DefaultAnimation.Markers["ShowEpicChestTutorial"];
				markerShowEpicChestTutorialTutorial.CustomAction += () => {
						Root.Tasks.Add(EpicChestTutorialTask);
				};

				var markerShowEpicChestHighlight = arrivalAnimationRoot.DefaultAnimation.Markers["ShowEpicChestHighlight"];
				markerShowEpicChestHighlight.CustomAction += () => {
					Root["Pic01"]["Island/SelectionEasy"].RunAnimation("Start");
				};
			} else {
				// With 0 completed branches the island stays "SkullClosed", with 1 it plays
				// "Opened01" and with 2 "Opened02"; any other count keeps "SkullClosed".
				var animation = "SkullClosed";
				if (cityData.CompletedReefBranches.Count == 1) {
					animation = "Opened01";
				} else if (cityData.CompletedReefBranches.Count == 2) {
					animation = "Opened02";
				} 
				Root["Pic01"]["Island"].RunAnimation(animation);
			}
			
			var completedLevels = reefCitiesData[city];
			// A resetLevel of -1 means there is nothing to replay. It is cleared before the task
			// is added, so the return-from-level sequence is queued only once.
			if (completedLevels.resetLevel != -1) {
				int resetLevel = completedLevels.resetLevel;
				completedLevels.resetLevel = -1;
				Root.Tasks.Add(BackFromLevelTask(completedLevels.resetLevelBranch, resetLevel, false));
			}
		}

		/// <summary>
		/// The configured bonuses are copied into a new list, so adding the key does not change the
		/// config. Easy adds exactly one silver key, Hard exactly one gold key, and any other
		/// branch returns null.
		/// </summary>
		protected override List<ChestBonusConfig> GetRewards(ReefBranch branch)
		{
			List<ChestBonusConfig> rewards = null;
			if (branch == ReefBranch.Easy) {
				rewards = new List<ChestBonusConfig>(The.Config.BigBarrierReefBranch1CompleteRewardBonuses);
				rewards.Add(new ChestBonusConfig(){ Type = ChestBonusType.SilverKey, MaxAmount = 1, MinAmount = 1 });
			} else if (branch == ReefBranch.Hard) {
				rewards = new List<ChestBonusConfig>(The.Config.BigBarrierReefBranch2CompleteRewardBonuses);
				rewards.Add(new ChestBonusConfig(){ Type = ChestBonusType.GoldKey, MaxAmount = 1, MinAmount = 1 });
			}
			return rewards;
		}

		protected override string GetTitle(ReefBranch branch)
		{
			string title = null;
			if (branch == ReefBranch.Easy) {
				title = "[13893]Complete easy branch to get reward".Localize();
			} else if (branch == ReefBranch.Hard) {
				title = "[13894]Complete hard branch to get reward".Localize();
			}
			return title;
		}

		/// <summary>
		/// After the base limits are computed, only X is replaced, with a 100-unit window: 900 to
		/// 1000 for Easy and 2500 to 2600 for Hard. Y and the None case keep the base values.
		/// </summary>
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			var branch = ReefCityMap.GetCurrentBranch(city);
			const float toCorrectBranchX = 900.0f;
			if (branch == ReefBranch.Easy) {
				min.X = toCorrectBranchX;
				max.X = toCorrectBranchX + 100.0f;
			} else if (branch == ReefBranch.Hard) {
				min.X = toCorrectBranchX + 1600.0f;
				max.X = toCorrectBranchX + 1700.0f;
			}
		}

		/// <summary>
		/// Same per-branch bonus copies as GetRewards but without the added key; any other branch
		/// returns null.
		/// </summary>
		protected override List<ChestBonusConfig> GetBranchReward(ReefBranch branch)
		{
			switch (branch) {
			case ReefBranch.Hard:
				return new List<ChestBonusConfig>(The.Config.BigBarrierReefBranch2CompleteRewardBonuses);
			case ReefBranch.Easy:
				return new List<ChestBonusConfig>(The.Config.BigBarrierReefBranch1CompleteRewardBonuses);
			default:
				return null;
			}
		}
	}
}
