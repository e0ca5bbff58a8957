/*
 * Holds the multiplier value that badges display, separate from the event's live CurrentMultiplier
 * so a badge can animate the change. UpdateMultiplier syncs silently. ForceUpdateMultiplier syncs
 * and raises MultiplierWasUpdatedForcefully, so subscribed badges redraw at once.
 */
using System;

namespace Match
{
	public partial class MagicHat
	{
		private class BadgeModel
		{
			private readonly MagicHat @event;

			public BadgeModel(MagicHat @event)
			{
				MultiplierValue = @event.CurrentMultiplier;
				this.@event = @event;
			}

			public int MultiplierValue { get; private set; }

			public event Action MultiplierWasUpdatedForcefully;

			public void UpdateMultiplier()
			{
				MultiplierValue = @event.CurrentMultiplier;
			}

			public void ForceUpdateMultiplier()
			{
				MultiplierValue = @event.CurrentMultiplier;
				MultiplierWasUpdatedForcefully?.Invoke();
			}
		}
	}
}
