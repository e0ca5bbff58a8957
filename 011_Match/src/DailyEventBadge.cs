/*
 * Shows a city's daily event as a badge with a countdown and a gold-fever marker. The badge is
 * built in one of two ways: with only a double-tap callback, getting its city and click handler
 * later from UpdateInfo, or directly with a city and a click handler. Either way, the city's
 * DailyEvent is read from progress and cached. ShouldShow and ShouldHide both build on
 * IsDailyEventAvaliable and on forceHide. InitInternal loads the scene and wires the button and
 * the double-tap component, and Update rewrites the timer text every frame.
 */
using Lime;
using TravelMatch.Types;
using System;

namespace Match
{
	public class DailyEventBadge : Badge
	{
		private City city;
		private DailyEvent @event;
		private Lime.IText timerText;
		/// <summary>
		/// Fixed at construction; if the marble event starts blocking later, IsDailyEventAvaliable
		/// still catches it through its own check.
		/// </summary>
		private readonly bool forceHide;
		private readonly Action<City> onDoubleTap;
		private Widget goldFever;

		public DailyEventBadge(Action<City> onDoubleTap)
		{
			InitOnce = false;
			this.onDoubleTap = onDoubleTap;
			if (The.EventManager.MarbleEvent.IsBlockingEvents()) {
				forceHide = true;
			}
		}

		public DailyEventBadge(City city, Action onClick)
		{
			this.city = city;
			this.onClick = onClick;
			@event = The.Progress.GetCityData(city).DailyEvent;
			if (The.EventManager.MarbleEvent.IsBlockingEvents()) {
				forceHide = true;
			}
		}

		protected override void InitInternal()
		{
			Root = Lime.Node.Load<Lime.Widget>("Shell/UiScenes/DailyEventBadge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;

			timerText = Root["TimeLeft"] as Lime.IText;
			goldFever = Root["IsGoldFever"];
			timerText.OverflowMode = TextOverflowMode.Minify;

			var btnDailyEvent = Root["BtnDailyEvent"];
			// The method group binds the onClick value present at init, so a later UpdateInfo that
			// replaces onClick does not change what this button calls.
			btnDailyEvent.Clicked += onClick.SafeInvoke;

			var doubleTapComponent = Root.Components.Get<TravelMatch.Types.Components.DoubleTapBadgeComponent>();
			doubleTapComponent.GetIsEnabled = IsDoubleTapEnabled;
			// The lambda reads the city field at tap time, so a city set later by UpdateInfo is
			// the one passed to the callback.
			doubleTapComponent.OnDoubleTap += () => onDoubleTap?.Invoke(city);
		}

		/// <summary>
		/// Update daily event for city badge
		/// </summary>
		public void UpdateInfo(City city, Action onClick)
		{
			this.city = city;
			this.onClick = onClick;
			@event = The.Progress.GetCityData(city).DailyEvent;
		}

		public override bool ShouldShow()
		{
			// ShouldHide does not check onClick, so an available event with no click handler is
			// neither shown nor hidden, and the badge keeps its current state.
			return (IsDailyEventAvaliable() && onClick != null && !forceHide);
		}

		public override bool ShouldHide()
		{
			return (!IsDailyEventAvaliable() || forceHide);
		}

		public override void Update(float delta)
		{
			timerText.Text = @event.GetExpirationCountdownString();
			goldFever.Visible = @event.IsGoldFever;
		}

		public bool IsDailyEventAvaliable()
		{
			// Every condition must hold: an event exists, the city is available and unlocked, and
			// the event needs no switching, is not expired and not completed. The marble event
			// must also not be blocking.
			return (@event != null && CityExtensions.IsAvailable(city) && CityTools.IsUnlocked(city) && !@event.MustBeSwitched() && !@event.IsExpired() && !@event.IsCompleted() && !The.EventManager.MarbleEvent.IsBlockingEvents());
		}

		public override TimeSpan GetTimeLeft()
		{
			if (@event == null) {
				return TimeSpan.Zero;
			}
			// For example, 90 remaining seconds become a TimeSpan of 1 minute 30 seconds.
			return TimeSpan.FromSeconds(@event.GetSecondsRemaining());
		}

		private bool IsDoubleTapEnabled()
		{
			// Double tap works only while the badge is fully shown, is not hiding, and the city's
			// assets are present.
			return onDoubleTap != null && Shown && !IsHiding && city.IsAssetsAvailable();
		}
	}
}
