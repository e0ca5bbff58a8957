/*
 * Map badge for the repurchase offer. It loads its widget from the root event's folder and starts
 * collapsed at zero size, then keeps the root's height equal to the scaled height of its inner
 * group, so the badge grows as that group's scale animates. Each update rewrites the timer text. A
 * click opens the offer dialog, or shows an alert while assets are unavailable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using RainbowDash;
using Event = Match.Events.VIPAccount.RepurchaseIAP.Event;

namespace Match.Events.VIPAccount.RepurchaseIAP
{
	public class Badge : EventBadge<Event>
	{
		private Widget timerText;
		private Widget container;
		private readonly IMapInternals map;

		public Badge(Event @event, IMapInternals map) : base(@event)
		{
			this.map = map;
			InitOnce = false;
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>(Path.Combine(@event.RootEvent.GetFolderPath(), "Badge"), null);
			// The loaded size becomes the min/max bound before the root is shrunk to zero below.
			Root.MinMaxSize = Root.Size;
			Root.Visible = true;
			timerText = Root["Timer"];
			container = Root["BadgeGroup"];
			container.Scale = Vector2.Zero;
			Root.Size = Vector2.Zero;
			// Advance(0) applies the first height straight away rather than on the next frame.
			Root.Tasks.Add(SizeUpdateTask).Advance(0);
			Root["BadgeGroup"].RunAnimation("Offer", "Type");
			Root["IcoBack"].RunAnimation("Def");
			// The flag lives in saved progress, so the first-show tracking event fires once per
			// progress.
			if (!@event.Progress.IsOfferShown) {
				@event.Progress.IsOfferShown = true;
				VIPAccountDataTracking.FireDataTrackingEventAboutFirstShow();
			}
		}

		public override TimeSpan GetTimeLeft()
		{
			return @event.GetTimeLeft();
		}

		protected override void OnClick()
		{
			if (!@event.IsAssetsAvailable()) {
				new AlertDialog("[31659] Waiting... VipAccount updating", Layer.Alert);
				return;
			}
			@event.ShowEventDialog(map);
		}
		
		public override void Update(float delta)
		{
			timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft());
		}

		private IEnumerator<object> SizeUpdateTask()
		{
			while (true) {
				// Width stays as it is and only height follows the container; for example, a
				// container 100 high at scale 0.5 gives a root height of 50.
				Root.Size = new Vector2(Root.Size.X, (container.Size * container.Scale).Y);
				yield return null;
			}
		}
	}
}
