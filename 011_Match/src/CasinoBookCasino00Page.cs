/*
 * Shows the first casino book page: lifetime casino stats plus three missions that each award up
 * to three stars. The constructor fills every widget from saved progress and queues one
 * OnSpreadedTask per mission. That task recomputes progress from the raw counter, animates the
 * fill from the stored value, stores the new value and, once the current threshold is reached,
 * makes the mission button claimable. Claiming grants generated rewards and bumps the star count.
 * AnimateCompleteMissionTask then plays the star animation and re-runs OnSpreadedTask for the next
 * threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.LVKB00;
using Match.RewardDialogs;
using Match.RewardDialogs.New;

namespace Match
{
	public class CasinoBookCasino00Page : CasinoBookPageCasino
	{
		const int MissionCount = 3;
		private string[] missionTexts = new string[MissionCount] {
			"Complete challenges",
			"Earn prize coins",
			"Complete casino events",
		};
		/// <summary>
		/// Filled in mission order by the constructor; OnSpreadedTask and
		/// AnimateCompleteMissionTask index both lists by mission, so the constructor must run
		/// first.
		/// </summary>
		List<Button> missionButtons = new List<Button>();
		List<Widget> progressTexts = new List<Widget>();

		public CasinoBookCasino00Page(Widget root) : base(root, 0)
		{
			// The countdown is set up only when the first build state equals 4 and the model still
			// reports time left.
			if (CityConfigs.GetLVConfig().KBBuildStates[0] == 4 && Model.GetSecondsLeft() > 0)
			{
				SetupTimer(() => Model.GetSecondsLeft());
			}

			Root["CasinoEventsValue"].Text = The.Progress.LVKB00Data.JackpotClaimedTimesCount.Localize();
			Root["MaxJackPotValue"].Text = The.Progress.LVKB00Data.MaxJackpotValue.Localize();
			Root["MaxPrizeValue"].Text = The.Progress.LVKB00Data.MaxPrizeValue.Localize();
			var wins = (float)The.Progress.LVKB00Data.WinCount;
			var fails = (float)The.Progress.LVKB00Data.FailCount;
			// The epsilon check shows "-" instead of dividing by zero when no games were played.
			// With 3 wins and 1 fail, the rate is 3 / 4 * 100 = 75, shown as "75%".
			if (wins + fails < 0.000001f)
			{
				Root["WinRateValue"].Text = "-";
			}
			else
			{
				Root["WinRateValue"].Text = (wins / (wins + fails) * 100).Truncate().Localize() + "%";
			}

			var MissionsTotals = CityConfigs.GetLVConfig().CasinoBookMissionsTotals(0);

			for (int i = 0; i < MissionCount; ++i)
			{
				// Buttons are looked up as Mission01..Mission03.
				missionButtons.Add(Root["Mission" + (i + 1).ToString("D2")] as Button);
				var m = missionButtons[i];
				progressTexts.Add(m["Progress"]);
				var t = progressTexts[i];
				var count = The.Progress.LVKB00Data.MissionStarCounts[i];
				var actualCount = The.ApplicationData.LVKB00Data.MissionsProgress[i];
				int total = 0;
				// At three stars every threshold is done, so the last threshold is shown as the
				// total. Otherwise the box for the next star (Box01 when there are no stars yet)
				// and the fill use the stored progress. OnSpreadedTask later animates that fill to
				// the fresh value.
				if (count == 3)
				{
					total = MissionsTotals[i][count - 1];
					m.RunAnimation("TotalCompleted");
				}
				else
				{
					m["BoxGroup"].RunAnimation("Box" + (count + 1).ToString("D2"));
					total = MissionsTotals[i][count];
					SetMissionProgress(m, (float)actualCount / total);
					if (actualCount == total)
					{
						m.RunAnimation("Claim");
					}
				}

				// Star status
				if (count > 0)
					m["Stars"].RunAnimation("Got" + count);

				// Mission description and progress
				m["Description"].Text = missionTexts[i].Localize();
				t.Text = "{0}/{1}".Format(actualCount, total);
			}

			for (int i = 0; i < MissionCount; ++i)
			{
				Root.Tasks.Add(OnSpreadedTask(i));
			}
		}

		/// <summary>
		/// Reads the Size key that sits on the frame of the named marker in the parent's markers;
		/// First throws if no key lies on that frame.
		/// </summary>
		Vector2 SizeAtMarker(Widget w, string markerName)
		{
			var frame = w.Parent.Markers[markerName].Frame;
			return (Vector2)w.Animators["Size"].Keys.First(k => k.Frame == frame).Value;
		}

		/// <summary>
		/// Runs for 0.5 s in fixed 0.016 s steps (about 32 frames), moving the fill and the
		/// "n/total" text from count to actualCount. t is updated after each assignment, so the
		/// first frame shows the start value.
		/// </summary>
		IEnumerator<object> AnimateMissionProgress(Widget m, int count, int actualCount, int total, int missionIdx, Widget text)
		{
			float t = 0;
			const float animTime = 0.5f;
			float time = 0;

			var begin = SizeAtMarker(m["Fill"], "Progress");
			var end = SizeAtMarker(m["Fill"], "Full");
			var start0 = Vector2.Lerp((float)count / total, begin, end);
			var start1 = Vector2.Lerp((float)actualCount / total, begin, end);
			while (time < animTime)
			{
				m["Fill"].Size = Mathf.Lerp(t, start0, start1);
				time += 0.016f;
				t = Mathf.Clamp(time / animTime, 0f, 1f);
				text.Text = "{0}/{1}".Format(
					Mathf.Lerp(t, (float)count, (float)actualCount).Truncate(), total);
				yield return 0.016f;
			}
		}

		void SetMissionProgress(Widget m, float t)
		{
			var begin = SizeAtMarker(m["Fill"], "Progress");
			var end = SizeAtMarker(m["Fill"], "Full");
			m["Fill"].Size = Mathf.Lerp(t, begin, end);
		}

		IEnumerator<object> OnSpreadedTask(int missionIdx)
		{
			// Progress toward the next star is the raw counter minus the thresholds of stars
			// already earned. With totals [10, 20, 30], one star and 35 wins: 35 - 10 = 25, the
			// total becomes 20, and the clamp gives 20, so the mission is claimable.
			int i = missionIdx;
			var cfg = CityConfigs.GetLVConfig();
			var MissionsTotals = cfg.CasinoBookMissionsTotals(0);
			var m = missionButtons[i];
			var t = progressTexts[i];
			var starCount = The.Progress.LVKB00Data.MissionStarCounts[i];
			if (starCount == 3)
			{
				yield break;
			}
			var count = The.ApplicationData.LVKB00Data.MissionsProgress[i];
			var actualCount = 0;
			actualCount = GetActualCountForMission(missionIdx);
			for (int j = 1; j <= starCount; j++)
			{
				actualCount -= MissionsTotals[i][j - 1];
			}
			var total = starCount == 3 ? MissionsTotals[i][2] : MissionsTotals[i][starCount];
			actualCount = Mathf.Clamp(actualCount, 0, total);
			// The animation starts from the stored progress, and the fresh value is only stored
			// after it ends.
			yield return AnimateMissionProgress(m, count, actualCount, total, i, t);
			The.ApplicationData.LVKB00Data.MissionsProgress[i] = actualCount;
			if (actualCount == total && starCount != 3)
			{
				m.RunAnimation("Claim");
				m.Clicked = () =>
				{
					// Reward settings and box size both use the star count from before the
					// increment below; 0 stars picks "Small".
					var rewardSettings = cfg.CasinoBookMissionSettings(missionIdx, starCount);
					var rewards = GenerateRewards(rewardSettings);
					var d = new RandomRewardDialogLV(rewards, RewardDialog.BoxType.Large, () =>
					{
						Root.Tasks.Add(AnimateCompleteMissionTask(i));
						Toolbox.Apply(rewards);
					});
					d.Root["BoxGroup"].Visible = true;
					var size = (new[] { "Small", "Medium", "Large", "Super" })[The.Progress.LVKB00Data.MissionStarCounts[i]];
					d.Root["BoxGroup"].RunAnimation(size);
					// The handler is cleared at once so a second click cannot claim the same star
					// twice. Progress resets to 0 only if another star remains to earn.
					m.Clicked = null;
					The.Progress.LVKB00Data.MissionStarCounts[i]++;
					if (The.Progress.LVKB00Data.MissionStarCounts[i] != 3)
					{
						The.ApplicationData.LVKB00Data.MissionsProgress[i] = 0;
					}
				};
			}
		}

		/// <summary>
		/// Maps each mission index to its counter; an index other than 0 to 2 throws.
		/// </summary>
		private static int GetActualCountForMission(int missionIdx)
		{
			switch (missionIdx)
			{
				case 0:
					return The.Progress.LVKB00Data.WinCount;
				case 1:
					return The.Progress.LVKB00Data.TotalPrizeCoins;
				case 2:
					return The.Progress.LVKB00Data.JackpotClaimedTimesCount;
				default:
					throw new ArgumentException();
			}
		}

		IEnumerator<object> AnimateCompleteMissionTask(int missionIdx)
		{
			int i = missionIdx;
			var m = missionButtons[i];
			// Reads the star count that the claim handler has already incremented, so the "Get"
			// animation and the next box match the new star total.
			var starCount = The.Progress.LVKB00Data.MissionStarCounts[i];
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

			// Re-runs the progress task so the next threshold is measured and animated.
			yield return OnSpreadedTask(i);
		}

		/// <summary>
		/// Counts every threshold the counter has passed cumulatively, minus the stars already
		/// claimed. With totals [10, 20, 30], 35 wins and one star: 25 and 5 stay non-negative, -25
		/// does not, so 2 - 1 = 1.
		/// </summary>
		public static int CalcAvailableRewards()
		{
			int availableRewards = 0;
			var MissionsTotals = CityConfigs.GetLVConfig().CasinoBookMissionsTotals(0);

			for (int i = 0; i < MissionCount; ++i)
			{
				var actualCount = GetActualCountForMission(i);
				for (int j = 0; j < 3; ++j)
				{
					actualCount -= MissionsTotals[i][j];
					if (actualCount >= 0)
						availableRewards++;
				}
				availableRewards -= The.Progress.LVKB00Data.MissionStarCounts[i];
			}

			return availableRewards;
		}

		/// <summary>
		/// Vouchers are added first if positive. Coins take GoldEquivalent * CoinPercentage, and
		/// the rest of the value goes to a random pack of at most 3 items. The amount the pack
		/// reports as remaining is added back to coins. With GoldEquivalent 100 and percentage 0.4,
		/// coins start at 40 and the pack gets 60.
		/// </summary>
		static List<ChestBonus> GenerateRewards(LasVegasConfig.MissionRewardSettings rewards)
		{
			var result = new List<ChestBonus>();

			if (rewards.Vouchers > 0)
			{
				result.Add(new ChestBonus { Amount = rewards.Vouchers, Type = ChestBonusType.Vouchers });
			}
			const int maxCount = 3;
			int remainingAmount;
			var coinsPack = new ChestBonus { Type = ChestBonusType.Coins, Amount = (int)(rewards.GoldEquivalent * rewards.CoinPercentage) };
			result.AddRange(The.Config.GenerateRandomPack((int)(rewards.GoldEquivalent - coinsPack.Amount), rewards.RewardTypes, out remainingAmount, maxCount));
			coinsPack.Amount += remainingAmount;
			if (coinsPack.Amount > 0)
			{
				// Coins go to index 0, ahead of the vouchers, and only when the total is positive.
				result.Insert(0, coinsPack);
			}

			return result;
		}
	}
}
