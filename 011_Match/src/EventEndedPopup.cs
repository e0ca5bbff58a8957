/*
 * Base for popups shown after an event ends. They only appear if the subclass check passes and the
 * player has seen the event.
 */
using System;
using TravelMatch;

namespace Match
{
	public abstract class EventEndedPopup<T> : EventPopup<T> where T : Event
	{
		protected EventEndedPopup(T @event) : base(@event)
		{
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// Short-circuit: IsPlayerHasSeenEvent is evaluated only when ShouldShowInternal
			// returns true.
			return this.ShouldShowInternal(promoConfigEnabled, now, ignoreGuardians) && this.@event.IsPlayerHasSeenEvent();
		}

		protected abstract bool ShouldShowInternal(bool promoConfigEnabled, DateTime now, bool ignoreGuardians);
	}
}
