/*
 * Base popup that stores the event it concerns for subclasses.
 */
using TravelMatch;

namespace Match
{
	public abstract class EventPopup<T> : Popup where T : Event
	{
		public T @event;

		protected EventPopup(T @event)
		{
			this.@event = @event;
		}
	}
}
