/*
 * Opens the infographics scene from the current event's folder and plays the given animation on
 * its inner Dialog widget. Whichever of BtnOk and BtnClose exist are wired to close it.
 */
namespace Match.DecorativeEvents
{
	using Lime;

	public class DecorativeEventInfographicsDialog : Dialog
	{
		private static string scenePath => DecorativeEvent.GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress) + "/Infographics";

		public DecorativeEventInfographicsDialog(string dialogType = "Infographics")
			: base(scenePath, "Show", Layer.Dialog, false)
		{
			((Widget)Root)[@"Dialog"].RunAnimation(dialogType);

			if (Root.TryFind<Button>("BtnOk", out var okBtn))
			{
				okBtn.Clicked += Close;
			}

			if (Root.TryFind<Button>("BtnClose", out var closeBtn))
			{
				closeBtn.Clicked += Close;
			}
		}
	}
}
