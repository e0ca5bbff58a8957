/*
 * Shows a list of destination cities, preselects one, and reports the choice through SelectedCity,
 * SelectedCityTime and IsCitySelected after the dialog closes. The constructor detaches the slot
 * template, fills the list, then sets IsCitySelected. Of the code shown, only the close button
 * clears that flag. Each slot runs a per-frame task that compares SelectedCity with its own city,
 * so a click only changes the property and the check marks follow.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Lime;
	using CoolWorkflow;

	internal class CitySelectDialog : Dialog
	{
		private Widget slotPrototype;
		private ListView cityList;
		private City currentCity;

		public CitySelectDialog(City currentCity) : base("Shell/ResCargoCitySelect", "Show", Layer.Dialog, true, currentCity)
		{
			Root["BtnClose"].Clicked = BtnClose_Clicked;
			Root["BtnOk"].Clicked = BtnOk_Clicked;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			this.currentCity = currentCity;
			SelectedCity = currentCity;
			slotPrototype = CityListHolder["CityTemplate"];
			// Detached before SetupCityList so the template itself never appears as a row; every
			// row is a deep clone of it.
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

		private void SetupCityList()
		{
			cityList = new ListView(CityListHolder as Frame) {
				Slider = Root["SliderGroup"]
			};

			var availableCities = Toolbox
				.EnumerateAvailableCitiesInFlow()
				.Where(IsCityAvailable)
				.ToList();
			// With no eligible city, the list falls back to the last city in flow order that is
			// unlocked in progress and is not the current one.
			if (!availableCities.Any()) {
				var nextCity = Toolbox.EnumerateAvailableCitiesInFlow()
					.Last(city => city != currentCity && city.IsUnlockedInProgress(The.Progress));
				availableCities.Add(nextCity);
			}
			
			foreach (var city in availableCities) {
				var slot = (Widget)slotPrototype.DeepCloneFast();
				SetupSlot(slot, city);
				cityList.Add(slot);
			}

			var progressCity = The.Progress.GetCurrentCity();
			// Preselects the progress city when it is listed and differs from the current city;
			// otherwise it preselects the last listed city.
			bool FlowContainsProgressCity = (currentCity != progressCity && availableCities.Contains(progressCity));
			SelectedCity = FlowContainsProgressCity ? progressCity : availableCities.Last();
			SelectedCityTime = currentCity.GetBoatTravelTimeTo(SelectedCity);

			cityList.Last().RunAnimation("last");
		}

		private void SetupSlot(Widget slot, City city)
		{
			slot["Check"].RunAnimation("Unchecked");
			slot["CityName"].Text = city.GetLocalizationName();
			slot["ETAValue"].Text = Toolbox.GetFormattedTime(currentCity.GetBoatTravelTimeTo(city), smartFormat: true);
			var button = (Button)slot["BtnCheck"];
			button.Draggable = true;
			button.Clicked = () => Slot_Clicked(city);
			slot.Tasks.Add(UpdateSlotState(slot, city));
		}

		private bool IsCityAvailable(City city)
		{
			// Excludes the current city, completed cities and locked cities, unless the global map
			// has all cities unlocked.
			return city != currentCity && IsCityUnlocked(city) && !city.IsCompleted();
		}

		private static bool IsCityUnlocked(City city)
		{
			return GlobalMap.AllCitiesAreUnlocked || city.IsUnlocked();
		}

		/// <summary>
		/// Loops without end for as long as the slot runs its tasks. The selected slot switches to
		/// "Check"; other slots switch to "Uncheck" unless they still show the initial "Unchecked"
		/// state.
		/// </summary>
		private IEnumerator<object> UpdateSlotState(Widget slot, City city)
		{
			var check = slot["Check"];
			while (true) {
				if (SelectedCity == city) {
					check.SwitchAnimation("Check");
				} else if (check.CurrentAnimation != "Unchecked") {
					check.SwitchAnimation("Uncheck");
				}
				yield return null;
			}
		}

		private void Slot_Clicked(City city)
		{
			SelectedCity = city;
			// Travel time follows the selection; the preselected city's time is set in
			// SetupCityList.
			SelectedCityTime = currentCity.GetBoatTravelTimeTo(city);
		}

		private void BtnOk_Clicked()
		{
			// Closes only while IsCitySelected holds; it is set true in the constructor and
			// cleared only by the close button.
			if (IsCitySelected) {
				Close();
			}
		}

		private Widget CityListHolder { get { return Root["Cities"]; } }
	}
}
