/*
 * Alert dialogs that show one message with an OK button. The OK button and the Android back button
 * both play the "Hide" animation and then raise Closed. AlertDialog builds itself in its base
 * constructor, while PrecontructedAlertDialog loads the same scene but only appears once
 * AddToWorld is called.
 */
using System;
using Lime;
using Match.Localization;

namespace Match
{
	public class AlertDialog : Dialog
	{
		public event Action Closed = delegate { };

		public AlertDialog(string text, bool isLasVegas = false) : base("Shell/Alert", "Show", Layer.Alert, shade: true, city: isLasVegas ? City.LasVegas : City.Null)
		{
			var t = Root.Find<RichText>("Title");
			t.OverflowMode = TextOverflowMode.Ellipsis;
			t.Text = text;
			Root["BtnOk"].Clicked = () => {
				this.Hide("Hide");
				Closed();
			};
		}

		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			Closed();
			return true;
		}

		/// <summary>
		/// Picks the dialog from the failure. An IOException gets the disk-space alert. Any other
		/// error gets the retry alert when the network is available, or NoInternetConnectionDialog
		/// when it is not.
		/// </summary>
		public static Dialog ShowDownloadError(Exception error, bool isLasVegas = false)
		{
            if (error is System.IO.IOException) {
				return new AlertDialog("[4026]Not enough disk space. Free some to continue download!", isLasVegas);
            }
			return Toolbox.IsNetworkAvailable()
					? new AlertDialog("[1796]There was a download error. Please try downloading again.", isLasVegas)
            		: (Dialog)new NoInternetConnectionDialog(isLasVegas);
		}
	}

	public class PrecontructedAlertDialog : Dialog
	{
		public event Action Closed = delegate { };

		public PrecontructedAlertDialog(string text)
		{
			LoadFromFile("Shell/Alert", Layer.Alert);
			var t = Root.Find<RichText>("Title");
			t.OverflowMode = TextOverflowMode.Ellipsis;
			t.Text = text;
			Root["BtnOk"].Clicked = () => {
				this.Hide("Hide");
				Closed();
			};
		}

        /// <summary>
        /// Showing is kept apart from construction, so the caller decides when the built dialog
        /// becomes visible.
        /// </summary>
        public void AddToWorld() {
            this.Show("Show");
        }

		protected override bool HandleAndroidBackButton()
		{
			Hide("Hide");
			Closed();
			return true;
		}
	}

}
