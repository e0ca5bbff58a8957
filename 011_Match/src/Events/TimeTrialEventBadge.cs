/*
 * Shows the event's countdown badge on the city and global maps. InitInternal loads the badge
 * scene and starts a per-frame task that sizes the root from the animated container. Update
 * refreshes the timer text, and ShouldShow decides visibility from the event progress and the map
 * kind. A click opens a promo dialog on a city map or selects the event's city on the global map;
 * a double tap passes that city to the callback.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.Events {
	public class TimeTrialEventBadge : EventBadge<TimeTrialEvent> {
		private IText timerText;
		private readonly IMapInternals map;
		private readonly Action<City> onDoubleTap;
		private Widget container;

		public TimeTrialEventBadge(TimeTrialEvent @event, IMapInternals map, Action<City> onDoubleTap) : base(@event) {
			this.map = map;
			this.onDoubleTap = onDoubleTap;
			InitOnce = false;
		}

		protected override BadgeProgress BadgeProgress => @event.Progress?.BadgeProgress;

		public override void Update(float delta) {
			TimeSpan timeLeft = GetTimeLeft();
			timerText.Text = Toolbox.GetFormattedTime(timeLeft);
		}

		protected override void InitInternal() {
			Root = Node.Load<Widget>(@event.GetFolderPath() + "/Badge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = true;
			timerText = Root["EventLabels/Timer"] as IText;
			container = Root["BadgeGroup"];
			container.Scale = Vector2.Zero;
			Root.Size = Vector2.Zero;
			// Advance(0) runs the task once immediately, so the root gets its size in this frame.
			Root.Tasks.Add(SizeUpdateTask).Advance(0);
			var dtComp = Root.Components.Get<DoubleTapBadgeComponent>();
			dtComp.GetIsEnabled = IsDoubleTapEnabled;
			dtComp.OnDoubleTap += () => onDoubleTap?.Invoke(@event.Progress.StartLevel.City);
		}

		public override bool ShouldShow() {
			if (@event.Progress.IsRewardClaimed) {
				return false;
			}
			// On a city map the badge shows only for the event's city, and only after activation
			// was handled or the badge was shown before.
			if (map.IsCityMap && map.City != null && @event.IsActiveAt(map.City.Value)
					&& (@event.Progress.IsActivationHandled || BadgeProgress.Shown)) {
				return true;
			}
			if (!map.IsCityMap && @event.IsActive()) {
				return true;
			}
			return false;
		}

		public override void Show() {
			// The first-time animation plays once, since the flag is kept in progress.
			if (!BadgeProgress.Shown) {
				BadgeProgress.Shown = true;
				showAni = "ShowFirstTime";
			}
			if (!map.IsCityMap) {
				Root.RunAnimation("Idle", "Lights");
			}
			base.Show();
		}

		public override void ShowImmediately() {
			Root.RunAnimation("SingleLoop", "Lights");
			base.ShowImmediately();
		}

		public override TimeSpan GetTimeLeft() {
			return @event.GetTimeLeft();
		}

		protected override void OnClick() {
			if (!@event.IsActive() || @event.Progress == null) {
				return;
			}
			if (map is Map cityMap) {
				var popup = new TimeTrialPromoDialog(@event, () => cityMap.ZoomAndFlyTo(cityMap.CurrentBulletButton, -1, false, false, true), false);
				popup.Closed += map.OnDialogClosed;
				map.OnDialogShown(popup);
			} else if (map is GlobalMap globalMap) {
				var cityInfo = globalMap.GetCityInfo(@event.Progress.StartLevel.City);
				globalMap.SelectCity(cityInfo, false, false, true);
			}
		}

		private IEnumerator<object> SizeUpdateTask() {
			// Taken once, right after the container scale and root size were zeroed, so it is 0.
			// The root then stays a square whose side is the container height times its horizontal
			// scale.
			var delta = container.Size.Y * container.Scale.Y - Root.Size.Y;
			while (true) {
				var size = container.Size.Y * container.Scale.X;
				Root.MinSize = Root.MaxSize = Root.Size = new Vector2(size - delta);
				yield return null;
			}
		}

		private bool IsDoubleTapEnabled() {
			var city = @event.Progress.StartLevel.City;
			return onDoubleTap != null && Shown
				&& (map is GlobalMap)
				&& @event.IsActive()
				&& @event.Progress != null
				&& city.IsAssetsAvailable();
		}
	}
}
