/*
 * Drives a marathon badge on a prebuilt widget: the marathon type animation, an ellipsized
 * countdown and a click action. ShouldShow and ShouldHide flip on whether the marathon is active
 * for the city, and Update rewrites the countdown every frame.
 */
using Lime;

namespace Match
{
	public class MarathonBadge : Badge
	{
		private City city;

		public MarathonBadge(Widget widget, MarathonType marathonType, City city, System.Action onClick)
		{
			Root = widget;
			this.city = city;
			this.onClick = onClick;
			// MarathonType.Long maps to "LongMarathon"; any other type maps to "Marathon".
			string typeAnim = marathonType == MarathonType.Long ? "LongMarathon" : "Marathon";
			Root["MarathonType"].RunAnimation(typeAnim);
			((IText)Root["TimeLeft"]).OverflowMode = TextOverflowMode.Ellipsis;
			Node cityEvent;
			if (Root.TryFind<Node>("CityEventTitle", out cityEvent)) {
				((IText)cityEvent).OverflowMode = TextOverflowMode.Ellipsis;
				// Sometimes "LongMarathon" doesn't work, hardcoded a bit
				Root["TitleContainer"].RunAnimation(typeAnim);
			}
			// Reads this.onClick when clicked, so a later reassignment still takes effect.
			Root["MarathonBtn"].Clicked = () => {
				this.onClick.SafeInvoke();
			};
		}

		// The widget comes ready from the constructor.
		protected override void InitInternal() { }

		public override System.TimeSpan GetTimeLeft() => The.Config.MarathonTimeRange.TimeRemaining(TimeServer.GetTime());

		public override bool ShouldHide()
		{
			return Shown && !The.Progress.IsMarathonActive(city);
		}

		public override bool ShouldShow()
		{
			return !Shown && The.Progress.IsMarathonActive(city);
		}

		public override void Update(float delta)
		{
			long timespanSeconds = (long)The.Config.MarathonTimeRange.TimeRemaining(TimeServer.GetTime()).TotalSeconds;
			// After the time range ends the remaining time is negative; it is clamped so the
			// countdown shows zero.
			if (timespanSeconds <= 0) {
				timespanSeconds = 0;
			}
			Root["TimeLeft"].Text = Toolbox.GetFormattedTime(timespanSeconds, true);
		}
	}
}
