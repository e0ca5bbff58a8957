/*
 * Plain bonus dialog that closes on OK or the Android back key.
 */
using Lime;

namespace Match
{
	public class GetBonus : Dialog
	{
		public GetBonus() : base("Shell/GetBonus", "Show", Layer.Dialog)
		{
			Root["BtnOk"].Clicked = Close;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
