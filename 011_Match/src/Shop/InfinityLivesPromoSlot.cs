/*
 * Promo slot for infinite lives: it starts its Motion animation and shows the odds tip button only
 * when both wheel-of-fortune config flags are nonzero. Taps on that button are reported through
 * the event queue.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop
{
    public class InfinityLivesPromoSlot : BasicSlot
    {
        private EventQueue eventQueue;

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotPromoInfinityLives";

        public InfinityLivesPromoSlot(EventQueue eventQueue)
        {
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
			Root.Id = "InfinityLivesPromo";
			Root.RunAnimation("Start", "Motion");

            var isWheelInPromoCoinsDealEnabled = The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0
				&& The.Config.PrizeOddsForWheelOfFortuneEnabled != 0;

            var btnOddsTip = Root["BtnOddsTip"];
            btnOddsTip.Visible = isWheelInPromoCoinsDealEnabled;
            // Clicked is assigned, not added to, so this replaces any earlier handler on the
            // button.
            btnOddsTip.Clicked = () =>
            {
                eventQueue.Enqueue(new SlotClicked<InfinityLivesPromoSlot>
                {
                    Value = this
                });
            };

            yield break;
		}

		protected override void OrientationApplied()
		{
            // Sized from NineGrid2 rather than Win, with min, max and current size all set to its
            // scaled size.
            Root.LayoutConstraints.MinSize = Root.LayoutConstraints.MaxSize = Root.Size = Root["NineGrid2"].Size * Root["NineGrid2"].Scale;
		}
	}
}
