/*
 * Opens the full-decor dialog from the current event's folder, and BtnOk closes it.
 */
namespace Match.DecorativeEvents
{
	using Lime;
	
	public class DecorativeEventCompletePromoDialog : Dialog
	{
		public DecorativeEventCompletePromoDialog()
			: base(
				DecorativeEvent.GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress) + @"/FullDecorDialog",
				"Show", Layer.Dialog, false)
		{
			var root = (Widget) Root;
			root["BtnOk"].Clicked = Close;
		}
	}
}
