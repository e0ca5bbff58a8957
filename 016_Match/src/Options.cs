/*
 * Builds the options dialog. It sets up the version label, the social login group, the volume
 * sliders, the check boxes and the support, legal and language buttons. One Updating handler,
 * created in the constructor, polls the sliders and the social manager every frame and turns any
 * change into volume writes and animations. Close, CloseWithoutInvocation and the Help, Credits
 * and language buttons decide whether onBack runs and whether a new Options is opened afterwards.
 * The Synced handler added at the end of the constructor must be removed on every close path.
 */
using System;
using Com.Dalrivel.Belvadex;
using System.Collections.Generic;
using System.Reflection;
using Lime;
using System.Diagnostics;
using System.IO;

using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class Options : Dialog
	{
		/// <summary>
		/// Wraps a label so that clicks switch it between the full version line and a revision
		/// line.
		/// </summary>
		public class VersionDisplay
		{
			Widget label;
			bool displaySvnRevision;
			string configVersionFormatString;

			public VersionDisplay (Widget label)
			{
				this.label = label;
				label.Clicked += () => {
					displaySvnRevision = !displaySvnRevision;
					Refresh ();
				};
				// The label's original text is kept as the format string before Refresh first
				// overwrites label.Text. Without this, the {0} placeholder would be lost after the
				// first refresh.
				configVersionFormatString = label.Text;
				Refresh ();
			}

			void Refresh ()
			{
				var cfgBundleCurrentVersion = DictionaryManager.GetVersion();
				// Fills the template with four versions joined by " - ". Application 1.4, config
				// 12, dictionary 3 and bundle settings 7 give "1.4 - 12 - 3 - 7".
				string subString = string.Format(configVersionFormatString, The.Application.GetVersion() + " - " + CfgManager.GetCurrentVersion() + " - " + DictionaryManager.GetVersion() + " - " + BundleSettingsManager.GetCurrentVersion());
				if (displaySvnRevision) {
					// In revision mode the formatted string is replaced entirely, not appended to.
					subString = "Rev. " + ReadLineFromResource ("Revision.Google.txt") + " - " + 118;
				}
				label.Text = subString;
			}

			static string ReadLineFromResource (string id)
			{
				// The resource name is "Match." plus id, for example "Match.Revision.Google.txt".
				// The id variable is reused to hold the first line read, and that line is
				// returned.
				using (var stream = new StreamReader (Assembly.GetExecutingAssembly().GetManifestResourceStream ("Match." + id))) {
					id = stream.ReadLine ();
				}
				return id;
			}
		}

		/// <summary>
		/// Remembers which social group state was last animated, so the per-frame check plays a
		/// transition only when the state actually changes.
		/// </summary>
		enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected
		}

		Widget fbGroup;
		FBGroupStatus fbStatus;
		Action onBack;
		bool inProcessOfLoggingOut;
		/// <summary>
		/// Assigned only outside NonSocialMode, and the Updating handler reads it only under that
		/// same condition.
		/// </summary>
		Button bragPlaneCheckbutton;

		void ShowSupport ()
		{
			BfgManager.SharedInstance ().ShowSupport ();
		}

		void ShowTerms ()
		{
			BfgManager.SharedInstance ().ShowTerms ();
		}

		void ShowPrivacy ()
		{
			BfgManager.SharedInstance ().ShowPrivacy ();
		}

		Sound voiceTest;
		Sound soundTest;

		/// <summary>
		/// allowSelectLang decides whether the language button opens language selection. onBack
		/// runs from Close. city is passed to the base and to any dialogs this one reopens.
		/// </summary>
		public Options (bool allowSelectLang, Action onBack = null, City city = City.Sydney) : base ("Shell/OptionsNEW", "Show", Layer.Options, true, city)
		{
			{
				this.onBack = onBack;

				new VersionDisplay (Root ["Version"]);

				foreach (var l in Root.DescendantsOf<SimpleText>("MinifyText")) {
					l.OverflowMode = TextOverflowMode.Loose;
				}

				Root ["BtnHelp"].Clicked = () => {
					BfgManager.SharedInstance().ShowSupport();
				};

				// TryFind lets layouts without the social group work, and every use of fbGroup
				// below is guarded by a null check.
				fbGroup = Root.TryFind<Widget>("BtnFBGroup");

				avatarElement = new AvatarElement(Root["Avatar"], The.Progress);

				if (fbGroup != null) 
				{
					if (The.SocialManager.TryStopSync())
					{
						Logger.Write("Stopped previous sync operation when entering options screen");
					}


					// At setup the settled animations ("Connected", "Connecting", "Disconnected")
					// are used. The Updating handler uses the transition names "Connect" and
					// "Disconnect".
					if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing) {
						fbGroup.RunAnimation ("Connected");
						FillFacebookInfo ();
						fbStatus = FBGroupStatus.Connected;
					} else if (The.SocialManager.IsSyncing) {
						fbGroup.RunAnimation ("Connecting");
						fbStatus = FBGroupStatus.Connecting;
					} else {
						fbGroup.RunAnimation ("Disconnected");
						fbStatus = FBGroupStatus.Disconnected;
					}

					fbGroup ["BtnFacebookLogin"].Clicked = () => {
						The.SocialManager.ShowLoginOrStatusDialog ();
						inProcessOfLoggingOut = false;
					};

					fbGroup ["BtnFacebookLogout"].Clicked = () => {
						The.SocialManager.ShowLoginOrStatusDialog ();
					};
				}
				// This runs in two passes. The first fits each label and tracks the smallest
				// resulting font height, starting from 999. The second applies that height to
				// every label. Heights of 24, 20 and 22 all become 20.
				float uniformSize = 999;
				foreach (var l in Root.DescendantsOf<SimpleText>("Label")) {
					l.FitTextInsideWidgetArea (10);
					uniformSize = Mathf.Min (uniformSize, l.FontHeight);
				}
				foreach (var l in Root.DescendantsOf<SimpleText>("Label")) {
					l.FontHeight = uniformSize;
				}
				#pragma warning disable 612
				var musicSlider = Root ["@Music_Slider"] as Slider;
				var soundSlider = Root ["@Sound_Slider"] as Slider;
				var voiceSlider = Root ["@Voice_Slider"] as Slider;
				#pragma warning restore 612

				// A test sound plays when a drag ends, but only if the previous test has stopped,
				// so repeated drags do not stack sounds.
				soundSlider.DragEnded += () => {
					if (soundTest == null || soundTest.IsStopped) {
						soundTest = The.SoundManager.PlaySound ("MovesToScoreJingle");
					}
				};
				voiceSlider.DragEnded += () => {
					if (voiceTest == null || voiceTest.IsStopped) {
						// The voice line depends on what Attach returns: "Weekend" when it returns
						// false, "WhereWouldYouLikeToTravel" when it returns true.
						if (!DLCBundles.VO.Attach())
						{
							voiceTest = The.SoundManager.PlayVoice ("Weekend", false, 2f, 0f, false, 1f, 0, 1f);
						}
						else
						{
							voiceTest = The.SoundManager.PlayVoice ("WhereWouldYouLikeToTravel", false, 2f, 0f, false, 1f, 0, 1f);
						}
					}
				};

				// These locals are captured by the Updating handler as the last applied values. A
				// slider is written back only when it differs from them.
				float musicVol = MusicVolume;
				float soundVol = SoundVolume;
				float voiceVol = VoiceVolume;
				musicSlider.AsSlider.Value = musicVol;
				soundSlider.AsSlider.Value = soundVol;
				voiceSlider.AsSlider.Value = voiceVol;

				Root ["NoMusic"].RunAnimation (musicVol > 0 ? "On" : "Off");
				Root ["NoSound"].RunAnimation (soundVol > 0 ? "On" : "Off");
				Root ["NoVoice"].RunAnimation (voiceVol > 0 ? "On" : "Off");

				// When a slider has moved, its volume is written to the audio group and its icon
				// is set to "On", or to "Off" at exactly 0.
				Root.Updating += delta => {
					if (musicSlider.AsSlider.Value != musicVol) {
						musicVol = musicSlider.AsSlider.Value;
						MusicVolume = musicVol;
						Root ["NoMusic"].RunAnimation (musicVol > 0 ? "On" : "Off");
					}

					if (soundSlider.AsSlider.Value != soundVol) {
						soundVol = soundSlider.AsSlider.Value;
						SoundVolume = soundVol;
						Root ["NoSound"].RunAnimation (soundVol > 0  ? "On" : "Off");
					}

					if (voiceSlider.AsSlider.Value != voiceVol) {
						voiceVol = voiceSlider.AsSlider.Value;
						VoiceVolume = voiceVol;
						Root ["NoVoice"].RunAnimation (voiceVol > 0 ? "On" : "Off");
					}

					if (fbGroup != null) {
						if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing) {
							if (fbStatus != FBGroupStatus.Connected) {
								fbGroup.RunAnimation ("Connect");
								FillFacebookInfo ();
								fbStatus = FBGroupStatus.Connected;
							}

						}
						else if (The.SocialManager.IsSyncing) {

							if (fbStatus != FBGroupStatus.Connecting) {
								fbGroup.RunAnimation ("Connecting");
								fbStatus = FBGroupStatus.Connecting;
							}
						}
						else {
							if (fbStatus != FBGroupStatus.Disconnected) {
								// The "Disconnect" transition plays only when leaving Connected.
								// Coming from Connecting, it goes straight to the settled
								// "Disconnected".
								fbGroup.RunAnimation (fbStatus == FBGroupStatus.Connected ? "Disconnect" : "Disconnected");
								fbStatus = FBGroupStatus.Disconnected;
							}
						}
					}
					if (!The.Application.NonSocialMode) {
						// The brag check button stays clickable only while the social manager
						// reports a connection.
						bragPlaneCheckbutton.Enabled = The.SocialManager.IsConnected;
					}
				};

				Root ["BtnRestorePurchases"].Clicked = () =>
				{
					BFGPurchaseManager.RestorePurchases (true);
				};

				Root ["BtnHQ"].Clicked = () => {
					// CloseWithoutInvocation keeps onBack from running here. Help's callback then
					// opens a new Options with the same arguments and the same onBack.
					CloseWithoutInvocation ();
					new Help (city, () => {
						new Options(allowSelectLang, onBack, city);
					});
				};
				CreateCheckBox (Root ["TutorialsCheckGroup"],
					() => The.ApplicationData.ShowTutorials,
					() => The.ApplicationData.ShowTutorials = !The.ApplicationData.ShowTutorials
				);
				CreateCheckBox (Root ["NotificationsCheckGroup"],
					() => The.ApplicationData.ShowNotifications,
					() => The.ApplicationData.ShowNotifications = !The.ApplicationData.ShowNotifications
				);

				var downloadCheckGroup = Root.TryFind<Widget>("DownloadCheckGroup");
				if (downloadCheckGroup != null) {
					// State is read from IsDownloadAllDLCEnabled rather than the raw flag. When a
					// toggle leaves it enabled, downloading starts at once.
					CreateCheckBox (downloadCheckGroup,
						() => The.ApplicationData.IsDownloadAllDLCEnabled(),
						() => { The.ApplicationData.DownloadAllDLC = !The.ApplicationData.DownloadAllDLC;
							if (The.ApplicationData.IsDownloadAllDLCEnabled())
							{
								The.Application.StartDLCDownloading();
							}
						}
					);
				}
				if (!The.Application.NonSocialMode) {
					// The check is inverted: it shows as checked when ShowBragPlane is false.
					bragPlaneCheckbutton = CreateCheckBox (Root ["BragPlaneCheckGroup"],
						() => !The.ApplicationData.ShowBragPlane,
						() => The.ApplicationData.ShowBragPlane = !The.ApplicationData.ShowBragPlane
					);
				}
				Root ["BtnCredits"].Clicked = () => 
				{
					CloseWithoutInvocation ();
					new Credits (() => new Options(allowSelectLang, onBack, city), city);
				};

				// These calls only size the label and underline. The click handlers for these
				// buttons are assigned further down.
				SetupButton(Root["BtnSupport"]);
				SetupButton(Root["BtnTerms"]);
				SetupButton(Root["BtnPrivacy"]);

				// In China mode, except for the TELECOM build, the language button and its label
				// are hidden and the HQ label gets a different localization key.
				if ((The.Application.ChinaGameMode) && (The.Application.ChinaBuildType != ChinaBuildTypeEnum.TELECOM))
				{
					Root ["BtnLangs"].Visible = false;

					if (Root["MinifyText_LanguagesButton"] != null)
					{
						Root["MinifyText_LanguagesButton"].Visible = false;
					}

					if (Root["MinifyText_HQButton"] != null)
					{
						Root["MinifyText_HQButton"].Text = "[2495]blahblah?";
					}
				}

				SetupRestorePurchasesButton ();

				// Each of these buttons shows a no-connection dialog on the PurchaseWheelOfFortune
				// layer when there is no network. Otherwise it opens its page.
				Root ["BtnSupport"].Clicked =() => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(false, Layer.PurchaseWheelOfFortune);
					}
					else {
						ShowSupport ();
					}
				};

				Root ["BtnTerms"].Clicked =() => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(false, Layer.PurchaseWheelOfFortune);
					}
					else
					{
						ShowTerms ();
					}
				};

				Root ["BtnPrivacy"].Clicked =() => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(false, Layer.PurchaseWheelOfFortune);
					}
					else
					{
						ShowPrivacy ();
					}
				};

				Root ["BtnOk"].Clicked = OkButton_Clicked;

				Root ["BtnLangs"].Clicked = () => 
				{
					if (The.Application.ChinaGameMode)
					{
						Close ();
						// The reopened Options gets a null onBack, because Close has already run
						// and cleared the original one.
						new CarrierInfo(() => { new Options(allowSelectLang, null, city); });
					}
					else
					{
						if (allowSelectLang) 
						{
							Close();
							new SelectLang(() => {new Options(allowSelectLang, null, city); }, 0, false);
						} 
						else 
						{
							new AlertDialog("[546]Language selection available only from main menu.", city == City.LasVegas);
						}
					}
				};
			}

			if (!The.Application.NonSocialMode) {
				// Close and CloseWithoutInvocation both remove this handler, so the subscription
				// and removal must stay paired on every close path.
				The.SocialManager.Synced += SyncFinished;
			}
            Root.Updated += Updated;
		}

		private void Updated(float delta) {
			if (WasCheatsHotSpotClicked())
			{
				var menu = new RainbowDash.Menu(The.World);
				Toolbox.AddDebugInfoMenu(menu);
				menu.Show();
			}
		}

		private void FillFacebookInfo() {
			#pragma warning disable 612, 618 // calling an obsolete member
			avatarElement.SetCurrentUserAvatar ();
			#pragma warning restore 612, 618
		}

		/// <summary>
		/// In China mode this picks the rotation layouts without the social group. Returning null
		/// keeps the default.
		/// </summary>
		protected override string GetCustomRotationAnimation()
		{
			if (The.Application.ChinaGameMode)
			{
				return The.Application.IsPortraitOrientation ? "@PortraitNoFB" : "@LandscapeNoFB";
			}
			return null;
		}


		protected override bool HandleAndroidBackButton ()
		{
			OkButton_Clicked();
			if (onBack != null)
			{
				onBack();
				onBack = null;
			}

			return true;
		}

		void OkButton_Clicked()
		{
			// Data is saved before closing, so the option changes persist even if onBack leads
			// away from this screen.
			The.ApplicationData.Save ();
			Close ();
		}

		void LaunchDefaultBrowser(string url)
		{
			Process.Start(url);
		}

        /// <summary>
        /// Closes without running onBack. It is used when another screen takes over and will reopen
        /// Options itself.
        /// </summary>
        public void CloseWithoutInvocation() {
			The.SocialManager.Synced -= SyncFinished;
            base.Close();
        }

        public override void Close() {
			The.SocialManager.Synced -= SyncFinished;
            // onBack is copied and cleared before it is invoked, so it runs at most once even if
            // Close is reached again.
            var callback = onBack;
            onBack = null;
            callback.SafeInvoke();
            base.Close();
        }

		void SyncFinished()
		{
			// After a sync, the orientation layout is reapplied.
			OnOrientationChanged();
		}

		void SetupButton(Widget root)
		{
			var label = root["Text1"] as SimpleText;
			label.FitTextInsideWidgetArea (10);
			var textBounds = label.MeasureText();
			// The underline is 2 units wider than the fitted text: a text width of 120 gives an
			// underline of 122.
			root["UnderLine"].Width = textBounds.Width + 2;
		}

		void SetupRestorePurchasesButton()
		{
			var root = Root["BtnRestorePurchases"];
			// The button is hidden, but its label still gets the restore key, is refitted, and
			// gets an underline 4 units wider than the text.
			root.Visible = false;
			var label = root["Text1"] as SimpleText;
			var termsTextBounds = label.MeasureText();
			var localizedText = "[252]Restore Purchases";

			root["Text1"].Text = localizedText;
			label.FitTextInsideWidgetArea (10);

			var restoreTextBounds = label.MeasureText();
			var restoreWithTermsDelta = restoreTextBounds.Width - termsTextBounds.Width;

			root["UnderLine"].Width = restoreTextBounds.Width + 4;
		}

		/// <summary>
		/// Polls the getter each frame and plays the "Check" or "Uncheck" transition only when the
		/// value changes.
		/// </summary>
		static IEnumerator<object> UpdateCheckBoxTask(Widget root, Func<bool> onGetValue)
		{
			bool prevValue = onGetValue ();
			var check = root ["Check"];
			while (true) {
				var newValue = onGetValue ();
				if ( newValue != prevValue) {
					check.RunAnimation (newValue ? "Check" : "Uncheck");
					prevValue = newValue;
				}
				yield return 0;
			}
		}

		static Button CreateCheckBox(Widget root,	Func<bool> onGetValue, Action onToggleValue)
		{
			// The initial state uses the settled "Checked"/"Unchecked" animations. A click first
			// toggles the value and then plays the transition for whatever the getter returns
			// afterwards.
			root ["Check"].RunAnimation (onGetValue() ? "Checked" : "Unchecked");
			root ["BtnCheck"].Clicked = () => {
				onToggleValue.SafeInvoke ();
				root ["Check"].RunAnimation (onGetValue() ? "Check" : "Uncheck");
			};
			return root ["BtnCheck"] as Button;
		}

		/// <summary>
		/// Music maps to the Environment channel group. Sound and voice map to their own groups.
		/// </summary>
		static float MusicVolume
		{
			get { return AudioSystem.GetGroupVolume (AudioChannelGroup.Environment); }
			set { AudioSystem.SetGroupVolume (AudioChannelGroup.Environment, value); }
		}

		static float SoundVolume
		{
			get { return AudioSystem.GetGroupVolume (AudioChannelGroup.Sound); }
			set { AudioSystem.SetGroupVolume (AudioChannelGroup.Sound, value); }
		}

		static float VoiceVolume
		{
			get { return AudioSystem.GetGroupVolume (AudioChannelGroup.Voice); }
			set { AudioSystem.SetGroupVolume (AudioChannelGroup.Voice, value); }
		}

		AvatarElement avatarElement;
	}
}
