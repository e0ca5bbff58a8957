/*
 * Shop slot for a single booster type. InitializeTask sets the booster animations and the counter
 * from the first quantity entry, and UpdateVisuals writes the first price entry as coin text.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Shop.Upgrades
{
	public class BoosterSlot : BasicSlot, IUpdatableSlot
	{
		public readonly BoosterOrPowerUpItemInfo Info;

		private BuildYourIsland.EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/UpgradesFrame/Booster";

		public BoosterSlot(BoosterOrPowerUpItemInfo info, BuildYourIsland.EventQueue eventQueue)
		{
			Info = info;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "Booster_" + Info.Type;
            Root.RunAnimation(Info.Type, "Boosters");
            Root["Ico"].RunAnimation("Def");
            Root["Ico/CounterGroup"].Visible = true;
            // Only index 0 of Quantities is shown; the plus badge is hidden and the counter shown
            // instead.
            Root["Ico/CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().SetCount(Info.Quantities[0]);
            Root["Ico/PlusGroup"].Visible = false;
			Root["Ico/IcoGroup"].RunAnimation(Info.Type);
			Root["BtnVisual"].RunAnimation("Def");
            Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<BoosterSlot> { Value = this });

            yield break;
		}

		public void UpdateVisuals()
		{
			var price = Info.Prices[0];
			// In portrait a newline puts the amount under the coin tag; in landscape they share
			// one line.
			Root["Price"].Text = The.Application.IsPortraitOrientation ? "<coins> </coins>\n" + price.Localize() : "<coins> </coins>" + price.Localize();
		}
	}
}
