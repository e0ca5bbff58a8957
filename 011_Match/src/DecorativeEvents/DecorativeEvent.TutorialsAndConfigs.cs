/*
 * Tutorial coroutines, the completed-event dialog, config sources and the reward dialog for a
 * decorative event, all nested in DecorativeEvent. The badge and dialog tutorials follow one
 * pattern: they build a TutorialInfo, show it in a TutorialScene on a layer picked from the host's
 * layer, close it when the dialog or badge hides, and then wait for it to disappear while input or
 * scrolling is held. Each TutorialType flag is read before a tutorial is scheduled and set so that
 * it is not scheduled again. Event settings come either from live remote config
 * (DefaultDecorativeEventConfig) or from fixed values relative to server time (TestConfig).
 * Per-event text and assets come from DecorativeEventStaticConfig, which is loaded from the
 * event's DLC bundle and cached by event name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.DecorativeEvents;
using Match.RewardDialogs.New;
using ProtoBuf;
using ProtoBuf.Meta;
using Yuzu;
using Match.Tutorial;

namespace Match.DecorativeEvents
{
	public partial class DecorativeEvent
    {
		public partial class Badge : EventBadge<DecorativeEvent>
		{
			/// <summary>
			/// Marks both second-spot tutorial types as shown before any waiting, so the flags are
			/// set even if the badge hides before the tutorial appears. Input is limited to
			/// BtnEvent and a click on it closes the tutorial. The LockingFrame is held only while
			/// beforeTutorialTask runs. The BadgeManager scroll lock is then held until the
			/// tutorial disappears. The input scope is released only if the badge is still shown at
			/// the end.
			/// </summary>
			public IEnumerator<object> SecondSpotReadyToBuildTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				var tutorialInfo = GetSecondDecorationTutorialInfo(Root["BtnEvent"]);
				Root["BtnEvent"].Input.RestrictScope();
				// The tutorial goes on TutorialLayer when the badge sits at Level layer or above,
				// and on DialogTutorialLayer otherwise.
				var tutorial = new TutorialScene(tutorialInfo, Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress.EventName));
				Root["BtnEvent"].Clicked += (() => tutorial.Close());
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				TutorialType.DecorativeItemSecondSpot.SetAsShown();
				TutorialType.DecorativeItemSecondSpotFirstTime.SetAsShown();
				using (new LockingFrame(lockingFrameRoot, $"{nameof(SecondSpotReadyToBuildTutorialMonitoringTask)}"))
					yield return beforeTutorialTask;
				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();
				if (Shown)
					Root["BtnEvent"].Input.DerestrictScope();
			}


			/// <summary>
			/// The target point is recomputed in world space through the lambda, and
			/// UpdateHighlightEveryFrame is set, so the pointer follows the button if it moves.
			/// </summary>
			TutorialInfo GetEnoughResToCompleteWholeEventTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetEnoughResToCompleteWholeEventTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Badge,
					ForceInputSource = Root,
					UpdateHighlightEveryFrame = true
				};
			}

			/// <summary>
			/// Same flow as SecondSpotReadyToBuildTutorialMonitoringTask. The only differences are
			/// the message and the shown flag, which is set before the wait starts.
			/// </summary>
			public IEnumerator<object> EnoughResToCompleteWholeEventTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				var btnEvent = Root["BtnEvent"];
				btnEvent.Input.RestrictScope();
				var tutorialInfo = GetEnoughResToCompleteWholeEventTutorialInfo(btnEvent);
				var tutorial = new TutorialScene(tutorialInfo, Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress.EventName));
				btnEvent.Clicked += (() => tutorial.Close());
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				IsEnoughResForCompleteWholeDecorativeEventTutorialShown = true;
				using (new LockingFrame(lockingFrameRoot, $"{nameof(EnoughResToCompleteWholeEventTutorialMonitoringTask)}"))
					yield return beforeTutorialTask;
				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();
				if (Shown)
					btnEvent.Input.DerestrictScope();
			}

			TutorialInfo GetEnoughResToCompleteStageTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetEnoughResToCompleteStageTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Badge,
					ForceInputSource = Root,
					UpdateHighlightEveryFrame = true
				};
			}

			/// <summary>
			/// Unlike the whole-event variant, this one neither restricts BtnEvent input nor closes
			/// on its click. The tutorial closes through its ClickThrough mode or through OnHide,
			/// so there is no input scope to release at the end.
			/// </summary>
			public IEnumerator<object> EnoughResToCompleteStageTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				var btnEvent = Root["BtnEvent"];
				var tutorialInfo = GetEnoughResToCompleteStageTutorialInfo(btnEvent);
				var tutorial = new TutorialScene(tutorialInfo, Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress.EventName));
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				IsEnoughResForCompleteStageDecorativeEventTutorialShown = true;
				using (new LockingFrame(lockingFrameRoot, $"{nameof(EnoughResToCompleteStageTutorialMonitoringTask)}"))
					yield return beforeTutorialTask;
				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();
			}
		}


		/// <summary>
		/// Read-only view of a finished event opened from the passport. Spot types come from
		/// CompletedProgress.StageProgress, which maps stage to spot number to spot type, instead
		/// of live progress.
		/// </summary>
		class CompletedDecorativeEventDialog : DecorativeEventDialog
		{
			public override Dictionary<int, Dictionary<int, int>> StageProgress => CompletedProgress.StageProgress;
			/// <summary>
			/// Optional widget that stays hidden while this dialog is on screen. It may be null.
			/// </summary>
			private Widget parentRoot;

			public CompletedDecorativeEventDialog(CompletedDecorativeEventProgress progress, Widget parentRoot, DecorativeEvent @event)
				: base(GetEventDialogPath(progress))
			{
				CompletedProgress = progress;
				this.parentRoot = parentRoot;
				Event = @event;
			}

			/// <summary>
			/// The parent widget is hidden only once the "Shown" animation marker is reached, so it
			/// stays visible during the opening animation.
			/// </summary>
			protected override IEnumerator<object> InitializeTask()
			{
				Camera = new Camera(Root, Root["Main"], Event.GetMapScaleMin(CompletedProgress.EventName));
				music = The.SoundManager.StopMusic(0.5f);
				Root.DefaultAnimation.Markers["Shown"].CustomAction += () =>
				{
					if (parentRoot != null)
						parentRoot.Visible = false;
				};
				tutorialFlow = new DecorativeEventDialogTutorialFlow(this, Camera, ui, openedFromPassport: true);
				ui = new UI(this, UI.UIType.Completed, false);
				ui.StartRedecoration += OnStartRedecoration;
				ui.StopRedecoration += OnStopRedecoration;
				ui.IsRedecorationAllowed += IsRedecorationAllowed;
				Root["Spots"].RunAnimation("Completed");
				// SetupControls runs one frame after the rest of initialization.
				yield return null;
				SetupControls();
			}

			/// <summary>
			/// Indexes the dictionaries directly, so a spot whose stage or number is missing from
			/// CompletedProgress throws KeyNotFoundException.
			/// </summary>
			protected override int GetSpotType(Spot spot) => CompletedProgress.StageProgress[spot.Stage][spot.Num];
			/// <summary>
			/// Returns the whole stage dictionary only when it contains the selected spot's number.
			/// Otherwise it returns null, and callers must handle null.
			/// </summary>
			protected override Dictionary<int, int> GetSelectedSpotProgress()
			{
				if (CompletedProgress.StageProgress.TryGetValue(selectedSpot.Stage, out var stageProgresses) && stageProgresses.ContainsKey(selectedSpot.Num))
					return stageProgresses;
				return null;
			}

			protected override void SetupControls()
			{
				cameraTarget = Root["Camera"];
				SpotButtonsContainer = Root["Main/SpotButtons"];
				SpotsContainer = Root["Main/Spots"];
				SpotsContainer.TryRunAnimation("Idle");
				SetupSpots();
				SetupChoiceButtons();
			}

			/// <summary>
			/// Builds one row in Spots per stage, in the dictionary's enumeration order. Each spot
			/// is created with 0 as its third argument, and its clicks are routed back to this
			/// dialog. Each spot also follows camera scale changes.
			/// </summary>
			protected override void SetupSpots()
			{
				foreach (var (stage, stageProgresses) in StageProgress)
				{
					var row = new List<Spot>();
					foreach (var (num, type) in stageProgresses)
					{
						var node = new Spot(stage, num, 0).With(s =>
						{
							s.Dialog = this;
							s.StageProgress = StageProgress;
							s.SpotButtonClicked = () => TrySelectSpot(s);
							s.VisualClicked = () => TryRunSpotClickAnimation(s);
						});
						Camera.ScaleUpdated += node.OnCameraScaleUpdated;
						row.Add(node);
					}
					Spots.Add(row);
				}
			}

			/// <summary>
			/// Restores the parent widget before closing, matching the hiding done at the "Shown"
			/// marker.
			/// </summary>
			public override void Close()
			{
				if (parentRoot != null)
					parentRoot.Visible = true;
				base.Close();
			}
		}


		/// <summary>
		/// Every property reads The.Config on each access, so values track the current remote
		/// config rather than a snapshot.
		/// </summary>
		class DefaultDecorativeEventConfig : IDecorativeEventConfig
		{
			/// <summary>
			/// Each access creates a new instance. The object holds no state, so this costs only an
			/// allocation.
			/// </summary>
			public static IDecorativeEventConfig Instance => new DefaultDecorativeEventConfig();

		    public virtual bool Enabled => The.Config.DecorativeEventEnabled;
			public string EventName => The.Config.DecorativeEventName;
			public UnlockRange UnlockRange => The.Config.DecorativeEventUnlockRange;
			public bool MultiplierEnabled => The.Config.DecorativeEventMultiplierEnabled;
			public UnlockRange MultiplierFreeUnlockRange => The.Config.DecorativeEventMultiplierFreeUnlockRange;
			public UnlockRange MultiplierPaidUnlockRange => The.Config.DecorativeEventMultiplierPaidUnlockRange;
			public int MultiplierPaidIncreaseTimerFor => The.Config.DecorativeEventMultiplierPaidIncreaseTimerFor;
			public bool TrialMultiplierEnabled => The.Config.DecorativeEventTrialMultiplierEnabled;
			public int TrialMultiplierActiveTime => The.Config.DecorativeEventTrialMultiplierActiveTime;
			public int MultiplierValue => The.Config.DecorativeEventMultiplierValue;
			public int EventStartResourcesAmount => The.Config.DecorativeEventStartResourcesAmount;
			public int[] Thresholds1Stage => The.Config.DecorativeEventThresholds1Stage;
			public int[] Thresholds2Stage => The.Config.DecorativeEventThresholds2Stage;
			public int[] Thresholds3Stage => The.Config.DecorativeEventThresholds3Stage;
			public int[] Thresholds4Stage => The.Config.DecorativeEventThresholds4Stage;
			public int[] Thresholds5Stage => The.Config.DecorativeEventThresholds5Stage;
			public int[] Thresholds6Stage => The.Config.DecorativeEventThresholds6Stage;
			public int MinLevelsCompleted => The.Config.DecorativeEventMinLevelsCompleted;
			public List<ChestBonusConfig> Rewards => The.Config.DecorativeEventRewards;
			public float SpotHelperDelay => The.Config.DecorativeEventSpotHelperDelay;
		}


		/// <summary>
		/// Per-event text and asset paths, filled from the event's Decorative.config. MapScaleMin
		/// falls back to its initializer value of 1 when the loader leaves it unset.
		/// </summary>
		public class DecorativeEventStaticConfig
		{
			public float MapScaleMin = 1f;
			public string FreeMultiplierBecomesAvailableNotificationText;
			public string PaidMultiplierBecomesAvailableNotificationText;
			public string PaidMultiplierCloseToExpireNotificationText;
			public string MarbleDecorativeIconTexturePath;
			public string MarbleDecorativeBigIconTexturePath;
			public string ExitConfirmationMessage;
			public string FirstDecorationTutorialMessage;
			public string SecondDecorationTutorialMessage;
			public string ResourceTutorialMessage;
			public string BoardTutorialMessage;
			public string BadgeOnMapTutorialMessage;
			public string TapOnRedecorateButtonTutorialMessage;
			public string RedecorateSelectSpotTutorialMessage;
			public string EnoughResToCompleteStageTutorialMessage;
			public string EnoughResToCompleteWholeEventTutorialMessage;
			public string ChoosingTutorialMessage;
			public string EventCompletedMessage;
			public string EventEndedMessage;
			public string PaidMultiplierActivePromoText;
			public string PaidMultiplierInactivePromoText;
			public string PaidMultiplierProlongPromoText;
			public string PaidMultiplierInactiveWhenLeftTimeLessThanWillBeAddedPromoText;
			public string TrialMultiplierActivePromoText;
			public string TrialMultiplierInactivePromoText;
			public string TrialMultiplierBecomesAvailableNotificationText;
			public string FreeMultiplierActivePromoText;
			public string SamSkin;
			
			/// <summary>
			/// Shared across threads. All reads and writes happen under a lock on this dictionary.
			/// </summary>
			static Dictionary<string, DecorativeEventStaticConfig> configCache = new Dictionary<string, DecorativeEventStaticConfig>();
			/// <summary>
			/// Returns null for a null or blank name, for an uninstalled bundle, or for a missing
			/// config file. None of these failures is cached, so a later call retries once the
			/// bundle is installed. A successful load is cached by name, and later calls return the
			/// same object. The bundle is attached and the file is parsed while the lock is held,
			/// so concurrent callers wait for the first load to finish.
			/// </summary>
			public static DecorativeEventStaticConfig GetConfig(string eventName)
			{
				if (eventName.IsNullOrWhiteSpace())
					return null;
				lock (configCache)
				{
					if (configCache.TryGetValue(eventName, out var config))
						return config;
					var bundle = DLCBundles.GetDecorativeEventBundle(GetBundleName(eventName));
					if (!bundle.Installed)
						return null;
					// Attaching the bundle makes AssetBundle.Current able to see the event's
					// files, so the FileExists and OpenFile calls below run only after it.
					bundle.Attach();
					var configPath = GetConfigPath(eventName);
					if (!AssetBundle.Current.FileExists(configPath))
						return null;
					DecorativeEventStaticConfig loadedConfig = null;
					using (var stream = AssetBundle.Current.OpenFile(configPath))
						loadedConfig = ConfigParser.GenericConfigLoader<DecorativeEventStaticConfig>.LoadFromStream(stream, configPath);
					Logger.Debug($"Config for marble event {eventName} is loaded and cached");
					configCache[eventName] = loadedConfig;
					return loadedConfig;
				}
			}

			/// <summary>
			/// For example, eventName "Spring" gives
			/// "Shell/Events/DecorativeEvents/Spring/Decorative.config".
			/// </summary>
			static string GetConfigPath(string eventName) => $@"Shell/Events/DecorativeEvents/{eventName}/Decorative.config";
		}


		/// <summary>
		/// Fixed settings for testing. The unlock ranges are computed when the instance is
		/// constructed, relative to server time: the event is open from one day before to one day
		/// after, the free multiplier window runs from 2 to 4 hours later, and the paid window from
		/// 4 to 6 hours later. Properties marked YuzuOptional can be overridden when the object is
		/// deserialized.
		/// </summary>
		public class TestConfig : IDecorativeEventConfig
		{
			public UnlockRange UnlockRange { get; }
				= new UnlockRange { Begin = TimeServer.GetTime() - TimeSpan.FromDays(1), End = TimeServer.GetTime() + TimeSpan.FromDays(1) };
			public UnlockRange MultiplierFreeUnlockRange { get; }
				= new UnlockRange { Begin = TimeServer.GetTime() + TimeSpan.FromHours(2), End = TimeServer.GetTime() + TimeSpan.FromHours(4) };
			[YuzuOptional]
			public virtual int[] Thresholds1Stage { get; set; } = new int[1];
			[YuzuOptional]
			public virtual int[] Thresholds2Stage { get; set; } = new int[] { 100, 100, 110 };
			[YuzuOptional]
			public virtual int[] Thresholds3Stage { get; set; } = new int[] { 130, 130, 170, 165 };
			[YuzuOptional]
			public virtual int[] Thresholds4Stage { get; set; } = new int[] { 165, 165, 200, 200, 240 };
			[YuzuOptional]
			public virtual int[] Thresholds5Stage { get; set; } = new int[] { 150, 170, 200, 220, 250, 280 };
			[YuzuOptional]
			public virtual int[] Thresholds6Stage { get; set; } = new int[] { 330 };
			public UnlockRange MultiplierPaidUnlockRange { get; }
				= new UnlockRange { Begin = TimeServer.GetTime() + TimeSpan.FromHours(4), End = TimeServer.GetTime() + TimeSpan.FromHours(6) };
			[YuzuOptional]
			public string EventName { get; set; }
			public bool MultiplierEnabled => true;
			/// <summary>
			/// True unless forceTrialMultiplier holds false; both null and true enable the trial.
			/// </summary>
			public bool TrialMultiplierEnabled => forceTrialMultiplier == null || forceTrialMultiplier == true;
			/// <summary>
			/// 2 hours, which is 7200 seconds.
			/// </summary>
			public int TrialMultiplierActiveTime => (int)TimeSpan.FromHours(2).TotalSeconds;
			public int EventStartResourcesAmount => 0;
			public bool Enabled => The.Config.DecorativeEventEnabled;
			public int MinLevelsCompleted => 25;
			public List<ChestBonusConfig> Rewards
				=> new() { new()
				{
					MaxAmount = 1,
					MinAmount = 1,
					Type = ChestBonusType.Shovel
				} };
			public int HoursUntilEndNotification => 5;
			/// <summary>
			/// 24 hours, which is 86400 seconds.
			/// </summary>
			public int MultiplierPaidIncreaseTimerFor => (int)TimeSpan.FromHours(24).TotalSeconds;
			public int MultiplierValue => 2;
			public float SpotHelperDelay => DefaultDecorativeEventConfig.Instance.SpotHelperDelay;
		}


		public class DecorativeEventRewardDialog : EventRewardDialog
		{
			/// <summary>
			/// The dialog stays open after claiming. Once the claim happens, it shows the popup tip
			/// for the rewards and closes only when that task finishes.
			/// </summary>
			public DecorativeEventRewardDialog(DecorativeEvent @event, string eventName, IEnumerable<ChestBonus> rewards, bool loadOnConstruct = true)
				: base(@event, rewards, GiftBoxType.Tier0, loadOnConstruct)
			{
				Title = "[18704]Decorative event reward dialog title";
				Description = "[19908]Reward footer text";

				SamSkin = @event.GetSamSkin(eventName);
				CloseOnClaim = false;
				Claimed += () =>
				{
					var task = PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards);
					Root.Tasks.Add(() => WaitClose(task));
				};
			}

			/// <summary>
			/// Polls every frame until the popup task reports Completed, then closes the dialog.
			/// </summary>
			IEnumerator<object> WaitClose(Task task)
			{
				yield return Task.WaitWhile(() => !task.Completed);
				Close();
			}
		}

		public partial class DecorativeEventDialogTutorialFlow
		{
			/// <summary>
			/// Dialog this flow belongs to. Its Root runs every tutorial task, and its Hidden event
			/// receives the OnHide handlers.
			/// </summary>
			readonly DecorativeEventDialog dialog;
			Widget Root => dialog.Root;

			LockingFrame lockingFrame;
			TutorialScene choosingTutorial;
			readonly DecorativeEvent @event;
			readonly DecorativeEventProgress progress;
			readonly CompletedDecorativeEventProgress completedProgress;
			readonly Camera camera;
			readonly DecorativeEvent.UI ui;
			bool openedFromPassport;
			/// <summary>
			/// While this is true, SelectSpotToRedecorateTutorialTask keeps its LockingFrame held.
			/// </summary>
			public bool IsRunningTutorial = false;
			/// <summary>
			/// Adding a handler here subscribes it to dialog.Hidden. Each tutorial adds one so that
			/// its scene closes when the dialog hides.
			/// </summary>
			event Action OnHide { add => dialog.Hidden += value; remove => dialog.Hidden -= value; }
			IEnumerator<object> TutorialsTask() => RunTask();
			/// <summary>
			/// The stage number is used directly as the row index into dialog.Spots.
			/// </summary>
			static int GetStageIndex(int stage) => stage;


			/// <summary>
			/// Does nothing when no choosing tutorial exists. Close is called with false.
			/// </summary>
			public void TryCloseChoosingTutorial() => choosingTutorial?.Close(false);

			/// <summary>
			/// Needs CompletedProgress when opened from the passport, and Progress otherwise. If
			/// the required one is null, no tutorials are scheduled at all. In the live dialog, the
			/// full sequence starts if the welcome tutorial is unseen. Otherwise the picture dialog
			/// runs once, and it is marked shown before it is scheduled. In the passport dialog,
			/// only the new-redecoration-type tutorial can run.
			/// </summary>
			public DecorativeEventDialogTutorialFlow(DecorativeEventDialog dialog, Camera camera, DecorativeEvent.UI ui, bool openedFromPassport)
			{
				this.dialog = dialog;
				this.camera = camera;
				this.ui = ui;
				this.openedFromPassport = openedFromPassport;
				@event = dialog.Event;
				progress = dialog.Progress;
				completedProgress = dialog.CompletedProgress;
				// && binds tighter than ||, so this reads (passport and no completed progress) or
				// (live and no progress).
				if (openedFromPassport && completedProgress == null || !openedFromPassport && progress == null)
					return;
				if (!openedFromPassport)
				{
					dialog.SpotPurchased = TryShowTutorial;
					if (!TutorialType.DecorativeEventWelcome.IsShown())
						Root.Tasks.Add(TutorialsTask);
					else if (!TutorialType.DecorativeEventPictureDialog.IsShown())
					{
						TutorialType.DecorativeEventPictureDialog.SetAsShown();
						Root.Tasks.Add(ShowPictureDialog);
					}
				}
				else if (!TutorialType.DecorativeEventNewRedecorationType.IsShown())
				{
					Root.Tasks.Add(NewRedecorationTypeTutorialTask);
				}
			}

			/// <summary>
			/// Called after a spot is bought. A stage 0 purchase triggers the resource tutorial and
			/// a stage 1 purchase triggers the redecoration tutorial, each only once. Purchases in
			/// other stages trigger nothing.
			/// </summary>
			void TryShowTutorial(DecorativeEvent.Spot purchasedSpot)
			{
				if (purchasedSpot.Stage == 0 && !TutorialType.DecorativeEventResource.IsShown())
					Root.Tasks.Add(ResourceTutorialTask);
				else if (purchasedSpot.Stage == 1 && !TutorialType.DecorativeEventRedecoration.IsShown())
					Root.Tasks.Add(RedecorateTutorialTask);
			}

			public void TryShowRedecorateTutorial()
			{
				if (!openedFromPassport && !TutorialType.DecorativeEventRedecoration.IsShown())
					Root.Tasks.Add(SelectSpotToRedecorateTutorialTask());
			}

			/// <summary>
			/// If redecoration is already in progress, this waits for it to end and exits without
			/// showing anything. Otherwise it waits until the chosen button is visible, then pauses
			/// 0.2 seconds. Clicking any of the three mode buttons closes the tutorial, but only if
			/// that button was visible when the handler was attached. The shown flag is set only
			/// when called with fromRedocorativeTutorialTask true. TryShowRedecorateTutorial passes
			/// false.
			/// </summary>
			IEnumerator<object> SelectSpotToRedecorateTutorialTask(bool fromRedocorativeTutorialTask = false)
			{
				if (ui.IsRedecorating)
				{
					while (ui.IsRedecorating)
						yield return null;
					yield break;
				}
				Widget redecorationModeButton = Root["ButtonHalfNormalRedecoration"];
				Widget fullRedecorationModeButton = Root["ButtonFullRedecoration"];
				var unitedRedecorationModeButton = Root["ButtonFullNormalRedecoration"];
				// Which button gets waited on depends on the VIP setting. The same button is
				// highlighted below.
				var visibilityButton = !The.Config.FullRedecorationModeForVIPsRedecorationEnabled.Value || The.Progress.IsVIPActive() ? redecorationModeButton : unitedRedecorationModeButton;
				if (!visibilityButton.Visible)
				{
					while (!visibilityButton.Visible)
						yield return null;
					yield return 0.2f;
				}
				if (fromRedocorativeTutorialTask)
					TutorialType.DecorativeEventRedecoration.SetAsShown();
				var redecorationButton = visibilityButton;
				var tutorialInfo = GetRedecorateButtonTutorialInfo(redecorationButton);
				// The passport dialog restricts input on its whole Root, while the live dialog
				// restricts only its LocalInput.
				if (openedFromPassport)
					Root.Input.RestrictScope();
				else
					dialog.LocalInput.RestrictScope();
				// Takes the event name from whichever progress object this flow was built with.
				var tutorial = new TutorialScene(tutorialInfo, Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress?.EventName ?? completedProgress.EventName));
				if (redecorationModeButton.Visible)
					redecorationModeButton.Clicked += () => tutorial.Close();
				if (fullRedecorationModeButton.Visible)
					fullRedecorationModeButton.Clicked += () => tutorial.Close();
				if (unitedRedecorationModeButton.Visible)
					unitedRedecorationModeButton.Clicked += () => tutorial.Close();
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				// The frame stays locked while another tutorial runs or redecoration is in
				// progress. If neither is true, it is released at once.
				using (new LockingFrame(Root, $"{nameof(SelectSpotToRedecorateTutorialTask)}"))
					while (IsRunningTutorial || ui.IsRedecorating)
						yield return null;
				yield return tutorial.WaitForDisappear();
			}

			/// <summary>
			/// Selects the first stage-1 spot of type 0 and waits 0.5 seconds before pointing at
			/// the spot buttons. First throws if stage 1 has no such spot. The flag is set only
			/// after the tutorial has fully disappeared.
			/// </summary>
			IEnumerator<object> RedecorateTutorialTask()
			{
				var stage1 = dialog.Spots[GetStageIndex(1)];
				var spotToRedecorate = stage1.First(s => s.Type == 0);
				dialog.TrySelectSpot(spotToRedecorate);
				yield return 0.5f;
				var tutorial = new TutorialScene(GetRedecorateSpotTutorialInfo(dialog.SpotButtonsContainer), Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress?.EventName ?? completedProgress.EventName));
				dialog.LocalInput.RestrictScope();
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				var buttonRedecoration = !The.Config.FullRedecorationModeForVIPsRedecorationEnabled.Value || The.Progress.IsVIPActive() ?
					dialog.Root["ButtonHalfNormalRedecoration"] : dialog.Root["ButtonFullNormalRedecoration"];
				// The close condition is that the redecoration button is opened and then either
				// hidden (passport) or disabled (live dialog).
				var conditionFuncToCloseTutorial = openedFromPassport ? (Func<bool>)(() => buttonRedecoration.IsOpened() && !buttonRedecoration.Visible)
					: (() => buttonRedecoration.IsOpened() && !buttonRedecoration.Enabled);
				while (!conditionFuncToCloseTutorial())
					yield return null;
				tutorial?.Close();
				yield return tutorial.WaitForDisappear();
				TutorialType.DecorativeEventRedecoration.SetAsShown();
			}

			/// <summary>
			/// Here the united button is chosen when the VIP setting is on and the player is VIP,
			/// which is the reverse of SelectSpotToRedecorateTutorialTask. Completion is detected
			/// by clickCheck on the half-normal button, even when the highlight points at the
			/// united button.
			/// </summary>
			IEnumerator<object> NewRedecorationTypeTutorialTask()
			{
				Widget buttonRedecoration = Root["ButtonHalfNormalRedecoration"];
				Widget fullRedecorationModeButton = Root["ButtonFullRedecoration"];
				var unitedRedecorationModeButton = Root["ButtonFullNormalRedecoration"];
				var visibilityButton = The.Config.FullRedecorationModeForVIPsRedecorationEnabled.Value && The.Progress.IsVIPActive() ? unitedRedecorationModeButton : buttonRedecoration;
				while (!visibilityButton.Visible)
					yield return null;
				// The arrow scale, offset and angle match GetRedecorateButtonTutorialInfo, so a
				// change to one should be made to both.
				var tutorialInfo = new TutorialInfo()
				{
					Text = "[19034]Now it's even easier to redecorate! Tap here and make some changes!",
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => visibilityButton.CalcPositionInSpaceOf(Root),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => Vector2.One * 1.26f,
					CalcHighlightOffset = () => new Vector2(3.72f, -5.12f),
					CalcHighlightRotationAngle = () => 18.26f
				};
				dialog.LocalInput.RestrictScope();
				var tutorial = new TutorialScene(tutorialInfo, Root.Layer >= Layers.NodeLayers.Level ? Layers.TutorialLayer : Layers.DialogTutorialLayer, null, @event.GetSamSkin(progress?.EventName ?? completedProgress.EventName));
				// Set before the check task starts, so the button's state can still become active
				// while it is disabled.
				buttonRedecoration.TriggerOnDisabled = true;
				// Runs on the button's own task list. The loop below polls its Completed flag
				// every frame, then closes the tutorial.
				var clickCheck = new FuncTask(() => buttonRedecoration.IsStateActive());
				buttonRedecoration.Tasks.Add(clickCheck);
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close();
				while (!clickCheck.Completed)
					yield return null;
				tutorial.Close();
				yield return tutorial.WaitForDisappear();
				TutorialType.DecorativeEventNewRedecorationType.SetAsShown();
			}
			/// <summary>
			/// Arrow tutorial above the given button, with its position computed in the dialog
			/// Root's space.
			/// </summary>
			TutorialInfo GetRedecorateButtonTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = @event.GetTapOnRedecorateButtonTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(Root),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => Vector2.One * 1.26f,
					CalcHighlightOffset = () => new Vector2(3.72f, -5.12f),
					CalcHighlightRotationAngle = () => 18.26f
				};
			}


			TutorialInfo GetNewRedecorationTypeTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = "[21243]Now it's even easier to redecorate! Tap here and make some changes! HALLOWEEN 2020 PLACEHOLDER",
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(Root),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => Vector2.One * 1.26f,
					CalcHighlightOffset = () => new Vector2(3.72f, -5.12f),
					CalcHighlightRotationAngle = () => 18.26f
				};
			}

			/// <summary>
			/// Points at whatever widget is passed in, which is the spot buttons container in
			/// RedecorateTutorialTask. The larger scale and different offset and angle suit that
			/// target rather than a mode button.
			/// </summary>
			TutorialInfo GetRedecorateSpotTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = @event.GetRedecorateSelectSpotTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(Root),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => Vector2.One * 1.7f,
					CalcHighlightOffset = () => new Vector2(-0.31f, 11.54f),
					CalcHighlightRotationAngle = () => 325
				};
			}
		}
	}
}
