/*
 * Icon base that stores the event of type T it represents, so GetIconForEvent can find it by type.
 */
using System;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract class GameScreenEventIcon<T> : GameScreenIcon where T : Event
	{
		public T @event;

		protected GameScreenEventIcon(T @event, Action onClick = null) : base(onClick)
		{
			this.@event = @event;
		}
	}
}
