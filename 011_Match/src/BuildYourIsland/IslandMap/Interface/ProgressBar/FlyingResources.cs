/*
 * Plays a fame flight: an explosion at the start widget, then resource items spawned along a
 * spline that homes from start to end. Run configures the homing and spawner components and scales
 * the spline by the on-screen distance. It then starts the fly task, plus a task that keeps the
 * explosion over the start widget. The item count comes from CalcFlyResourcesCountForFame, which
 * converts fame at a falling rate per tier. Because the components are fields, each Run call
 * overwrites the start, target and item count set by the previous call.
 */
using Match.BuildYourIsland.IslandMap;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Components;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public class FlyingResources
	{
		private readonly Widget root;
		private readonly SplineHomingComponent resourcesHomingComponent;
		private readonly ItemSpawnerComponent spawner;
		private readonly Widget explosionGroup;
		private readonly Widget splineResourceGroup;

		public FlyingResources(Widget root)
		{
			this.root = root;
			explosionGroup = root["ExplosionGroup"];
			splineResourceGroup = root["SplineResourceGroup"];
			resourcesHomingComponent = root["SplineResource/Spline"].Components.GetOrAdd<SplineHomingComponent>();
			spawner = root["SplineResource"].Components.Get<ItemSpawnerComponent>();
		}

		public WaitPredicate Run(int fameCount, Widget start, Widget end, out float spawnDuration, TaskResult<ItemSpawnerComponent.SpawnContext> itemSpawnContext = null, float animationSpeed = 1.0f)
		{
			int resourcesCount = CalcFlyResourcesCountForFame(fameCount);
			Logger.Info($"Fly {resourcesCount} resources for {fameCount} fame");
			resourcesHomingComponent.StartingPosition = start;
			resourcesHomingComponent.Target = end;
			spawner.ItemsCount = resourcesCount;
			// Speed is applied to the spawner's owner widget; the spawn duration below is divided
			// by the same factor.
			spawner.Owner.AnimationSpeed = animationSpeed;
			Animation splineScaleAnimation = splineResourceGroup.Animations.Find("ScaleFactor");
			// Distance is normalized by world height; for example, points 540 apart in a world
			// 1080 tall give 0.5 as the ScaleFactor progress between markers "0" and "1".
			float distance = (end.GlobalPosition - start.GlobalPosition).Length / ((Widget)The.World).Size.Y;
			splineScaleAnimation.SetProgressBar("0", "1", distance);
			// Example: a maximum spawn delay of 1.2 s at speed 2 gives 0.6 s, reported to the
			// caller through the out parameter.
			spawnDuration = spawner.DelayGenerator.GetMaxDelay(spawner.ItemsCount) / animationSpeed;
			Task flyTask = root.Tasks.Add(RunTask(itemSpawnContext, spawnDuration));
			flyTask.Advance();
			// Keeps the explosion group over the start widget each frame until the fly task
			// completes.
			root.Tasks.Add(AdjustPositionTask(flyTask, start)).Advance();
			return flyTask.WaitTask();
		}

		private IEnumerator<object> AdjustPositionTask(Task runTask, Widget target)
		{
			while (!runTask.Completed)
			{
				explosionGroup.Position = target.CalcPositionInSpaceOf(explosionGroup.ParentWidget);
				yield return null;
			}
		}

		private IEnumerator<object> RunTask(TaskResult<ItemSpawnerComponent.SpawnContext> itemSpawnContext, float spawnDuration)
		{
			Animation anim = explosionGroup.RunAnimation("Run", "ExplosionAni");
			ItemSpawnerComponent.SpawnContext context = spawner.Spawn(spawner.ItemsCount);
			if (itemSpawnContext != null)
			{
				// The optional holder is filled during the task's first step, which Run triggers
				// with Advance before it returns.
				itemSpawnContext.Value = context;
			}
			// Completes only when both the explosion animation and the spawn context's animations
			// have finished.
			yield return TaskExtensions.WaitAll(
				Task.WaitForAnimation(anim),
				context.WaitAnimationCompleted()
			);
		}

		/// <summary>
		/// fameCount must be below int.MaxValue, otherwise First finds no range and throws. Rates
		/// per tier are 1 item per fame up to 10, 1 per 2 up to 30, 1 per 3 up to 60, and 1 per 4
		/// beyond. Example, 45 fame: 10/1 = 10, then 20/2 = 10, then 15/3 = 5, giving 25.
		/// </summary>
		public static int CalcFlyResourcesCountForFame(int fameCount)
		{
			var ranges =
				new[] { (Count: 10, Multiplier: 1), (Count: 30, Multiplier: 2), (Count: 60, Multiplier: 3), (Count: int.MaxValue, Multiplier: 4) };
			(int Count, int Multiplier) lastRange = ranges[ranges
				.Select((item, index) => new { item, index })
				.First(i => i.item.Count > fameCount).index];
			int fameSum = 0;
			int resourcesCount = 0;
			// Only tiers up to the first one whose bound exceeds fameCount are used, and only that
			// last tier takes the else branch with a partial share.
			foreach ((int Count, int Multiplier) range in ranges.Take(ranges.IndexOf(lastRange) + 1))
			{
				if (range.Count <= fameCount)
				{
					resourcesCount += (range.Count - fameSum) / range.Multiplier;
					fameSum += (range.Count - fameSum);
				}
				else
				{
					// Integer division drops remainders; for example, 11 fame gives 10 + 1/2 = 10
					// items.
					resourcesCount += (fameCount - fameSum) / range.Multiplier;
				}
			}
			// The cap of 50 is reached at 140 fame (10 + 10 + 10 + 80/4).
			resourcesCount = resourcesCount.Min(50);
			return resourcesCount;
		}
	}
}
