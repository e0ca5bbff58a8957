/*
 * Decides whether the offer wall promo popup may appear and, when shown, opens
 * OfferWallPromoDialog and waits for it to disappear. ShouldShow runs its checks in order: the
 * base guardians, multiplier availability, the OfferWallPromoEnabled config flag, and then the
 * omission-date window.
 */
using System;
using System.Collections.Generic;
using Match.Passport;


namespace Match.OfferWall
{
    public class OfferWallPopup : Popup
    {
        public override bool IsPromoConfigEnabled()
        {
            return true;
        }

        public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
            {
                return false;
            }
            if (!The.OfferWallManager.IsOfferWallMultiplierAvailable())
            {
                return false;
            }
            if (!The.Config.OfferWallPromoEnabled)
            {
                return false;
            }
            // The popup is suppressed while the stored OmissionDate counts as effective for the
            // configured unlock range.
            if (The.Config.OfferWallMultiplierUnlockRange.IsEffective(The.Progress.OfferWallData.PopupProgress.OmissionDate))
            {
                return false;
            }
            return true;
        }

        public override PopupProgress GetPopupProgress()
        {
            return The.Progress.OfferWallData.PopupProgress;
        }

        public override IEnumerator<object> ShowTask()
        {
            var view = new OfferWallPromoDialog();
            yield return view.WaitForDisappear();
        }
    }
}
