/*
 * Adds a two-state animation to a BasicUpgradeSlot. The constructor sets it instantly to
 * NotPurchased when the upgrade model is not built, and to Active otherwise.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class UpgradeSlot : BasicUpgradeSlot
	{
		public enum SlotState
		{
			NotPurchased,
			Active
		}

		public TransitionStateAnimation<SlotState> StateAni { get; }

		public UpgradeSlot(Widget root, Upgrade upgrade)
			: base(root, upgrade)
		{
			StateAni = new TransitionStateAnimation<SlotState>(root.Animations.Find("State"));
			if (!upgrade.Model.IsBuilt)
			{
				StateAni.SwitchState(SlotState.NotPurchased, instant: true);
			}
			else
			{
				StateAni.SwitchState(SlotState.Active, instant: true);
			}
		}
	}
}
