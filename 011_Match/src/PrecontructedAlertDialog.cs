/*
 * Shows an alert dialog from the Shell/Alert scene with the given text shrunk to fit; both the OK
 * button and the Android back button hide it and raise Closed.
 */
using System;
using Lime;

namespace Match
{
	public class PrecontructedAlertDialog : Dialog
	{
		public event System.Action Closed = delegate { };

		public PrecontructedAlertDialog(string text) : base(DataTracking.PurchaseLocation.None) {
			LoadFromFile("Shell/Alert", Layer.Alert);
			var title = Root.Find<RichText>("Title");
			title.OverflowMode = TextOverflowMode.Minify;
			title.Text = text;
			Root["BtnOk"].Clicked = () => {
				Hide("Hide");
				Closed();
			};
		}

		public void AddToWorld() {
			Show("Show");
		}

		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			Closed();
			return true;
		}
	}
}
