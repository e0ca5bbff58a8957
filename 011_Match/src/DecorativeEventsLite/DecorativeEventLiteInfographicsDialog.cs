/*
 * Shows the infographics scene from the current event's folder. It plays the animation named by
 * dialogType on the "Dialog" node and closes on either the OK or the close button, each wired only
 * if the scene contains it.
 */
using System;
using Lime;

namespace Match.DecorativeEventsLite;

public class DecorativeEventLiteInfographicsDialog : Dialog
{
	/// <summary>
	/// The path is built when the base constructor asks for it, from whatever CurrentProgress holds
	/// at that moment.
	/// </summary>
	private static string scenePath =>
		DecorativeEventLite.GetFolderPath(The.Progress.DecorativeEventLiteData.CurrentProgress) + "/Infographics";

	public DecorativeEventLiteInfographicsDialog(string dialogType = "Infographics") : base(scenePath, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None) {
		Root["Dialog"].RunAnimation(dialogType);
		if(Root.TryFind<Button>("BtnOk", out var okButton)) {
			okButton.Clicked += Close;
		}
		if(Root.TryFind<Button>("BtnClose", out var closeButton)) {
			closeButton.Clicked += Close;
		}
	}
}
