using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>
/// Animates a branch's rewards flying out of the dialog. Each run clones the dialog's "RewardsFly"
/// template and loads every reward into it. It places the clone at the slot's fly target, plays the
/// fly animation and then unlinks the clone.
/// </summary>
public class FlyingRewards
{
	/// <summary>
	/// One shared tag marks every fly task this class adds to a dialog's task list.
	/// </summary>
	public static readonly object TaskTag = new();
	private readonly Widget dialogRoot;
	private readonly Widget template;

	public FlyingRewards(Widget dialogRoot)
	{
		this.dialogRoot = dialogRoot;
		template = dialogRoot["RewardsFly"];
	}

	public TaskExtensions.FastWaitPredicate FlyRewards(BranchSlot slot)
	{
		var task = dialogRoot.Tasks.Add(FlyRewardsTask(slot), TaskTag);
		// The first step runs at once, so the clone and reward loading start before the caller
		// waits.
		task.Advance(0);
		return TaskExtensions.FastWaitPredicate.WaitTask(task);
	}

	private IEnumerator<object> FlyRewardsTask(BranchSlot slot)
	{
		// The using declaration disposes the clone when the task finishes.
		using var clone = template.Clone<Widget>();
		yield return TaskExtensions.RunParallel(Enumerable.Range(0, slot.Branch.Rewards.Count).Select(i => BasicRewardDialog.ChestBonusItem.LoadAndSetupTask(slot.Branch.Rewards[i], clone[$"Reward{i + 1}"])));

		dialogRoot.PushNode(clone);
		// The target's position is converted into the dialog's space, so the clone appears over
		// the slot however that slot is nested.
		clone.Position = slot.ResourceFlyTarget.CalcPositionInSpaceOf(dialogRoot);
      
		// The animation name follows the reward count; three rewards play "Fly3", so the template
		// needs one per possible count.
		yield return clone.RunAnimation($"Fly{slot.Branch.Rewards.Count}", animationId: "Fly");
		clone.Unlink();
	}
}
