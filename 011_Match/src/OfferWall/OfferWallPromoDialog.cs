
/*
 * Shows the offer wall promo dialog, sends a show-tracking event, and routes the OK button to the
 * offer wall on the city map. The dialog shares the offer wall PopupProgress with OfferWallPopup.
 */
namespace Match.OfferWall
{
    internal class OfferWallPromoDialog : CommonPromoDialog
    {
        public OfferWallPromoDialog() : base("Shell/UiScenes/OfferWallBadge/PromoDialog")
        {
            Root["BtnClose"].Clicked = Close;
            Root["BtnOk"].Clicked = OkClicked;

            // The event fires only when the last stored send time is not effective for the unlock
            // range. Saving the new time right after firing blocks repeat sends while it stays
            // effective.
            if (!The.Config.OfferWallMultiplierUnlockRange.IsEffective(The.Progress.OfferWallData.ImpressionSentTime.DateTime))
            {
                DataTracking.FireEvent(
                    "meta",
                    "tapjoy_x2",
                    "",
                    "show",
                    0,
                    new DataTracking.StandardStats(),
                    new DataTracking.LocationStats(The.Progress.GetCurrentCity()),
                    new DataTracking.UserStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.BalanceStats(),
                    new DataTracking.FlagStats(),
                    new DataTracking.EventStats());

                The.Progress.OfferWallData.ImpressionSentTime = TimeServer.GetTime();
            }
        }

        void OkClicked()
        {
            // The null second argument passes no extra callback; the dialog closes whatever the
            // outcome.
            The.OfferWallManager.TryShowOfferWall(OfferWallLocation.CityMap, null);
            Close();
        }

        protected override PopupProgress PopupProgress => The.Progress.OfferWallData.PopupProgress;
    }
}
