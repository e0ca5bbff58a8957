/*
 * Sets up the end-of-cup slot entirely in its constructor. It picks the state from the stages,
 * shows the free or premium look, unlocks instantly where allowed, and fills the progress bar with
 * premium coins. A reward click enqueues one chest target holding every stage's premium rewards.
 */
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>
/// The end-of-cup stages, shown as one slot at the end of the list: a coin bar that each completed EoC stage fills
/// with its premium coins, behind a lock that the bought pass opens.
/// </summary>
public class EoCSlot : BasicSlot
{
	public enum State { Locked, Current, Completed }
	public enum PremiumState { Free, Premium }

	public class LockAnimation : BasicAnimation
	{
		public LockAnimation(Widget root) : base(root.Animations.Find("Lock")) { }

		public WaitPredicate Unlock(bool instant = false)
		{
			// An instant unlock jumps to the "Unlocked" end state and returns an already finished
			// predicate; otherwise the caller can wait on the "Unlock" animation.
			animation.Run(instant ? "Unlocked" : "Unlock");
			return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
		}
	}

	public StateAnimation<State> StateAni { get; }
	public StateAnimation<PremiumState> PremiumStateAni { get; }
	public LockAnimation LockAni { get; }
	public ShowHide LevelIncreaseAni { get; }
	public CommonProgressBar ProgressBar { get; }
	public Widget SplineTarget => Root["SplineTarget"];

	public EoCSlot(Widget root, Stage[] eocStages, bool isPremium, EventQueue eventQueue) : base(root)
	{
		StateAni = new StateAnimation<State>(Root);
		PremiumStateAni = new StateAnimation<PremiumState>(Root.Animations.Find("PremiumState"));
		LockAni = new LockAnimation(Root);
		LevelIncreaseAni = new ShowHide(Root["LevelIncrease"]);
		ProgressBar = new CommonProgressBar(Root["ProgressBar"], Root["ProgressBar/Count"] as IText);
		// Completed requires at least one stage and all stages completed; otherwise the state is
		// Current if any stage is current, and Locked if not, which is also the result when there
		// are no stages.
		var state = eocStages.Length > 0 && eocStages.All(s => s.IsCompleted()) ? State.Completed
			: eocStages.Any(s => s.IsCurrent()) ? State.Current : State.Locked;
		StateAni.SwitchState(state, true);
		PremiumStateAni.SwitchState(isPremium ? PremiumState.Premium : PremiumState.Free, true);
		// The lock opens only for a premium pass on a slot that has been reached.
		if (isPremium && state != State.Locked) {
			LockAni.Unlock(true);
		}
		LevelIncreaseAni.Hide(true);
		ProgressBar.GoalAmount = eocStages.Sum(s => s.PremiumBranch.EoCCoinsReward);
		// Progress counts only the coins of completed stages: three stages worth 10 each, with two
		// done, show 20 of 30.
		ProgressBar.AdvanceProgressTo(eocStages.Where(s => s.IsCompleted()).Sum(s => s.PremiumBranch.EoCCoinsReward), true);
		var reward = Root["Reward"];
		// The reward list is gathered from all the stages at the moment of the click.
		reward.Clicked += () => eventQueue.Enqueue(new RewardClicked {
			Target = new Events.TravelPass.Bubble.ChestTarget(eocStages.SelectMany(s => s.PremiumBranch.Rewards).ToList(), reward), Slot = Root
		});
	}
}
