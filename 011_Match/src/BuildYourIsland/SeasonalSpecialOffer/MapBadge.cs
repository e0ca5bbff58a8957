/*
 * Offer badge for the global map: a click hides the map UI, opens the offer dialog and waits for
 * it to close. If a purchase was made, the badge hides at once and raises Purchased before the UI
 * returns.
 */
using Lime;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class MapBadge : SeasonalSpecialOfferBadge
    {
        public System.Action Purchased;

        /// <summary>
        /// Passes false for manual control, so visibility follows the event's own IsActive.
        /// </summary>
        public MapBadge(SeasonalSpecialOffer @event, GlobalMap globalMap) : base(@event, false)
        {
            Clicked += () => { The.World.Tasks.Add(ShowDialogTask(@event, globalMap)); };
        }

        private System.Collections.Generic.IEnumerator<object> ShowDialogTask(SeasonalSpecialOffer @event, GlobalMap globalMap)
        {
            globalMap.HideUI();
            var dialog = @event.CreateDialogForGlobalMap(globalMap);
            yield return dialog.WaitTillClosed();

            if (dialog.IsPurchased)
            {
                HideImmediately();
                Purchased?.Invoke();
            }

            globalMap.ShowUI();
        }
    }
}
