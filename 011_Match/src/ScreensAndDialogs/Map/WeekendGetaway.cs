using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The weekend getaway event city: a reskinnable city open only while its unlock range is in effect.
	/// Its map does not recentre on setup; after a won level the camera flies on to the current bullet.
	/// </summary>
	public class WeekendGetaway : ReskinnableCity
	{
		public static bool LockedByTimeGate(CityData cityData, Config config, City city) =>
			!config.WeekendGetawayCityUnlockRange.IsEffective(TimeServer.GetTime(false), The.Progress);

		public class AdvanceWeekendGetaway : MapFlowEvent<Map>
		{
			private readonly bool won;
			private readonly int level;

			public AdvanceWeekendGetaway(bool won, int level)
			{
				this.won = won;
				this.level = level;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				map.ZoomAndFlyTo(map.CurrentBulletButton);
				yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);
			}

			public override bool ShouldShow(Map map) => won && map is WeekendGetaway && level < map.cityData.Levels.Count && map.CurrentBulletButton != null;
		}

		/// <summary>Finishes a completed city whose completion reward was not claimed (the map closed before).</summary>
		public class ClaimUnclaimedWeekendGetawayReward : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return ((WeekendGetaway)map).FinishTask();
			}

			public override bool ShouldShow(Map map) => map is WeekendGetaway w && w.HasNotClaimedRewards;
		}
	}
}
