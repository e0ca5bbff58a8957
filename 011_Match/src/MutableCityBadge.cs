/*
 * Reskinnable badge fixed to MutableCity that also requires the reskinnable bundle for cityId to
 * attach before showing.
 */
using System;
using Lime;

namespace Match
{
    public class MutableCityBadge : ReskinnableCityBadge {

        public MutableCityBadge(Action onClick, Action onDoubleTap) : base(City.MutableCity, onClick, onDoubleTap) {
        }

        public override bool ShouldShow() {
            // Attach runs only when the base check passes, and it runs again on every call.
            return base.ShouldShow() &&
			       DLCBundles.GetReskinnableCityBundle(cityId).Attach();
        }
    }
}
