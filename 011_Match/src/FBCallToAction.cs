/*
 * Dialog offering a Facebook connection; the first Connect press requests a login for the given
 * placement and closes, while BtnClose and the back key only close.
 */
using System;
using Lime;
using Yuzu.Json;

namespace Match
{
	public partial class FBCallToAction : Dialog
	{
		private bool closing;

		public FBCallToAction(string place, SocialManager.LoginPlacement loginPlacement) : this(place, The.Progress.IsFacebookRewardLifeAchieved, loginPlacement) {}

		/// <summary>Offers the Facebook connection, with its life reward while that isn't yet achieved.</summary>
		public FBCallToAction(string place, bool rewardAchieved, SocialManager.LoginPlacement loginPlacement) : base("Shell/FBCallToAction")
		{
			Root["Reward"].Visible = !rewardAchieved;
			Root["BtnClose"].Clicked = Close;
			Root["BtnConnect"].Clicked = () => {
				// The flag keeps repeated Connect presses from requesting the login twice.
				if (closing)
					return;
				closing = true;
				The.SocialManager.RequestFacebookConnection(loginPlacement);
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
