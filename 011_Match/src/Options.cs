/*
 * Builds and runs the options dialog. The constructor wires the scene's buttons, checkboxes and
 * volume sliders. An Updating handler then runs each frame: it pushes slider changes into the
 * audio groups and keeps the social-login panel, brag-plane checkbox and delete-account button in
 * step with the social manager's connection and sync state. Help, credits and language selection
 * get a callback that builds a new Options, so returning to this dialog creates a fresh instance.
 * Both close paths remove the Synced subscription taken at the end of the constructor; only Close
 * fires and clears onBack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Foundation;
using Yuzu;
using Lime;
using RainbowDash;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class Options : Dialog
	{
		private Widget fbGroup;
		/// <summary>
		/// The state whose animation was last played on fbGroup. The Updating handler compares
		/// against it so that each transition animation plays once rather than every frame.
		/// </summary>
		private FBGroupStatus fbStatus;
		private Action onBack;
		private bool inProcessOfLoggingOut = false;
		private Button bragPlaneCheckbutton;
		private Sound voiceTest;
		private Sound soundTest;
		private IAvatarElement avatarElement;

		private enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected,
		}

		/// <summary>
		/// Takes over a version label. The label's initial text is kept as a format pattern, and
		/// each click advances the mode and rewrites the text.
		/// </summary>
		public class VersionDisplay
		{
			private Widget label;
			private bool displaySvnRevision = false;
			private string configVersionFormatString;

			private enum DisplayMode
			{
				VersionDisplay,
				SvnVersionDisplay,
				RaveIdDisplay,
			}

			private DisplayMode displayMode = DisplayMode.VersionDisplay;

			public VersionDisplay(Widget label)
			{
				this.label = label;
				this.label.HitTestTarget = true;
				this.label.Clicked += () =>
				{
					SwitchDisplayMode();
					Refresh();
				};
				// Captured before Refresh overwrites the text. GetVersion passes it a single
				// format argument, so the pattern can only refer to {0}.
				configVersionFormatString = label.Text;
				Refresh();
				((IText)label).OverflowMode = TextOverflowMode.Ignore;
			}

			/// <summary>
			/// Cycles through the three modes in order: version, revision, ID, and back to version.
			/// </summary>
			void SwitchDisplayMode()
			{
				switch (displayMode)
				{
					case DisplayMode.VersionDisplay:
						displayMode = DisplayMode.SvnVersionDisplay;
						break;
					case DisplayMode.SvnVersionDisplay:
						displayMode = DisplayMode.RaveIdDisplay;
						break;
					case DisplayMode.RaveIdDisplay:
						displayMode = DisplayMode.VersionDisplay;
						break;
				}
			}

			private void Refresh()
			{
				var displayString = "";
				switch (displayMode)
				{
					case DisplayMode.VersionDisplay:
						displayString = GetVersion();
						break;
					case DisplayMode.SvnVersionDisplay:
						displayString = "Rev. " + NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleVersion").ToString() + " - " + SVNVersionString.SvnRevisionString;
						break;
					case DisplayMode.RaveIdDisplay:
						var raveId = Toolbox.GetRaveID();
						if (string.IsNullOrEmpty(raveId))
						{
							// Without an ID this falls back to version mode, so the next click
							// goes on to the revision display.
							displayMode = DisplayMode.VersionDisplay;
							displayString = GetVersion();
						}
						else
						{
							displayString = "ID: " + raveId;
							// Splits the text at its midpoint over two lines. For example, "ID:
							// 123456" has length 10, so delimiter is 5 and the result is "ID: 1"
							// and "23456".
							var delimiter = displayString.Length / 2;
							displayString = displayString.Substring(0, delimiter) + "\n" + displayString.Substring(delimiter);
						}
						break;
					default:
						break;
				}
				label.Text = displayString;
			}

			private string GetVersion()
			{
				// Joins the application, config and localization versions with " - " and formats
				// them into the label's original pattern.
				return String.Format(configVersionFormatString, The.Application.GetVersion() + " - " + CfgManager.GetCurrentVersion() + " - " + LocalizationServer.Instance.GetVersion());
			}

			private static string ReadLineFromResource(string id)
			{
				string serverUrl;
				using (var streamReader = new StreamReader(
					Assembly.GetExecutingAssembly().GetManifestResourceStream("Match." + id)))
				{
					serverUrl = streamReader.ReadLine(); 
				}
				return serverUrl;
			}
		}

		private void ShowSupport()
		{
		}

		private void ShowTerms()
		{
		}

		private void ShowPrivacy()
		{
		}

		private bool allowSelectedLang;
		private City city;

		/// <summary>
		/// Static, so the debug toggle survives the dialog being rebuilt in FillDebugMenuItems.
		/// </summary>
		private static bool forceShowDeleteMyAccountButton;

		/// <summary>
		/// The button shows when the platform allows it and the config enables account deletion, or
		/// whenever the debug toggle forces it.
		/// </summary>
		private bool ShouldShowDeleteMyAccountButton()
		{
			return (DeleteAccountButtonAvailableOnCurrentPlatform() && The.Config.AccountDeletionEnabled) || forceShowDeleteMyAccountButton;
		}

		private bool DeleteAccountButtonAvailableOnCurrentPlatform()
		{
			return true;
		}

		public override void FillDebugMenuItems(Menu menu)
		{
			menu.Section("Main").Item(
				"Show delete my account button",
				() =>
				{
					forceShowDeleteMyAccountButton = !forceShowDeleteMyAccountButton;
					// Closes without firing onBack and hands onBack to the new instance. The
					// rebuilt dialog re-evaluates the button's visibility with the flipped flag.
					CloseWithoutInvocation();
					new Options(allowSelectedLang, onBack);
				},
				supportedPlatforms: Platform.All);

			base.FillDebugMenuItems(menu);
		}

		private void SetupFacebookButton()
		{
			// The group may be absent. In that case all Facebook panel handling here and in the
			// Updating handler is skipped.
			fbGroup = Root.TryFind<Widget>("BtnFBGroup");
			avatarElement = AvatarElement.Create(Root["Avatar"], null, null);
			if (fbGroup != null)
			{
				// Any running sync is stopped before the state is read; the log line is written
				// only when one was actually stopped.
				if (The.SocialManager.TryStopSync())
				{
					Logger.Write("Stopped previous sync operation when entering options screen");
				}

				// The initial state uses the resting animations "Connected", "Connecting" and
				// "Disconnected". The Updating handler uses "Connect" and "Disconnect" for
				// transitions while the dialog is open.
				if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing)
				{
					fbGroup.RunAnimation("Connected");
					FillFacebookInfo();
					fbStatus = FBGroupStatus.Connected;
				}
				else if (The.SocialManager.IsSyncing)
				{
					fbGroup.RunAnimation("Connecting");
					fbStatus = FBGroupStatus.Connecting;
				}
				else
				{
					fbGroup.RunAnimation("Disconnected");
					fbStatus = FBGroupStatus.Disconnected;
				}

				fbGroup["BtnFacebookLogin"].Clicked = () =>
				{
					Logger.Write("[Options]: Click BtnFacebookLogin");

					The.Progress.InvalidateCachedCurrentCity();
					The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.Options);
					inProcessOfLoggingOut = false;
				};

				fbGroup["BtnFacebookLogout"].Clicked = () => BtnFacebookLogoutClicked();
			}
		}

		/// <summary>
		/// Logout goes through the same login-or-status dialog as login, after clearing the cached
		/// current city.
		/// </summary>
		private void BtnFacebookLogoutClicked()
		{
			Logger.Write("[Options]: Click BtnFacebookLogout");

			The.Progress.InvalidateCachedCurrentCity();
			The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.Options);
		}

		private void UpdateBragPlaneStatus()
		{
			// The same "On"/"Off" animation name drives both the text and the colour widget.
			string airplaneStatus = The.ApplicationData.ShowBragPlane ? "On" : "Off";
			Root["BragPlaneCheckGroup/BtnText"].RunAnimation(airplaneStatus);
			Root["BragPlaneCheckGroup/RoundColor"].RunAnimation(airplaneStatus);
		}

		private void FillFacebookInfo()
		{
			avatarElement.UpdateWithProgress(The.Progress);
		}

		/// <summary>
		/// In China game mode this picks the no-Facebook layout for the current orientation; null
		/// keeps the default animation.
		/// </summary>
		protected override string GetCustomRotationAnimation()
		{
			if (The.Application.ChinaGameMode)
			{
				if (The.Application.IsPortraitOrientation)
				{
					return "@PortraitNoFB";
				}
				return "@LandscapeNoFB";
			}

			return null;
		}

		protected override bool HandleAndroidBackButton()
		{
			OkButton_Clicked();
			if (onBack != null)
			{
				onBack();
				onBack = null;
			}
			// Returning true reports the back press as handled.
			return true;
		}

		private void OkButton_Clicked()
		{
			// Settings are saved before Close, which then fires onBack.
			The.ApplicationData.Save();
			Close();
		}

		private void LaunchDefaultBrowser(string url)
		{
			Toolbox.OpenBrowser(url);
		}

		public Options(bool allowSelectLang, Action onBack = null) : base("Shell/OptionsNEW", "Show", Layer.Options)
		{
			this.onBack = onBack;
			allowSelectedLang = allowSelectLang;
			city = city;
			// The instance isn't stored; the click handler it attaches to the label keeps
			// referring to it.
			new VersionDisplay(Root["Version"]);

			// Widgets named "MinifyText" shrink their text to fit instead of overflowing.
			foreach (var r in Root.DescendantsOf<SimpleText>("MinifyText"))
			{
				r.OverflowMode = TextOverflowMode.Minify;
			}

			Root["BtnHelp"].Clicked = () =>
			{
				if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
				{
					CyvaRio.bfgManager.ShowSupport();
				}
			};

			SetupFacebookButton();

			// This runs in two passes. The first fits each label and finds the smallest resulting
			// font height; the second applies that height to all labels. For example, fitted
			// heights of 20, 16 and 18 leave every label at 16.
			float minimalFontHeight = 999;
			foreach (var label in Root.DescendantsOf<SimpleText>("Label"))
			{
				label.FitTextInsideWidgetArea();
				minimalFontHeight = Mathf.Min(minimalFontHeight, label.FontHeight);
			}

			foreach (var label in Root.DescendantsOf<SimpleText>("Label"))
			{
				label.FontHeight = minimalFontHeight;
			}

			var musicSlider = Root["@Music_Slider"] as Slider;
			var soundSlider = Root["@Sound_Slider"] as Slider;
			var voiceSlider = Root["@Voice_Slider"] as Slider;

			// Plays a test sound when the drag ends, unless the previous test is still playing, so
			// the test sounds don't overlap.
			soundSlider.DragEnded += () =>
			{
				if (soundTest == null || soundTest.IsStopped)
				{
					soundTest = The.SoundManager.PlaySound("MovesToScoreJingle", null, 0f, 50, 1.0f, 0.5f);
				}
			};

			voiceSlider.DragEnded += () =>
			{
				if (voiceTest == null || voiceTest.IsStopped)
				{
					// Which voice line plays depends on whether the voice-over bundle attaches.
					if (!DLCBundles.VO.Attach())
					{
						voiceTest = The.SoundManager.PlayVoice("Weekend", false, 2, 0f);
					}
					else
					{
						voiceTest = The.SoundManager.PlayVoice("WhereWouldYouLikeToTravel", false, 2, 0f);
					}
				}
			};

			// Cached copies of the volumes. The Updating handler writes a volume and updates its
			// icon only when a slider moves away from its cached value.
			var musicVol = MusicVolume;
			var soundVol = SoundVolume;
			var voiceVol = VoiceVolume;

			musicSlider.Value = musicVol;
			soundSlider.Value = soundVol;
			voiceSlider.Value = voiceVol;

			Root["NoMusic"].RunAnimation(musicVol > 0 ? "On" : "Off");
			Root["NoSound"].RunAnimation(soundVol > 0 ? "On" : "Off");
			Root["NoVoice"].RunAnimation(voiceVol > 0 ? "On" : "Off");

			bool socialManagerConnected = The.SocialManager.IsConnected;
			Root["BragPlaneCheckGroup/BtnCheck"].Enabled = socialManagerConnected;
			Root.Updating += delegate (float delta)
			{
				if (musicSlider.Value != musicVol)
				{
					MusicVolume = musicVol = musicSlider.Value;
					Root["NoMusic"].RunAnimation(musicVol > 0 ? "On" : "Off");
				}
				if (soundSlider.Value != soundVol)
				{
					SoundVolume = soundVol = soundSlider.Value;
					Root["NoSound"].RunAnimation(soundVol > 0 ? "On" : "Off");
				}
				if (voiceSlider.Value != voiceVol)
				{
					VoiceVolume = voiceVol = voiceSlider.Value;
					Root["NoVoice"].RunAnimation(voiceVol > 0 ? "On" : "Off");
				}

				if (fbGroup != null)
				{
					if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing)
					{
						if (fbStatus != FBGroupStatus.Connected)
						{
							fbGroup.RunAnimation("Connect");
							FillFacebookInfo();
							fbStatus = FBGroupStatus.Connected;
						}
					}
					else if (The.SocialManager.IsSyncing)
					{
						if (fbStatus != FBGroupStatus.Connecting)
						{
							fbGroup.RunAnimation("Connecting");
							fbStatus = FBGroupStatus.Connecting;
						}
					}
					else
					{
						if (fbStatus != FBGroupStatus.Disconnected)
						{
							// The "Disconnect" transition plays only when leaving Connected;
							// leaving Connecting jumps straight to the "Disconnected" state.
							fbGroup.RunAnimation(fbStatus == FBGroupStatus.Connected ? "Disconnect" : "Disconnected");
							fbStatus = FBGroupStatus.Disconnected;
						}
					}
				}

				// socialManagerConnected holds the last connection state seen. A change re-enables
				// or disables the brag-plane button, refreshes the delete-account button's
				// visibility and refreshes the brag-plane status.
				if (socialManagerConnected != The.SocialManager.IsConnected)
				{
					socialManagerConnected = The.SocialManager.IsConnected;
					Root["BragPlaneCheckGroup/BtnCheck"].Enabled = socialManagerConnected;
					// refresh visibility of delete account button
					Root["BtnDeleteMyAccount"].Visible = ShouldShowDeleteMyAccountButton();
					UpdateBragPlaneStatus();
				}
			};

			Root["BtnRestorePurchases"].Clicked = () =>
				{
					BFGPurchaseManager.RestorePurchases();
				};

			Root["BtnHQ"].Clicked = () =>
			{
				// Closes without firing onBack because onBack is handed on to the Options that
				// Help rebuilds.
				CloseWithoutInvocation();
				new Help(() => new Options(allowSelectLang, onBack));
			};

			// Toggles flip the stored boolean with ^= true, and the checkbox then reads the new
			// value back.
			CreateCheckBox(Root["TutorialsCheckGroup"], () => The.ApplicationData.ShowTutorials, () => The.ApplicationData.ShowTutorials ^= true);
			// Inverted, so the box shows as checked while voiceovers are enabled.
			CreateCheckBox(Root["DisableVoiceovers"], () => !The.ApplicationData.DisableVoiceovers, () => The.ApplicationData.DisableVoiceovers ^= true);
			CreateCheckBox(Root["NotificationsCheckGroup"], () => The.ApplicationData.ShowNotifications, () => The.ApplicationData.ShowNotifications ^= true);

			{
				var w = Root.TryFind<Widget>("DownloadCheckGroup");

				if (w != null) {
					// Switching the DLC option on starts downloading at once; switching it off
					// only clears the flag here.
					CreateCheckBox(w, () => The.ApplicationData.DownloadAllDLC, () =>
						{
							The.ApplicationData.DownloadAllDLC ^= true;
							if (The.ApplicationData.DownloadAllDLC)
							{
								The.Application.StartDLCDownloading();
							}
					});
				}
			}

			var checkButton = (Widget)Root.Find<Button>("BragPlaneCheckGroup/BtnCheck");

			// The airplane animation starts idle, and UpdateBragPlaneStatus sets the On/Off look
			// from the saved setting.
			checkButton["AirplaneGroup"].RunAnimation("Idle", "BtnIdle");
			UpdateBragPlaneStatus();
			checkButton.Clicked += () =>
				{
					The.ApplicationData.ShowBragPlane ^= true;
					UpdateBragPlaneStatus();
				};

			Root["BtnCredits"].Clicked = () =>
			{
				CloseWithoutInvocation();
				new Credits(() => new Options(allowSelectLang, onBack));
			};

			{
				// Sizes each link's underline to its fitted text.
				SetupButton(Root["BtnSupport"]);
				SetupButton(Root["BtnTerms"]);
				SetupButton(Root["BtnPrivacy"]);
				SetupButton(Root["BtnDeleteMyAccount"]);

				// China game mode hides the language entry except on TELECOM builds. The optional
				// text widgets are null-checked before use.
				if (The.Application.ChinaGameMode && The.Application.ChinaBuildType != ChinaBuildTypeEnum.TELECOM)
				{
					// change button text and disable some options
					Root["BtnLangs"].Visible = false;
					if (Root["MinifyText_LanguagesButton"] != null)
					{
						Root["MinifyText_LanguagesButton"].Visible = false;
					}
					if (Root["MinifyText_HQButton"] != null)
					{
						Root["MinifyText_HQButton"].Text = "[2495]blahblah?";
					}
				}
			}

			// Sets the localized label first so that the underline is measured against the final
			// text.
			SetupRestorePurchasesButton();

			Root["BtnSupport"].Clicked = () =>
				{
					CyvaRio.bfgManager.ShowSupport();
				};
			Root["BtnTerms"].Clicked = () =>
				{
					CyvaRio.bfgManager.ShowTerms();
				};
			Root["BtnPrivacy"].Clicked = () =>
				{
					CyvaRio.bfgManager.ShowPrivacy();
				};
			Root["BtnDeleteMyAccount"].Clicked = () => new Match.AccountDeletion.AccountDeletionConfirmationFirst();
			Root["BtnDeleteMyAccount"].Visible = ShouldShowDeleteMyAccountButton();

			Root["BtnOk"].Clicked = OkButton_Clicked;
			// China game mode opens carrier info; otherwise language selection is allowed only
			// when allowSelectLang is set. Both routes use Close, so onBack fires now and the
			// rebuilt Options gets null.
			Root["BtnLangs"].Clicked = () =>
			{
				if (The.Application.ChinaGameMode)
				{
					Close();
					new CarrierInfo(() => new Options(allowSelectLang, null));
				}
				else if (allowSelectLang)
				{
					Close();
					new SelectLang(() => new Options(true, null));
				}
				else
				{
					new AlertDialog("[546]Language selection available only from main menu.");
				}
			};

			// Removed again in both Close and CloseWithoutInvocation, so a closed dialog no longer
			// reacts to sync events.
			The.SocialManager.Synced += SyncFinished;
		}

		public void CloseWithoutInvocation()
		{
			The.SocialManager.Synced -= SyncFinished;
			base.Close();
		}

		public override void Close()
		{
			The.SocialManager.Synced -= SyncFinished;
			DelegateExtensions.SafeInvoke(onBack);
			onBack = null;
			base.Close();
		}

		private void SyncFinished()
		{
			// When a sync finishes, the base orientation handling runs again.
			OnOrientationChanged();
		}

		/// <summary>
		/// The underline width is the measured text width plus 2.
		/// </summary>
		private void SetupButton(Widget root)
		{
			var label = root["Text1"] as SimpleText;
			label.FitTextInsideWidgetArea();
			var rect1 = label.MeasureText();

			root["UnderLine"].Width = rect1.Width + 2;
		}

		private void SetupRestorePurchasesButton()
		{
			var root = Root["BtnRestorePurchases"];
			var label = root["Text1"] as SimpleText;

			label.Text = "[252]Restore Purchases";
			label.FitTextInsideWidgetArea();
			var rect2 = label.MeasureText();

			// This underline gets a 4-unit margin instead of the 2 that SetupButton uses.
			root["UnderLine"].Width = rect2.Width + 4;
		}


		static IEnumerator<object> UpdateCheckBoxTask(Widget root, Func<bool> onGetValue)
		{
			bool prevValue = onGetValue();
			var check = root["Check"];
			while (true)
			{
				bool currentValue = onGetValue();
				if (currentValue != prevValue)
				{
					check.RunAnimation(currentValue ? "Check" : "Uncheck");
					prevValue = currentValue;
				}
				yield return 0;
			}
		}

		/// <summary>
		/// "Checked"/"Unchecked" set the initial state. A click plays the "Check"/"Uncheck"
		/// transition, using the value read back after the toggle runs.
		/// </summary>
		private static Button CreateCheckBox(Widget root, Func<bool> onGetValue, Action onToggleValue)
		{
			root["Check"].RunAnimation(onGetValue() ? "Checked" : "Unchecked");
			root["BtnCheck"].Clicked = () =>
			{
				DelegateExtensions.SafeInvoke(onToggleValue);
				root["Check"].RunAnimation(onGetValue() ? "Check" : "Uncheck");
			};
			return root["BtnCheck"] as Button;
		}

		/// <summary>
		/// Reads and writes the audio system's music group directly, with no range checks here; the
		/// same holds for the sound and voice properties below.
		/// </summary>
		private static float MusicVolume
		{
			get
			{
				return AudioSystem.GetGroupVolume(AudioChannelGroup.Music);
			}
			set
			{
				AudioSystem.SetGroupVolume(AudioChannelGroup.Music, value);
			}
		}

		private static float SoundVolume
		{
			get
			{
				return AudioSystem.GetGroupVolume(AudioChannelGroup.Sound);
			}
			set
			{
				AudioSystem.SetGroupVolume(AudioChannelGroup.Sound, value);
			}
		}

		private static float VoiceVolume
		{
			get
			{
				return AudioSystem.GetGroupVolume(AudioChannelGroup.Voice);
			}
			set
			{
				AudioSystem.SetGroupVolume(AudioChannelGroup.Voice, value);
			}
		}

	}
}
