/*
 * Shows the event's remaining time. The timer starts hidden, and on each update of its root widget
 * it rewrites TimerText with the formatted time left.
 */
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public class Timer
	{
		private readonly Event @event;
		private readonly IText timeText;
		public ShowHide ShowHideAni { get; }

		public Timer(Widget root, Event @event)
		{
			this.@event = @event;
			ShowHideAni = new ShowHide(root);
			ShowHideAni.Hide(true);
			timeText = root["TimerText"] as IText;
			
			root.Updated += Update;
		}

		private void Update(float deltaTime)
		{
			timeText.Text = Toolbox.GetFormattedTime(@event.GetTimeLeft(), true, false, false);
		}
	}
}
