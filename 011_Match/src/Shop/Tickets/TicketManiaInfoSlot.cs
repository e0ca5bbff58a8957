/*
 * Ticket Mania teaser slot whose UpdateVisuals shows when the event starts. The timer is hidden
 * once the start has passed or when no unlock range is set.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;

namespace Match.Shop.Tickets
{
	public class TicketManiaInfoSlot : BasicSlot, IUpdatableSlot
	{
		private TicketMania @event;
		
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/TicketManiaInfo";

		private Widget timerGroup;
		private IText timerText;

		public TicketManiaInfoSlot(TicketMania @event)
		{
			this.@event = @event;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Id = "TicketManiaInfo";
			timerGroup = Root["TimerGroup"];
			timerText = timerGroup["TimeLeftToGet"] as IText;
			Root.RunAnimation("Def");
			
			yield break;
		}
		
		public void UpdateVisuals()
		{
			var now = TimeServer.GetTime();
			
			// Visible only while the unlock range exists and its start is still ahead.
			if (!@event.Config.UnlockRange.HasValue || now > @event.Config.UnlockRange.Value.Begin) {
				Root.RunAnimation("Invisible", "Timer");
			} else {
				Root.RunAnimation("Visible", "Timer");			
				var remaining = @event.Config.UnlockRange.Value.Begin - now;
				string value;
				
				// Six hours or less reads as Today; otherwise days are rounded up, so 30 hours
				// (1.25 days) shows as in 2 days.
				if (remaining.TotalHours <= 6) {
					value = "[29404]Today";
				} else {
					value = "[29405]in {0} days".Localize(((float)remaining.TotalDays).Ceiling());
				}
				
				timerText.Text = value;
			}
		}
	}
}
