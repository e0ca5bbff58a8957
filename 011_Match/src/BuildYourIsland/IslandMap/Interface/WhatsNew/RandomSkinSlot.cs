/*
 * Skin slot that can be revealed: RunRevealAni switches the shared state animation to Reveal,
 * which IsRevealed then reports.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	
	public class RandomSkinSlot : SkinSlot, IRevealableSlot
	{
		public bool IsRevealed => stateAni.State == SlotState.Reveal;

		public RandomSkinSlot(Widget root, SpotSkin skin, int fame) : base(root, skin, fame)
		{
			Root.Id = $"{nameof(RandomSkinSlot)}_{Skin}";
		}

		public WaitPredicate RunRevealAni()
		{
			return stateAni.SwitchState(SlotState.Reveal);
		}
	}
}
