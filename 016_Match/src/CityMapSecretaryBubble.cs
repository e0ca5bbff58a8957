/*
 * Shows a text bubble dialog; the close button and the Android back key both play the Hide
 * animation and then raise Closed.
 */
using System;

namespace Match
{
	public class CityMapSecretaryBubble : Dialog
	{
		public Action Closed;

		public CityMapSecretaryBubble(string text)
			: base("Shell/CityMapSecretaryBubble", "Show")
		{
			Root["Text"].Text = text;
			Root["BtnClose"].Clicked = CloseButton_Clicked;
		}

		void CloseButton_Clicked()
		{
			Hide("Hide");
			Closed.SafeInvoke();
		}

		protected override bool HandleAndroidBackButton()
		{
			CloseButton_Clicked();
			return true;
		}
	}
}
