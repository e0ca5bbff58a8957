/*
 * Side-panel slot that forwards root clicks to Clicked and shows an indication that follows the
 * economy manager's count of unseen monument summary activity, set instantly in the constructor.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class MonumentSummarySlot : BasicSlot
	{
		private readonly BasicIslandMapDialog map;
		public IndicationCount IndicationAni;

		public MonumentSummarySlot(Widget root, BasicIslandMapDialog map) : base(root)
		{
			Root.Clicked = () => Clicked?.Invoke();
			this.map = map;
			IndicationAni = new IndicationCount(Root);
			RefreshIndication(true);
		}

		public WaitPredicate RefreshIndication(bool instant = false)
		{
			return IndicationAni.AdjustForCount(map.EconomyManager.GetMonumentSummaryUnseenActivityCount(map.Model), instant);
		}
	}
}
