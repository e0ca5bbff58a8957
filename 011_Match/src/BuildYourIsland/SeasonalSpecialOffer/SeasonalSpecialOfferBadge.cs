/*
 * Timed badge for the seasonal offer, showing the remaining time and playing an ending animation
 * once when that time falls below the configured threshold. Its visibility has two modes: in
 * manual control it follows a flag set through SetShown, otherwise it follows the event's
 * IsActive. Clicks are forwarded to the Clicked callback.
 */
using System;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;
using Yuzu;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class SeasonalSpecialOfferBadge : EventBadge<SeasonalSpecialOffer>, IManualControlBadge
    {
        public Action Clicked;
        public Button Button => (Button) Root[ButtonPath];

        private Widget timerText;
        private bool isManualControl;
        private bool manualState;
        private bool isEnding;

        public SeasonalSpecialOfferBadge(SeasonalSpecialOffer @event, bool isManualControl) : base(@event)
        {
            // Calls RefreshShown so the manual flag starts out matching the event's current
            // activity.
            InitOnce = false;
            this.isManualControl = isManualControl;
            RefreshShown();
        }

        public override TimeSpan GetTimeLeft()
        {
            return @event.GetTimeLeft();
        }

        public override void Update(float delta)
        {
            var timeLeft = GetTimeLeft();
            timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
            // isEnding latches, so the ending animation starts only once per badge.
            if (!isEnding && timeLeft < @event.Config.ExpirationThreshold)
            {
                Root.RunAnimation("Start", "EndingAnimation");
                isEnding = true;
            }
        }

        protected override void InitInternal()
        {
            Root = (Widget) Node.Load($"{@event.GetFolderPath()}/EventBadge");
            timerText = Root["Timer"];
        }

        protected override void OnClick()
        {
            Clicked?.Invoke();
        }

        public override bool ShouldHide()
        {
            // Hides only a shown badge. In manual mode the flag decides; otherwise it hides when
            // the event is no longer active.
            return Shown && (isManualControl && !manualState || !isManualControl && !IsEventWantShow());
        }

        public override bool ShouldShow()
        {
            return !Shown && (isManualControl && manualState || !isManualControl && IsEventWantShow());
        }

        public override bool Equals(object obj)
        {
            // Two badges are equal only when the base check passes and they refer to the same
            // event.
            return base.Equals(obj) && ((SeasonalSpecialOfferBadge) obj).@event == @event;
        }

        public void SetShown(bool isShown)
        {
            manualState = isShown;
        }

        public void RefreshShown()
        {
            SetShown(IsEventWantShow());
        }

        private bool IsEventWantShow()
        {
            return @event.IsActive();
        }
    }
}
