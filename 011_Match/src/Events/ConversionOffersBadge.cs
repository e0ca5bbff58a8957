/*
 * A map badge for the conversion offers event. It loads its widget scene, shows a countdown each
 * frame and switches to a blinking ending animation once the time left drops below the configured
 * threshold. It is shown only when both the base rules and ShowAllowed agree; ShowAllowed starts
 * from the saved badge progress. Clicking opens the event dialog for the stored city, which may be
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using Match;

namespace Match.Events
{
	public class ConversionOffersBadge : EventBadge<ConversionOffersEvent>
	{
		private readonly City? city;
		private IText timerText;
        
		private bool highlightEnabled;

		/// <summary>
		/// Can only be set from outside. It starts as the saved Shown flag and gates ShouldShow.
		/// </summary>
		public bool ShowAllowed { private get; set; }
		
		protected override BadgeProgress BadgeProgress => @event.Progress.BadgeProgress;

		public ConversionOffersBadge(ConversionOffersEvent @event, City? city = null) : base(@event)
		{
			ShowAllowed = @event.Progress.BadgeProgress.Shown;
			this.city = city;
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>(Path.Combine("Shell/UiScenes/ConversionOffers/Badge"));
			Root.Id = "ConversionOffersBadge";
            
			timerText = Root["Timer"] as IText;

			InitSizeUpdateTask();
		}

		public override TimeSpan GetTimeLeft() => @event.GetTimeLeft();

		public override void Update(float delta)
		{
			var timeLeft = GetTimeLeft();
			timerText.Text = Toolbox.GetFormattedTime(timeLeft, showHoursIfNonZero: true,  showFullHours: false);

			// highlightEnabled makes Start run only on the frame when the threshold is first
			// crossed. While time left is at or above the threshold, Def is run again every frame.
			if(@event.GetTimeLeft() < @event.Config.MinTimeForBadgeBlinking) {
				if(!highlightEnabled) {
					highlightEnabled = true;
					Root.RunAnimation("Start", "EndingAnimation");
				}
			} else {
				highlightEnabled = false;
				Root.RunAnimation("Def", "EndingAnimation");
			}
		}

		protected override void OnClick()
		{
			new ConversionOfferEventDialog(city);
		}

		public override bool ShouldShow()
		{
			return base.ShouldShow() && ShowAllowed;
		}

		private void InitSizeUpdateTask()
		{
			// Without a BtnEvent child, the root keeps its loaded size.
			if (!Root.TryFind("BtnEvent", out Widget sizeReference)) {
				return;
			}

			sizeReference.Scale = Vector2.Zero;
			Root.Size = new Vector2(Root.Size.X, 0);

			// The scale and root height were zeroed just above, so the delta comes out as zero and
			// the root height follows the reference's scaled height. For example, a reference 120
			// high at scale 0.5 gives a root 60 high.
			var sizeDelta = sizeReference.Size.Y * sizeReference.Scale.Y - Root.Size.Y;

			Root.Tasks.Add(AdaptSize).Advance();
			return;

			IEnumerator<object> AdaptSize()
			{
				while (true) {
					var height = sizeReference.Size.Y * sizeReference.Scale.Y - sizeDelta;
					// Pins both the minimum and maximum size to the tracked height.
					Root.Size = Root.MinMaxSize = new Vector2(Root.Size.X, height);
					yield return null;
				}
			}
		}
	}
}
