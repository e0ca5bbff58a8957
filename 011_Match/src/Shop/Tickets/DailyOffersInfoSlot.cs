/*
 * Info panel for daily offers that shows the time left until the unlock range ends. Its tooltip
 * starts hidden, and both its buttons queue one SlotClicked event for a handler.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Shop.Tickets
{
	public class DailyOffersInfoSlot : BasicSlot, IUpdatableSlot, IScrollViewSlot
	{
		BuildYourIsland.BuildYourIsland @event;

		IText timerText;

		EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/DailyOffersInfo";

		public ShowHide TooltipShowHideAni { get; private set; }

		public DailyOffersInfoSlot(BuildYourIsland.BuildYourIsland @event, EventQueue eventQueue)
		{
			this.@event = @event;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "DailyOffersInfo";
			timerText = Root["TimeLeftToGet"] as IText;
			// Chained assignment gives both buttons the same handler and replaces any handler they
			// already had.
			Root["BtnInfoDailyOffer"].Clicked = Root["BtnCloseDailyOfferTip"].Clicked = () =>
				eventQueue.Enqueue(new SlotClicked<DailyOffersInfoSlot> { Value = this });
			TooltipShowHideAni = new ShowHide(Root.Animations.Find("TooltipShowHide"));
			TooltipShowHideAni.Hide(true);
			yield break;
		}

		public void UpdateVisuals()
		{
			var now = TimeServer.GetTime(false);
			var unlockRange = @event.EconomyManager.DailyOffersUnlockRange;
			// The text is refreshed only while the end is still ahead; after it passes, the last
			// shown value stays. An end 90 seconds away formats 90.
			if (unlockRange.End > now) {
				timerText.Text = Toolbox.GetFormattedTime((int)(unlockRange.End - now).TotalSeconds, true);
			}
		}
	}

}
