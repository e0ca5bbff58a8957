/*
 * Badge for the exchange button on the Build Your Island map. It loads its widget from the event
 * folder, forwards clicks to the Clicked delegate and has no end time. It shows or hides by
 * comparing its current Shown state with a flag set through SetShown.
 */
using System;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class ExchangeBadge : EventBadge<BuildYourIsland>
    {
        public IndicationCount IndicationAni { get; private set; }

        public Button Button { get; private set; }

        bool manualState;

        protected override string ButtonPath => "BtnExchange";

        public ExchangeBadge(BuildYourIsland @event) : base(@event)
        {
            // By default badge should be shown on BYI map main menu
            SetShown(true);
        }

        public override TimeSpan GetTimeLeft()
        {
            // TimeSpan.MaxValue means the badge never runs out of time.
            return TimeSpan.MaxValue;
        }

        public override void Update(float delta)
        {
        }

        protected override void InitInternal()
        {
            Root = Node.Load<Widget>(@event.GetFolderPath() + "/ExchangeBadge");
            Button = Root[ButtonPath].AsButton;
            IndicationAni = new IndicationCount(Root);
            // The count indicator starts disabled, without animation.
            IndicationAni.Disable(instant: true);
        }

        public Action Clicked;

        protected override void OnClick()
        {
            Clicked?.Invoke();
        }


        /// <summary>
        /// Both checks compare the flag with Shown, so only a change is reported. For example,
        /// Shown true with the flag false makes ShouldHide true and ShouldShow false.
        /// </summary>
        public override bool ShouldHide()
        {
            return Shown && !manualState;
        }

        public override bool ShouldShow()
        {
            return !Shown && manualState;
        }

        public void SetShown(bool isShown)
        {
            manualState = isShown;
        }
    }
}
