/*
 * Lets the player pick a destination city, listing the qualifying cities in flow order with the
 * boat travel time from the current city. Each slot runs a per-frame task that checks or unchecks
 * itself against SelectedCity, so a click only needs to change that property. Callers read
 * SelectedCity and SelectedCityTime after the dialog closes; IsCitySelected becomes false only
 * through the close button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;


namespace Match.Shop
{
	public class CitySelectDialog : Dialog
	{
		Widget slotPrototype;
		ListView cityList;
		City currentCity;

		public CitySelectDialog(City currentCity) : base("Shell/ResCargoCitySelect")
		{
			Root["BtnClose"].Clicked = BtnClose_Clicked;
			Root["BtnOk"].Clicked = BtnOk_Clicked;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			this.currentCity = currentCity;
			SelectedCity = currentCity;

			// The template is detached from the list so it serves only as the source for clones.
			slotPrototype = CityListHolder["CityTemplate"];
			slotPrototype.Unlink();

			SetupCityList();

			IsCitySelected = true;
		}

		private void BtnClose_Clicked()
		{
			IsCitySelected = false;
			Close();
		}

		public City SelectedCity { get; private set; }

		public int SelectedCityTime { get; private set; }

		public bool IsCitySelected { get; private set; }

		void SetupCityList()
		{
			cityList = new ListView(CityListHolder as Frame, Root["SliderGroup"], ScrollDirection.Horizontal, false);

			var availableCities = Toolbox.EnumerateAvailableCitiesInFlow().Where(IsCityAvailable).ToList();
		
			if (!availableCities.Any()) // we are in last city
			{
				// When no city qualifies, the last city in flow order that is unlocked in progress
				// and differs from the current one is offered alone.
				var firstCity = Toolbox.EnumerateAvailableCitiesInFlow().Last((city) => (city != currentCity && city.IsUnlockedInProgress(The.Progress)));
				availableCities.Add(firstCity);
			}
			foreach (var city in availableCities)
			{
				var slot = (Widget)slotPrototype.DeepCloneFast();
				SetupSlot(slot, city);
				cityList.Add(slot);
			}
			var selectedCity = The.Progress.GetCurrentCity();
			// The progress's current city stays selected when it is listed and differs from
			// currentCity; otherwise the last listed city is chosen. For example, a list of A, B,
			// C with the progress city absent selects C.
			bool wasFound =  currentCity!= selectedCity && availableCities.Contains(selectedCity);
			SelectedCity = wasFound ? selectedCity: availableCities.Last();
			SelectedCityTime = currentCity.GetBoatTravelTimeTo(SelectedCity);
			cityList.Last().RunAnimation("last");
		}

		void SetupSlot(Widget slot, City city)
		{
			slot["Check"].RunAnimation("Unchecked");
			slot["CityName"].Text = city.GetLocalizationName();
			slot["ETAValue"].Text = Toolbox.GetFormattedTime(currentCity.GetBoatTravelTimeTo(city), true);

			(slot["BtnCheck"] as Button).Clicked = () => { Slot_Clicked(city); };
			slot.Tasks.Add(UpdateSlotState(slot, city));
		}
		bool IsCityAvailable(City city)
		{
			// A city qualifies when it is not the origin, is unlocked (or the map unlocks every
			// city), and is not completed.
			return city != currentCity && IsCityUnlocked(city) && !city.IsCompleted();
		}
		static bool IsCityUnlocked(City city)
		{
			return GlobalMap.AllCitiesAreUnlocked || city.IsUnlocked();
		}
		IEnumerator<object> UpdateSlotState(Widget slot, City city)
		{
			var check = slot["Check"];
			while (true)
			{
				if (SelectedCity == city)
				{
					check.SwitchAnimation("Check");
				}
				else if (check.CurrentAnimation != "Unchecked")
				{
					check.SwitchAnimation("Uncheck");
				}
				yield return null;
			}
		}

		void Slot_Clicked(City city)
		{
			SelectedCity = city;
			// SelectedCityTime is kept in step with the selection.
			SelectedCityTime = currentCity.GetBoatTravelTimeTo(city);
		}

		void BtnOk_Clicked()
		{
			if (!IsCitySelected)
			{
				return;
			}
			Close();
		}

		Widget CityListHolder => Root["Cities"];
	}
}
