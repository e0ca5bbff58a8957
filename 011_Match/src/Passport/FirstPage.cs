/*
 * Sets up the passport's first page with the version, the badge and, unless the app runs in
 * non-social mode, the social ID, the login buttons and the avatar. Tasks started in the
 * constructor run on every frame to follow the honorary citizen flag and the social connection
 * state. The connection state is kept in fbStatus, and only a change to it replays the content
 * animation, refreshes the avatar and its bookmark, and, on connecting, fills in the ID and name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.Avatars;
using Match.ScreensAndDialogs.SceneElements;

namespace Match.Passport
{
	class FirstPage : Page
	{
		enum FBStatus
		{
			Undetermined,
			Disconnected,
			Connecting,
			Connected
		}
		
		/// <summary>
		/// It defaults to Undetermined, so the first Update always counts as a change.
		/// </summary>
		private FBStatus fbStatus;
		private AvatarSelector avatarSelector;

		private IAvatarElement avatar; 


		public FirstPage(PassportController passport) 
			: base(passport, "FirstPage")
		{
			new Options.VersionDisplay(Root["Version"]);
            Root["BtnPassportTip"].Visible = false;
            Root["BtnPassportTip"].Clicked = passport.ShowPassportTip;
		    if(The.Progress.AnniversaryPassportBadge)
		    {
                Root["WorldLeader"].Visible = true;
		    }
			Root.RunAnimation("Shown");

			// In non-social mode the constructor returns early, so no tasks start and avatar stays
			// null.
			if (The.Application.NonSocialMode) {
				Root["ContentRotation"].Visible = false;
				return;
			}

			SetupRaveID();
			SetupButtons();

			avatar = AvatarElement.Create(Root["Avatar"], The.Progress);
			Root["Avatar"].Tasks.Add(UpdateBorder(Root["Avatar"]));
			Root.Tasks.Add(UpdateTask);

			Root["JetSetter"].Visible = The.Progress.HonoraryCitizen;
			Root.Tasks.Add(UpdateJetSetterTask);

			// Runs once now so the page is correct before UpdateTask's first frame.
			Update();
		}

		IEnumerator<object> UpdateBorder(Widget root)
		{
		    while (true)
		    {
		        root.SwitchAnimation(The.Progress.HonoraryCitizen ? "HonorCitizen" : "Def");
		        yield return null;
		    }
		}

	    IEnumerator<object> UpdateJetSetterTask()
	    {
	        while (true)
	        {
                Root["JetSetter"].Visible = The.Progress.HonoraryCitizen;
                yield return null;
	        }
	    }

		void SetupButtons()
		{
			Root["BtnFacebook"].Clicked = () => The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.PassportFirstPage);
            Root["BtnNameLogin"].Clicked = BtnNameLogin_Clicked;

            Root["BtnAvatar"].Clicked = BtnAvatar_Clicked;
		}

		void SetupRaveID()
		{
			RaveID.OverflowMode = TextOverflowMode.Minify;
			RaveID.WordSplitAllowed = true;
			RaveID.Text = Toolbox.GetRaveID();
		}

		SimpleText RaveID
		{
			get { return (SimpleText) Root["RaveID"]; }
		}

		private void UpdateAvatar()
		{
            avatar.UpdateWithProgress(The.Progress);
		}

		private void BtnAvatar_Clicked()
		{
		}

		IEnumerator<object> UpdateTask()
		{
            while (true)
            {
                Update();
                yield return null;
            }
		}

		void Update()
		{
			UpdateFB();
		}

		void UpdateFB()
		{
			// Syncing is checked before the connected state, so a sync in progress shows
			// Connecting even while connected.
			if (The.SocialManager.IsSyncing) {
				TryChangeFBStatus(FBStatus.Connecting);
				return;
			}

			if (The.SocialManager.IsConnected) {
				// The ID and name are written only on the change to Connected, not on every frame.
				if (TryChangeFBStatus(FBStatus.Connected)) {
					Root["RaveID"].Text = The.SocialDatabase.Me.RaveId;
					Root["UserName"].Text = The.SocialDatabase.Me.LocalizedName;
				}
			} else {
				TryChangeFBStatus(FBStatus.Disconnected);
			}
		}

		/// <summary>
		/// Returns true only when the status changes; repeated calls with the same status do
		/// nothing.
		/// </summary>
		bool TryChangeFBStatus(FBStatus status)
		{
			if (fbStatus == status) {
				return false;
			}
			
			fbStatus = status;
			// The content animation names match the enum names, such as Connected or Disconnected.
			Root["Content"].RunAnimation(status.ToString());
			UpdateAvatar();
		    Passport.RefreshAvatarBookmark();
			return true;
		}
        private void BtnNameLogin_Clicked()
        {
            if (!The.SocialManager.IsConnected)
            {
                The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.PassportFirstPage);
            }
        }

	    public override void OrientationChanged()
	    {
	        if (avatarSelector != null)
	        {
	            avatarSelector.OrientaionChanged();
	        }
	    }
	}
}
