/*
 * Runs the title screen: it wires its buttons, starts the theme music and avatar, and keeps the
 * Facebook panel in step with the social login state. The constructor sets the panel's first pose,
 * and Update, hooked to Root.Updating, then advances it one state at a time. Update also handles
 * the cheat keys and the forced-update and carnival checks. City loading goes through TryLoadCity,
 * which either starts a MapLoader or, on the first missing bundle, hooks BundleDownloadFinished to
 * every city bundle until Close unhooks it. The closing flag stops a second screen change once one
 * has started.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Net;

namespace Match
{
	public class MainMenu : Dialog
	{
		/// <summary>
		/// Last pose played on fbGroup, so that Update runs an animation only when the social state
		/// actually changes.
		/// </summary>
		enum FBGroupStatus
		{
			Disconnected,
			Connecting,
			Connected
		}

		/// <summary>
		/// Set once the UpdateForcer dialog has been opened, so that Update opens it at most once
		/// per menu instance.
		/// </summary>
		private bool forceUpdateDialogActivated;

		/// <summary>
		/// Becomes true as soon as a play or city transition starts; later clicks, key presses and
		/// error alerts are then ignored.
		/// </summary>
		bool closing = false;
		/// <summary>
		/// Records whether BundleDownloadFinished is installed on the city bundles, so it is
		/// installed once and removed in Close only if it was set.
		/// </summary>
		bool bundleDownloadCallbacksSet = false;

		Widget fbGroup = null;
		FBGroupStatus fbStatus = FBGroupStatus.Disconnected;

		/// <summary>
		/// Toggled from the cheats menu; makes both the constructor and Update treat the user as
		/// connected.
		/// </summary>
		bool simulateConnected = false;

		ScreensAndDialogs.SceneElements.AvatarElement avatarElement;

		/// <summary>
		/// The constructor picks a static pose for the Facebook panel, while Update plays
		/// transition animations for later changes.
		/// </summary>
		public MainMenu() : base("Shell/MainMenu", "Show", Layer.Screen, false, City.Sydney)
		{
			fbGroup = Root.TryFind<Widget>("BtnFBGroup");
			Root.Find<SimpleText>("TapToGummy").OverflowMode = TextOverflowMode.Minify;
			Root["BtnOptions"].Clicked = () => new Options(true);
			Root["BtnPlay"].Clicked = PlayClicked;
			Root.SafeClicked("BtnFacebookLoggedOut", The.SocialManager.ShowLoginOrStatusDialog);
			Root.SafeClicked("BtnFacebookLoggedIn", The.SocialManager.ShowLoginOrStatusDialog);
			// The welcome-back voice plays only once: the flag is cleared here and the line is
			// played after a 0.5 second timer.
			if (The.ApplicationData.playWelcomeBack) {
				The.ApplicationData.playWelcomeBack = false;
				tasks.Add (Toolbox.Timer(0.5f, delegate () { The.SoundManager.PlayVoice ("WelcomeBack", false, 2.0f); } ));
			}
			The.SoundManager.PlayMusic ("Theme");
			avatarElement = new ScreensAndDialogs.SceneElements.AvatarElement (Root ["Avatar"], The.Progress);
			avatarElement.SetCurrentUserAvatar ();
			RemoteStorage.CanShowPopups = true;
			The.SocialManager.CheckFacebookStaleness();
			Toolbox.LogCustomPlacement("mainmenu_shown");
			if (fbGroup != null) {
				fbGroup.Find<SimpleText> ("UserName").OverflowMode = TextOverflowMode.Minify;
				// Needs a loaded avatar texture to show Connected at once; otherwise the panel
				// stays in Connecting or Disconnected until Update sees the connection.
				if (The.SocialManager.IsConnected && The.SocialDatabase.Me.AvatarTextureLoaded || simulateConnected) {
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
				The.SocialManager.LoginGameServer ();
			}
			// Update runs every frame from here on, and RecreateScreen runs whenever the language
			// changes.
			Root.Updating += Update;
			SelectLang.OnLanguageChanged += RecreateScreen;
		}

		/// <summary>
		/// Always returns true, so the back press counts as handled; the game exits only if the
		/// user confirms.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (!closing) {
				var msg = "[2449]Exit from game placeholder";
				// The flag is raised only around the call, so this one OnBackPressed reaches the
				// base Android activity and later back presses are routed to the game again.
				Action okHandler = () => {
					Application.CallBaseAndroidActivityOnBackPressed = true;
					ActivityDelegate.Instance.Activity.OnBackPressed();
					Application.CallBaseAndroidActivityOnBackPressed = false;
				};
				new Confirmation (msg, okHandler);
			}
			return true;
		}

		public override void Close()
		{
			// Detaches the shared download callback from every city bundle, so a finished download
			// no longer reports to this closed menu.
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
			Root ["UserName"].Text = The.SocialDatabase.Me.LocalizedName;
			avatarElement.SetCurrentUserAvatar ();
		}

		/// <summary>
		/// Close unsubscribes this instance from OnLanguageChanged before the new menu subscribes,
		/// so each change rebuilds exactly one menu with the new texts.
		/// </summary>
		private void RecreateScreen()
		{
			Close ();
			new MainMenu ();
		}

		void Update (float delta)
		{
			if (fbGroup != null) {
				// Unlike the constructor, a connection counts only once syncing has finished, so
				// the panel can go from Connecting to Connect.
				if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing || simulateConnected) {
					if (fbStatus != FBGroupStatus.Connected) {
						fbGroup.RunAnimation ("Connect");
						FillFacebookInfo ();
						fbStatus = FBGroupStatus.Connected;
					}
				} else if (The.SocialManager.IsSyncing) {
					if (fbStatus != FBGroupStatus.Connecting) {
						fbGroup.RunAnimation ("Connecting");
						fbStatus = FBGroupStatus.Connecting;
					}
				} else if (fbStatus != FBGroupStatus.Disconnected) {
					fbGroup.RunAnimation (fbStatus == FBGroupStatus.Connected ? "Disconnect" : "Disconnected");
					fbStatus = FBGroupStatus.Disconnected;
				}
			}
			if (WasCheatsHotSpotClicked ()) {
				ShowCheatsMenu ();
			}
			if (Globals.CheatsEnabled) {
				if(Root.Input.WasKeyPressed(Key.Z))
				{
					TryLoadCity(City.Havana);
				}
				if(Root.Input.WasKeyPressed(Key.F))
				{
					TryLoadCity(City.Tokyo);
				}
				if(Root.Input.WasKeyPressed(Key.E) && !Root.Input.IsKeyPressed(Key.Control))
				{
					TryLoadCity(City.SanFrancisco);
				}
				if(Root.Input.WasKeyPressed(Key.Tilde))
				{
					TryLoadCity(City.NewYork);
				}
				if(Root.Input.WasKeyPressed(Key.B))
				{
					TryLoadCity(City.Paris);
				}
				if(Root.Input.WasKeyPressed(Key.QuoteLeft))
				{
					TryLoadCity(City.London);
				}
				if(Root.Input.WasKeyPressed(Key.D))
				{
					TryLoadCity(City.Rome);
				}
				if(Root.Input.WasKeyPressed(Key.T))
				{
					TryLoadCity(City.Berlin);
				}
				if(Root.Input.WasKeyPressed(Key.A))
				{
					TryLoadCity(City.NewOrleans);
				}
				if(Root.Input.WasKeyPressed(Key.S))
				{
					TryLoadCity(City.Barcelona);
				}
				if(Root.Input.WasKeyPressed(Key.Z))
				{
					TryLoadCity(City.Shanghai);
				}
				if(Root.Input.WasKeyPressed(Key.Y))
				{
					TryLoadCity(City.LosAngeles);
				}
				if(Root.Input.WasKeyPressed(Key.W))
				{
					TryLoadCity(City.Seoul);
				}
				// Opens a city picker; a null result means it was dismissed and nothing loads.
				if(Root.Input.WasKeyPressed(Key.Number3))
				{
					new CitySelector(delegate (City? city) {
						if (city.HasValue) {
							TryLoadCity(city.Value);
						}
					});
				}
				if(Root.Input.WasKeyPressed(Key.I))
				{
					new WheelOfFortuneFree(Purchases.CoinPacksProductIds[0], null);
				}
			}
			// Cycles through the device's profiles: the stored profile names plus the current
			// owner are sorted, and the next one after the owner becomes current.
			if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Key.Number5) && The.ApplicationData.ProfilesDB.Count > 0)
			{
				var usernames = new List<string>();
				foreach (var item in The.ApplicationData.ProfilesDB)
				{
					usernames.Add(item.Key);
				}
				usernames.Add(The.ApplicationData.ProgressOwner);
				usernames.Sort();
				var possition = usernames.IndexOf(The.ApplicationData.ProgressOwner);
				// Wraps at the end: with sorted names a, b, c and owner c, the index goes 2 → 3 →
				// 0, so a becomes current with a fresh progress.
				possition++;
				if (possition >= usernames.Count)
				{
					possition = 0;
				}
				The.ApplicationData.SwitchProgress(usernames[possition], NewProgressAction.MakeFresh);
			}
			// Logs the profile list with the current owner numbered 1 and the stored profiles from
			// 2 on, so the total is the stored count plus one.
			if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Key.F2))
			{
				Logger.Write("Total users on this device: {0}", The.ApplicationData.ProfilesDB.Count + 1);
				Logger.Write("1: {0} (current)", The.ApplicationData.ProgressOwner);
				var count = 2;
				foreach (var item in The.ApplicationData.ProfilesDB)
				{
					Logger.Write("{0}: {1}", count, item.Key);
					count++;
				}
			}
			// Opens the forced-update dialog only while this menu is on top and no version check
			// is running.
			if (!closing && !forceUpdateDialogActivated && IsTopDialog() && !UpdateForcer.IsCheckInProgress() && UpdateForcer.IsGameLocked())
			{
				forceUpdateDialogActivated = true;
				new UpdateForcer(false);
			}
			if (!closing && IsTopDialog ()) {
				CarnivalNotSupportedDialog.ShowIfNeeded ();
			}
		}

		void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			// An empty or null current language is shown and requested as "EN".
			string lang = String.IsNullOrEmpty (AssetsBundle.CurrentLanguage) ? "EN" : AssetsBundle.CurrentLanguage;
			var main = menu.Section("Main");
			main.Item("Reset progress", () => {
				The.ApplicationData.Progress = new GameProgress();
				The.ApplicationData.Progress.Init();
			});
			main.Item("Reset tutorials", () => {
				The.Progress.ShownTutorials.Clear();
			});
			main.Item("Select Language", () => {
				new SelectLang(null, 0, false);
			});
			// Downloads a dictionary for the current language and applies it; on success it raises
			// OnLanguageChanged, which also rebuilds this menu through RecreateScreen.
			main.Item("Load external dictionary (" + lang + ")", () => {
				string url = "https://qa-dictionary.example/php301/get.php?p=GummyDrop&l=" + lang ;
				string[] urls = { url };
				var dialog = new DownloadingDialog(urls);
				dialog.Finished += delegate(Exception error) {
					if (error != null) {
						new AlertDialog(error.Message);
					} else {
						var data = dialog.Results[0];
						// Rewinds the downloaded stream to its start before the dictionary is read
						// from it.
						data.Seek(0, System.IO.SeekOrigin.Begin);
						int changedStrings;
						The.Application.ApplyDictionary(data, out changedStrings);
						SelectLang.OnLanguageChanged.SafeInvoke();
						new AlertDialog(string.Format("Loaded {0} entries", Localization.Dictionary.Count) + string.Format("\n\n{0} changes", changedStrings));
					}
				};
			});
			// Item labels are built once when the menu opens, so a toggle's label shows the state
			// at that moment; this toggle rebuilds the main menu to match the new mode.
			main.Item((The.Application.ChinaGameMode) ? "Disable China mode" : "Enable China mode", () => {
				The.Application.ChinaGameMode = !The.Application.ChinaGameMode;
				Close();
				new MainMenu();
			});
			main.Item((The.Application.InfiniteLotteryTicketsCheat) ? "Disable Infinite Lottery" : "Enable Infinite Lottery", () => {
				The.Application.InfiniteLotteryTicketsCheat = !The.Application.InfiniteLotteryTicketsCheat;
			});
			main.Item((The.Config.DailyRewardEnabled == 1) ? "Disable Daily Reward" : "Enable Daily Reward", () => {
				The.Config.DailyRewardEnabled = The.Config.DailyRewardEnabled == 1 ? 0 : 1;
			});
			main.Item("Clear DLC cache", () => {
				DLCBundles.ClearCache();
			});
			main.Item("Delete downloaded configs", () => {
				CfgManager.DeleteDownloadedConfigs();
			});
			main.Item("Simulate authorizing", () => {
				simulateConnected = !simulateConnected;
			});
			main.Item("Crash", () => {
				Node crashNode = null;
				crashNode.Id = "Crash";
			});
			main.Item(DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (192.168.0.64)", () => {
				DLCBundle.UseLocalServer ^= true;
			});
			main.Item((The.Progress.KnownTimeShifter) ? "Disable KnownTimeShifter" : "Enable KnownTimeShifter", () => {
				The.Progress.KnownTimeShifter = !The.Progress.KnownTimeShifter;
			});
			// Hides the menu frame while the sandbox is open and restores it with the theme music
			// on close; this happens only when the sandbox opened and Root is a DialogFrame.
			main.Item("Levels Sandbox", () => {
				var sandbox = LevelsSandbox.Open();
				if (sandbox != null && Root is DialogFrame) {
					(Root as DialogFrame).Hidden = true;
					sandbox.Closed += delegate () {
						(Root as DialogFrame).Hidden = false;
						The.SoundManager.PlayMusic("Theme");
					};
				}
			});
			main.Item("Levels Bot", () => {
				var bot = LevelsBotDialog.Open();
				if (bot != null && Root is DialogFrame) {
					(Root as DialogFrame).Hidden = true;
					bot.Closed += delegate () {
						(Root as DialogFrame).Hidden = false;
						The.SoundManager.PlayMusic("Theme");
					};
				}
			});
			var achievements = menu.Section("Achievements");
			achievements.Item("Reset", () => {
				Achievements.ResetAchievements();
			});
			achievements.Item("Report Maritime Bell 50%", () => {
				Achievements.ReportAchievement(Achievements.SydneyCoinAchievementsIds[0], 50);
			});
			achievements.Item("Report Maritime Bell 100%", () => {
				Achievements.ReportAchievement(Achievements.SydneyCoinAchievementsIds[0], 100);
			});
			achievements.Item("Report Late Bloomer 50%", () => {
				Achievements.ReportAchievement(Achievements.TokyoCoinAchievementsIds[0], 50);
			});
			achievements.Item("Report Late Bloomer 100%", () => {
				Achievements.ReportAchievement(Achievements.TokyoCoinAchievementsIds[0], 100);
			});
			var tools = menu.Section("Tools");
			tools.Item("Fill disk space", () => {
				Utility.FillDiskSpace();
			});
			// Read once when the menu is built; when it is greater than 0 the label shows the
			// formatted size that will be freed.
			long space = Utility.GetFilledDiskSpace();
			tools.Item(space > 0 ? String.Format("Free disk space ({0})", space.FormatBytes()) : "Free disk space", () => {
				Utility.FreeDiskSpace();
			});

			var cityMenu = menu.Section("Open city");
			var cityMenuPostfix = menu.Section("Open city and complete previous");
			foreach (City city in Toolbox.GetEnumValues<City>()) {
				// A copy per loop pass so that each lambda keeps its own city value.
				var cityCopy = city;
				CreateCityMenuItem(cityMenu, city, () => TryLoadCity(cityCopy));
				CreateCityMenuItem(cityMenuPostfix, city, () => LoadCityAndCompleteAllPrevious(cityCopy));
			}
 
			var promoCheats = menu.Section("Promo cheats");

			promoCheats.Item("Reset seven day promo status", () => {
				The.Progress.IsSevenDayPromoClaimed = false;
				The.ApplicationData.Save();
				RewardDialogs.VacationTicketReward.IsShownInThisSession = false;
			});

			promoCheats.Item("Drop VIP status", () => {
				The.Progress.HonoraryCitizen = false;
				The.ApplicationData.Save();
			});

			promoCheats.Item("Show VIP reward dialog", () => {
				new HonoraryCitizenReward();
			});
			
			main.Item("Show AppData path", () => {
				new AlertDialog(ApplicationData.GetDataFilePath());
			});

			main.Item("Spam notifications", SpamNotifications);

			Toolbox.AddDebugInfoMenu(menu);

			menu.Show();
		}

		/// <summary>
		/// Runs the spam as a task on Root, so it keeps going after the cheats menu closes.
		/// </summary>
		void SpamNotifications()
		{
			Root.Tasks.Add(SpamNotificationsTask);
		}

		/// <summary>
		/// Cancels all pending notifications, then schedules ten with ids 100 to 109, five seconds
		/// apart, while a LockingFrame on The.World is held for the whole loop.
		/// </summary>
		static IEnumerator<object> SpamNotificationsTask()
		{
			LocalNotifications.CancelAll();
			using (new LockingFrame(The.World)) {
				for (int i = 0; i < 10; i++) {
					string message = "Message number " + i + ". ";
					// Three doublings give eight copies of the base text, for example "Message
					// number 0. " repeated eight times.
					for (int j = 0; j < 3; j++) {
						message += message;
					}
					LocalNotifications.ScheduleNotification(message, 0, 100 + i);
					yield return 5f;
				}
			}
		}

		/// <summary>
		/// The label is refreshed every frame so download progress shows live; the per-item handler
		/// is removed when the menu hides.
		/// </summary>
		void CreateCityMenuItem(RainbowDash.Section s, City city, Action activated = null)
		{
			// A downloading bundle shows, for example, "Tokyo (downloading 40%)"; a city with no
			// bundle or an installed one shows just its id; an uninstalled one gets "  -" after
			// the id.
			Func<string> GetCityText = () => (city.GetBundle() != null && city.GetBundle().Downloading) ?
				string.Format("{0} (downloading {1}%)", city.Id(), city.GetBundle().Progress) : (
					(city.GetBundle() == null || city.GetBundle().Installed) ? city.Id() : (city.Id() + "  -"));
			var item = s.Item(GetCityText.Invoke(), activated);
			var itemUpdateHandler = new UpdateHandler((delta) => item.Text = GetCityText.Invoke());
			Root.Updating += itemUpdateHandler;
			s.Menu.Hidden += () => Root.Updating -= itemUpdateHandler;
		}

		/// <summary>
		/// Shows an alert only when a download failed with an exception and the menu is not
		/// closing; a failure with no exception produces no alert.
		/// </summary>
		void BundleDownloadFinished(bool cancelled, Exception error, HttpStatusCode status)
		{
			if (error != null && !closing) {
				string errorMsg = error.Message;
				errorMsg = errorMsg.Replace("/", "/\u2028");
				errorMsg = errorMsg.Replace("\\", "\\\u2028");
				new AlertDialog("Error downloading city: " + errorMsg);
			}
		}

		/// <summary>
		/// Returns true only when the bundle is attached and ready. While it is downloading, it
		/// returns false without starting another download.
		/// </summary>
		static bool CheckBundle(DLCBundle bundle, string title, string size)
		{
			if (bundle.Downloading) {
				return false;
			}
			// A missing bundle never loads at once: a partial download resumes straight away,
			// while a new one first asks through NeedDownload, showing its size.
			if (!bundle.Attach()) {
				Action doDownload = () => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog(false, Layer.Alert);
					} else {
						bundle.StartDownload(false);
					}
				};
				if (bundle.PartiallyDownloaded) {
					doDownload();
				} else {
					new NeedDownload(title, size, doDownload);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Cities without a bundle are always loadable.
		/// </summary>
		static bool CheckBundle(City city)
		{
			if (city.GetBundle() != null) {
				return CheckBundle (city.GetBundle (), 
					city.GetLocalizationName(), city.GetBundleSize().ToString());
			}
			return true;
		}

		/// <summary>
		/// Marks every earlier city in enum order as complete with the cheat, skipping LasVegas and
		/// event cities, then loads the chosen city.
		/// </summary>
		void LoadCityAndCompleteAllPrevious(City city)
		{
			var values = (City[])Enum.GetValues(typeof(City));
			// Stops at the first value not less than the target; this relies on the target being
			// one of the enum's values, and Enum.GetValues returns them in ascending order.
			for (var i = 0; values[i] < city; i++)
			{
				if (values[i] != City.LasVegas && !values[i].IsEventCity())
					CityTools.CheatComplete(values[i], The.Progress);
			}
			TryLoadCity (city);
		}

		/// <summary>
		/// Does nothing once a transition has started. When the bundle is ready it closes the menu
		/// through MapLoader's callback; otherwise it hooks the error callback for the download
		/// that CheckBundle may have started.
		/// </summary>
		void TryLoadCity(City city)
		{
			if (!closing) {
				if (CheckBundle (city)) {
					closing = true;
					// Marks the map as entered by a cheat; every path through TryLoadCity,
					// including the Play button's Sydney route, goes through here.
					ScreensAndDialogs.Map.Map.EnteredWithACheat = true;
					new MapLoader (city, Close);
				} else {
					if (!bundleDownloadCallbacksSet) {
						SetCitiesDownloadCallback (BundleDownloadFinished);
						bundleDownloadCallbacksSet = true;
					}
				}
			}
		}

		static void SetCitiesDownloadCallback (FileDownloader.DownloadCallback callback)
		{
			foreach (City city in Toolbox.GetEnumValues<City>()) {
				if (city.GetBundle () != null) {
					city.GetBundle ().DownloadCompletionCallback = callback;
				}
			}
		}

		void CheatSetLanguage(string lang)
		{
			The.Application.SetLanguage(lang);
			Close();
			new MainMenu();
		}
		
		void OnBtnExitClick()
		{
		}
		
		/// <summary>
		/// A returning player, a passport holder, or someone who has finished Sydney goes to the
		/// global map with a crossfade. A first-session player goes straight into the Sydney map.
		/// </summary>
		void PlayClicked()
		{
			if (!closing) {
				closing = true;
				if (Toolbox.IsPassportAvailable() || The.Progress.GetCityData(City.Sydney).IsCityCompleted() || !The.ApplicationData.FirstSession) {
					new ScreenCrossfade(delegate {
						Close();
						new GlobalMap(true, true);
					});
				} else {
					new MapLoader(City.Sydney, delegate {
						Close();
					}, null);
				}
			}
		}
	}
}
