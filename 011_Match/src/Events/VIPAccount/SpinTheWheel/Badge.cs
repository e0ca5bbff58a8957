/*
 * Map badge for the spin-the-wheel part of the VIP account. It shows only once activation is
 * handled or in progress, and each frame it refreshes the timer text, icon animation and loading
 * indicator from the event's state. A click opens the event dialog when assets are available;
 * otherwise, on a Dialog map, it shows a wait hint. A task that runs every frame keeps Root's
 * height equal to the container's scaled height, so the badge grows as its show animation scales
 * the container up from zero.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Events.VIPAccount.SpinTheWheel
{
	public class Badge : EventBadge<Event>
	{
		private Widget timerText;
		private Widget icoBackGroup;
		private Widget timerGroup;
		private Widget container;
		private IMapInternals map;

		private bool isLoadingShown;

		public Badge(Event @event, IMapInternals map) : base(@event)
		{
			InitOnce = true;
			this.map = map;
		}

		public override bool ShouldShow() =>
			(@event.Progress.ActivationHandled || @event.IsActivationInProgress) && base.ShouldShow();

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>(System.IO.Path.Combine(@event.RootEvent.GetFolderPath(), "Badge"));

			Root.MinMaxSize = Root.Size;
			Root.Visible = true;

			timerText = Root["EventLabels/Timer"];
			icoBackGroup = Root["IcoBack"];
			timerGroup = Root["EventLabels"];

			// The first-time show animation is used until activation has been handled.
			showAni = @event.Progress.ActivationHandled
				? "Show"
				: "ShowFirstTime";

			container = Root["BadgeGroup"];
			container.Scale = Vector2.Zero;

			Root.Size = Vector2.Zero;
			// Advance(0) runs the first iteration at once, so the height is synced before the
			// first frame.
			Root.Tasks.Add(SizeUpdateTask).Advance(0);

			Root["BadgeGroup"].RunAnimation("Purchased", "Type");
		}

		public override TimeSpan GetTimeLeft() => @event.GetTimeLeft();

		protected override void OnClick()
		{
			if (!@event.IsAssetsAvailable())
			{
				// On maps that aren't a Dialog, a click without assets does nothing.
				if (this.map is Dialog dialog)
				{
					TutorialInfo info = new TutorialInfo
					{
						Text = "[31660]Downloading Top Traveler. Please wait a while.",
						Accent = TutorialAccent.None,
						SamAnimation = TravelMatch.Types.Sam.SamAnimation.Hand,
						CloseMode = TutorialCloseMode.TapAnywhere,
					};
					dialog.ShowTutorialScene(info);
				}
			}
			else
			{
				@event.ShowEventDialog(this.map);
			}
		}

		public override void Update(float delta)
		{
			var timeLeft = GetTimeLeft();

			timerText.Text = timeLeft.GetFormattedTime();

			var icoAni = "Idle";

			if (@event.IsReadyToSpin)
				icoAni = @event.IsAssetsAvailable() ? "Spin" : "LoadingSpin";

			icoBackGroup.SwitchAnimation(icoAni);

			// While the timer flashes, the method returns early, so the loading indicator is not
			// updated on those frames.
			if (@event.ShouldAttractAttention)
			{
				timerGroup.SwitchAnimation("Flash", "TimerAnimations");
				return;
			}

			// isLoadingShown makes the Show and Hide loading animations run once per change, not
			// every frame.
			if (!@event.IsAssetsAvailable() && !isLoadingShown)
			{
				isLoadingShown = true;
				Root["BadgeGroup"].RunAnimation("Show", "Loading");
			}

			if (isLoadingShown && @event.IsAssetsAvailable())
			{
				isLoadingShown = false;
				Root["BadgeGroup"].RunAnimation("Hide", "Loading");
			}

			timerGroup.SwitchAnimation("Def", "TimerAnimations");
		}

		private IEnumerator<object> SizeUpdateTask()
		{
			while (true)
			{
				// Width is kept; height is the container height times its vertical scale, e.g. 100
				// at scale 0.5 gives 50.
				Root.Size = new Vector2(Root.Size.X, (container.Size * container.Scale).Y);
				yield return null;
			}
		}
	}
}
