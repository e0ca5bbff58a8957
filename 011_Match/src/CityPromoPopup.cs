/*
 * Base for promo popups tied to one city. Popup progress is stored per city in its CityData.
 * ShowTask opens the PromoEventCity prompt, waits until it disappears, and invokes onAccept with
 * the city only if the player accepted.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	public abstract class CityPromoPopup : Popup
	{
		private readonly Action<City> onAccept;
		protected City City;

		public override string GetDebugString()
		{
			return base.GetDebugString() + $"({this.City})";
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.GetCityData(this.City).PopupProgress;
		}

		public CityPromoPopup(City city, Action<City> onAccept)
		{
			this.City = city;
			this.onAccept = onAccept;
		}

		public override IEnumerator<object> ShowTask()
		{
			CityData cityData = The.Progress.GetCityData(City);
			bool needSelectCity = false;
			PromoEventCity promoEventCity = new PromoEventCity(City, delegate (bool accepted, bool hideRemainder)
			{
				needSelectCity = accepted;
				if (hideRemainder)
				{
					// The remainder is hidden by stamping the server time; when hideRemainder is
					// false, the earlier OmissionDate is kept.
					cityData.PopupProgress.OmissionDate = TimeServer.GetTime();
				}
			});
			yield return promoEventCity.WaitForDisappear();
			if (needSelectCity)
			{
				this.onAccept(this.City);
			}
		}
	}
}
