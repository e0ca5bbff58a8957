/*
 * A dialog that offers to share a finished-level moment. OK starts a posting task tagged with the
 * dialog, while cancel or the Android back button closes it. Without an access token, the task
 * only requests a Facebook connection and leaves the dialog open. With a token, it yields once and
 * then closes.
 */
using System.Collections.Generic;
using Lime;
using RainbowDash;

namespace Match
{
	public class ShareLevelMomentVideoDialog : Dialog
	{
		string lvlTitle;
		RecordedVideo video;

		public ShareLevelMomentVideoDialog (string lvlTitle, RecordedVideo video)
			: base ("Shell/FBShareLevelMomentVideo", "Show", Layer.Dialog, true, City.Sydney)
		{
			(Root ["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			this.video = video;
			this.lvlTitle = lvlTitle;
			Root ["Title"].Text = "[36]Yeah! I've just finished level {0}!".Localize (lvlTitle);

			Root ["BtnOk"].Clicked = BtnOkClick;
			Root ["BtnCancel"].Clicked = BtnCancelClick;
			// In non-social mode the OK button is hidden, so cancel is the only way out.
			if (The.Application.NonSocialMode) {
				Root ["BtnOk"].Visible = false;
			}
		}

		protected override bool HandleAndroidBackButton ()
		{
			BtnCancelClick ();
			return true;
		}

		void BtnOkClick ()
		{
			// The task is tagged with this dialog, so repeated taps during a post start no second
			// task.
			if (!Root.Tasks.AnyTagged (this)) {
				Root.Tasks.Add (PostUserWallTask (), this);
			}
		}

		IEnumerator<object> PostUserWallTask ()
		{
			if (The.SocialDatabase.AccessToken == null) {
				The.SocialManager.RequestFacebookConnection (SocialManager.LoginPlacement.Unknown);
			} else {
				string title = "[37]Yeah!".Localize ();
				string name = "[38]I've just finished level {0}!".Localize (lvlTitle);
				yield return 0;
				Close ();
			}
		}

		void BtnCancelClick ()
		{
			Close ();
		}
	}
}
