using Lime;
using System.Linq;

namespace Match
{
	public class FacebookInfoDialog : Dialog
	{
		public FacebookInfoDialog() : base("Shell/FacebookInfo", "Show", Layer.Dialog)
		{
			Root["Name"].Text = The.SocialDatabase.Me.LocalizedName;
			Root["BtnOk"].Clicked = Close;
			Root["BtnLogout"].Clicked = () => {
				The.SocialManager.LogOut();
				// we need to save it here because of notification that new login means start new
				// scores tournament from beginning
				The.ApplicationData.Save();		// we need to save it here because of notification that new login means start new scores tournament from beginning
				Close();
			};
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
