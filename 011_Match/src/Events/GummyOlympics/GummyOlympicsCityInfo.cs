/*
 * Exposes the Gummy Olympics event as a map city by forwarding each state query to the event that
 * the constructor takes from the event manager. Pin and slot visibility both follow whether the
 * event is active at the current time.
 */
namespace Match.Events.GummyOlympics
{
	public class GummyOlympicsCityInfo : ActualCityInfo
	{
		private readonly GummyOlympicsEvent @event;

		public GummyOlympicsCityInfo() : base(City.GummyOlympics)
		{
			@event = The.EventManager.GummyOlympics;
		}

		public override bool CanPinBeViewed()
		{
			return @event.IsActiveInCurrentTime();
		}

		public override DLCBundle GetBundle()
		{
			// No bundle is provided for this city.
			return null;
		}

		public override bool IsAvailable()
		{
			return @event.IsPinAvailable();
		}

		public override bool IsCompleted()
		{
			return @event.IsCompleted();
		}

		public override bool IsEventCity()
		{
			return false;
		}

		public override bool IsReskinnable()
		{
			return false;
		}

		public override bool IsCitySlotVisible()
		{
			return @event.IsActiveInCurrentTime();
		}


		/// <summary>
		/// Stricter than IsCompleted: the event must be completed and its main reward must also be
		/// recorded as received.
		/// </summary>
		public bool IsFullCompleted()
		{
			return @event.IsCompleted() && @event.Progress.Data.MainRewardReceived;
		}
	}
}
