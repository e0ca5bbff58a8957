/*
 * A shop slot that opens the offer wall. Its initialization names the root, turns a button click
 * into a SlotClicked<OfferWallSlot> event on the queue, and shows the coin multiplier state only
 * when both the manager and the config allow it.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;

namespace Match.Shop
{
    public class OfferWallSlot : BasicSlot
    {
        protected override string ScenePath => "Shell/UiScenes/Shop/OfferWallFrame/OfferWallSlot";
        private EventQueue eventQueue;

        public OfferWallSlot(EventQueue eventQueue)
        {
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            Root.Id = "OfferWallSlot";

            Root["Btn"].Clicked = () => eventQueue.Enqueue(new SlotClicked<OfferWallSlot>{Value = this});

            // Both checks must pass. If either fails, the coin group keeps its default state.
            if (The.OfferWallManager.IsOfferWallMultiplierAvailable() && The.Config.OfferWallDisplayMultiplier)
            {
                Root["CoinsGroup"].RunAnimation("Multiplier", "States");
            }

            // Initialization finishes in a single step with nothing to wait on.
            yield break;
        }
    }
}
