/*
 * Alert shown when the network is unavailable. The OK button and the Android back button both hide
 * it with the "Hide" animation and raise Closed.
 */
using System;
using Lime;
using Match.Localization;

namespace Match
{
	public class NoInternetConnectionDialog : Dialog
	{
		public NoInternetConnectionDialog(bool isLasVegas = false, Layer layer = Layer.Alert) : base("Shell/NoNetwork", "Show", layer, shade:true)
		{
			Root.Find<RichText>("Title").OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnOk"].Clicked = () => {
				Hide("Hide");
				Closed();
			};
		}
		
		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			Closed();
			return true;
		}

		public event Action Closed = delegate { };
	}
}
