/*
 * Customises a reef city map that has an Easy and a Hard branch. On construction, any pending
 * levels are cleared, branch progress is reset and application data is saved. SetupControlsAsync
 * runs the base setup, then wires the back-to-boat button and chest info, hooks arrival-animation
 * markers on first arrival, and queues any stored level reset. Rewards, titles and horizontal
 * scroll limits are chosen per branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map
{
	public class Yucatan : ReefCityMap
	{
		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		/// <summary>
		/// Allows zooming in further (3 instead of 2.5) until the arrival animation has been shown.
		/// </summary>
		public override float MapScaleMax => cityData.ArrivalShown ? 2.5f : 3f;

		public Yucatan()
		{
			var progress = The.Progress.GetCityData(city);
			// Saving happens only when there were pending levels to discard.
			if (progress.PendingLevelsToComplete.Count > 0) {
				progress.PendingLevelsToComplete.Clear();
				ResetBranchProgress(city);
				The.ApplicationData.Save();
			}
			BulletTutorialTaskText = 
				@"[17156] Great Barrier Reef 2 intro Tutorial Text".Localize();
			EpicChestTutorialTaskText =
				@"[17151]Great Barrier Reef 2 Purple Chest Tutorial Text".Localize();
			ChestTutorialTaskText = 
				@"[17150] Great Barrier Reef 2 Chest Tutorial Text".Localize();
			CityCompletionRewardDescription = "[17153] Great Barrier Reef 2 city completion reward dialog description";

			DefaultEpicKeyAnimationOnBranchFinished = "Closed";
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			(Root["Start_EasyGroup"]["Text1"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Start_HardGroup"]["Text1"] as IText).OverflowMode = TextOverflowMode.Minify;

			MapViewCullerHelper.AttachCustomViewCuller(Root["Island"], new Vector2(2.85f, 2.7f), new Vector2(0, -100));

			ReloadCommonProgression();
			ReloadPlayButtons();

			// The button appears only while a branch is in progress. Confirming adds
			// BackToBoatTask to the root tasks and advances it at once.
			if (GetCurrentBranch(city) != ReefBranch.None) {
				var btn = Root["BtnBigBarrierReefBackToBoat"];
				btn[city + "Group"].Visible = true;
				btn.Visible = true;
				btn.Clicked = () =>
				{
					new RichConfirmation(
						city,
							"[13889]Are you sure want to return back to boat?".Localize(),
						() => Root.Tasks.Add(BackToBoatTask()).Advance(),
						true
						);
				};
			}
			Root["Pic01/ChestEpicGroup"].DraggableClicked(() =>
			{
				// The reward info is suppressed while an animation sequence plays or once the city
				// challenge is completed.
				if (!IsAnimationSequencePlaying() && !IsChallengeCompleted(city)) {
					new CityRewardInfo(city).Title = "[13890] Complete all branches to get reward";
				}
			});

			// Hooks are attached only before the arrival has been shown, so the arrival
			// animation's markers time the tutorials, the bullet reveals and the avatar appearing.
			if (!cityData.ArrivalShown) {
				 var arrival = map[ArrivalAnimationName];
				arrival.DefaultAnimation.Markers["ShowChestTutorial"].CustomAction += () =>
					Root.Tasks.Add(ChestTutorialTask);

				// Both branches' bullets are revealed over the gap between the two markers; for
				// example, marker times 2.0 and 3.5 give a timeDelta of 1.5.
				var timeDelta = arrival.DefaultAnimation.Markers["ShownBullets"].Time -
					arrival.DefaultAnimation.Markers["ShowBullets"].Time;
				arrival.DefaultAnimation.Markers["ShowBullets"].CustomAction += () =>
				{
					Root.Tasks.Add(ShowBulletsTask(commons[ReefBranch.Easy], timeDelta));
					Root.Tasks.Add(ShowBulletsTask(commons[ReefBranch.Hard], timeDelta));
				};
				arrival.DefaultAnimation.Markers["JumpAvatarHere"].CustomAction += () =>
				{
					commons.First().Value["GGGroup"].Visible = true;
					ggVisible = true;
				};
				arrival.DefaultAnimation.Markers["ShowBulletsTutorial"].CustomAction += () =>
					Root.Tasks.Add(BulletTutorialTask);
				arrival.DefaultAnimation.Markers["ShowEpicChestTutorial"].CustomAction += () =>
					Root.Tasks.Add(EpicChestTutorialTask);
				arrival.DefaultAnimation.Markers["ShowEpicChestHighlight"].CustomAction += () =>
				{
					Root["Pic01"]["Island/SelectionEasy"].RunAnimation("Start");
				};
			}

			var data = reefCitiesData[city];
			// -1 means no reset is pending. Clearing it before queuing BackFromLevelTask keeps the
			// task from being queued twice for one stored reset.
			if (data.resetLevel != -1) {
				var lvl = data.resetLevel;
				data.resetLevel = -1;
				Root.Tasks.Add(BackFromLevelTask(data.resetLevelBranch, lvl, false));
			}
		}

		protected override List<ChestBonusConfig> GetRewards(ReefBranch branch)
		{
			// Easy gives the branch-1 bonuses plus one silver key, Hard the branch-2 bonuses plus
			// one gold key, and any other branch gives null. Copying the config list keeps the
			// added key out of the config itself.
			List<ChestBonusConfig> reward = null;
			if (branch == ReefBranch.Easy) {
				reward = new List<ChestBonusConfig>(The.Config.YucatanBranch1CompleteRewardBonuses);
				reward.Add(new ChestBonusConfig {
					Type = ChestBonusType.SilverKey,
					MaxAmount = 1,
					MinAmount = 1
				});
			} else if (branch == ReefBranch.Hard){
				reward = new List<ChestBonusConfig>(The.Config.YucatanBranch2CompleteRewardBonuses);
				reward.Add(new ChestBonusConfig {
					Type = ChestBonusType.GoldKey,
					MaxAmount = 1,
					MinAmount = 1
				});
			}
			return reward;
		}

		protected override string GetTitle(ReefBranch branch)
		{
			String title = null;
			if (branch == ReefBranch.Easy) {
				title = "[17222]Complete easy branch Yucatan".Localize();
			} else if (branch == ReefBranch.Hard) {
				title = "[17223]Complete hard branch Yucatan".Localize();
			}
			return title;
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max,
			bool addScrollArea = true)
		{
			// Only X is overridden. Easy clamps it to 1100..1450 and Hard to 2250..2950. With no
			// branch, before the arrival is shown in extra-wide landscape, min and max are both
			// 2000, which pins horizontal scrolling.
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			var branch = GetCurrentBranch(city);
			if (branch == ReefBranch.Easy) {
				min.X = 1100;
				max.X = 1450;
			} else if (branch == ReefBranch.Hard) {
				min.X = 2250;
				max.X = 2950;
			} else if (!cityData.ArrivalShown && !The.Application.IsPortraitOrientation && The.Application.IsWindowExtraWide) {
				min.X = max.X = 2000;
			}
		}

		protected override List<ChestBonusConfig> GetBranchReward(ReefBranch branch)
		{
			// Returns the same bonuses as GetRewards but without the extra key; any other branch
			// gives null.
			switch (branch) {
				case ReefBranch.Hard: return new List<ChestBonusConfig>(The.Config.YucatanBranch2CompleteRewardBonuses);
				case ReefBranch.Easy: return new List<ChestBonusConfig>(The.Config.YucatanBranch1CompleteRewardBonuses);
			}
			return null;
		}
	}
}
