/*
 * Shows a promo dialog for the city held in City.MutableCity. It loads its scene from a path built
 * from the given id, skins the Sam character for that city and picks a content animation for the
 * promo. The player can toggle a hide-reminder check box. Closing through either button or the
 * back button reports the accept choice and the check box state to the caller's handler once.
 */
using Lime;

namespace Match
{
    public class MutableCityPromoDialog : Dialog
    {
        public delegate void CloseHandler(bool accepted, bool hideRemainder);
        private CloseHandler onClose;
        private bool closing;
        private bool hideRemainder;
        private string id;

        public MutableCityPromoDialog(string id, bool hideRemainder, CloseHandler onClose)
            : base($"Game/Levels/{id}/PromoEventCity.Sam", "Show", Layer.Alert, true, City.MutableCity, false, DataTracking.PurchaseLocation.None)
        {
            this.id = id;
            this.hideRemainder = hideRemainder;
            this.onClose = onClose;

            Sam.Clip(Root);
            var sam = new Sam(Root, true);
            Sam.ApplySkin(Root, CityExtensions.GetSamSkin(City.MutableCity), Sam.Animation.Static);
            if (City.MutableCity.IsWeekendGetawayCity())
            {
                sam.ShowCamera();
            }

            Root["CityName"].Text = CityExtensions.GetLocalizationName(City.MutableCity, false);

            Root["BtnClose"].Clicked = () => { Close(false); };
            Root["BtnOk"].Clicked = () => { Close(true); };

            var content = Root["Content"];
            var promoEvent = CityExtensions.PromoUnlock(City.MutableCity).Event;
            // Falls back to "Universal" when the Passport bundle is not installed, or when neither
            // the promo event animation nor the animation named by the city id exists on the
            // content node. The event animation is skipped when the event name is empty.
            if (!DLCBundles.Passport.Installed ||
                (string.IsNullOrEmpty(promoEvent) || !content.TryRunAnimation(promoEvent)) &&
                !content.TryRunAnimation(CityExtensions.Id(City.MutableCity)))
            {
                content.RunAnimation("Universal");
            }

            var check = Root["HideReminderCheckGroup/Check"];
            Root["HideReminderCheckGroup/BtnCheck"].Clicked = delegate
            {
                // Ignores taps while closing or while a check/uncheck animation is still playing,
                // so a toggle never starts over one that is running.
                if (closing || check.IsRunning) return;
                this.hideRemainder = !this.hideRemainder;
                check.RunAnimation(this.hideRemainder ? "Check" : "Uncheck");
            };
            // The initial state uses the resting "Checked"/"Unchecked" animations; toggles use the
            // "Check"/"Uncheck" transitions.
            check.RunAnimation(this.hideRemainder ? "Checked" : "Unchecked");

            ((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Title"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["HideReminderCheckGroup/MinifyText"]).OverflowMode = TextOverflowMode.Minify;

            Root["Sam"].TryRunAnimation("Joy");
            Root["Dialog"].RunAnimation("Start");

            AddDefaultCheatsMenu();
        }

        public void Close(bool accepted)
        {
            // The closing flag turns repeated clicks, or a back press after closing, into a no-op,
            // so onClose fires at most once.
            if (closing)
                return;

            onClose?.Invoke(accepted, hideRemainder);

            closing = true;
            Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            Close(false);

            return true;
        }
    }
}
