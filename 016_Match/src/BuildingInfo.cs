/*
 * Shows a dialog with a key building's name and description, and offers a static helper that poses
 * a blueprint widget at the frame for one city and building. With the new configs, the text comes
 * from the city's config list indexed by id; otherwise the window is posed by frame.
 */
using System;
using Lime;
using RainbowDash;

namespace Match
{
	public class BuildingInfo : Dialog
	{
		public BuildingInfo(City city, int id)
			: base("Shell/BuildingInfo", showAnimationId: Layer.Dialog)
		{
			((Root["Name"]) as IText).TextProcessor += Toolbox.StripBracketsWithText;
			((Root["Info"]) as IText).OverflowMode = TextOverflowMode.Ellipsis;
			((Root["Title"]) as IText).OverflowMode = TextOverflowMode.Ellipsis;
			if (AssetsBundle.CurrentLanguage == "DE") {
				(Root["Info"] as SimpleText).Spacing += 9;
			}

			if (city.UsingNewKBConfigs()) {
				var kbs = city.GetKBConfigs();
				Widget title = Root["Title"];
				Widget info = Root["Info"];
				Root["Name"].Text = kbs[id].Name;
				info.Text = kbs[id].Description;
				title.Text = city.GetBuildingInfoTitle();
			} else {
				Setup(Root["BuildInfoWindow"], city, id);
			}
			Root["BtnExit"].Clicked = ExitButton_Clicked;
		}

		protected override bool HandleAndroidBackButton()
		{
			ExitButton_Clicked();
			return true;
		}

		void ExitButton_Clicked()
		{
			Close();
		}

		/// <summary>
		/// The frame is the marker frame plus id, so building 3 of a city whose marker sits at
		/// frame 40 shows frame 43. The default animators are then applied at that frame.
		/// </summary>
		public static void Setup(Widget root, City city, int id)
		{
			var marker = root.Markers.TryFind(city.Id());
			// If no marker matches city.Id() for Sydney, it falls back to a marker named by
			// city.ToString().
			if (city == City.Sydney && Toolbox.UsingSydneyNew == true && marker == null) {
				//for case: is used sydney.new. Sydney is not completed, there is no Sydney.new marker in current project.
				marker = root.Markers.TryFind(city.ToString());
			}
			if (marker != null) {
				root.AnimationFrame = marker.Frame + id;
				root.DefaultAnimation.ApplyAnimators(root, true);
			} else {
				throw new Lime.Exception("Marker not found for city {0}", city.Id());
			}
		}
	}
}
