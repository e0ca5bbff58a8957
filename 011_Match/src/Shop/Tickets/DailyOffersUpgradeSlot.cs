/*
 * Slot offering an increase in daily offers, showing the event config's gold cost and queuing a
 * SlotClicked event when its button is pressed.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Tickets
{

	public class DailyOffersUpgradeSlot : BasicSlot
	{
		BuildYourIsland.BuildYourIsland @event;

		EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/DailyOffersIncreasement";

		public int Price => The.Config.UpgradeOffersCountPrice;

		public DailyOffersUpgradeSlot(BuildYourIsland.BuildYourIsland @event, EventQueue eventQueue)
		{
			this.@event = @event;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "DailyOffersUpgrade";
			Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<DailyOffersUpgradeSlot> { Value = this });
			// "N0" formats the cost as a whole number with group separators.
			Root["GoldCost"].Text = @event.Config.DailyOffersIncreaseGoldCost.Localize("N0");
			(Root["Description"] as IText).SetLocalizeArguments(3.ToString(), 5.ToString());
			yield break;
		}
	}

}
