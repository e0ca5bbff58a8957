/*
 * Passport first page showing the version and badges, plus, outside non-social mode, the user's
 * id, avatar and social connection state. Per-frame tasks keep the honorary-citizen border and
 * badge in sync and poll the social manager. A change of connection status plays the matching
 * content animation and refreshes the avatar and the passport's avatar bookmark.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.SceneElements;

namespace Match.Passport
{
	class FirstPage : Page
	{
		private enum FBStatus
		{
			Undetermined,
			Disconnected,
			Connecting,
			Connected
		}

		/// <summary>
		/// Starts at Undetermined, the default, so the first Update always counts as a change and
		/// plays an animation.
		/// </summary>
		private FBStatus fbStatus;
		private AvatarSelector avatarSelector;
		private AvatarElement avatar;

		public FirstPage(PassportController passport) : base(passport, "FirstPage")
		{
			new Options.VersionDisplay(Root["Version"]);
			Root["BtnPassportTip"].Visible = false;
			Root["BtnPassportTip"].Clicked = passport.ShowPassportTip;
			if (The.Progress.AnniversaryPassportBadge) {
				Root["WorldLeader"].Visible = true;
			}

			Root.RunAnimation("Shown");

			if (The.Application.NonSocialMode) {
				Root["ContentRotation"].Visible = false;
			} else {
				SetupRaveID();
				SetupButtons();
				avatar = new AvatarElement(Root["Avatar"], The.Progress);
				avatar.Root.Tasks.Add(UpdateBorder(avatar.Root));
				Root.Tasks.Add(UpdateTask);
				Root["JetSetter"].Visible = The.Progress.HonoraryCitizen;
				Root.Tasks.Add(UpdateJetSetterTask);
				// Called once here so the status is applied before the first task tick.
				Update();
			}
		}

		IEnumerator<object> UpdateBorder(Widget root)
		{
			while (true) {
				root.SwitchAnimation(The.Progress.HonoraryCitizen ? "HonorCitizen" : "Def");
			    yield return null;
			}
		}

		IEnumerator<object> UpdateJetSetterTask()
		{
			while (true) {
				Root["JetSetter"].Visible = The.Progress.HonoraryCitizen;
				yield return null;
			}
		}

		private void SetupButtons()
		{
			Root["BtnFacebook"].Clicked = The.SocialManager.ShowLoginOrStatusDialog;
			Root["BtnNameLogin"].Clicked = BtnNameLogin_Clicked;
			Root["BtnAvatar"].Clicked = BtnAvatar_Clicked;
		}

		private void SetupRaveID()
		{
			RaveID.OverflowMode = TextOverflowMode.Ellipsis;
			RaveID.WordSplitAllowed = true;
			RaveID.Text = Toolbox.GetRaveID();
		}

		private SimpleText RaveID => (SimpleText) Root["RaveID"];

		private void UpdateAvatar()
		{
			avatar.SetCurrentUserAvatar();
		}

		private void BtnAvatar_Clicked() { }

		IEnumerator<object> UpdateTask()
		{
			while (true) {
				Update();
				yield return null;
			}
		}

		private void Update()
		{
			UpdateFB();
		}

		private void UpdateFB()
		{
			// Syncing is checked before connected, so a connected account that is syncing shows as
			// Connecting.
			if (The.SocialManager.IsSyncing) {
				TryChangeFBStatus(FBStatus.Connecting);
			} else if (The.SocialManager.IsConnected) {
				if (TryChangeFBStatus(FBStatus.Connected)) {
					// Runs only on the transition into Connected, replacing the RaveID text with
					// the social id.
					Root["RaveID"].Text = The.SocialDatabase.Me.Id;
					Root["UserName"].Text = The.SocialDatabase.Me.LocalizedName;
				}
			} else {
				TryChangeFBStatus(FBStatus.Disconnected);
			}
		}

		private bool TryChangeFBStatus(FBStatus status)
		{
			if (fbStatus == status) {
				return false;
			}

			fbStatus = status;
			// Animation names must match the enum member names.
			Root["Content"].RunAnimation(status.ToString());
			UpdateAvatar();
			Passport.RefreshAvatarBookmark();
			return true;
		}

		private void BtnNameLogin_Clicked()
		{
			if (!The.SocialManager.IsConnected) {
				The.SocialManager.ShowLoginOrStatusDialog();
			}
		}

		public override void OrientationChanged()
		{
			// Passes orientation changes on to the avatar selector when one exists.
			if (avatarSelector != null) {
				avatarSelector.OrientaionChanged();
			}
		}
	}
}
