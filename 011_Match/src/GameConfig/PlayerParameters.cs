/*
 * Snapshot of the player data that segment filters are checked against, such as the one LoadLines
 * builds before applying statements. The constructor copies the timed booster map and clones the
 * voluntary ad view tracker. It also derives the unlocked island area count, the last month's
 * purchase value and the payer grade from progress at construction time. Later changes to progress
 * therefore do not alter these derived values, although Progress itself remains the same object
 * that was passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.GameConfig
{
	public class PlayerParameters
	{
		public readonly GameProgress Progress;
		public readonly string RaveId;
		public readonly DateTime Now;
		public readonly City? CurrentCity;
		public readonly bool IsLapsedPayer;
		public readonly bool IsEoc;

		public readonly IReadOnlyDictionary<BoosterType, UnlockRange> TimedBoosters;
		
		public readonly int IslandUnlockedAreaCount;
		public readonly double PurchasesValueForLastMonth;
		public readonly ActivityTracker VoluntaryAdViewsTracker;
		public readonly int? PayerGrade;
		
		public PlayerParameters(GameProgress progress, string raveId, DateTime now, City? currentCity, bool isLapsedPayer, bool isEoc, Dictionary<BoosterType, UnlockRange> timedBoosters)
		{
			Progress = progress;
			RaveId = raveId;
			Now = now;
			CurrentCity = currentCity;
			IsLapsedPayer = isLapsedPayer;
			IsEoc = isEoc;
			TimedBoosters = timedBoosters.ToDictionary(kv => kv.Key, kv => kv.Value);

			// Counts unlocked areas across all islands. For example, islands with 3 and 1 unlocked
			// areas give 4.
			IslandUnlockedAreaCount = progress.BuildYourIslandProgress.Islands.Sum(i => i.Value.Areas.Where(a => a.Value.IsUnlocked).Count());
			PurchasesValueForLastMonth = progress.GetTotalPurchasesValueForLastMonth(now);
			VoluntaryAdViewsTracker = progress.AdvertisementProgress.VoluntaryViewsTracker.Clone();
			PayerGrade = progress.PurchasesProgress.PayerGrade;
		}
	}
}
