/*
 * Shows the name and description of one key building of a city. Cities on the new key-building
 * configs read both from the config list indexed by id. Other cities jump a shared BuildInfoWindow
 * animation to a per-city frame. The exit button and the Android back button both close it.
 */
using System;
using TravelMatch.Types.Configs;
using Lime;

namespace Match
{
	public class BuildingInfo : Dialog
	{
		public BuildingInfo(City city, int id) : base("Shell/BuildingInfo", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			((Widget)Root["Name"] as IText).TextProcessor += Toolbox.StripBracketsWithText;
			((Widget)Root["Info"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			((Widget)Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			if (The.Application.CurrentLanguage == "DE")
			{
				(((Widget)Root["Info"]) as SimpleText).Spacing += 9;
			}

			if (city.UsingNewKBConfigs())
			{
				var buildings = city.GetKBConfigs();

				Widget title = ((Widget)Root["Title"]);

				Widget description = ((Widget)Root["Info"]);


				Root["Name"].Text = buildings[id].Name;
				description.Text = buildings[id].Description;
				title.Text = city.GetBuildingInfoTitle();
			}
			else
			{
				Setup(Root["BuildInfoWindow"], city, id);
			}

			Root["BtnExit"].Clicked = ExitButton_Clicked;
		}

		protected override bool HandleAndroidBackButton()
		{
			ExitButton_Clicked();
			return true;
		}

		private void ExitButton_Clicked()
		{
			Close();
		}

		/// <summary>
		/// The frame is the city marker's frame plus two per id, e.g. marker 100 and id 3 give
		/// frame 106. Miami falls back to the marker named by city.ToString(), and new San
		/// Francisco uses its own marker. It throws when no marker is found.
		/// </summary>
		public static void Setup(Widget root, City city, int id)
		{
			Marker marker = root.DefaultAnimation.Markers.TryFind(city.Id());

			if (city == City.Miami && marker == null)
			{
				marker = root.DefaultAnimation.Markers.TryFind(city.ToString());
			}

			if (city == City.SanFrancisco && CityExtensions.UseNewSanFrancisco)
			{
				marker = root.DefaultAnimation.Markers.TryFind("SanFranciscoNew");
			}

			if (marker != null)
			{
				root.DefaultAnimation.Frame = marker.Frame + id * 2;
				root.DefaultAnimation.ApplyAnimators(true);
			}
			else
			{
				throw new Exception("Marker not found for city " + city.Id());
			}
		}
	}
}
