/*
 * Decides on and shows the promo for a reskinnable city. ShouldShow requires a configured id, an
 * active unlock range, available resources, an unfinished config and a bundle that attaches.
 * ShowTask runs ReskinnableCityPromoDialog and calls onAccepted afterwards if the player accepted.
 */
using System;
using System.Collections.Generic;
using Match.ReskinnableCity;

namespace Match
{
	public class ReskinnableCityPromoPopup : Popup
	{
		private CityUnlockRange CityUnlockRange
		{
			get
			{
				return ReskinnableCityConfig.GetReskinnableCityUnlockRange(this.city);
			}
		}

		private string CityId
		{
			get
			{
				return ReskinnableCityConfig.GetReskinnableCityId(this.city);
			}
		}

		public ReskinnableCityPromoPopup(City city, Action onAccepted)
		{
			this.city = city;
			this.onAccepted = onAccepted;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.GetCityData(this.city).PopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!base.CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}
			// Checks the unlock range against the current server time rather than the now
			// argument.
			if (this.CityId.IsNullOrWhiteSpace() || !this.CityUnlockRange.IsEffective(TimeServer.GetTime(), The.Progress) || !this.city.IsResourcesAvailable() || ReskinnableCityConfig.GetConfig(this.city).IsCompleted())
			{
				return false;
			}
			DLCBundle bundle = this.city.GetBundle();
			// Attach is called during the check itself, so a true result leaves the bundle
			// attached.
			if (bundle == null || !bundle.Attach())
			{
				return false;
			}
			DateTime omissionDate = The.Progress.GetCityData(this.city).PopupProgress.OmissionDate;
			CityUnlockRange cityUnlockRange = this.city.PromoUnlock();
			// Example: an OmissionDate of DateTime.MinValue lies before any range's Begin, so this
			// condition passes.
			return omissionDate < cityUnlockRange.Begin || omissionDate > cityUnlockRange.End;
		}

		public override IEnumerator<object> ShowTask()
		{
			bool shouldCallOnAccepted = false;
			CityData cityData = The.Progress.GetCityData(this.city);
			ReskinnableCityPromoDialog reskinnableCityPromoDialog = new ReskinnableCityPromoDialog(this.city, ReskinnableCityConfig.GetReskinnableCityId(this.city), delegate (bool accepted, bool hideRemainder)
			{
				shouldCallOnAccepted = accepted;
				// Declining to hide resets OmissionDate to MinValue, so an earlier hide no longer
				// suppresses the popup.
				cityData.PopupProgress.OmissionDate = (hideRemainder ? TimeServer.GetTime() : DateTime.MinValue);
			}, true);
			yield return reskinnableCityPromoDialog.WaitForDisappear();
			if (shouldCallOnAccepted)
			{
				// Invoked only after the dialog has fully disappeared.
				this.onAccepted();
			}
			yield break;
		}

		private Action onAccepted;

		private City city;
	}
}
