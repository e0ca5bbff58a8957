/*
 * Read-only booster description. The coin balance is hidden, the title, bonus and win-panel
 * animations are chosen by the booster type name, and the Yes button only closes the dialog.
 */
using Lime;
using Match.Localization;

namespace Match
{
	public class SimpleBoosterDescription : Dialog
	{
		public SimpleBoosterDescription (string type, int amount) 
			: base ("Shell/BoosterDescription", "Show")
		{
			((IText)Root ["TitleGroup/Name"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root ["RewardDescription/Text"]).OverflowMode = TextOverflowMode.Ellipsis;
			Root ["CoinsBalance"].Visible = false;
			Root ["TitleGroup"].RunAnimation (type);
			Root ["Bonuses"].RunAnimation(type);
			Root ["Win"].RunAnimation("JustDescription");
			
			Root ["BtnYes"].Clicked = () => {
				Close();
			};

		}
		
	}
}
