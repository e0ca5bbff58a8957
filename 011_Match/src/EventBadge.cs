/*
 * Base class for badges tied to an Event: the badge is visible exactly while the event is active.
 * Init wires the button at ButtonPath to a click sound followed by the subclass's OnClick.
 */
using Lime;

namespace Match
{
	public abstract class EventBadge<T> : Badge where T : Event
	{
		public T @event;

		protected abstract void OnClick();

		protected virtual string ButtonPath => "BtnEvent";

		public override bool ShouldShow()
		{
			return @event.IsActive();
		}

		public override bool ShouldHide()
		{
			return !@event.IsActive();
		}

		protected EventBadge(T @event)
		{
			this.@event = @event;
		}

		public override void Init()
		{
			// base.Init must run first, because the button lookup below needs Root.
			base.Init();

			var button = Root[ButtonPath];
			button.Clicked += () => {
				The.SoundManager.PlaySound("ButtonClick", null, 0);
				OnClick();
			};
		}
	}
}
