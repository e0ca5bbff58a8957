/*
 * Decides whether the anniversary promo popup may appear and then runs it. ShouldShow requires the
 * guardian checks to pass, passports not to be suppressed, the current time to fall inside the
 * promo range, and no gift to have been claimed inside that range, so a gift is granted once per
 * promo period. ShowTask picks the gifts, records the gift type the first time in the period, and
 * waits on the gift dialog. On claim, it applies the gifts, reports to onClaim and saves the claim
 * time.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
    public class AnniversaryPromoPopup : Popup
    {
        Action<bool> onClaim;

        public override PopupProgress GetPopupProgress()
        {
            return The.Progress.CommonPopupsProgress.AnniversaryPopupProgress;
        }

        public AnniversaryPromoPopup(Action<bool> onClaim) : base()
        {
            this.onClaim = onClaim;
        }

        public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
                return false;
            if (The.Progress.ShouldSuppressPassports() || !The.Config.AnniversaryPromoTimeRange.IsEffective(now))
                return false;
            // A claim time inside the current range means the gift was already taken in this
            // period.
            if (The.Config.AnniversaryPromoTimeRange.IsEffective(The.Progress.AnniversaryGiftClaimTime))
                return false;

            return true;
        }

        public override IEnumerator<object> ShowTask()
        {
            var specialGift = AnniversarySpecialGift.None;
            // specialGift is fixed to None here, so amount is always 5; the 4 branch would leave
            // room for a special slot.
            var amount = specialGift == AnniversarySpecialGift.None ? 5 : 4;
            var gifts = The.Config.AnniversaryPromoGifts.GetRandomSubsequence(amount).GenerateBonuses();

            // The gift type and its time are written only when the stored time lies outside the
            // current range, that is, on the first show in this period.
            if (!The.Config.AnniversaryPromoTimeRange.IsEffective(The.Progress.AnniversaryGiftTypeSetTime)) {
                The.Progress.AnniversaryGiftType = (int)specialGift;
                The.Progress.AnniversaryGiftTypeSetTime = TimeServer.GetTime();
                The.ApplicationData.Save();
            }

            // The task yields until the dialog disappears. The callback changes progress only when
            // claimed is true.
            yield return new AnniversaryGiftDialog(gifts, specialGift, (claimed) => {
                if (claimed) {
                    Toolbox.Apply(gifts);
                    if (specialGift == AnniversarySpecialGift.PassportBadge) {
                        The.Progress.Anniversary4PassportBadge = true;
                    }
                    onClaim(specialGift == AnniversarySpecialGift.PassportBadge);
                    // Storing the claim time after applying the gifts makes ShouldShow return
                    // false for the rest of the range.
                    The.Progress.AnniversaryGiftClaimTime = TimeServer.GetTime();
                    The.ApplicationData.Save();
                }
            }).WaitForDisappear();
        }
    }
}
