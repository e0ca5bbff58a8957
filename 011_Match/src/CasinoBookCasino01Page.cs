/*
 * Drives the first casino page's three missions. The constructor reads saved star counts and last
 * shown progress, fills the stat texts and mission widgets, then starts one OnSpreadedTask per
 * mission. Each task derives the current tier's count from a cumulative stat and animates the bar
 * from the last shown value. It then saves the new value and, once the tier total is reached, arms
 * a click that opens a reward dialog. Claiming raises the star count and clears shown progress,
 * and the dialog callback runs AnimateCompleteMissionTask, which re-enters OnSpreadedTask for the
 * next tier. MissionStarCounts runs 0 to 3, where 3 means every tier is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	using System.Collections;
	using Match.RewardDialogs;
	using Match.RewardDialogs.New;

	public class CasinoBookCasino01Page : CasinoBookPageCasino
	{
		/// <summary>
		/// Must match the length of missionTexts, the cases in GetActualCountForMission and the
		/// Mission01 to Mission03 widgets.
		/// </summary>
		private const int MissionCount = 3;

		string[] missionTexts = new string[]
		{
			"Play games",
			"Earn coins",
			"Win jackpots"
		};

		readonly List<Button> missionButtons = new List<Button>();
		readonly List<Widget> progressTexts = new List<Widget>();

		public CasinoBookCasino01Page(Widget root) : base(root, 1)
		{
			var config = CityConfigs.GetLVConfig();
			Root["WonInARowValue"].Text = The.Progress.LVKB01Data.WonInARowTimesCount.Localize("N0");
			Root["CurrentJackpotValue"].Text = (config.LVSlotMachineRewardJackPot + The.Progress.LVKB01Data.CurrentJackpotValue).Localize("N0");
			Root["CoinsCollectedValue"].Text = The.Progress.LVKB01Data.CoinsWonCount.Localize("N0");

			// For each mission, an array of tier totals indexed by the current star count, 0 to 2.
			List<int[]> missionTotals = config.CasinoBookMissionsTotals(1);
			for (int i = 0; i < MissionCount; i++)
			{
				missionButtons.Add(Root["Mission" + (i + 1).ToString("D2")] as Button);

				var missionButton = missionButtons[i];
				progressTexts.Add(missionButton["Progress"]);
				var progressText = progressTexts[i];

				int missionStarCount = The.Progress.LVKB01Data.MissionStarCounts[i];
				int missionActualCount = The.ApplicationData.LVKB01Data.MissionsProgress[i];
				int total = 0;


				// All three tiers are claimed, so the last tier's total and the finished state are
				// shown.
				if (missionStarCount == 3)
				{
					total = missionTotals[i][missionStarCount - 1];
					missionButton.RunAnimation("TotalCompleted");
				}
				else
				{
					// Otherwise the box for the next tier is shown (star count 1 shows Box02) and
					// the bar is set by the last shown fraction: 7 of 10 puts Fill 70% of the way
					// from its Progress size to its Full size.
					missionButton["BoxGroup"].RunAnimation("Box" + (missionStarCount + 1).ToString("D2"));

					total = missionTotals[i][missionStarCount];
					SetMissionProgress(missionButton, missionActualCount / (float) total);
					// A count already at the tier total has not been claimed yet, since claiming
					// raises the star count, so Claim is shown at once.
					if (missionActualCount == total)
					{
						missionButton.RunAnimation("Claim");
					}
				}

				if (missionStarCount > 0)
				{
					missionButton["Stars"].RunAnimation("Got" + missionStarCount);
				}

				missionButton["Description"].Text = missionTexts[i].Localize(total);

				progressText.Text = "{0}/{1}".Format(missionActualCount, total);
			}

			// Tasks are added only after the loop, because they index missionButtons and
			// progressTexts, which the loop fills.
			for (int i = 0; i < MissionCount; i++)
			{
				Root.Tasks.Add(OnSpreadedTask(i));
			}
		}

		/// <summary>
		/// Reads the Size key on the widget's Size animator at the frame of the named marker on its
		/// parent; First throws if no key sits exactly on that frame.
		/// </summary>
		Vector2 SizeAtMarker(Widget w, string markerName)
		{
			int frame = w.Parent.Markers[markerName].Frame;
			return (Vector2)w.Animators["Size"].Keys.First(k => k.Frame == frame).Value;
		}

		/// <summary>
		/// Tweens Fill and the counter text from count to actualCount over 0.5 s in fixed 0.016 s
		/// steps, about 32 frames; both values are fractions of total placed between the Progress
		/// and Full marker sizes.
		/// </summary>
		IEnumerator<object> AnimateMissionProgress(Widget m, int count, int actualCount, int total, int missionIdx, Widget text)
		{
			float t = 0;
			float animTime = 0.5f;
			float time = 0f;
			Vector2 c0 = SizeAtMarker(m["Fill"], "Progress");
			Vector2 c1 = SizeAtMarker(m["Fill"], "Full");
			Vector2 st0 = Vector2.Lerp(count / (float) total, c0, c1);
			Vector2 st1 = Vector2.Lerp(actualCount / (float) total, c0, c1);
			while (time < animTime)
			{
				m["Fill"].Size = Mathf.Lerp(t, st0, st1);
				time += 0.016f;
				t = Mathf.Clamp(time / animTime, 0, 1);
				text.Text = "{0}/{1}".Format(Mathf.Lerp(t, count, actualCount).Truncate(), total);
				yield return 0.016f;
			}
		}

		/// <summary>
		/// Sets the bar at once: t of 0 gives the Progress marker size, and t of 1 gives the Full
		/// size.
		/// </summary>
		void SetMissionProgress(Widget m, float t)
		{
			Vector2 c0 = SizeAtMarker(m["Fill"], "Progress");
			Vector2 c1 = SizeAtMarker(m["Fill"], "Full");
			m["Fill"].Size = Mathf.Lerp(t, c0, c1);
		}

		/// <summary>
		/// Refreshes one mission's current tier. It computes the tier count, animates toward it and
		/// stores it as shown progress, and when the tier is full it arms the claim click.
		/// </summary>
		IEnumerator<object> OnSpreadedTask(int missionIdx)
		{
			var i = missionIdx;
			var cfg = CityConfigs.GetLVConfig();
			var missionTotals = cfg.CasinoBookMissionsTotals(1);
			var m = missionButtons[i];
			var progressText = progressTexts[i];

			int starCount = The.Progress.LVKB01Data.MissionStarCounts[i];
			if (starCount == 3)
				yield break; // mission has already been completed 3 times.

			int generalCount = The.ApplicationData.LVKB01Data.MissionsProgress[i];
			int actualCount = 0;
			actualCount = GetActualCountForMission(missionIdx);

			// Subtracts the totals of tiers already claimed from the cumulative stat: totals {10,
			// 25, 50}, one star and 18 games played give 18 - 10 = 8 of 25.
			for (int j = 1; j <= starCount; j++)
			{
				actualCount -= missionTotals[i][j - 1];
			}
			int total = (starCount == 3) ? missionTotals[i][2] : missionTotals[i][starCount];


			// Keeps the bar within 0..total when the stat has passed this tier.
			actualCount = Mathf.Clamp(actualCount, 0, total);

			yield return AnimateMissionProgress(m, generalCount, actualCount, total, i, progressText);


			// Saved after the animation, so the next refresh starts from the value now on screen.
			The.ApplicationData.LVKB01Data.MissionsProgress[i] = actualCount;

			// The handler clears itself when clicked, so one full tier opens one reward dialog.
			if (actualCount == total && starCount != 3)
			{
				m.RunAnimation("Claim");
				m.Clicked = () =>
				{
					// starCount was captured when the task started, so the settings belong to the
					// tier being claimed.
					var rewardSettings = cfg.CasinoBookMissionSettings(missionIdx, starCount);
					List<ChestBonus> rewards = GenerateRewards(rewardSettings);

					var rewardDialog = new RandomRewardDialogLV(rewards, RewardDialog.BoxType.Large, () =>
					{
						Root.Tasks.Add(AnimateCompleteMissionTask(i));
						Toolbox.Apply(rewards);
					});
					rewardDialog.Root["BoxGroup"].Visible = true;


					// The box size follows the star count before the increment below: 0 gives
					// Small, 1 Medium and 2 Large.
					var size = new[] { "Small", "Medium", "Large", "Super" }[The.Progress.LVKB01Data.MissionStarCounts[i]];
					rewardDialog.Root["BoxGroup"].RunAnimation(size);
					m.Clicked = null;
					// Raised before the dialog callback runs, so AnimateCompleteMissionTask sees
					// the new star total.
					The.Progress.LVKB01Data.MissionStarCounts[i]++;

					// in case that was the last star, do not reset progress. It can be seen during AnimateCompleteMissionTask(i) animation.
					if (The.Progress.LVKB01Data.MissionStarCounts[i] != 3)
					{
						The.ApplicationData.LVKB01Data.MissionsProgress[i] = 0;
					}
				};

			}
		}

		/// <summary>
		/// Maps a mission index to its cumulative stat; any index outside 0..2 throws
		/// ArgumentException.
		/// </summary>
		private static int GetActualCountForMission(int missionIdx)
		{
			switch (missionIdx)
			{
				case 0:
					return The.Progress.LVKB01Data.GamesPlayedCount;
				case 1:
					return The.Progress.LVKB01Data.CoinsWonCount;
				case 2:
					return The.Progress.LVKB01Data.JackpotsWonCount;
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// Plays the completion animation for the already raised star count, then re-runs
		/// OnSpreadedTask. With shown progress reset to 0, the next tier animates from 0 up to the
		/// leftover count.
		/// </summary>
		IEnumerator<object> AnimateCompleteMissionTask(int missionIdx)
		{
			var i = missionIdx;
			var m = missionButtons[i];
			int starCount = The.Progress.LVKB01Data.MissionStarCounts[i];
			if (starCount == 3)
			{
				m.RunAnimation("TotalComplete");
				yield return Task.WaitForAnimation(m.DefaultAnimation);
				m.RunAnimation("AddFinalStarHere");
				m["Stars"].RunAnimation("Get" + starCount);
				yield return Task.WaitForAnimation(m.DefaultAnimation);
			}
			else
			{
				m.RunAnimation("Complete");
				yield return Task.WaitForAnimation(m.DefaultAnimation);
				m.RunAnimation("AddStarChangeBox");
				m["Stars"].RunAnimation("Get" + starCount);
				m["BoxGroup"].RunAnimation("Box" + (starCount + 1).ToString("D2"));
				yield return Task.WaitForAnimation(m.DefaultAnimation);
			}

			yield return OnSpreadedTask(i);
		}

		/// <summary>
		/// Counts claimable tiers across all missions: the tiers whose cumulative totals the stat
		/// covers, minus the stars already claimed. For example, totals {10, 25, 50}, a stat of 40
		/// and one star give 2 reached - 1 = 1.
		/// </summary>
		public static int CalcAvailableRewards()
		{
			var cfg = CityConfigs.GetLVConfig();
			var missionTotals = cfg.CasinoBookMissionsTotals(1);
			int rewardsAvailable = 0;
			for (int i = 0; i < MissionCount; i++)
			{
				int actualCount = GetActualCountForMission(i);
				for (int j = 0; j < 3; j++)
				{
					actualCount -= missionTotals[i][j];
					if (actualCount >= 0)
						rewardsAvailable++;
				}

				rewardsAvailable -= The.Progress.LVKB01Data.MissionStarCounts[i];
			}
			return rewardsAvailable;
		}

		/// <summary>
		/// Builds the reward list in this order: a coin bonus first if positive, then vouchers if
		/// any, then the random pack.
		/// </summary>
		static List<ChestBonus> GenerateRewards(LasVegasConfig.MissionRewardSettings rewards)
		{
			List<ChestBonus> r = new List<ChestBonus>();

			if (rewards.Vouchers > 0)
			{
				r.Add(new ChestBonus { Amount = rewards.Vouchers, Type = ChestBonusType.Vouchers });
			}

			// if there were conversion rate from gold-equivalent to coin, we would not do this. But now ratio it not fixed,
			// so we cannot calculate coins from gold as in function The.Config.GenerateRandomPack(gold, rewardsBitmask)
			int coinsValue = (int) (rewards.GoldEquivalent * rewards.CoinPercentage);
			ChestBonus coins = new ChestBonus() { Type = ChestBonusType.Coins, Amount = coinsValue };

			int foodAmount;
			// With GoldEquivalent 100 and CoinPercentage 0.3, 30 goes to coins and the remaining
			// 70 goes to the random pack.
			r.AddRange(The.Config.GenerateRandomPack(rewards.GoldEquivalent - coinsValue, rewards.RewardTypes, out foodAmount, 3));

			// The food amount reported by the pack is folded into the coin bonus.
			coins.Amount += foodAmount;

			if (coins.Amount > 0)
			{
				r.Insert(0, coins);
			}

			return r;
		}
	}
}
