/*
 * Like the common city promo, but with fewer checks, and the promo unlock is judged regardless of
 * player progress.
 */
using System;

namespace Match
{
	public class SpecialCityPromoPopup : CityPromoPopup
	{
		public SpecialCityPromoPopup(City city, Action<City> onAccept)
			: base(city, onAccept)
		{
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!base.CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}
			if (!City.IsAvailable())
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
			DateTime omissionDate = The.Progress.GetCityData(City).PopupProgress.OmissionDate;
			CityUnlockRange cityUnlockRange = City.PromoUnlock();
			// Inclusive range test: a hide stamped within the current promo unlock window
			// suppresses the popup.
			if (omissionDate >= cityUnlockRange.Begin && omissionDate <= cityUnlockRange.End)
			{
				return false;
			}
			// Cities unlocked permanently never get this promo.
			return !The.Progress.GetCityData(City).UnlockedUntil.Permanently() && CityTools.IsUnlockedByPromoRegardlessProgress(City);
		}
	}
}
