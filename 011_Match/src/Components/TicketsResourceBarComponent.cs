/*
 * Resource bar slot that displays the ticket count held by the island event's economy manager.
 */
using Lime;
using System;

namespace Match.Components
{
	public class TicketsResourceBarComponent : ResourceBarComponent
	{
		public override ResourceType Type => ResourceType.Tickets;

		public TicketsResourceBarComponent(Widget widget) : base(widget)
		{
		}

		public override int GetAmount()
		{
			return The.EventManager.BuildYourIsland.EconomyManager.Tickets;
		}
	}
}
