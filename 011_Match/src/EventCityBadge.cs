/*
 * Badge for a city event. It loads the shared EventCityBadge scene and swaps its icon placeholder
 * for a scene from the city's bundle named by badgeSceneName. Visibility depends on the city's
 * promo unlock being in effect now and, for challenge cities, on the challenge being unfinished.
 * Update writes the remaining unlock time each frame. A click plays a sound and then calls
 * onClick. A double tap is wired only when the scene has the double-tap component.
 */
using Lime;
using System;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match
{
	public class EventCityBadge : Badge
	{
		private readonly string badgeSceneName;
		protected readonly Action onDoubleTap;
		public readonly City city;
		protected Widget timerWidget;
		protected Lime.Widget icon;

		public EventCityBadge(City city, Action onClick, Action onDoubleTap, string badgeSceneName = "PromoBadge")
		{
			this.city = city;
			this.onClick = onClick;
			this.badgeSceneName = badgeSceneName;
			this.onDoubleTap = onDoubleTap;
		}

		public override bool Equals(object obj)
		{
			// Adds the city to the base comparison, so two badges that differ only by city are not
			// equal.
			return base.Equals(obj) && city == ((EventCityBadge)obj).city;
		}

		public override string ToString()
		{
			return base.ToString() + "(" + city.Id() + ")";
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/UiScenes/EventCityBadge");
			Root.Visible = false;
			timerWidget = Root["Timer"];
			((Root["CityEventTitle"] as SimpleText)).OverflowMode = TextOverflowMode.Minify;
			((timerWidget as SimpleText)).OverflowMode = TextOverflowMode.Minify;

			Widget iconPlaceHolder = Root["CityEventIco/Placeholder"];
			// For a bundle named X and the default scene name, this loads
			// "Game/Levels/X/PromoBadge".
			icon = Node.Load("Game/Levels/" + city.GetBundle().Name + "/" + badgeSceneName).AsWidget;
			// Pivot, position, scale and size are copied so the icon takes the placeholder's slot
			// before the placeholder is disposed.
			icon.Pivot = iconPlaceHolder.Pivot;
			icon.Position = iconPlaceHolder.Position;
			icon.Scale = iconPlaceHolder.Scale;
			icon.Size = iconPlaceHolder.Size;
			icon.AddToNode(iconPlaceHolder.Parent);
			iconPlaceHolder.UnlinkAndDispose();

			icon.TryRunAnimation("Start");
			Root["CityEventTitle"].Text = city.GetLocalizationName(false);
			var iconButton = Root["BtnCityEvent"];
			iconButton.Clicked += OnClick;

			// A scene without the component leaves the badge with no double-tap handling.
			if (Root.Components.TryGet<DoubleTapBadgeComponent>(out var doubleTapComponent)) {
				doubleTapComponent.GetIsEnabled = IsDoubleTapEnabled;
				doubleTapComponent.OnDoubleTap += OnDoubleTap;
			}
		}

		public override bool ShouldShow()
		{
			// ShouldShow and ShouldHide are exact negations of each other, so the badge is always
			// either shown or hidden.
			return city.PromoUnlock().IsEffective(TimeServer.GetTime(), The.Progress) && (!city.IsChallengeCity() || !CityTools.IsChallengeFinished(city));
		}

		public override bool ShouldHide()
		{
			return !city.PromoUnlock().IsEffective(TimeServer.GetTime(), The.Progress) || (city.IsChallengeCity() && CityTools.IsChallengeFinished(city));
		}

		public override void Update(float delta)
		{
			var timeLeft = GetTimeLeft();
			// The cast to int drops fractional seconds.
			timerWidget.Text = Toolbox.GetFormattedTime((int)timeLeft.TotalSeconds, true);
		}

		public override TimeSpan GetTimeLeft()
		{
			var timeLeft = CityTools.GetUnlockRemainingTime(city);
			return timeLeft;
		}

		protected virtual void OnClick()
		{
			The.SoundManager.PlaySound("ButtonClick", null, 0);
			onClick?.Invoke();
		}

		protected virtual bool IsDoubleTapEnabled()
		{
			return onDoubleTap != null && Shown && !IsHiding && city.IsAssetsAvailable() && city.IsUnlocked();
		}

		protected virtual void OnDoubleTap()
		{
			onDoubleTap?.Invoke();
		}
	}
}
