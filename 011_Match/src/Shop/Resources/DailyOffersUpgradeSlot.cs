/*
 * Slot for buying more daily offers at a config price. InitializeTask fills the price, routes
 * button taps to the event queue and shows the slot through a ShowHide helper; RunRemoveAnimation
 * lets callers wait on the Hide animation.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Shop.Resources
{
	public class DailyOffersUpgradeSlot : BasicSlot, IShowHideSlot
	{
		public int Price => The.Config.UpgradeOffersCountPrice;

		public ShowHide ShowHideAni { get; private set; }

		private EventQueue eventQueue;

		public DailyOffersUpgradeSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/SlotOfferUpgrade";

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "DailyOffersUpgrade";
			Root["Price"].Text = Price.Localize();
            Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<DailyOffersUpgradeSlot> { Value = this });

			// ShowHideAni stays null until InitializeTask runs.
			ShowHideAni = new ShowHide(Root);
			ShowHideAni.Show(true);

			yield break;
		}

		public Lime.WaitPredicate RunRemoveAnimation()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Hide"));
		}
	}
}
