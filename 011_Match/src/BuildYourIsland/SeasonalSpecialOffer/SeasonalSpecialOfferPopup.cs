/*
 * Automatic popup for the seasonal offer. It shows only while the offer is active and the popup's
 * OmissionDate lies outside the offer's unlock range, then defers to the guardian checks. When
 * shown, it opens the offer dialog over the hidden map UI and raises Purchased after the dialog
 * has fully disappeared.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public class SeasonalSpecialOfferPopup : EventPopup<SeasonalSpecialOffer>
    {
        public Action Purchased;

        public SeasonalSpecialOfferPopup(SeasonalSpecialOffer evt) : base(evt) { }

        public override PopupProgress GetPopupProgress()
        {
            return @event.Progress.PopupProgress;
        }

        public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            // An OmissionDate inside the current range suppresses the popup for the rest of that
            // range.
            if (@event.IsActive() && !@event.UnlockRange.IsEffective(GetPopupProgress().OmissionDate))
            {
                return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
            }

            return false;
        }

        public override IEnumerator<object> ShowTask(GlobalMap globalMap)
        {
            globalMap.HideUI();
            var dialog = @event.CreateDialogForGlobalMap(globalMap);
            yield return dialog.WaitTillClosed();
            // The map UI returns as soon as the dialog closes, before its disappear animation
            // finishes.
            globalMap.ShowUI();

            yield return dialog.WaitForDisappear();

            if (dialog.IsPurchased)
            {
                Purchased?.Invoke();
            }
        }
    }
}
