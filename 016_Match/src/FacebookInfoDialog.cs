/*
 * Shows the user's localized social name; OK or Android back closes it, and logout signs out and
 * saves before closing.
 */
namespace Match
{
	public class FacebookInfoDialog : Dialog
	{
		public FacebookInfoDialog() : base("Shell/FacebookInfo", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			Root ["Name"].Text = The.SocialDatabase.Me.LocalizedName;
			Root ["BtnOk"].Clicked = Close;
			Root ["BtnLogout"].Clicked = () => {
				The.SocialManager.LogOut();
				// Runs after LogOut, so the saved state follows it.
				The.ApplicationData.Save ();
				Close ();
			};
		}

		protected override bool HandleAndroidBackButton()
		{
			Close ();
			return true;
		}
	}
}
