/*
 * Dialog offering to share a finished level on Facebook, styled for hard or normal levels. OK
 * checks the network first. Unless a post task is already running, it then tracks the sharing
 * event and starts a tagged task. That task either requests a Facebook login or posts to the
 * user's wall and closes.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Sam;

namespace Match
{
	public class FinallyDoneLevel : Dialog
	{
		private readonly string lvlTitle;
		private readonly City city;
		private readonly int tier;
		private readonly int previousAttempts;
		private readonly LevelInfo info;
		/// <summary>
		/// Static tag used to find a running post task on Root.
		/// </summary>
		private static readonly object postUserWallTaskTag = new object();

		public FinallyDoneLevel(string lvlTitle, int tier, LevelInfo info, City city, int previousAttempts) : base("Shell/FBFinallyDoneLevel.Sam", "Show", Layer.Dialog)
		{
			this.tier = tier;
			this.previousAttempts = previousAttempts;
			this.info = info;

			if (info.isHard) {
				Root.ApplyHardLevelDecoration();
				Root.Find<SamWidget>("Sam").Skin = SamSkin.TravelMatch_Pirat_HardNight;
				Root["Title"].Text = "[16490]Yeah! I've just finished HARD level {0}!".Localize(lvlTitle);
			} else {
				Root.Find<SamWidget>("Sam").Skin = city.GetSamSkin();
				Root["Title"].Text = "[36]Yeah! I've just finished level {0}!".Localize(lvlTitle);
			}
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			this.lvlTitle = lvlTitle;
			this.city = city;

			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;
			Root["BtnOk"].Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
		}

		protected override bool HandleAndroidBackButton()
		{
			BtnCancelClick();
			return true;
		}

		private void BtnOkClick()
		{
			// When offline, an alert-layer no-connection dialog opens and nothing is tracked.
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(Layer.Alert);
				return;
			}
			// The tag check makes repeated OK presses start only one post while one is pending.
			if (!Root.Tasks.AnyTagged(postUserWallTaskTag)) {
				DataTracking.FireEvent("UI", "hard_level_complete", city.ToString(), "fb_sharing", 0,
					new DataTracking.StandardStats(), new DataTracking.LocationStats(city, lvlTitle, tier, info.difficulty, string.Empty, string.Empty, previousAttempts, false, false, info.Hash), new DataTracking.ABTestStats(), new DataTracking.FlagStats(), new DataTracking.UserStats());
				Root.Tasks.Add(PostUserWallTask, postUserWallTaskTag);
			}
		}

		private IEnumerator<object> PostUserWallTask()
		{
			// Without an access token only a login request is made and the dialog stays open, so
			// posting needs another OK press.
			if (The.SocialDatabase.AccessToken == null) {
				The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.FinallyDoneLevel);
			} else {
				var name = "[37]Yeah!".Localize();
				var description = "[18723]I've just finished level {0} in {1}!".Localize(lvlTitle, city.GetLocalizationName("P"));
				yield return The.SocialManager.PostUserWall(name, description, icon: "Cup.png");
				Close();
			}
		}

		private void BtnCancelClick()
		{
			Close();
		}
	}
}
