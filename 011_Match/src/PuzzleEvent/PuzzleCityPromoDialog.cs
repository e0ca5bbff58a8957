/*
 * Shows a city promo dialog. When showShade is true, it hides the "CoolShade" node and shows
 * "Shade". The showCheckbox value is passed unchanged to the base dialog.
 */
using TravelMatch;

namespace Match.PuzzleEvent
{
	public class PuzzleCityPromoDialog : ReskinnableCityPromoDialog
	{
		public PuzzleCityPromoDialog(City city, string id, ReskinnableCityPromoDialog.CloseHandler onClose, bool showCheckbox = true, bool showShade = true) :
			base(city, id, onClose, showCheckbox)
		{
			if (showShade)
			{
				Root["CoolShade"].Visible = false;
				Root["Shade"].Visible = true;
			}
		}
	}
}
