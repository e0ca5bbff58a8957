/*
 * A shop slot offered only while the travel pass is active, its assets are available, and it is
 * not premium. Clicking the activate button enqueues a SlotClicked event carrying this slot into
 * the shared queue. UpdateVisuals refreshes the time-left text, so InitializeTask must run first
 * to find it.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Events.TravelPass;

namespace Match.Shop.Coins
{
	public class TravelPassSlot : BasicSlot, IUpdatableSlot, IScrollViewSlot
	{
		private readonly EventQueue eventQueue;

		private Widget priceGroup;
		private IText timeText;

		protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/TravelPass";

		public static bool ShouldShow()
		{
			var travelPass = The.EventManager.TravelPass;
			return travelPass.IsActive() && travelPass.IsAssetsAvailable() && !travelPass.IsPremium();
		}

		public TravelPassSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// The cast throws if the TimeLeft node is not an IText.
			timeText = (IText)Root["TimeLeft"];
			var button = Root["BtnActivate"]; 
			button.Clicked += () => eventQueue.Enqueue(new SlotClicked<TravelPassSlot>{Value = this});
			yield break;
		}

		public void UpdateVisuals()
		{
			timeText.SetLocalizeArguments(Toolbox.GetFormattedTime(The.EventManager.TravelPass.GetTimeLeft()));
		}
	}
}
