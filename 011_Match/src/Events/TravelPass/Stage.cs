/*
 * Gives a per-index view of one pass stage over the event's saved progress and config; its
 * completion, current and last checks read the event's live stage index and stage count.
 */
using System.Linq;

namespace Match.Events.TravelPass
{
	public struct Stage
	{
		public readonly int Index;
		public readonly BranchEntry FreeBranch;
		public readonly BranchEntry PremiumBranch;

		public int Threshold => progress.Threshold;
		/// <summary>
		/// Falls back to tier 1 when the config lists no stage at this index.
		/// </summary>
		public int ChestTier => @event.Config.StageConfigs.ElementAtOrDefault(Index)?.ChestTier ?? 1;

		readonly StageProgress progress;
		readonly TravelPassEvent @event;

		public Stage(int index, TravelPassEvent @event)
		{
			Index = index;
			this.@event = @event;
			progress = @event.Progress.StageProgresses[index];
			FreeBranch = new BranchEntry(progress.FreeBranch, index, false);
			PremiumBranch = new BranchEntry(progress.PremiumBranch, index, true);
		}

		public bool IsCompleted()
		{
			// Only stages below the saved stage index count as completed.
			if (@event.Progress.StageIndex > Index)
			{
				return true;
			}

			return false;
		}

		public bool IsEoC()
		{
			// End of the Cup Reward
			return FreeBranch.Rewards.Count == 0 && PremiumBranch.Rewards.Count > 0;
		}

		public bool IsCurrent()
		{
			return @event.GetCurrentStage().Index == Index;
		}

		public bool IsLast()
		{
			return @event.Progress.StageProgresses.Count - 1 == Index;
		}
	}
}
