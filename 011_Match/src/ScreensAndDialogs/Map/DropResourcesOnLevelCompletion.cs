/*
 * Animates a won level's resources flying from the map's reward bullet when any were gained, then
 * waits for the drop to finish.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>
		/// Drops the resources a won level paid from its bullet to the counters; they were already credited.
		/// </summary>
		public class DropResourcesOnLevelCompletion : MapFlowEvent<Map>
		{
			private readonly Rewards rewards;

			public DropResourcesOnLevelCompletion(Rewards rewards)
			{
				this.rewards = rewards;
			}

			/// <summary>
			/// Guards the null rewards and missing bullet that PlayEventTask dereferences.
			/// </summary>
			public override bool ShouldShow(Map map) => rewards != null && rewards.HasAnyResource() && map.rewardBullet != null;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var gained = new Resources { Art = rewards.gotArt, Tech = rewards.gotTech, Science = rewards.gotSci };
				// Each drop amount is capped at 30 while gained keeps the full totals: 45 tech
				// gained gives 30.
				var drop = new Resources(0, Math.Min(gained.Tech, 30), Math.Min(gained.Science, 30), Math.Min(gained.Art, 30), 0);
				map.DropResources(map.SetupGenericGoldContainer(map.rewardBullet, Vector2.Zero), gained, drop, true, true);
				// The event ends only once the map's resDropping flag clears.
				yield return Task.WaitWhile(() => map.resDropping);
			}
		}
	}
}
