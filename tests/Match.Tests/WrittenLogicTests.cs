using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Match.ScreensAndDialogs.Map;
using Xunit;

namespace Match.Tests
{
	// Shop prices and the casino save on the game's globals as the start makes them. The board tests boot the same
	// globals, so these run in their collection, never beside them.
	[Collection("Test collection for Match.Tests.BoardPlayTests")]
	public class WrittenLogicTests
	{
		// The globals as the board tests make them (the app, an empty profile, the shipped config, the events), once.
		static void Boot() => typeof(BoardPlayTests).GetMethod("Boot", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

		[Fact]
		public void StorePricesReachTheProductsAndThePayerTier()
		{
			Boot();
			Purchases.Register();
			// The store answers each product that Register asked for, as BFGPurchaseManager passes it on.
			var priceUpdated = (ProductPriceUpdatedHandler)typeof(BFGPurchaseManager)
				.GetField(nameof(BFGPurchaseManager.ProductPriceUpdated), BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			foreach (var id in BFGPurchaseManager.GetRegisteredProducts()) {
				priceUpdated(id, "4,99\u00A0₽", "RUB", 4.99);
			}

			Assert.Equal("4,99 RUB", Purchases.TravelPassPremium.GetPrice());
			Assert.Equal("4,99 RUB", Purchases.IslandPearlIds[0].GetPrice());
			The.Progress.RealMoneySpent["RUB"] = 20;
			The.Progress.LastPurchaseTime = DateTime.Now;
			Assert.Equal(2, The.Progress.GetPayerTier());
		}

		[Fact]
		public void CasinoProgressSurvivesTheSave()
		{
			Boot();
			var data = The.ApplicationData;
			data.LVKB00Data.LastJackPot = 700;
			data.LVKB00Data.PendingReward = new LasVegas.LVReward { Hats = 2 };
			data.LVKB00Data.SeenScreen1Tutorial = true;
			data.LVKB01Data.HasSeenTutorial = true;
			data.LasVegasData.LastVisitedKBIdx = 1;
			The.Progress.LVKB01Data.CurrentJackpotValue = 500;
			The.Progress.LVKB00Data.JackpotClaimed = true;

			// Written and read back as the save does once the config has turned the Yuzu save on (the default); in
			// memory, as the starts that tests run share the save folder.
			var stream = new MemoryStream();
			The.Persistence.WriteToStream(stream, data, Lime.Persistence.Format.Yuzu);
			stream.Position = 0;
			var loaded = The.Persistence.ReadFromStream<ApplicationData>(stream);
			Assert.Equal(700, loaded.LVKB00Data.LastJackPot);
			Assert.Equal(2, loaded.LVKB00Data.PendingReward.Hats);
			Assert.True(loaded.LVKB00Data.SeenScreen1Tutorial);
			Assert.True(loaded.LVKB01Data.HasSeenTutorial);
			Assert.Equal(new[] { 0, 0, 0 }, loaded.LVKB01Data.MissionsProgress);
			Assert.Equal(1, loaded.LasVegasData.LastVisitedKBIdx);
			Assert.Equal(500, loaded.Progress.LVKB01Data.CurrentJackpotValue);
			Assert.True(loaded.Progress.LVKB00Data.JackpotClaimed);
		}

		// A city's quest asks, in its first text, at the level where its character stands (the widget "LevelN-Collectible"):
		// the quests are the map's own (private) classes, whose texts need no map around them.
		[Theory]
		[InlineData(typeof(AbuDhabi))]
		[InlineData(typeof(BuenosAires))]
		[InlineData(typeof(GardenParty))]
		[InlineData(typeof(GardenParty2024))]
		[InlineData(typeof(Milan))]
		[InlineData(typeof(Vladivostok))]
		public void QuestTextsAskAtTheirCharactersLevel(Type map)
		{
			foreach (var type in map.GetNestedTypes(BindingFlags.NonPublic)) {
				if (type.IsSubclassOf(typeof(Map.BasicCollectible))) {
					var quest = (Map.BasicCollectible)RuntimeHelpers.GetUninitializedObject(type);
					var level = quest.CharacterRootWidgetName.Replace("Level", "").Replace("-Collectible", "");
					Assert.EndsWith(" at level " + level, quest.InitialString);
				}
			}
		}

		// A profile that the php server sends but that doesn't decompress ("Load profile from php server") is not applied:
		// the profile in hand stays.
		[Fact]
		public void UndecodableServerProfileIsNotApplied()
		{
			Boot();
			var http = GameHttpClient.Instance;
			var client = http.Client;
			http.Client = new System.Net.Http.HttpClient(new Reply());
			var progress = The.Progress;
			var tasks = new Lime.TaskList();
			tasks.Add((IEnumerator<object>)typeof(WELRARIOBrainCloudWrapper).GetMethod("hcv", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
			for (var i = 0; i < 200 && tasks.Count > 0; i++) {
				System.Threading.Thread.Sleep(10);
				tasks.Update(0.1f);
			}
			http.Client = client;
			Assert.Same(progress, The.Progress);
		}

		// A power-up that the won level has presented (NormalLevelTracker sets it presented) is not presented again.
		[Theory]
		[InlineData(PowerUpType.FrozenTime)]
		[InlineData(PowerUpType.BombFreeze)]
		public void PresentedPowerUpIsNotPresentedAgain(PowerUpType type)
		{
			Boot();
			var progress = new GameProgress();
			type.SetPresented(true, progress);
			Assert.False(type.CanPresent(progress));
		}

		class Reply : System.Net.Http.HttpMessageHandler
		{
			protected override System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request,
				System.Threading.CancellationToken token) =>
				System.Threading.Tasks.Task.FromResult(new System.Net.Http.HttpResponseMessage { Content = new System.Net.Http.StringContent("not a profile") });
		}

		// The passport's download dialog, opened once the passport is there, closes at once and leaves no handler on the
		// passport manager to fire on it.
		[Fact]
		public void PassportDownloadDialogClosedAtOnceLeavesNoHandler()
		{
			Boot();
			var dialog = new Passport.PassportDownloadProgressDialog(new PassportParams());
			Assert.True(dialog.IsClosed);
			Assert.Null(typeof(Passport.PassportManager).GetField("StatusChanged", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(Passport.PassportManager.Instance));
		}

		// The travel jar's cohort is the last character of the player's id (Toolbox.GetRaveID): with the jar's ranges made due
		// by config, a QA id saved with the app data puts the player in it; with no id, no config makes it due.
		[Fact]
		public void TravelJarCohortFollowsTheSavedId()
		{
			Boot();
			var config = The.Config;
			var level = The.Progress.TotalLevelsCompleted;
			config.TravelJarLevelRange = new LevelUnlockRange { InitialLevel = level, LastLevel = level + 10 };
			config.TravelJarNonPayersCohorts = new[] { 'F' };
			config.TravelJarShowToNonPayer = 1;
			var time = TimeServer.GetTime();
			config.TravelJarUnlockRange = new UnlockRange { Begin = time, End = time.AddDays(5) };

			The.ApplicationData.FakeRaveId = "QA00F";
			Assert.True(The.EventManager.TravelJar.IsEnabled());
			The.ApplicationData.FakeRaveId = null;
			Assert.False(The.EventManager.TravelJar.IsEnabled());
		}

		// A clip at pitch 2 adds half its samples (1000 mono give 500, doubled to stereo), not its full length.
		[Fact]
		public void WaveFileAddsAHigherPitchedClipAtItsShortenedLength()
		{
			var wave = new WaveFile();
			wave.AddFromArray(new short[1000], true, 44100, 0, 1, 2, 0);
			Assert.Equal(1000, wave.Duration * 88200, 3);
		}

		// A long clip at pitch 0.5 adds twice its samples (100000 mono give 199998, doubled to stereo).
		[Fact]
		public void WaveFileAddsALongLowerPitchedClipAtItsLengthenedLength()
		{
			var wave = new WaveFile();
			wave.AddFromArray(new short[100000], true, 44100, 0, 1, 0.5f, 0);
			Assert.Equal(399996, wave.Duration * 88200, 3);
		}

		// A clip added twice at half volume mixes to its full volume: the first add leaves the caller's array as it was.
		[Fact]
		public void WaveFileLeavesTheCallersClipAsItWas()
		{
			var clip = new short[] { 100, 200 };
			var wave = new WaveFile();
			wave.AddFromArray(clip, true, 44100, 0, 0.5f, 1, 0);
			wave.AddFromArray(clip, true, 44100, 0, 0.5f, 1, 0);
			Assert.Equal(new short[] { 100, 200 }, clip);
			Assert.Equal(new short[] { 100, 100, 200, 200 }, wave.SavePCM());
		}

		// A 22050 Hz clip doubles to 44100 Hz with its last sample held, not with what an earlier clip left in the scratch.
		[Fact]
		public void WaveFileHoldsTheLastSampleOfAResampledClip()
		{
			new WaveFile().AddFromArray(new short[] { 1000, 1000, 1000, 1000 }, true, 44100, 0, 1, 1, 0);
			var wave = new WaveFile();
			wave.AddFromArray(new short[] { 100, 300 }, true, 22050, 0, 1, 1, 0);
			Assert.Equal(new short[] { 100, 100, 200, 200, 300, 300, 300, 300 }, wave.SavePCM());
		}

		// Stereo clips are resampled and pitched frame by frame: left samples stay apart from right ones.
		[Fact]
		public void WaveFileResamplesAStereoClipChannelByChannel()
		{
			var wave = new WaveFile();
			wave.AddFromArray(new short[] { 100, -100, 300, -300 }, false, 22050, 0, 1, 1, 0);
			Assert.Equal(new short[] { 100, -100, 200, -200, 300, -300, 300, -300 }, wave.SavePCM());
		}

		[Fact]
		public void WaveFilePitchesAStereoClipChannelByChannel()
		{
			var wave = new WaveFile();
			wave.AddFromArray(new short[] { 100, -100, 300, -300 }, false, 44100, 0, 1, 0.5f, 0);
			Assert.Equal(new short[] { 100, -100, 200, -200 }, wave.SavePCM());
		}

		// A clip starts at the frame its time falls in, so its left sample lands in a left slot.
		[Fact]
		public void WaveFileStartsAClipOnAWholeFrame()
		{
			var wave = new WaveFile();
			wave.AddFromArray(new short[] { 100, -100 }, false, 44100, 1.6 / 44100, 1, 1, 0);
			Assert.Equal(new short[] { 0, 0, 100, -100 }, wave.SavePCM());
		}

		// A buffer that the audio system fills while the recorder runs reaches the recorded track (1000 mono give 2000).
		[Fact]
		public void AudioRecorderRecordsTheBuffersThatPlay()
		{
			var recorder = new AudioRecorder();
			recorder.Start(System.Diagnostics.Stopwatch.StartNew());
			var samples = new short[1000];
			Array.Fill(samples, (short)7);
			var handle = System.Runtime.InteropServices.GCHandle.Alloc(samples, System.Runtime.InteropServices.GCHandleType.Pinned);
			var fill = (Delegate)typeof(Lime.PlatformAudioSystem).GetField("OnFillBuffer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			fill?.DynamicInvoke(0, 0, OpenTK.Audio.OpenAL.ALFormat.Mono16, handle.AddrOfPinnedObject(), 2000, 44100, 1000, 2, 1f, 1f, 0f);
			handle.Free();
			for (var finish = recorder.Finish(); finish.MoveNext();) {
				System.Threading.Thread.Sleep(1);
			}
			Assert.Equal(2000, Array.FindAll(recorder.Result.SavePCM(), s => s == 7).Length);
		}

		// A chest bonus of Sunshine power-ups adds to the Sunshine count, as the other power-ups' bonuses do.
		[Fact]
		public void SunshineChestBonusAddsToTheSunshineCount()
		{
			var progress = new GameProgress();
			new PowerUpChestBonus { Type = PowerUpType.Sunshine, Amount = 2 }.Apply(null, progress);
			Assert.Equal(2, progress.PowerUpSunshineCount);
		}

		// A frame presenter handed to the editor helper frames the edited text.
		[Fact]
		public void EditorHelperKeepsTheFramePresenter()
		{
			var text = new Lime.SimpleText();
			var frame = new EditorHelper.BorderedFramePresenter(Lime.Color4.White, Lime.Color4.Black);
			EditorHelper.Create(text, 20, frame);
			Assert.Contains(frame, text.CompoundPresenter);
		}

		// Buying the travel pass completes its first stage even with too few points for it (the points go below zero), so
		// the purchase is applied whole: the pass is premium and the first stage's premium branch is claimed.
		[Fact]
		public void TravelPassBoughtWithoutPointsCompletesItsFirstStage()
		{
			Boot();
			var pass = The.EventManager.TravelPass;
			var saved = The.Progress.TravelPassProgress;
			The.Progress.TravelPassProgress = new Events.TravelPass.Progress {
				StageProgresses = { new Events.TravelPass.StageProgress { Threshold = 5 }, new Events.TravelPass.StageProgress { Threshold = 5 } }
			};

			Assert.True(pass.Purchased(Events.TravelPass.PassLevel.Premium));
			Assert.Equal(1, pass.Progress.StageIndex);
			Assert.Equal(-5, pass.PassPoints);
			Assert.True(pass.GetStage(0).PremiumBranch.IsClaimed);
			The.Progress.TravelPassProgress = saved;
		}

		// A non-payer whom the daily reward ad's (or the refill lives ad's) config limits is held to the non-payers' daily views
		// and cooldown, as the level gate already follows payer status.
		[Fact]
		public void DailyRewardAdHoldsNonPayersToTheirOwnLimits()
		{
			Boot();
			var config = The.Config;
			var saved = (config.RewardedVideoDailyRewardShouldLimitNonPayers, config.RewardedVideoRefillLivesShouldLimitNonPayers,
				config.NonPayersRewardedVideoMinLevelCompleted, config.NonPayersRewardedVideoViewsPerDay, config.NonPayersRewardedVideoMinTimeBetweenViews);
			config.RewardedVideoDailyRewardShouldLimitNonPayers = true;
			config.RewardedVideoRefillLivesShouldLimitNonPayers = true;
			config.NonPayersRewardedVideoMinLevelCompleted = 0;
			config.NonPayersRewardedVideoViewsPerDay = config.PayersRewardedVideoViewsPerDay - 1;
			config.NonPayersRewardedVideoMinTimeBetweenViews = config.PayersRewardedVideoMinTimeBetweenViews + 600;
			The.Progress.NumTransactions = 0;
			foreach (var location in new[] { Advertisement.AdvertisementLocation.DailyReward, Advertisement.AdvertisementLocation.RefillLives }) {
				var ad = Advertisement.AdvertisementManager.Instance.GetAdvertisement(location);
				The.Progress.VideoAdsData[ad.Location] = new AdvertisementData { SeenTodayCount = config.NonPayersRewardedVideoViewsPerDay };

				Assert.True(ad.IsRestricted(out var reason));
				Assert.StartsWith("Maximum views per day reached", reason);
				The.Progress.VideoAdsData[ad.Location] = new AdvertisementData { LastSeenDateTime = TimeServer.GetTime() };
				Assert.True(ad.GetCooldown() > config.PayersRewardedVideoMinTimeBetweenViews);
				The.Progress.VideoAdsData.Remove(ad.Location);
			}
			(config.RewardedVideoDailyRewardShouldLimitNonPayers, config.RewardedVideoRefillLivesShouldLimitNonPayers,
				config.NonPayersRewardedVideoMinLevelCompleted, config.NonPayersRewardedVideoViewsPerDay, config.NonPayersRewardedVideoMinTimeBetweenViews) = saved;
		}

		// A pack whose store price is still blank when the in-level shop popup or the shop opens shows the price once the store
		// answers, so its slot leaves "TryToConnect" (where taps are ignored); with no network the popup's slot shows
		// "NotConnected" either way.
		[Fact]
		public void PopupPackSlotShowsAStorePriceThatComesLate()
		{
			Boot();
			const string productId = "popup.late.price.pack";
			var slot = new Lime.Frame();
			slot.Find<Lime.Widget>("PriceGroup");
			var watcher = typeof(CIAP.CIAPPopup).GetMethod("PriceWatcher", BindingFlags.NonPublic | BindingFlags.Static);
			slot.Tasks.Add((IEnumerator<object>)watcher.Invoke(null, new object[] { slot, productId }));
			// The shop's slot likewise, with the network that the shop saw on opening.
			var shop = RuntimeHelpers.GetUninitializedObject(typeof(ShopCompact));
			typeof(ShopCompact).GetField("isNetworkAvailable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(shop, true);
			var shopSlot = new Lime.Frame();
			shopSlot.Find<Lime.Widget>("PriceGroup");
			shopSlot.Tasks.Add((IEnumerator<object>)typeof(ShopCompact).GetMethod("PriceWatcher", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(shop, new object[] { shopSlot, productId }));
			slot.Update(0);
			shopSlot.Update(0);
			var priceUpdated = (ProductPriceUpdatedHandler)typeof(BFGPurchaseManager)
				.GetField(nameof(BFGPurchaseManager.ProductPriceUpdated), BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			priceUpdated(productId, "1,99", "EUR", 1.99);
			for (var i = 0; i < 3; i++) {
				slot.Update(1);
				shopSlot.Update(1);
			}

			Assert.Equal(Toolbox.IsNetworkAvailable() ? "Connected" : "NotConnected", slot["PriceGroup"].CurrentAnimation);
			Assert.Equal("1,99", ((Lime.IText)shopSlot["PriceGroup"]["Price"]).Text);
		}

		// Accepting a gift over the map raises its panels above the inbox, then gives each its own layer back.
		[Fact]
		public void InboxAcceptingOverTheMapGivesThePanelsTheirLayersBack()
		{
			var map = (Map)RuntimeHelpers.GetUninitializedObject(typeof(AbuDhabi));
			var inbox = (Inbox)RuntimeHelpers.GetUninitializedObject(typeof(Inbox));
			typeof(Dialog).GetProperty("Root").SetValue(map, new Lime.Frame());
			typeof(Dialog).GetProperty("Root").SetValue(inbox, new Lime.Frame());
			typeof(Inbox).GetField("map", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(inbox, map);
			map.Root["FlyingResources"].Layer = 1;
			map.Root["ResBar"].Layer = 2;
			typeof(Inbox).GetMethod("RunResourceAcceptingAnimation", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(Action) })
				.Invoke(inbox, new object[] { (Action)(() => { }) });
			inbox.Root.DefaultAnimation.Markers["ChangeLayers"].CustomAction();
			inbox.Root.DefaultAnimation.Markers["ChangeLayersBack"].CustomAction();
			Assert.Equal((1, 2), (map.Root["FlyingResources"].Layer, map.Root["ResBar"].Layer));
		}

		// The passport's download dialog, shut with the back key while the download is paused, tells its caller as its close
		// button does.
		[Fact]
		public void PassportDownloadDialogShutByTheBackKeyCallsItsOnClose()
		{
			Boot();
			var closed = false;
			Passport.PassportManager.Instance.Status = Passport.PassportStatus.DownloadingPaused;
			var dialog = new Passport.PassportDownloadProgressDialog(new PassportParams { OnClose = () => closed = true });
			typeof(Dialog).GetMethod("HandleAndroidBackButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
			Passport.PassportManager.Instance.Status = Passport.PassportStatus.Available;
			Assert.True(dialog.IsClosed);
			Assert.True(closed);
		}

		// Once the download ends, the download dialog makes way for the passport, which starts loading.
		[Fact]
		public void PassportDownloadDialogAtTheDownloadsEndLoadsThePassport()
		{
			Boot();
			Passport.PassportManager.Instance.Status = Passport.PassportStatus.Downloading;
			var dialog = new Passport.PassportDownloadProgressDialog(new PassportParams());
			Passport.PassportManager.Instance.Status = Passport.PassportStatus.Available;
			Assert.True(dialog.IsClosed);
			Assert.True(AsyncDialog.AnyCreating);
		}

		// The spline runs every segment with a neighbour on both sides: four points give the one from the second to the
		// third, so the time trial's camera flight (CityMap.ActivationFlowEvents) ends on the box that closes its points.
		[Fact]
		public void SplineMotionRunsItsLastSegment()
		{
			var points = new List<Lime.Vector2> { new Lime.Vector2(0, 0), new Lime.Vector2(1, 0), new Lime.Vector2(2, 0), new Lime.Vector2(2, 0) };
			var passed = new List<int>();
			IEnumerator<object> Follow()
			{
				foreach (var position in new SplineMotion(0.5f, 1f).Move(points, passed.Add)) {
					yield return null;
				}
			}
			var tasks = new Lime.TaskList();
			tasks.Add(Follow());
			for (var i = 0; i < 10; i++) {
				tasks.Update(0.1f);
			}
			Assert.Equal(new[] { 2 }, passed);
		}

		// The island's ticket mania tracker ticks the event every frame: a ticket mania that is due while the island is open
		// (its unscheduled hard-coded run, the island reached) starts, so its began event can follow.
		[Fact]
		public void IslandTrackerStartsADueTicketMania()
		{
			Boot();
			var config = The.Config;
			var saved = (config.BuildYourIslandEnabled, config.TicketManiaEnabled, config.TicketManiaUnlockRange, The.ApplicationData.Progress);
			(config.BuildYourIslandEnabled, config.TicketManiaEnabled, config.TicketManiaUnlockRange) = (true, true, null);
			The.ApplicationData.Progress = new GameProgress();
			The.Progress.GetCityData(City.Sydney).Levels.AddRange(new LevelStats[The.EventManager.BuildYourIsland.Config.LevelsCompletedToUnlock]);
			The.Progress.BuildYourIslandProgress.IsMiniGameCompleted = true;
			var island = RuntimeHelpers.GetUninitializedObject(typeof(BuildYourIsland.IslandMap.IslandMapDialog));
			typeof(BuildYourIsland.IslandMap.BasicIslandMapDialog).GetField("<Event>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(island, The.EventManager.BuildYourIsland);
			var tasks = new Lime.TaskList();
			tasks.Add((IEnumerator<object>)island.GetType().GetMethod("TrackTicketManiaTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(island, null));
			tasks.Update(0.1f);
			var started = The.EventManager.BuildYourIsland.TicketMania.IsActiveByProgress();
			(config.BuildYourIslandEnabled, config.TicketManiaEnabled, config.TicketManiaUnlockRange, The.ApplicationData.Progress) = saved;
			Assert.True(started);
		}

		// Unloading the last boat of the globe's side panel plays its list's "NoBoats", though the boat leaves the list only
		// once its slot has hidden.
		[Fact]
		public void UnloadingTheLastBoatShowsTheEmptyList()
		{
			Boot();
			var map = RuntimeHelpers.GetUninitializedObject(typeof(GlobalMap));
			typeof(Dialog).GetProperty("Root").SetValue(map, new Lime.Frame());
			var boat = Activator.CreateInstance(typeof(GlobalMap).Assembly.GetType("Match.Boat"));
			boat.GetType().GetField("slot").SetValue(boat, new Lime.Frame());
			var boats = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(boat.GetType()));
			boats.Add(boat);
			typeof(GlobalMap).GetField("boats", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(map, boats);
			var panel = new Lime.Frame();
			typeof(GlobalMap).GetMethod("SetupBoatSlot", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(map, new[] { boat, panel });
			((Lime.Widget)boat.GetType().GetField("slot").GetValue(boat))["BtnUnload"].Clicked();
			Assert.Equal("NoBoats", panel["ResCargoList"].CurrentAnimation);
		}

		// The offer wall's manager is made with its platform system (the SDK's stand-in), as the start initializes it:
		// the shop's and the city map's checks are answered by that system (no wall ready), not "No offer wall system".
		[Fact]
		public void OfferWallChecksAreAnsweredByItsSystem()
		{
			The.OfferWallManager.Init();
			Assert.False(The.OfferWallManager.IsOfferWallAvailable(OfferWall.OfferWallLocation.Shop, out var shop));
			Assert.Equal("Shop: not ready", shop);
			The.OfferWallManager.IsOfferWallAvailable(OfferWall.OfferWallLocation.CityMap, out var map);
			Assert.Equal("CityMap: not ready", map);
		}
	}
}
