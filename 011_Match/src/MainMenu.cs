/*
 * Builds the main menu screen from the "Shell/MainMenu" scene, wiring its buttons, theme music,
 * avatar and a three-state social login panel. The constructor picks the panel's first animation
 * and records it in fbStatus. Update, hooked to Root.Updating, polls SocialManager every frame and
 * plays a transition animation only when that state changes. Update also routes the cheat hotspot
 * and cheat keys to ShowCheatsMenu and TryLoadCity, and opens the update-forcer and carnival
 * dialogs while this menu is the top dialog. The closing flag stops a second transition from
 * starting, and Close undoes the global hooks the menu set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using Lime;
using Match.ScreensAndDialogs.SceneElements;

namespace Match
{
	public class MainMenu : Dialog
	{
		private enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected
		}

		/// <summary>
		/// Set once the UpdateForcer dialog has been created, so Update does not open another one
		/// every frame while the game stays locked.
		/// </summary>
		private bool forceUpdateDialogActivated;
		/// <summary>
		/// Set when a transition off this menu has begun, by PlayClicked or a successful
		/// TryLoadCity. It blocks further city loads, the exit confirmation, the download error
		/// alert and the update and carnival dialogs.
		/// </summary>
		private bool closing;
		/// <summary>
		/// True once every city bundle's completion callback points at BundleDownloadFinished;
		/// Close clears those callbacks only in that case.
		/// </summary>
		private bool bundleDownloadCallbacksSet;
		private Widget fbGroup;
		/// <summary>
		/// Last panel state that was animated. Update compares against it so each animation runs
		/// once per state change, not every frame.
		/// </summary>
		private FBGroupStatus fbStatus;
		/// <summary>
		/// Toggled from the cheats menu; when true the panel is treated as connected whatever
		/// SocialManager reports.
		/// </summary>
		private bool simulateConnected;
		private readonly IAvatarElement avatarElement;

		public MainMenu() 
			: base("Shell/MainMenu", "Show")
		{
			fbGroup = Root.TryFind<Widget>("BtnFBGroup");
			Root.Find<SimpleText>("TapToGummy").OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnOptions"].Clicked = () => new Options(true);
			Root["BtnPlay"].Clicked = PlayClicked;
			Root.SafeClicked("BtnFacebookLoggedOut", () => The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.Unknown));
			Root.SafeClicked("BtnFacebookLoggedIn", () => The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.Unknown));
			// The flag is cleared before the voice is scheduled, so the welcome-back line plays
			// for only the first menu built after it was set, not when the menu is recreated.
			if (The.ApplicationData.playWelcomeBack) {
				The.ApplicationData.playWelcomeBack = false;
				Root.Tasks.Add(
					Toolbox.Timer(0.5f, () => {
						The.SoundManager.PlayVoice("WelcomeBack", false, 2f, 0, false);
					}));
			}
			The.SoundManager.PlayMusic("Theme");
			avatarElement = AvatarElement.Create(Root["Avatar"], The.Progress);
			avatarElement.UpdateWithProgress(The.Progress);
			RemoteStorage.CanShowPopups = true;
			The.SocialManager.CheckFacebookStaleness();
			Toolbox.LogCustomPlacement("mainmenu_shown");
			// fbGroup comes from TryFind, so a scene without "BtnFBGroup" skips the whole panel
			// here and in Update.
			if (fbGroup != null) {
				fbGroup.Find<SimpleText>("UserName").OverflowMode = TextOverflowMode.Ellipsis;
				// At startup the static "Connected" pose is used, and it also needs the avatar
				// texture loaded. Update's later check needs only IsConnected without syncing, and
				// it plays the "Connect" transition instead.
				if ((The.SocialManager.IsConnected && The.SocialDatabase.Me.AvatarTextureLoaded) || simulateConnected) {
					fbGroup.RunAnimation("Connected");
					FillFacebookInfo();
					fbStatus = FBGroupStatus.Connected;
				} else if (The.SocialManager.IsSyncing) {
					fbGroup.RunAnimation("Connecting");
					fbStatus = FBGroupStatus.Connecting;
				} else {
					fbGroup.RunAnimation("Disconnected");
					fbStatus = FBGroupStatus.Disconnected;
				}
				The.SocialManager.LoginGameServer();
			}
			Root.Updating += Update;
			// Unsubscribed in Close, so a closed menu does not rebuild itself on a later language
			// change.
			SelectLang.OnLanguageChanged += RecreateScreen;
		}

		/// <summary>
		/// Always returns true, so the back press is consumed even while closing, when nothing is
		/// shown. Confirming sets CallBaseAndroidActivityOnBackPressed only around the
		/// OnBackPressed call, so the activity's base handling runs once and the flag is then
		/// reset.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (!closing) {
				var message = "[2449]Exit from game placeholder";
				Action okAction = () => {
					Application.CallBaseAndroidActivityOnBackPressed = true;
					ActivityDelegate.Instance.Activity.OnBackPressed();
					Application.CallBaseAndroidActivityOnBackPressed = false;
				};
				new Confirmation(message, okAction);
			}
			return true;
		}

		public override void Close()
		{
			if (bundleDownloadCallbacksSet) {
				SetCitiesDownloadCallback(null);
				bundleDownloadCallbacksSet = false;
			}
			RemoteStorage.CanShowPopups = false;
			SelectLang.OnLanguageChanged -= RecreateScreen;
			base.Close();
		}

		private void FillFacebookInfo()
		{
			Root["UserName"].Text = The.SocialDatabase.Me.LocalizedName;
			avatarElement.UpdateWithProgress(The.Progress);
		}

		/// <summary>
		/// Shaped as a coroutine for OnLanguageChanged: it closes this menu and builds a fresh one
		/// so all texts load in the new language, and it yields nothing.
		/// </summary>
		IEnumerator<object> RecreateScreen()
		{
			Close();
			new MainMenu();
			yield break;
		}

		void Update(float delta)
		{
			if (fbGroup != null) {
				// Order matters: connected and not syncing shows Connected; any syncing, even
				// while connected, shows Connecting; otherwise Disconnected.
				if ((The.SocialManager.IsConnected && !The.SocialManager.IsSyncing) || simulateConnected) {
					if (fbStatus != FBGroupStatus.Connected) {
						fbGroup.RunAnimation("Connect");
						FillFacebookInfo();
						fbStatus = FBGroupStatus.Connected;
					}
				} else if (The.SocialManager.IsSyncing) {
					if (fbStatus != FBGroupStatus.Connecting) {
						fbGroup.RunAnimation("Connecting");
						fbStatus = FBGroupStatus.Connecting;
					}
				} else if (fbStatus != FBGroupStatus.Disconnected) {
					// Leaving Connected plays the "Disconnect" transition; leaving Connecting
					// jumps to the static "Disconnected" pose.
					fbGroup.RunAnimation(fbStatus == FBGroupStatus.Connected
						? "Disconnect" : "Disconnected");
					fbStatus = FBGroupStatus.Disconnected;
				}
			}

			if (WasCheatsHotSpotClicked()) {
				ShowCheatsMenu();
			}

			if (Globals.CheatsEnabled) {
				if (Root.Input.WasKeyPressed(Key.H)) {
					TryLoadCity(City.Havana);
				}
				if (Root.Input.WasKeyPressed(Key.T)) {
					TryLoadCity(City.Tokyo);
				}
				// S loads this city only when Shift is not held.
				if (Root.Input.WasKeyPressed(Key.S) && !Root.Input.IsKeyPressed(Key.Shift)) {
					TryLoadCity(City.SanFrancisco);
				}
				if (Root.Input.WasKeyPressed(Key.N)) {
					TryLoadCity(City.NewYork);
				}
				if (Root.Input.WasKeyPressed(Key.P)) {
					TryLoadCity(City.Paris);
				}
				if (Root.Input.WasKeyPressed(Key.L)) {
					TryLoadCity(City.London);
				}
				if (Root.Input.WasKeyPressed(Key.R)) {
					TryLoadCity(City.Rome);
				}
				if (Root.Input.WasKeyPressed(Key.B)) {
					TryLoadCity(City.Berlin);
				}
				if (Root.Input.WasKeyPressed(Key.O)) {
					TryLoadCity(City.NewOrleans);
				}
				if (Root.Input.WasKeyPressed(Key.A)) {
					TryLoadCity(City.Barcelona);
				}
				if (Root.Input.WasKeyPressed(Key.H)) {
					TryLoadCity(City.Shanghai);
				}
				if (Root.Input.WasKeyPressed(Key.G)) {
					TryLoadCity(City.LosAngeles);
				}
				if (Root.Input.WasKeyPressed(Key.E)) {
					TryLoadCity(City.Seoul);
				}
				// Opens a city picker; a null result loads nothing.
				if (Root.Input.WasKeyPressed(Key.Space)) {
					new CitySelector((city) => {
						if (city.HasValue) {
							TryLoadCity(city.Value);
						}
					});
				}
				if (Root.Input.WasKeyPressed(Key.W)) {
					new WheelOfFortuneFree(Purchases.CoinPacksProductIds[0]);
				}
			}

			// Cycles to the next profile in sorted order, with the current owner added to the
			// ProfilesDB keys. Example: keys {"b","d"} and owner "c" give [b,c,d]; index 1 becomes
			// 2 and "d" is loaded. From owner "d", index 3 wraps to 0 and "b" is loaded. It needs
			// at least one entry in ProfilesDB.
			if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Key.BackSpace) && (The.ApplicationData.ProfilesDB.Count > 0)) {
				var profiles = new List<string>();
				foreach (var profile in The.ApplicationData.ProfilesDB) {
					profiles.Add(profile.Key);
				}
				profiles.Add(The.ApplicationData.ProgressOwner);
				profiles.Sort();
				var index = profiles.IndexOf(The.ApplicationData.ProgressOwner);
				++index;
				if (index >= profiles.Count) {
					index = 0;
				}
				The.ApplicationData.SwitchProgress(profiles[index], NewProgressAction.MakeFresh);
			}
			if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Key.BackSlash)) {
				// The total adds one for the current owner, who is listed first, with ProfilesDB
				// entries numbered from 2.
				Logger.Write(LogLevel.Debug, "Total users on this device: {0}", The.ApplicationData.ProfilesDB.Count + 1);
				Logger.Write(LogLevel.Debug, "1: {0} (current)", The.ApplicationData.ProgressOwner);
				int counter = 2;
				foreach (var profile in The.ApplicationData.ProfilesDB) {
					Logger.Write(LogLevel.Debug, "{0}: {1}", counter, profile.Key);
					++counter;
				}
			}
			
			if (!closing && !forceUpdateDialogActivated && IsTopDialog() && !UpdateForcer.IsCheckInProgress && UpdateForcer.IsGameLocked) {
				forceUpdateDialogActivated = true;
				new UpdateForcer();
			}

			// Called every frame while this menu is on top; whether anything appears is decided
			// inside ShowIfNeeded.
			if (!closing && IsTopDialog()) {
				CarnivalNotSupportedDialog.ShowIfNeeded();
			}
		}

		/// <summary>
		/// Builds a new RainbowDash menu on each call. The Enable/Disable labels and the disk-space
		/// label are computed at build time, so they show the state as it was when the menu opened.
		/// </summary>
		private void ShowCheatsMenu()
		{
			RainbowDash.Menu m = new RainbowDash.Menu(The.World, 31);
			// An empty or null current language falls back to "EN" for the dictionary request and
			// the item label.
			string lang = string.IsNullOrEmpty(Lime.AssetBundle.CurrentLanguage)
				? "EN"
				: Lime.AssetBundle.CurrentLanguage;

			RainbowDash.Section section = m.Section("Main");
			section.Item("Reset progress", () => {
				The.ApplicationData.Progress = new GameProgress();
				The.ApplicationData.Progress.Init();
			});
			section.Item("Reset tutorials", () => {
				The.Progress.ShownTutorials.Clear();
			});
			section.Item("Select Language", () => new SelectLang(null, 0));
			// Downloads a dictionary for lang and rewinds the result stream to its start before
			// applying it. It then runs OnLanguageChanged, which also recreates this menu through
			// RecreateScreen, and reports the entry and change counts. A download error only shows
			// its message.
			section.Item("Load external dictionary (" + lang + ")", () => {
				var url = "https://qa.example/php301/get.php?p=GummyDrop&l=" + lang;
				var dialog = new DownloadingDialog(new[] { url });
				dialog.Finished += error => {
					if (error != null) {
						new AlertDialog(error.Message);
						return;
					}
					var stream = dialog.Results[0];
					stream.Seek(0, SeekOrigin.Begin);
					int changesCount;
					The.Application.ApplyDictionary(stream, out changesCount);
					The.World.Tasks.Add(SelectLang.OnLanguageChanged());
					new AlertDialog(string.Format("Loaded {0} entries", Lime.Localization.Dictionary.Count) +string.Format("\n\n{0} changes", changesCount));
				};
			});
			// Flipping China mode rebuilds the main menu at once.
			section.Item((The.Application.ChinaGameMode ? "Disable" : "Enable") + " China mode", () => {
				The.Application.ChinaGameMode = !The.Application.ChinaGameMode;
				Close();
				new MainMenu();
			});
			section.Item((The.Application.InfiniteLotteryTicketsCheat ? "Disable" : "Enable") + " Infinite Lottery", () => {
				The.Application.InfiniteLotteryTicketsCheat = !The.Application.InfiniteLotteryTicketsCheat;
			});
			section.Item((The.Config.DailyRewardEnabled == 1 ? "Disable" : "Enable") + " Daily Reward", () => {
				The.Config.DailyRewardEnabled = The.Config.DailyRewardEnabled == 1 ? 0 : 1;
			});
			section.Item("Clear DLC cache", () => DLCBundles.ClearCache());
			section.Item("Delete downloaded configs", () => CfgManager.DeleteDownloadedConfigs());
			section.Item("Simulate authorizing", () => simulateConnected = !simulateConnected);
			section.Item("Crash", () => ((Node)null).Id = "Crash");
			section.Item((DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (192.168.0.64)"), () => DLCBundle.UseLocalServer = !DLCBundle.UseLocalServer);
			section.Item((The.Progress.KnownTimeShifter ? "Disable" : "Enable") + " KnownTimeShifter", () => The.Progress.KnownTimeShifter = !The.Progress.KnownTimeShifter);
			// A null sandbox means it did not open. Otherwise this dialog stays hidden until the
			// sandbox closes, and then the theme music is restarted.
			section.Item("Levels Sandbox", () => {
				var sandbox = LevelsSandbox.Open();
				if (sandbox != null) {
					DialogComponent.Hidden = true;
					sandbox.Closed += () => {
						DialogComponent.Hidden = false;
						The.SoundManager.PlayMusic("Theme");
					};
				}
			});

			RainbowDash.Section sectionAchievements = m.Section("Achievements");
			sectionAchievements.Item("Reset", () => {
				Achievements.ResetAchievements();
			});
			sectionAchievements.Item("Report Maritime Bell 50%", () => {
				Achievements.ReportAchievement(Achievements.SydneyCoinAchievementsIds[0], 50);
			});
			sectionAchievements.Item("Report Maritime Bell 100%", () => {
				Achievements.ReportAchievement(Achievements.SydneyCoinAchievementsIds[0], 100);
			});
			sectionAchievements.Item("Report Late Bloomer 50%", () => {
				Achievements.ReportAchievement(Achievements.TokyoCoinAchievementsIds[0], 50);
			});
			sectionAchievements.Item("Report Late Bloomer 100%", () => {
				Achievements.ReportAchievement(Achievements.TokyoCoinAchievementsIds[0], 100);
			});

			RainbowDash.Section sectionTools = m.Section("Tools");
			sectionTools.Item("Fill disk space", () => Utility.FillDiskSpace());
			var filledSize = Utility.GetFilledDiskSpace();
			sectionTools.Item((filledSize > 0)
				? string.Format("Free disk space ({0})", Toolbox.FormatBytes(filledSize))
				: "Free disk space", () => Utility.FreeDiskSpace());

			RainbowDash.Section s = m.Section("Open city");
			RainbowDash.Section s2 = m.Section("Open city and complete previous");
			// Each city gets an item in both sections; cityCopy gives every closure its own city
			// value.
			foreach (City city in Toolbox.GetEnumValues<City>()) {
				var cityCopy = city;
				CreateCityMenuItem(s, city, () => TryLoadCity(cityCopy));
				CreateCityMenuItem(s2, city, () => LoadCityAndCompleteAllPrevious(cityCopy));
			}

			RainbowDash.Section promoSection = m.Section("Promo cheats");
			// Saves the cleared flag and resets the session marker so the seven-day reward can
			// appear again in this session.
			promoSection.Item("Reset seven day promo status", () => {
				The.Progress.IsSevenDayPromoClaimed = false;
				The.ApplicationData.Save();
				Match.RewardDialogs.VacationTicketReward.IsShownInThisSession = false;
			});

			promoSection.Item("Drop VIP status", () => {
				The.Progress.HonoraryCitizen = false;
				The.ApplicationData.Save();
			});

			promoSection.Item("Show VIP reward dialog", () => {
				new HonoraryCitizenReward();
			});

			section.Item("Show AppData path", () => new AlertDialog(ApplicationData.GetDataFilePath()));
			section.Item("Spam notifications", SpamNotifications);
			Toolbox.AddDebugInfoMenu(m);
			m.Show();
		}

		private void SpamNotifications()
		{
			Root.Tasks.Add(SpamNotificationsTask);
		}

		/// <summary>
		/// Cancels all local notifications, then, holding a LockingFrame on The.World, schedules
		/// ten notifications five seconds apart with ids 100 to 109. Each text is doubled three
		/// times: for i = 0, "Message number 0. " appears eight times in a row.
		/// </summary>
		private static IEnumerator<object> SpamNotificationsTask()
		{
			LocalNotifications.CancelAll();
			using (new LockingFrame(The.World)) {
				for (int i = 0; i < 10; ++i) {
					string msg = "Message number " + i + ". ";
					for (int j = 0; j < 3; ++j) {
						msg += msg;
					}
					LocalNotifications.ScheduleNotification(msg, 0, 100 + i);
					yield return 5f;
				}
			}
		}

		/// <summary>
		/// The item label is "Id" when the city has no bundle or it is installed, "Id  -" when the
		/// bundle is neither installed nor downloading, and "Id (downloading N%)" while
		/// downloading. A per-frame handler rewrites it until the menu is hidden, and then removes
		/// itself.
		/// </summary>
		private void CreateCityMenuItem(RainbowDash.Section s, City city, Action activated = null)
		{
			Func<string> GetCityText =
				() => city.GetBundle() == null || !city.GetBundle().Downloading ?
					city.GetBundle() == null || city.GetBundle().Installed ? city.Id() : city.Id() + "  -" :
					string.Format("{0} (downloading {1}%)", city.Id(), city.GetBundle().Progress);

			RainbowDash.Item item = s.Item(GetCityText(), activated);
			UpdateHandler itemUpdateHandler = delta => item.Text = GetCityText();
			Root.Updating += itemUpdateHandler;
			s.Menu.Hidden += () => {
				Root.Updating -= itemUpdateHandler;
			};
		}

		/// <summary>
		/// Only failures are reported, and not once the menu is closing. A successful download does
		/// nothing here, so the city must be requested again to load.
		/// </summary>
		void BundleDownloadFinished(DownloadResult result)
		{
			if (result.Exception != null) {
				if (!closing) {
					string msg = result.Exception.Message;
					// workaround RainbowDash malfunction with text containing forward slashes
					msg = msg.Replace("/", "/\u2028");
					msg = msg.Replace("\\", "\\\u2028");
					new AlertDialog("Error downloading city: " + msg);
				}
			}
		}

		/// <summary>
		/// Returns true only when the bundle attaches now. A bundle already downloading returns
		/// false with no prompt. Otherwise a partly downloaded bundle resumes at once, and a new
		/// one first asks through NeedDownload; both paths check the network before StartDownload.
		/// </summary>
		private static bool CheckBundle(DLCBundle bundle, string title, string size)
		{
			if (bundle.Downloading) {
				return false;
			}
			if (bundle.Attach()) {
				return true;
			}
			// Not attached, must download
			Action okAction = () => {
				if (!Toolbox.IsNetworkAvailable()) {
					new NoInternetConnectionDialog();
				} else {
					bundle.StartDownload();
				}
			};
			if (bundle.PartiallyDownloaded) {
				okAction();
			} else {
				new NeedDownload(title, size, okAction);
			}
			return false;
		}

		/// <summary>
		/// A city with no bundle is always loadable.
		/// </summary>
		private static bool CheckBundle(City city)
		{
			return city.GetBundle() == null
				? true : CheckBundle(city.GetBundle(), city.GetLocalizationName(), city.GetBundleSize().ToString());
		}

		/// <summary>
		/// Enum.GetValues returns values in ascending order, so the loop completes every city below
		/// the target except LasVegas and event cities, then loads the target.
		/// </summary>
		private void LoadCityAndCompleteAllPrevious(City city)
		{
			var allCities = (City[])Enum.GetValues(typeof(City));
			for (int i = 0; allCities[i] < city; ++i) {
				if (allCities[i] != City.LasVegas && !allCities[i].IsEventCity()) {
					CityTools.CheatComplete(allCities[i], The.Progress);
				}
			}
			TryLoadCity(city);
		}

		/// <summary>
		/// On success it marks the map as entered by cheat and passes Close to MapLoader as its
		/// callback. If the bundle is not ready, the download error callbacks are installed once.
		/// </summary>
		void TryLoadCity(City city)
		{
			if (closing) {
				return;
			}
			if (CheckBundle(city)) {
				closing = true;
				Match.ScreensAndDialogs.Map.Map.EnteredWithACheat = true;
				new MapLoader(city, Close);
			} else if (!bundleDownloadCallbacksSet) {
				SetCitiesDownloadCallback(BundleDownloadFinished);
				bundleDownloadCallbacksSet = true;
			}
		}

		/// <summary>
		/// Passing null detaches the callback from every city that has a bundle.
		/// </summary>
		private static void SetCitiesDownloadCallback(FileDownloader.DownloadCallback callback)
		{
			foreach (City c in Toolbox.GetEnumValues<City>()) {
				if (c.GetBundle() != null) {
					c.GetBundle().DownloadCompletionCallback = callback;
				}
			}
		}

		private void CheatSetLanguage(string lang)
		{
			The.World.Tasks.Add(The.Application.SetLanguageTask(lang));
			Close();
			new Match.MainMenu();
		}

		void OnBtnExitClick()
		{
		}

		/// <summary>
		/// Goes to the global map through a crossfade when a passport is available, Sydney is
		/// completed or this is not the first session. Otherwise the player is sent straight into
		/// Sydney's map.
		/// </summary>
		private void PlayClicked()
		{
			if (closing) {
				return;
			}
			closing = true;
			if (Toolbox.IsPassportAvailable()
				|| The.Progress.GetCityData(City.Sydney).IsCityCompleted() || !The.ApplicationData.FirstSession) {
				new ScreenCrossfade(delegate {
					Close();
					new GlobalMap();
				});
			} else {
				new MapLoader(City.Sydney, Close);
			}
		}
	}
}
