/*
 * BranchSlot binds one branch's rewards to a widget. InitializeTask must run before Root,
 * ClaimButton or StateAni are used, because it sets the root and switches the state instantly. It
 * then waits for every reward placeholder to be filled, and only after that hooks up clicks that
 * enqueue RewardClicked, ClaimClicked and LockClicked.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>The free or the premium rewards of one stage: locked, unlocked, claimable, claimed.</summary>
public class BranchSlot
{
	public enum State { Locked, Unlocked, Claim, Claimed }

	public readonly BranchEntry Branch;
	public Widget Root { get; private set; }
	public Widget ClaimButton => Root["BtnClaim"];
	public Widget ResourceFlyTarget => Root["ResourceFlyTarget"];
	public StateAnimation<State> StateAni { get; private set; }

	public BranchSlot(BranchEntry branch) => Branch = branch;

	public void PopulateRewardsToSetup(List<ChestBonus> rewards) => rewards.AddRange(Branch.Rewards);

	public IEnumerator<object> InitializeTask(Widget root, EventQueue eventQueue, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch, State state)
	{
		Root = root;
		StateAni = new StateAnimation<State>(Root);
		StateAni.SwitchState(state, true);
		// Reward i fills the child "Rewards/Reward{i + 1}", so Reward1 holds the first reward, and
		// the root needs one such child per reward.
		yield return TaskExtensions.RunParallel(Branch.Rewards.Select((r, i) => chestBonusItemBatch.SetupPlaceholderTask(r, Root[$"Rewards/Reward{i + 1}"])));
		for (var i = 0; i < Branch.Rewards.Count; i++) {
			// Because these locals are declared inside the loop, each click handler captures its
			// own reward and placeholder.
			var reward = Branch.Rewards[i];
			var placeholder = Root[$"Rewards/Reward{i + 1}"];
			placeholder.Clicked += () => eventQueue.Enqueue(new RewardClicked { Target = new Events.TravelPass.Bubble.RewardTarget(reward, placeholder), Slot = Root });
		}
		ClaimButton.Clicked += () => eventQueue.Enqueue(new ClaimClicked { Value = this });
		Root["Lock"].Clicked += () => eventQueue.Enqueue(new LockClicked(Branch.IsPremium));
	}
}
