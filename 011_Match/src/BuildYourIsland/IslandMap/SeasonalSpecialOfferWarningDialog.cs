/*
 * Warning dialog for the seasonal special offer, loaded from the event's common folder. It names
 * the target area and shows the price of the offer's product. IsAccepted becomes true only when
 * the OK button is pressed. Closing with the close button or the Android back button leaves it
 * false, so it tells acceptance apart from dismissal.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.IslandMap;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.IslandMap
{
    public class SeasonalSpecialOfferWarningDialog : AsyncDialog
    {

        public bool IsAccepted { get; private set; }

        private readonly string targetAreaName;
        private readonly SeasonalSpecialOffer.SeasonalSpecialOffer @event;

        public SeasonalSpecialOfferWarningDialog(
            SeasonalSpecialOffer.SeasonalSpecialOffer @event,
            string targetAreaName)
            : base(@event.GetCommonFolderPath() + "/WarningDialog", "Show", Layer.Dialog, false,
                DataTracking.PurchaseLocation.None)
        {
            this.@event = @event;
            this.targetAreaName = targetAreaName;
            // Both fields are assigned before loading starts, because InitializeTask reads them.
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            ((IText)Root["WarningText"]).SetLocalizeArguments(this.targetAreaName);
            Root["PriceGroup"].Components.Add(new PriceComponent(@event.Product));

            Root["BtnClose"].Clicked += Close;
            Root["BtnOk"].Clicked += () =>
            {
                IsAccepted = true;
                Close();
            };

            yield break;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return base.HandleAndroidBackButton();
        }
    }
}
