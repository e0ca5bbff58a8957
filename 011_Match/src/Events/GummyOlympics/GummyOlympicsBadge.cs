/*
 * Drives the event's map badge: a countdown text refreshed every frame, a height that follows the
 * scaled size of an inner "ResizableGroup", and click and double-tap handlers that call the
 * callbacks passed to the constructor. Visibility follows the event: the badge shows only while
 * the event is active, its assets are present, the unlock range covers now and the main reward is
 * unclaimed. InitInternal must run before Update, because Update writes to the timer text that
 * InitInternal looks up.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.Events.GummyOlympics
{
	public class GummyOlympicsBadge : EventBadge<GummyOlympicsEvent>
	{
		private readonly Action onClicked;
		private readonly Action onDoubleTap;
		private IText timerText;

		protected override BadgeProgress BadgeProgress => @event.Progress?.Data?.BadgeProgress;

		public GummyOlympicsBadge(GummyOlympicsEvent @event, Action onClicked, Action onDoubleTap) : base(@event)
		{
			this.onClicked = onClicked;
			this.onDoubleTap = onDoubleTap;
			InitOnce = false;
		}

		/// <summary>
		/// Returns zero once the event is inactive, so the timer never shows a leftover countdown.
		/// </summary>
		public override TimeSpan GetTimeLeft() => @event.IsActive() ? @event.GetTimeLeft() : TimeSpan.Zero;

		public override void Update(float delta)
		{
			timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft(), true, false, false);
		}

		public override bool ShouldShow()
		{
			return @event.IsActive() && @event.IsAssetsAvailable() && @event.UnlockRange.IsEffective(TimeServer.GetTime()) && !@event.Progress.Data.MainRewardReceived;
		}

		public override bool ShouldHide()
		{
			return !@event.IsActive() || !@event.UnlockRange.IsEffective(TimeServer.GetTime()) || @event.Progress.Data.MainRewardReceived;
		}

		protected override void InitInternal()
		{
			// Any previously loaded root is unlinked first, so a repeated init replaces the widget
			// instead of stacking a second one.
			Root?.Unlink();
			Root = Node.Load<Widget>(@event.GetFolderPath() + "/Badge");
			timerText = Root["Timer"] as IText;
			InitSizeUpdateTask();

			var doubleTapComponent = Root.Components.Get<DoubleTapBadgeComponent>();
			doubleTapComponent.GetIsEnabled = IsDoubleTapEnabled;
			doubleTapComponent.OnDoubleTap += () =>
			{
				onDoubleTap?.Invoke();
			};
		}

		protected override void OnClick() => onClicked?.Invoke();

		private void InitSizeUpdateTask()
		{
			// Without a "ResizableGroup" child the root keeps its loaded size and no resize task
			// starts.
			if(!Root.TryFind("ResizableGroup", out Widget sizeReference)) {
				return;
			}

			sizeReference.Scale = Vector2.Zero;
			Root.Size = new Vector2(Root.Size.X, 0);

			// Scale and root height were both zeroed just above, so sizeDelta is 0 here and the
			// task sets the root height to the group's scaled height, e.g. a 200-high group at
			// scale 0.5 gives a height of 100.
			float sizeDelta = sizeReference.Size.Y * sizeReference.Scale.Y - Root.Size.Y;

			IEnumerator<object> UpdateSize()
			{
				while(true) {
					float value = sizeReference.Size.Y * sizeReference.Scale.Y - sizeDelta;
					Root.MinMaxSize = Root.Size = new Vector2(Root.Size.X, value);
					yield return null;
				}
			}

			// Advance(0) runs the first step at once, so the height is right before the first
			// frame draws.
			Root.Tasks.Add(UpdateSize).Advance(0);
		}

		/// <summary>
		/// Double-tap works only if a callback was given, the badge is fully shown and not hiding,
		/// and the event assets are available.
		/// </summary>
		private bool IsDoubleTapEnabled() => onDoubleTap != null && Shown && !IsHiding && City.GummyOlympics.IsAssetsAvailable();
	}
}
