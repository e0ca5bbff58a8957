/*
 * Flies resources from a start widget to a fixed target by cloning the ResourcesFly template for
 * each call, so each flight uses its own widget. The clone gets its own spline endpoints and
 * spawner. It is unlinked and disposed when its task ends.
 */
using System.Collections.Generic;
using TravelMatch.Types.Components;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.TicketCounter
{
	public class ResourcesFly
	{
		private Widget itemTemplate => root["ResourcesFly"];

		private Widget root;
		private Widget resourcesFlyTarget;

		public ResourcesFly(Widget root, Widget resourcesFlyTarget)
		{
			this.root = root;
			this.resourcesFlyTarget = resourcesFlyTarget;
		}

		/// <summary>
		/// Both durations are read from the template's spawner rather than a clone, so they are
		/// available before any flight starts.
		/// </summary>
		public double CalcSpawnDuration(int amount)
		{
			return itemTemplate.Components.Get<ItemSpawnerComponent>().CalcSpawnDuration(amount);
		}

		public double CalcAnimationDuration()
		{
			return itemTemplate.Components.Get<ItemSpawnerComponent>().CalcAnimationDuration();
		}

		public WaitPredicate FlyResources(Widget start, int amount, out ItemSpawnerComponent.SpawnContext context)
		{
			var itemSpawnContext = new TaskResult<ItemSpawnerComponent.SpawnContext>();
			Task t = root.Tasks.Add(FlyResourcesTask(start, amount, itemSpawnContext));
			t.Advance();
			// Advance has already run the task past the line that stores the spawn context, so the
			// value is set when read here.
			context = itemSpawnContext.Value;
			return t.WaitTask();
		}

		private IEnumerator<object> FlyResourcesTask(Widget start, int amount, TaskResult<ItemSpawnerComponent.SpawnContext> result)
		{
			Widget item = (Widget)itemTemplate.Clone();
			try
			{
				item.InsertAfter(itemTemplate);
				var spline = item["Spline"].Components.GetOrAdd<SplineHomingComponent>();
				spline.StartingPosition = start;
				spline.Target = resourcesFlyTarget;
				var spawnContext = item.Components.Get<ItemSpawnerComponent>().Spawn(amount);
				result.Value = spawnContext;
				yield return spawnContext.WaitAnimationCompleted();
			}
			finally
			{
				// The finally block removes the clone once the wait ends or the iterator is
				// disposed.
				item.UnlinkAndDispose();
			}
		}
	}
}
