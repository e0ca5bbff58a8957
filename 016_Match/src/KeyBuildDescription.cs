/*
 * Shows a dialog with a key building's info panel, choosing the panel's animation frame from its
 * markers. The city's marker is found by the city's id, and the building id is added to that
 * marker's index. KeyBuildDialog reuses the same frame selection for its blueprint.
 */
using System;
using System.Linq;
using Lime;

namespace Match
{
	public class KeyBuildDescription : Dialog
	{
		static Func<string, string> dec;

		public KeyBuildDescription(City city, int id) : base("Shell/BuildingInfo", "Show")
		{
			(Root["Name"] as SimpleText).LocalizationHandler = Toolbox.LocalizeAndStripBracketsWithText;
			(Root["Info"] as IText).OverflowMode = TextOverflowMode.Wrap;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Wrap;

			SetupKeyBuildingInfo(Root["BuildInfoWindow"], city, id);

			Root["BtnExit"].Clicked = (Action)ExitButton_Clicked;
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
		/// With markers [A, B, C, D], the city marker at index 1 and id 2, newidx is 3, so D's
		/// frame is shown. With id 3, newidx is 4, past the end, so the city marker's own frame is
		/// used. An unknown city throws instead of showing a default.
		/// </summary>
		public static void SetupKeyBuildingInfo(Widget root, City city, int id)
		{
			var m = root.Markers.TryFind(city.Id());
			if (m != null)
			{
				int idx = root.Markers.IndexOf(m);
				int newidx = idx + id;
				if (newidx < root.Markers.Count)
				{
					root.AnimationFrame = root.Markers[newidx].Frame;
				}
				else
				{
					root.AnimationFrame = root.Markers[idx].Frame;
				}
			}
			else
			{
				throw new System.Exception(string.Format("Marker not found for city {0}", city.Id()));
			}
		}
	}
}
