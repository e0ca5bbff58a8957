using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>
/// One non-EoC stage of the pass: its free and premium branch, and the lock shown on the current stage.
/// A branch is claimable once its stage is completed, the premium one only with the pass bought.
/// </summary>
public class StageSlot : BasicSlot
{
	/// <summary>The stage's completion, played at normal or fast speed from the Complete or CompleteFast marker.</summary>
	public class CompletionAnimation : BasicAnimation
	{
		public CompletionAnimation(Widget root) : base(root.Animations.Find("State")) { }

		public WaitPredicate Complete() => Run("Complete");

		public WaitPredicate CompleteFast() => Run("CompleteFast");

		/// <summary>From the CompleteFast marker to the next one.</summary>
		public float CalcCompleteFastDuration()
		{
			var start = animation.Markers.First(m => m.Id == "CompleteFast");
			var end = animation.Markers.Where(m => m.Frame > start.Frame).OrderBy(m => m.Frame).FirstOrDefault() ?? start;
			return (float)(end.Time - start.Time);
		}

		WaitPredicate Run(string marker)
		{
			animation.Run(marker);
			return Task.WaitForAnimation(animation);
		}
	}

	readonly TravelPassEvent @event;

	public readonly Stage Stage;
	public readonly BranchSlot FreeBranch;
	public readonly BranchSlot PremiumBranch;
	public IEnumerable<BranchSlot> Branches => new[] { FreeBranch, PremiumBranch };
	public ShowHide LockShowHideAni { get; private set; }
	public CompletionAnimation StateAni { get; private set; }

	public StageSlot(Stage stage, TravelPassEvent @event)
	{
		this.@event = @event;
		Stage = stage;
		FreeBranch = new BranchSlot(stage.FreeBranch);
		PremiumBranch = new BranchSlot(stage.PremiumBranch);
	}

	public IEnumerator<object> InitializeAsyncTask(EventQueue eventQueue, WidgetExtensions.QueueBatch<Widget> templates, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch)
	{
		yield return templates.WaitTillDequeue(out var template);
		SetRoot(template.Value);
		LockShowHideAni = new ShowHide(Root["LockGroup"]);
		StateAni = new CompletionAnimation(Root);
		if (Stage.IsCurrent() && !Stage.IsCompleted()) {
			LockShowHideAni.Show(true);
		} else {
			LockShowHideAni.Hide(true);
		}
		yield return TaskExtensions.RunParallel(
			FreeBranch.InitializeTask(Root["FreeBranch"], eventQueue, chestBonusItemBatch, GetState(FreeBranch)),
			PremiumBranch.InitializeTask(Root["PremiumBranch"], eventQueue, chestBonusItemBatch, GetState(PremiumBranch)));
	}

	/// <summary>Makes the branches of a completed stage claimable.</summary>
	public WaitPredicate ShowClaimOnBranches() =>
		Branches.Where(b => GetState(b) == BranchSlot.State.Claim).Select(b => b.StateAni.SwitchState(BranchSlot.State.Claim)).WaitAll();

	BranchSlot.State GetState(BranchSlot slot)
	{
		if (!Stage.IsCompleted() || slot.Branch.IsPremium && !@event.IsPremium()) {
			return BranchSlot.State.Locked;
		}
		return slot.Branch.IsClaimed ? BranchSlot.State.Claimed : BranchSlot.State.Claim;
	}
}
