/*
 * Decides whether the promo for an ordinary city should appear. Every check below can veto it.
 */
using System;

namespace Match
{
	public class CommonCityPromoPopup : CityPromoPopup
	{
		public CommonCityPromoPopup(City city, Action<City> onAccept)
			: base(city, onAccept)
		{
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!base.CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}
			// Skips reskinnable, completed, unavailable or locked cities, and cities already
			// unlocked through normal flow.
			if (City.IsReskinnableCity() || CityTools.IsCompleted(City) || !City.IsAvailable() || !CityTools.IsUnlocked(City) || City.IsUnlockedInFlow(The.Progress))
			{
				return false;
			}
			if (GlobalMap.AllCitiesAreUnlocked && !City.IsEventCity())
			{
				return false;
			}
			if (City.IsEverest() && CityTools.IsChallengeFinished(City))
			{
				return false;
			}
			CityData cityData = The.Progress.GetCityData(City);
			DateTime omissionDate = cityData.PopupProgress.OmissionDate;
			CityUnlockRange cityUnlockRange = City.PromoUnlock();
			// Inclusive check: a hide stamped anywhere inside the current promo unlock range
			// suppresses the popup until a range that excludes that date.
			if (omissionDate >= cityUnlockRange.Begin && omissionDate <= cityUnlockRange.End)
			{
				return false;
			}
			return !cityData.UnlockedUntil.Permanently() && CityTools.IsUnlockedByPromo(City);
		}
	}
}
