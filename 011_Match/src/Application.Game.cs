/*
 * Boots the game on iOS and runs its frame loop. The constructor wires window, audio and texture
 * events, then queues OnCreateTask on World's task list. That task loads saved data, the packed
 * asset bundle and fonts, then runs Initialize, which in turn runs
 * DownloadLanguagesAndCreateFirstScreen. That routine waits for policy consent, checks memory,
 * offers language packs, asks for tracking and notification permission, loads config, attaches the
 * required DLC bundles and finally shows a preloaded GlobalMap. Each frame, OnUpdateFrame handles
 * debug hotkeys and calls UpdateWorld, which cuts the delta into UpdateFrame steps; OnRenderFrame
 * then draws. DownloadDLCTask loops in the background, asking GetBundleToDownloadTask for the next
 * bundle that will not attach, then downloads and attaches it, steered by flags set by
 * StartDLCDownloading and by the memory and metered-network checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Lime;
using Match.Leanplum.Inbox;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.Testing;
using TravelMatch.Types;
using Yuzu.Json;
using CyvaRio;
using DebugOverlay = Match.Overlay;
using Match.Advertisement;
using Match.BFGServices;
using Match.BuildYourIsland;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.PuzzleEvent;
using Match.ReskinnableCity;
using Match.Source.Utility;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;
using Yuzu;
using DataTracking = Match.DataTracking;
using DecorativeEvent = Match.DecorativeEvents.DecorativeEvent;
using Match.SocialManager;
using Foundation;
using ReskinnableCityConfig = Match.ReskinnableCity.ReskinnableCityConfig;
using SamSkin = TravelMatch.Types.Sam.SamSkin;
using _Point = System.Drawing.Point;
using UIKit;
using UserNotifications;

namespace Match
{
	public class Application
	{
		/// <summary>
		/// Handlers get delta, iteration count and the quantized flag by reference and may rewrite
		/// them. UpdateWorld calls this after its own bot overrides and before it picks a stepping
		/// scheme.
		/// </summary>
		public delegate void CalculatingWorldUpdatingParametersDelegate(ref float delta, ref int iterationsCount, ref bool isTimeQuantized);

		/// <summary>
		/// When set, this replaces UpdateWorld's own stepping entirely. It receives UpdateFrame as
		/// updateFrameAction, so it decides how many frames to run and with which delta and
		/// input-simulation flag.
		/// </summary>
		public delegate void CustomWorldUpdatingDelegate(float delta, int iterationsCount, bool isTimeQuantized, Action<float, bool> updateFrameAction);

		/// <summary>
		/// Raised only as a value for Crashlytics.RecordException by the second TextureMissing
		/// handler in the constructor; it is never thrown.
		/// </summary>
		private class TextureMissingException : Exception
		{
			public TextureMissingException(string path) : base($"Texture missing: {path}") { }
		}

		/// <summary>
		/// Counterpart of TextureMissingException for AudioSystem.AudioMissing; it is only
		/// recorded, not thrown.
		/// </summary>
		private class AudioMissingException : Exception
		{
			public AudioMissingException(string path) : base($"Audio missing: {path}") { }
		}

		/// <summary>
		/// Recorded, not thrown, when Toolbox.GetRaveID returns null or empty just before the first
		/// config load; startup goes on with that empty id.
		/// </summary>
		private class NoRaveIdForConfigAtStartup : Exception
		{
			public NoRaveIdForConfigAtStartup()
			{
			}
		}

		/// <summary>
		/// Recorded after the first LoadConfigAsync task faults; the inner exception is that task's
		/// Exception, and startup then tries an update and a second load.
		/// </summary>
		private class FailedToLoadConfigAtStartup : Exception
		{
			public FailedToLoadConfigAtStartup(Exception e) : base("Failed to load config at startup", e)
			{
			}
		}

		/// <summary>
		/// Recorded when the retried config load also faults; the task's exception is then
		/// rethrown, which ends the startup task.
		/// </summary>
		private class FailedToLoadConfigAtStartupAfterUpdate : Exception
		{
			public FailedToLoadConfigAtStartupAfterUpdate(Exception e) : base("Failed to load config at startup after update", e)
			{
			}
		}

		private class FailedToAttachInitialBundlesException : Exception
		{
			public FailedToAttachInitialBundlesException()
			{
			}
		}

		/// <summary>
		/// Placed in the post-late-update stage. Nodes handed to DeferredDisposeNode are therefore
		/// disposed after the frame's other update stages have run, not in the middle of them.
		/// </summary>
		[UpdateStage(typeof(PostLateUpdateStage))]
		private class NodeDisposeScheduler : BehaviorComponent
		{
			/// <summary>
			/// First in, first out: nodes are disposed in the order they were queued.
			/// </summary>
			private readonly Queue<Node> queue = new Queue<Node>();

			public void Enqueue(Node node)
			{
				queue.Enqueue(node);
			}

			/// <summary>
			/// Drains the whole queue every frame. Count is checked again on each pass, so a node
			/// enqueued while another is being disposed is also disposed in the same call.
			/// </summary>
			protected override void Update(float delta)
			{
				while (queue.Count > 0)
				{
					queue.Dequeue().Dispose();
				}
			}
		}

		/// <summary>
		/// Filled once in the constructor from the main bundle's CFBundleShortVersionString;
		/// GetVersion returns it as is.
		/// </summary>
		private string bundleVersion;

		public Action OnSplashReady;

		public readonly IWindow Window;

		/// <summary>
		/// Root widget of the game. The startup and DLC coroutines run on its Tasks list, and it
		/// carries the NodeDisposeScheduler that DeferredDisposeNode looks up.
		/// </summary>
		public readonly LetterboxingWindowWidget World;

		/// <summary>
		/// While non-null, OnUpdateFrame keeps this widget at the world's centre and adds 0.3 times
		/// delta to its rotation each frame.
		/// </summary>
		private Widget spinner;

		/// <summary>
		/// Raised on rotation, on fullscreen toggles and on simulated resolution switches. The
		/// constructor subscribes RecalculateOrientationMarkers, so the event always has at least
		/// that handler once construction is done.
		/// </summary>
		public event Action OrientationChanged;

		/// <summary>
		/// Assigned in the constructor before anything reads it. GetOrientationMarkers and
		/// ReadLocalizationDictionaryAsync go through it, so they need an Application to exist.
		/// </summary>
		public static Application Instance;

		public CommandLineFlags CommandLineFlags;

		/// <summary>
		/// The constructor overwrites this from the command-line flag. It is read only inside the
		/// TextureMissing handler, and only when cheats are enabled.
		/// </summary>
		public static bool ShowAlertOnMissingTexture = true;
		public static bool ShowAlertOnMissingAudio = true;
		public static bool ShowBundleAttachmentAlerts = true;
		/// <summary>
		/// Must be set before SetBundleForUnitTest is called, or that method throws.
		/// </summary>
		public static bool IsUnitTest;
		/// <summary>
		/// Depends only on the debug-data switch, not on the device's real memory; without a
		/// DebugData instance it is false.
		/// </summary>
		public static bool IsLowMemoryDevice =>
			DebugData.TryGetInstance(out var data) && data.EmulateLowMemoryDevice;


		/// <summary>
		/// Set by InitBundleTask, or by SetBundleForUnitTest in tests. The startup code waits on
		/// its IsAttachLocked before it attaches the Main and Sydney bundles.
		/// </summary>
		public static AggregateAssetBundle Bundle { get; private set; }

		public DebugOverlay.OverlayManager DebugOverlayManager { get; private set; } = new DebugOverlay.OverlayManager();
		/// <summary>
		/// Reads true only when a mode is selected and the manager is not stopped. Setting it to
		/// true clears IsStopped but selects no mode, so with no CurrentMode it still reads false.
		/// </summary>
		public bool ShowDebugOverlay
		{
			get => DebugOverlayManager.CurrentMode != null && !DebugOverlayManager.IsStopped;
			set => DebugOverlayManager.IsStopped = !value;
		}
		/// <summary>
		/// Rebuilt as an array by RecalculateOrientationMarkers each time OrientationChanged fires.
		/// </summary>
		public IEnumerable<string> ActiveOrientationMarkers;
		public bool IsPortraitOrientation => ResolutionExtendedManager.Instance.GetMainWindowOrientationIsPortrait();
		public Func<bool> ShouldDisplayAdsHandler;
		public bool ChinaGameMode = false;
		/// <summary>While on, the social features (sharing, posting) are hidden.</summary>
		public bool NonSocialMode;
		/// <summary>
		/// Null while no recording is in progress.
		/// </summary>
		FrameRecorder recordedFrames;

		/// <summary>Starts keeping the frames drawn, for a video.</summary>
		public void StartRecordingFrames() => recordedFrames = new FrameRecorder();

		/// <summary>
		/// Hands over the recorder and clears the field, so a second call returns null. It also
		/// returns null if StartRecordingFrames was never called.
		/// </summary>
		public FrameRecorder StopRecordingFrames()
		{
			var frames = recordedFrames;
			recordedFrames = null;
			return frames;
		}
		public ChinaBuildTypeEnum ChinaBuildType = ChinaBuildTypeEnum.UNKNOWN;

		// Only one instance of InternetConnectionMonitoringTask must be running.
		static readonly object internetConnectionMonitoringTaskTag = new object();

		/// <summary>
		/// SpeedUpAnimations is read in two places. In UpdateWorld with a bot running it gives 10
		/// iterations per frame; in the QA hotkey path it sets a 10x speed.
		/// </summary>
		public bool InfiniteLotteryTicketsCheat;
		public bool SpeedUpAnimations;
		public static bool CallBaseAndroidActivityOnBackPressed = false;
		public Xamarin.Facebook.ICallbackManager facebookCallbackMananger;
		public static void HideSystemUI() => ActivityDelegate.HideSystemUI();
		public static void ShowSystemUI() => ActivityDelegate.ShowSystemUI();
		/// <summary>The Android low-memory signal; drops the same preloaded asset as the iOS one.</summary>
		public void OnLowMemory() => Match.ScreensAndDialogs.StartLevelDialog.StartLevelPreloadedAsyncAssetDialog.DisposeAsset();
		public static void InvokeOnMainThread(Action action) => Lime.Application.InvokeOnMainThread(action);
		public static void InvokeOnNextUpdate(Action action) => Lime.Application.InvokeOnNextUpdate(action);
		public static bool IsMain(Thread thread) => Lime.Application.IsMain(thread);
		public static Thread CurrentThread => Lime.Application.CurrentThread;
		public static WindowInput Input => Lime.Application.Input;
		public static SoftKeyboard SoftKeyboard => Lime.Application.SoftKeyboard;

		public bool StarterPackActiveForcedly;
		/// <summary>
		/// PortraitAspectRatio is short side over long side, so these checks hold the same in both
		/// orientations. For example 2/3 = 0.66667 lies within 0.0001 of 0.6666, so it matches here
		/// and also IsWindowSize3x2.
		/// </summary>
		public bool IsWindowSizeLikeIphone4s => Math.Abs(PortraitAspectRatio - 0.6666) < 0.0001;
		/// <summary>
		/// A 1024x768 window gives 0.75. That matches 4x3 (at least 0.694) but not Narrow, which
		/// needs more than 0.76.
		/// </summary>
		public bool IsWindowSize4x3 => PortraitAspectRatio >= 0.694f;
		public bool IsWindowSizeNarrow => PortraitAspectRatio > 0.76f;
		/// <summary>
		/// A 1125x2436 window gives 1125/2436 ≈ 0.4618, which is below 0.4865 and so counts as
		/// extra wide.
		/// </summary>
		public bool IsWindowExtraWide => PortraitAspectRatio < 0.4865;
		public bool IsWindowSize16x10 => Mathf.Abs(PortraitAspectRatio - 0.625f) < 0.01f;
		public bool IsWindowSize3x2 => Mathf.Abs(PortraitAspectRatio - 0.666f) < 0.01f;
		/// <summary>
		/// 9/20 = 0.45, so a 20:9 screen matches with a tolerance of 0.01.
		/// </summary>
		public bool IsWindowSize20x9 => Mathf.Abs(PortraitAspectRatio - 0.45f) < 0.01f;
		public bool IsWindowSizeLikeHuaweiMate20X => Mathf.Abs(PortraitAspectRatio - 0.498f) < 0.01f;
		/// <summary>
		/// Set during startup once config has loaded, and compared there with
		/// WelcomeBackGiftRewards1LapsedStartDay.
		/// </summary>
		public int DaysSinceLastPlayed;
		/// <summary>
		/// Sum of every delta passed to UpdateFrame. It therefore includes the speed multiplier and
		/// every sub-step, and paused frames add nothing.
		/// </summary>
		public double AccumulatedApplicationDelta;

		public CalculatingWorldUpdatingParametersDelegate CalculatingWorldUpdatingParameters;
		public CustomWorldUpdatingDelegate CustomWorldUpdating;
		/// <summary>
		/// Fired at most once. OnUpdateFrame clears it before invoking, so handlers added during
		/// that call run on the next frame.
		/// </summary>
		public event Action BeforeUpdateOnce;

		private bool controlButtonsDisabled;

		/// <summary>
		/// Logical world size given to ResolutionWorldCoordinator in the constructor.
		/// </summary>
		private readonly Vector2 worldSize = new Vector2(1024f, 768f);

		private readonly Stopwatch updateFrameStopwatch = new Stopwatch();
		private readonly Stopwatch renderFrameStopwatch = new Stopwatch();
		private bool shortcutsEnabled = true;

		/// <summary>
		/// On iOS 16 and later, also asks the key window's root controller to query supported
		/// orientations again. When there is no key window, nothing is asked.
		/// </summary>
		private void RecalculateOrientationMarkers()
		{
			ActiveOrientationMarkers = GetOrientationMarkers().ToArray();

			if (UIDevice.CurrentDevice.CheckSystemVersion(16, 0))
			{
				Logger.Info("[iOS] SetNeedsUpdateOfSupportedInterfaceOrientations Invoked");
				var window = UIApplication.SharedApplication.KeyWindow;
				window?.RootViewController.SetNeedsUpdateOfSupportedInterfaceOrientations();
			}
		}

		public static IEnumerable<string> GetOrientationMarkers()
		{
			var markers = new List<string>();
			var portraitOrientation = Instance.IsPortraitOrientation;
			if (Toolbox.IsIPhoneX())
			{
				markers.Add(portraitOrientation ? "@iPhoneXPortrait" : "@iPhoneXLandscape");
			}

			if (Toolbox.IsIPhone14())
			{
				markers.Add(portraitOrientation ? "@iPhone14ProPortrait" : "@iPhone14ProLandscape");
			}

			if (Instance.IsWindowSizeLikeIphone4s)
			{
				markers.Add(portraitOrientation ? "@iPhone4SPortrait" : "@iPhone4SLandscape");
				markers.Add(portraitOrientation ? "@iPadPortrait" : "@iPadLandscape");
				markers.Add(portraitOrientation ? "@3x2Portrait" : "@3x2Landscape");
			}

			if (Instance.IsWindowSize20x9)
			{
				markers.Add(portraitOrientation ? "@20x9Portrait" : "@20x9Landscape");
			}

			if (Instance.IsWindowExtraWide)
			{
				markers.Add(portraitOrientation ? "@ExtraWidePortrait" : "@ExtraWideLandscape");
			}

			if (Instance.IsWindowSizeNarrow)
			{
				markers.Add(portraitOrientation ? "@NarrowPortrait" : "@NarrowLandscape");
			}

			if (Instance.IsWindowSize4x3)
			{
				markers.Add(portraitOrientation ? "@iPadPortrait" : "@iPadLandscape");
			}

			if (Instance.IsWindowSize16x10)
			{
				markers.Add(portraitOrientation ? "@16x10Portrait" : "@16x10Landscape");
			}

			if (Instance.IsWindowSize3x2)
			{
				markers.Add(portraitOrientation ? "@3x2Portrait" : "@3x2Landscape");
			}

			if (Instance.IsWindowSizeLikeHuaweiMate20X)
			{
				markers.Add(portraitOrientation ? "@HUAWEI_Mate20XPortrait" : "@HUAWEI_Mate20XLandscape");
			}

			// The generic orientation tag is always added, and always last.
			markers.Add(portraitOrientation ? "@Portrait" : "@Landscape");

			return markers.Distinct();
		}

		/// <summary>
		/// Captured once the required bundles and any language-pack choice are settled, just before
		/// scene preloading.
		/// </summary>
		public AssetBundle BaseBundle { get; private set; }

		/// <summary>
		/// Set in OnCreateTask after initialization, just before startup data is handled.
		/// </summary>
		public bool OnCreateFinished { get; private set; }

		/// <summary>
		/// Fixed value; the setter ignores its input.
		/// </summary>
		public bool Maximized { get { return true; } set { } }

		/// <summary>
		/// Fixed value; the setter ignores its input, as with Maximized.
		/// </summary>
		public bool ResizableWindow { get { return false; } set { } }

		public string CurrentLanguage { get { return Lime.Application.CurrentLanguage; } set { Lime.Application.CurrentLanguage = value; } }

		public System.Globalization.CultureInfo CurrentCultureInfo { get { return Lime.Application.CurrentCultureInfo; } set { Lime.Application.CurrentCultureInfo = value; } }

		/// <summary>
		/// Started at the end of OnCreateTask. It waits for ApplicationData to exist, then loops
		/// forever, saving each time the scheduler reports it is ready.
		/// </summary>
		private IEnumerator<object> UpdateSaveBatch()
		{
			yield return Task.WaitWhile(() => ApplicationData.Instance == null);
			while (true)
			{
				yield return Task.WaitWhile(() => !ApplicationData.Instance.SaveProgressScheduler.IsReadyForSave);
				ApplicationData.Instance.SaveProgressScheduler.Save();
			}
		}

		/// <summary>
		/// POSIX sigaction. Passing zero as act only reads the current handler into oact; passing a
		/// saved buffer as act installs that handler again.
		/// </summary>
		[DllImport("libc", EntryPoint = "sigaction")]
		private static extern int sigaction(Signal sig, nint act, nint oact);

		/// <summary>
		/// These values are the Darwin numbers for the two signals.
		/// </summary>
		private enum Signal
		{
			SIGBUS = 10, SIGSEGV = 11
		}

		/// <summary>
		/// Lets tests inject the aggregate bundle. Outside unit-test mode it throws
		/// InvalidOperationException and leaves Bundle unchanged.
		/// </summary>
		public static void SetBundleForUnitTest(AggregateAssetBundle bundle)
		{
			if (IsUnitTest)
			{
				Bundle = bundle;
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		public static event Action OnInitializationComplete;
		/// <summary>
		/// Updated by OnWindowFocusChanged.
		/// </summary>
		public static bool IsWindowFocused { get; internal set; } = true;
		/// <summary>
		/// Under the lock, either runs the action at once through the main-thread dispatcher (when
		/// startup has finished) or queues it on the event, which OnCreateTask fires once and then
		/// clears.
		/// </summary>
		public static void InvokeOnInitializationComplete(Action action)
		{
			lock (initializationCompleteEventLock)
			{
				if (InitializationIsCompleted)
				{
					Lime.Application.InvokeOnMainThread(action);
				}
				else
				{
					OnInitializationComplete += action;
				}
			}
		}

		/// <summary>
		/// Result of GetBundleToDownloadTask. A null Bundle means nothing is left to do. NeedAttach
		/// asks for an attach after the install. AutoDownload marks bundles picked only because
		/// DownloadAllDLC is on; DownloadDLCTask holds these back on metered connections.
		/// </summary>
		private class GetBundleToDownloadResult
		{
			public bool NeedAttach;
			public bool AutoDownload;
			public DLCBundle Bundle;
		}

		public TimeSpan LastUpdateFrameTime { get; private set; }
		public TimeSpan LastRenderFrameTime { get; private set; }

		public event Action FrameRendered;

		/// <summary>
		/// Creates the aggregate bundle and makes it current at once, so asset lookups already go
		/// through it. It then builds the packed bundles on the loader thread pool, in parallel,
		/// and attaches them in the order they were requested once all have loaded.
		/// </summary>
		public static IEnumerator<object> InitBundleTask()
		{
			var loadTasks = new List<Task>(capacity: 1);
			var bundlesToAttach = new List<PackedAssetBundle>(capacity: 1);
			void LoadPackedBundle(string path, string assemblyName = null)
			{
				// A slot is reserved before loading starts, so attach order follows call order no
				// matter which load finishes first.
				var listIndex = bundlesToAttach.Count;
				var loadTask = new Task(LoadImpl(), null);
				loadTasks.Add(loadTask);
				bundlesToAttach.Add(null);
				// Advances the task once right away, so its pool work is queued during this call
				// rather than on a later tick.
				loadTask.Advance(0.0f);
				IEnumerator<object> LoadImpl()
				{
					PackedAssetBundle bundle = null;
					// The costly bundle construction runs on a pool thread; the coroutine only
					// stores the result after the wait.
					yield return AssetLoader.ThreadPool.EnqueueWorkAndWait(() =>
					{
						if (assemblyName != null)
						{
							bundle = new PackedAssetBundle(path, assemblyName);
						}
						else
						{
							bundle = new PackedAssetBundle(path);
						}
					});
					bundlesToAttach[listIndex] = bundle;
				}
			}

			var appBundle = new AggregateAssetBundle();
			Bundle = appBundle;
			AssetBundle.Current = appBundle;
			// The Data.iOS bundle is always loaded. The testing bundle is added after it only in
			// QA builds where the file exists.
			LoadPackedBundle("Data.iOS");
			if (TryGetTestingBundlePath(out var testingBundlePath))
			{
				LoadPackedBundle(testingBundlePath);
			}
			// Waits for every load task before attaching, so bundlesToAttach has no null slots
			// left.
			yield return TaskExtensions.RunParallel(loadTasks, TaskExtensions.WaitType.All);
			yield return appBundle.WaitAttachLockAndAttachTask(bundlesToAttach);
		}

		/// <summary>
		/// Opens a new packed bundle on each call; it is separate from the shared aggregate in
		/// Bundle.
		/// </summary>
		public static AssetBundle GetAssetBundle()
		{
			return new PackedAssetBundle("Data.iOS");
		}

		/// <summary>
		/// Sets path to null and returns false unless both the QA environment and the Testing.iOS
		/// file are present.
		/// </summary>
		private static bool TryGetTestingBundlePath(out string path)
		{
			path = null;
			if (Toolbox.QAEnvironment() && File.Exists("Testing.iOS"))
			{
				path = "Testing.iOS";
				return true;
			}
			return false;
		}

		/// <summary>
		/// Registered for both RichText and SimpleText in OnCreateTask, so every text processed by
		/// them has its bracketed parts stripped by Toolbox.StripBracketsWithText.
		/// </summary>
		private static void GlobarBenderProcessor(ref string text, Widget widget)
		{
			Toolbox.StripBracketsWithText(ref text);
		}

		public void DisableControlHotkeys()
		{
			controlButtonsDisabled = true;
		}

		public void EnableControlHotkeys()
		{
			controlButtonsDisabled = false;
		}

		/// <summary>
		/// Toggled with Shift+S in the QA hotkey path; while on, frames run at 10x speed.
		/// </summary>
		public bool SpeedMode;
		public bool SpeedModeForRemoteScripting;
		#region NotEnoughDiskSpace
		/// <summary>
		/// When raised, NotEnoughDiskSpaceTrackerTask shows the alert on a later pass and then
		/// clears it.
		/// </summary>
		public bool NotEnoughDiskSpaceMsgPending;

		/// <summary>
		/// Polls forever and waits 60 between checks. It acts only once app data exists and no bot
		/// batch is running, so the alert cannot block a batch run.
		/// </summary>
		private IEnumerator<object> NotEnoughDiskSpaceTrackerTask()
		{
			while (true)
			{
				if (NotEnoughDiskSpaceMsgPending && The.ApplicationData != null && !Bot.BatchRunning)
				{
					// Turning off DownloadAllDLC makes DownloadDLCTask stop any auto-download in
					// progress, since that loop checks the flag on every step.
					if (The.ApplicationData.DownloadAllDLC)
					{
						The.ApplicationData.DownloadAllDLC = false;
						The.ApplicationData.Save();
					}
					yield return new AlertDialog("[13175]Not enough disk space").WaitForDisappear();
					// Cleared only after the alert is dismissed, so several requests while it is
					// on screen give one alert.
					NotEnoughDiskSpaceMsgPending = false;
				}
				yield return 60;
			}
		}
		#endregion

		/// <summary>
		/// Set at the end of CheckAvailableMemory whatever the result. Until then
		/// StartCheckingUpdates does nothing, and DownloadDLCTask waits 5 before asking again.
		/// </summary>
		private bool insufficientMemoryCheckPassed;
		/// <summary>
		/// Checked after scene preloading; it is cleared before the alert so the alert appears
		/// once.
		/// </summary>
		private bool profileWasCorrupted;
		public static NSDictionary LaunchOptions;
		public static nint backgroundTaskId;

		/// <summary>
		/// Guards the check-then-subscribe in InvokeOnInitializationComplete.
		/// </summary>
		private static object initializationCompleteEventLock = new object();
		/// <summary>
		/// Set by OnCreateTask just before it fires OnInitializationComplete.
		/// </summary>
		public static bool InitializationIsCompleted;
		/// <summary>
		/// Filled by PreloadFirstScreenTask. The startup code shows it and drops the reference
		/// three frames later.
		/// </summary>
		private GlobalMap preloadedScreen;

		/// <summary>
		/// Set by the policy callbacks. RequiredPoliciesShown returns it, and both startup and
		/// Leanplum consent wait on it.
		/// </summary>
		bool gdprShown = false;

		// The policy dialog's listener on Android: as on iOS, its closing releases the startup wait.
		public class GDPRPolicyListener : Java.Lang.Object, Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListener
		{
			public void WillShowPolicies() => Logger.Write("Policy controls ready to show.");
			public void OnPoliciesCompleted()
			{
				Logger.Write("Policy Controls Shown.");
				Instance.gdprShown = true;
			}
		}
		/// <summary>
		/// Set after tracking authorization is requested. The Window.Activated handler in the
		/// constructor clears it, which releases AskATTPermissionTask.
		/// </summary>
		bool attShowing = false;
		/// <summary>
		/// Token from the dismissal observer; OnATTDialogDismissed removes it.
		/// </summary>
		private NSObject attCloseNotificationObserver;

		/// <summary>
		/// The order matters here: Instance must be set, and the resolution managers set up, before
		/// RecalculateOrientationMarkers reads aspect ratios through Instance. World must exist
		/// before the dispose scheduler is added. OnCreateTask is queued last, so the rest of
		/// startup runs over later frames.
		/// </summary>
		public Application(string[] commandLineArgs, Dictionary<string, object> startupData = null)
		{
			CommandLineFlags = CommandLineFlags.Instance;

			// Engine and game log lines are also sent to the Crashlytics log.
			Lime.Logger.OnWrite += msg => Crashlytics.WriteLog(Match.LogLevel.Debug, msg);
			Match.Logger.OnWrite += Crashlytics.WriteLog;
			Match.Logger.OnException += Crashlytics.RecordException;
			Migrations.Setup();
			SamWidget.AutoSkinResolver = () => CityExtensions.GetSamSkin(null);
			// The check ignores which skin is asked for and looks only at whether the Skins bundle
			// is installed and attached.
			SamWidget.IsSkinResourcesAvailable = skin => DLCBundles.Skins.Installed && DLCBundles.Skins.Attached;

			ShowAlertOnMissingTexture = !CommandLineFlags[CommandLineFlag.DisableAlertOnMissingTexture];
			// Two handlers are attached. This one logs and alerts only when cheats are on; the
			// next one records every missing texture to Crashlytics.
			TexturePool.TextureMissing += textureName =>
			{
				if (Toolbox.CheatsEnabled())
				{
					var errorMessage = $"Texture missing: {textureName} !";
					Logger.Write(errorMessage);

					if (ShowAlertOnMissingTexture)
					{
						new AlertDialog(errorMessage);
					}
				}
			};
			TexturePool.TextureMissing += (textureName) => Crashlytics.RecordException(new TextureMissingException(textureName));

			ShowAlertOnMissingAudio = !CommandLineFlags[CommandLineFlag.DisableAlertOnMissingAudio];

			// Mirrors the texture handlers: an alert only with cheats on, and a Crashlytics record
			// for every missing sound.
			AudioSystem.AudioMissing += audioName =>
			{
				if (Toolbox.CheatsEnabled())
				{
					var errorMessage = $"Audio missing: {audioName} !";
					Logger.Write(errorMessage);
					if (ShowAlertOnMissingAudio)
					{
						new AlertDialog(errorMessage);
					}
				}
			};
			AudioSystem.AudioMissing += (audioName) => Crashlytics.RecordException(new AudioMissingException(audioName));

			ChinaGameMode = false;

			Instance = this;
			bool asyncRendering = true;

			// Created hidden. It is made visible only after the first orientation pass, so the
			// first frame already has the right layout.
			Window = new Window(new WindowOptions
			{
				Visible = false,
				UseTimer = false,
				AsyncRendering = asyncRendering,
			});
			Widget.EnableViewCulling = true;
			Window.Activated += TimeServer.OnAppStartedOrActivated;
			// Audio resumes on each activation. If a tracking prompt was pending, the current
			// status is read and the Facebook login mode is applied with a forced token refresh.
			// Clearing attShowing then ends AskATTPermissionTask's wait.
			Window.Activated += () =>
			{
				AudioSystem.Active = true;
				if (attShowing)
				{
					attShowing = false;
					// The status is the integer that SetFacebookLoginMode and SetFacebookPolicy
					// interpret: -1, 0, 1, 2 or 3.
					var status = bfgutils.AttStatus().Int32Value;
					Logger.Write("Window.Activated Setting Facebook Login Mode by ATT status: " + status);
					SetFacebookLoginMode(status, true);
				}
			};
			// Audio is paused and the time this takes is logged before TimeServer hears of the
			// deactivation.
			Window.Deactivated += () =>
			{
				var sw = new Stopwatch();
				sw.Start();
				AudioSystem.Active = false;
				sw.Stop();
				Logger.Write("[Diagnostic]: disabling audio system: {0}ms", sw.ElapsedMilliseconds);

				TimeServer.OnAppDeactivated();
			};
			Window.Closed += OnTerminate;
			Window.Updating += OnUpdateFrame;
			Window.Rendering += OnRenderFrame;
			// Per-thread slots, so scene loading on a worker thread keeps its own callbacks.
			Node.SceneLoading = new System.Threading.ThreadLocal<Node.SceneLoadingDelegate>();
			Node.SceneLoaded = new System.Threading.ThreadLocal<Node.SceneLoadedDelegate>();
			Logger.Write("Main: " + "4df5e7907d7a729a804d41b00af6ca88bf00763d" + " " + "Unknown branch name");
			World = new LetterboxingWindowWidget(Window);
			// DeferredDisposeNode looks this component up on World, so it must be added before any
			// deferred dispose.
			World.Components.Add(new NodeDisposeScheduler());
			CommandLineFlags = CommandLineFlags.Instance;
			Window.Activated += OnActivated;
			Window.Deactivated += OnDectivated;
			// The Android Back button reaches the game's handler through the engine's activity delegate.
			ActivityDelegate.BackButtonPressed += TryHandleAndroidBackButton;
			// Kept for GetVersion and GetVersionWithoutRevision.
			bundleVersion = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();
			Logger.Write("High precision timer: {0}", System.Diagnostics.Stopwatch.IsHighResolution ? "Yes" : "No");

			ResolutionExtendedManager.Instance.Init();
			// Sets the 1024x768 logical world size that layout is fitted to.
			ResolutionWorldCoordinator.Instance.Init(new Size((int)worldSize.X, (int)worldSize.Y));
			Window.Resized += OnDeviceResized;

			// Runs before OnCreateTask loads ApplicationData, so that load starts from empty data.
			if (CommandLineFlags[CommandLineFlag.ClearAppDataOnStart])
			{
				ApplicationData.Delete();
			}

			// First computation of the markers; later changes arrive through the subscription that
			// follows.
			RecalculateOrientationMarkers();
			OrientationChanged += RecalculateOrientationMarkers;
			OrientationComponent.CreateImplementation = comp => new OrientationComponentImplementation(comp);

			System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

			TimeServer.OnAppStartedOrActivated();

			Window.Fullscreen = false;
			// Passing rotated as true raises OrientationChanged, so the markers are computed again
			// against the non-fullscreen window.
			OnDeviceResized(rotated: true);
			Window.Visible = true;

			FadeOutAudioComponent.IsPresenterEnabled = Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.QA;

			// Reads The.AdvertisementManager already during construction to build one overlay per
			// advertisement.
			AddDefaultOverlayModes();

			RemoteScriptingClientExtension.Initialize();

			// Outside QA, the Logs folder under Documents is deleted with all its contents on
			// every start.
			if (!Toolbox.QAEnvironment())
			{
				var logsDirectory = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "Logs");
				if (Directory.Exists(logsDirectory))
				{
					Directory.Delete(logsDirectory, true);
				}
			}

			// The rest of startup runs as a coroutine across frames, driven by World's task list.
			World.Tasks.Add(OnCreateTask(startupData));
		}

		/// <summary>
		/// Registers every debug overlay mode. For each advertisement, an
		/// InLevelPowerUpAdvertisement gets the shared parameterless overlay, while any other gets
		/// an overlay bound to that advertisement.
		/// </summary>
		private void AddDefaultOverlayModes()
		{
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.FpsOnly());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Testing());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Full());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Performance());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.NodeUnderMouse());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.LockingFrames());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Updates());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.GlobalMap());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.CityMap());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.LevelTuning());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.DeepLink());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.AdvertisementViews());
			foreach (var advertisement in The.AdvertisementManager.GetAdvertisements())
			{
				if (advertisement is InLevelPowerUpAdvertisement)
				{
					DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.InLevelPowerUpAdvertisementOverlay());
				}
				else
				{
					DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Advertisement(advertisement));
				}
			}
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.OfferWall());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Config());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.LocalizationMode());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.LapsedPayer());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.PurchasesStatsOverlay());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.SessionOverlay());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.CommunityGoal());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.SurpriseReward());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.BingoGift());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Cohort());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Bundles());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Ciap());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.BuildInfoOverlay());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Sounds());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Popups());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Authentication());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.FirebaseAnalytics());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.BrainCloud());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.CurrentCity());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Uwp());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.ViewCulling());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.BoundingBoxes());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.EngineViewCulling());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.CompletedLevels());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.IAPPrediction());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.LevelLeaderboardsSynchronization());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.TimerServer());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.EventsRelaunchTutorialFlow());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.DailyCalendarStatus());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.StuckFriends());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Rave());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.GameScreenModelHighlights());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.GameScreenBoardHighlights());
			DebugOverlayManager.AddOrReplaceOverlayMode(new DebugOverlay.Modes.Friends());
		}

		/// <summary>
		/// Main startup coroutine. The order is: app data, crash-signal setup around the vendor SDK
		/// start, asset bundle, language and fonts, then Initialize, which runs until the first
		/// screen is shown. After that it does analytics, session start and the completion signal.
		/// </summary>
		private IEnumerator<object> OnCreateTask(Dictionary<string, object> startupData)
		{
			Logger.Write("Creating Application...");

			SoundManager.Initialize();

			Toolbox.UnlockOrientation();

			// Must be registered before ApplicationData.LoadTask, because saved dictionaries keyed
			// by LevelIdentity are parsed from their string keys.
			JsonDeserializer.RegisterKeyParser(typeof(LevelIdentity),
				key => {
					return LevelIdentity.Parse((string)key);
				});

			yield return ApplicationData.LoadTask(false);

			bool turnOffSound = CommandLineFlags[CommandLineFlag.TurnOffSound];

			UIApplication.SharedApplication.ApplicationIconBadgeNumber = 0;

			// Two 512-byte buffers, each large enough to hold the saved sigaction record for one
			// signal.
			var sigbusPtr = Marshal.AllocHGlobal(512);
			var sigsegvPtr = Marshal.AllocHGlobal(512);

			// Fabric memorizes the handler installed when they register their signal handler. Before Fabric installs these handlers,
			// we must back them up first. And restore them after Fabric is finished with their work.
			// Ref: https://stackoverflow.com/a/28468116
			sigaction(Signal.SIGBUS, nint.Zero, sigbusPtr);
			sigaction(Signal.SIGSEGV, nint.Zero, sigsegvPtr);

			Crashlytics.BeforeFabricInitialize();
			// The game's view controller becomes the parent for the vendor manager's own screens.
			var gameController = The.World.Window.UIViewController;
			// Below iOS 9, two support-desk settings are blanked before the manager starts.
			if (!Toolbox.CheckiOSVersion(9, 0))
			{
				bfgSettings.Set("zendesk_url", NSString.Empty);
				bfgSettings.Set("zendesk_app_identifier", NSString.Empty);
			}

			bfgManager.StartWithParentViewController(gameController);
			// The second delegate runs when the policy controls have been shown. It applies the
			// consent to data-usage limits and to IronSource, then raises gdprShown, which
			// releases the startup waits.
			bfgManager.AddPolicyListener(UIApplication.SharedApplication.Self, delegate {
				Logger.Write("Policy controls ready to show.");
			}, delegate {
				Logger.Write("Policy Controls Shown.");
				// Consent is read from a single policy, the targeted-advertising one; when it is
				// missing, event and data usage is limited.
				bool consentGiven = GetGDPRConsentStatus();
				bfgManager.LimitEventAndDataUsage(!consentGiven);
				IronSource_Mediation.IronSource.SetConsent(consentGiven);

				// Set Leanplum privacy setting if it was delayed due to Leanplum being started after consent was obtained
				// and leanplum sdk hasn't started leanplum yet. If Leanplum was started, SetLeanplumGDPRConsentTask was running when consent was obtained.
				if (gdprShown && The.LeanplumManager.IsStarted)
				{
					World.Tasks.Add(SetLeanplumGDPRConsentTask());
				}

				// Raised after the Leanplum check above, so that check sees the value from before
				// this callback. On the first showing it is false, and StartLeanplumTask applies
				// the consent instead.
				gdprShown = true;
			});

			Crashlytics.AfterFabricInitialize();
			// Restores the handlers saved before the SDK start, now that crash reporting has been
			// set up.
			sigaction(Signal.SIGBUS, sigbusPtr, nint.Zero);
			sigaction(Signal.SIGSEGV, sigsegvPtr, nint.Zero);

			// The bundle loads only after the signal work, and it must be ready before the
			// language, font styles and first screen are loaded.
			yield return InitBundleTask();

			DetectCurrentLang();
			var fontStylesLoader = new NodeAssetLoader<Frame>("Fonts/FontStyles");
			yield return AssetLoader.LoadAsync(fontStylesLoader);
			// Font styles come from the bundle, so they are activated only after the asynchronous
			// load.
			FontStylesManager.Activate(fontStylesLoader.Asset);

			World.DefaultAnimation.IsRunning = true;

			UpdateForcer.Check();
			// Initialize returns only after the first screen is shown, so everything below runs
			// with the game already visible.
			yield return Initialize();

			// The iOS low-memory signal drops the same preloaded dialog asset that OnLowMemory
			// drops.
			AppDelegate.Instance.LowMemory += Match.ScreensAndDialogs.StartLevelDialog.StartLevelPreloadedAsyncAssetDialog.DisposeAsset;

			LocalNotifications.InitNotifications();
			LocalNotifications.OnWindowActivated();
			// Notifications are checked now and again on every later activation.
			Window.Activated += LocalNotifications.OnWindowActivated;

			The.BrainCloud.Initialize(true);

			World.Tasks.Add(BradeRen.DeleteAccount.TryDeletePendingSupplimentalAccounts());

			Logger.Write("Application Created");

			if (DebugData.TryGetInstance(out var debugData))
			{
				FirebaseAnalytics.SetAnalyticsCollectionEnabledOnQADevices(debugData.FirebaseAnalyticsEnabled);
			}

			FirebaseAnalytics.SetUserProperty("coins", The.Progress.Gold.ToString());

			// The Firebase first-launch and level-count properties are set only when the progress
			// has an initialization timestamp.
			var initDate = The.Progress.InitializedTimeStamp;
			if (initDate != null)
			{
				var d = (DateTime)initDate;
				// The timestamp is converted to Unix seconds through DateTimeOffset, which takes
				// its offset from the value's Kind.
				var unixDate = new DateTimeOffset(d).ToUnixTimeSeconds().ToString();
				FirebaseAnalytics.SetUserProperty(
					"FirstLaunchTimestamp",
					unixDate);
				FirebaseAnalytics.SetUserProperty("MaxLevels",
					The.Progress.TotalLevelsCompletedInFlow.ToString());
			}

			OnCreateFinished = true;
			HandleStartupData(startupData);

			if (!World.Tasks.AnyTagged(internetConnectionMonitoringTaskTag))
				World.Tasks.Add(NetworkMonitor.MonitoringTask(), internetConnectionMonitoringTaskTag);

			RichText.GlobalTextProcessor += GlobarBenderProcessor;
			SimpleText.GlobalTextProcessor += GlobarBenderProcessor;

			string openglVersion = null;
			GLInfo glInfo = default;
			if (PlatformRenderer.TryGetGLInfo(ref glInfo))
			{
				// For example, major 3, minor 0 with an ES profile gives "3.0.ES"; without the ES
				// profile it gives "3.0".
				openglVersion = $"{glInfo.MajorVersion}.{glInfo.MinorVersion}{(glInfo.ESProfile ? ".ES" : "")}";
			}
			else
			{
				openglVersion = "unknown";
			}
			DataTracking.FireEvent("app", "glinfo", "", openglVersion, 0);

			CommonSocialManager.SetLoginPlacement(LoginPlacement.AppInitialization);

			yield return The.LeanplumManager.Tick();

			The.BrainCloud.CustomerSupport.PostFetchMessagesTask();
			The.Progress.StartSession();

			// Required to capture first segmented A/B test, which happens when The.Progress fetches updates.
			The.SocialManager.ProgressLoaded += _ => {
				The.Progress.StartSession();
			};

			// Periodic saving starts only now, once progress and config exist.
			World.Tasks.Add(UpdateSaveBatch());
			// The flag is set before the event fires, and the event is then cleared. Handlers run
			// once, and callers that come later are served at once by
			// InvokeOnInitializationComplete.
			InitializationIsCompleted = true;
			OnInitializationComplete?.Invoke();
			OnInitializationComplete = null;

			yield break;
		}

		/// <summary>
		/// Does nothing when a language is already set. Otherwise it takes the saved choice or the
		/// translated OS language; numeric localization keys are turned on only on this path.
		/// </summary>
		private void DetectCurrentLang()
		{
			if (!string.IsNullOrEmpty(The.Application.CurrentLanguage)) return;

			The.Application.CurrentLanguage = GetCurrentLanguage();
			CurrentLanguage = The.Application.CurrentLanguage;
			CurrentCultureInfo = GetCurrentCultureInfo();
			Lime.Localization.UseNumericKeys = true;
		}

		/// <summary>
		/// Acts only on a "notification" entry whose value is an int; a missing dictionary, a
		/// missing key or another value type is ignored.
		/// </summary>
		private void HandleStartupData(Dictionary<string, object> startupData)
		{
			if (startupData == null)
			{
				return;
			}

			if (startupData.TryGetValue("notification", out var obj) && obj is int notificationID)
			{
				LocalNotifications.FollowNotification(notificationID);
			}
		}

		/// <summary>
		/// Fires the game-start event, then builds the first GlobalMap without showing it. The
		/// intro globe is used when the intro has never been shown, the minigame globe when the
		/// island bundle is attached, and the common globe otherwise.
		/// </summary>
		private IEnumerator<object> PreloadFirstScreenTask()
		{
			DataTracking.FireEvent("app", "game", "", "start", 1,
				new DataTracking.StandardStats(),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats());

			// Despite its name, this ends up true only when the island minigame should play and
			// its bundle is attached.
			bool introBackgroundMusic = false;
			var buildYourIsland = The.EventManager.BuildYourIsland;
			if (buildYourIsland.ShouldPlayMinigame())
			{
				if (buildYourIsland.Bundle.Installed)
				{
					if (!buildYourIsland.Bundle.Attached)
					{
						var attachResult = new TaskResult<bool>();
						// Attaches the installed bundle now; a failed attach leaves the flag false
						// and falls back to the common globe.
						yield return buildYourIsland.Bundle.AttachTask(attachResult, true);
						introBackgroundMusic = attachResult.Value;
						if (!introBackgroundMusic)
						{
							Logger.Info("Not starting minigame because bundle failed to attach");
						}
						else
						{
							Logger.Info("Bundle attach succed, minigame should start");
						}
					}
					else
					{
						// Was attached some how.
						introBackgroundMusic = true;
						Logger.Info("Bundle was attached, minigame should start");
					}
				}
				else
				{
					Logger.Info("Not starting minigame because bundle is not installed");
				}
			}
			else
			{
				Logger.Info(
					"Not starting minigame due to initial condition:\n" +
					$"Config.IsEnabled: {buildYourIsland.IsEnabled()}\n" +
					$"SydneyLevelsCompleted: {The.Progress.GetCityData(City.Sydney).IsLevelCompleted((int)buildYourIsland.Config.LevelsCompletedToUnlock - 1)}\n" +
					$"Progress.IsMiniGameCompleted: {buildYourIsland.Progress.IsMiniGameCompleted}");
			}

			// The intro takes precedence, so a first run never opens the minigame globe.
			if (!The.ApplicationData.SplashAndIntroShown)
			{
				Logger.Info("Launching intro globe");
				preloadedScreen = GlobalMap.Create(intro: true, showManually: true);
			}
			else if (introBackgroundMusic)
			{
				Logger.Info("Launching minigame globe");
				preloadedScreen = GlobalMap.Create(showManually: true, islandMiniGame: true);
			}
			else
			{
				Logger.Info("Launching common globe");
				preloadedScreen = GlobalMap.Create(showManually: true);
			}

			// The screen was created with showManually, so it stays hidden after loading until the
			// startup code calls Show.
			yield return preloadedScreen.WaitTillLoaded();
			Toolbox.LogCustomPlacement("load_game");
		}

		/// <summary>
		/// Consent counts as given only when the third-party targeted-advertising policy was
		/// accepted.
		/// </summary>
		public bool GetGDPRConsentStatus()
		{
			return bfgManager.DidAcceptPolicyControl("THIRDPARTYTARGETEDADVERTISING");
		}

		/// Whether GDPR consent and other legal required policies have been obtained.
		private bool RequiredPoliciesShown()
		{
			return gdprShown;
		}

		/// <summary>
		/// Blocks on the asynchronous read and replaces the whole dictionary, unlike
		/// ApplyDictionary, which merges.
		/// </summary>
		public void ReloadLocalizationDictionary(string baseName) =>
			Lime.Localization.Dictionary = ReadLocalizationDictionaryAsync(CancellationToken.None, true, baseName).Result;

		/// <summary>Merges the dictionary read from the stream into the current one; counts new or changed entries.</summary>
		public void ApplyDictionary(Stream stream, out int changesCount)
		{
			var dict = new LocalizationDictionary();
			LocalizationDictionaryTextSerializerAsync.ReadAsync(dict, stream, CancellationToken.None).Wait();
			changesCount = 0;
			// Entries are only added or overwritten, never removed. For example, with current
			// {A:x, B:y} and stream {A:x, B:z, C:w}, B and C are written and changesCount is 2.
			foreach (var entry in dict) {
				if (!Lime.Localization.Dictionary.TryGetValue(entry.Key, out var text) || text != entry.Value) {
					changesCount++;
					Lime.Localization.Dictionary[entry.Key] = entry.Value;
				}
			}
		}

		/// <summary>
		/// Replaces the dictionary only on success. A failed read is recorded and the old
		/// dictionary stays in use.
		/// </summary>
		public IEnumerator<object> ReloadLocalizationDictionaryTask(string baseName = "Dictionary")
		{
			var task = ReadLocalizationDictionaryAsync(CancellationToken.None, checkProgress: true, baseName);
			yield return Toolbox.YieldUntilIsCompleted(task);
			if (task.Exception != null)
			{
				Crashlytics.RecordException(task.Exception);
			}
			else
			{
				Lime.Localization.Dictionary = task.Result;
			}
		}

		/// <summary>
		/// Switches language at runtime while a LockingFrame is held. It updates culture and saved
		/// preference, reloads text, re-applies fonts and localization to every node, then discards
		/// all textures on the render thread before preloading scenes again.
		/// </summary>
		public IEnumerator<object> SetLanguageTask(string lang)
		{
			LockingFrame lockFrame = new LockingFrame(World, "SetLanguageTask");

			// Codes are lowercased first, so "JP" gives ja-JP. An unlisted code leaves the culture
			// null.
			CurrentCultureInfo = GetCultureInfoFromLanguageName(lang);
			// Only a choice that differs from the translated OS language is saved. With an OS
			// language of "fr", picking "FR" stores null so the game keeps following the OS, while
			// picking "DE" stores "DE".
			The.ApplicationData.CurrentLanguage = lang != TranslateISOLanguageName(Lime.Localization.GetCurrentLanguage()) ? lang : null;
			The.Application.CurrentLanguage = lang;
			Lime.Application.CurrentLanguage = The.Application.CurrentLanguage;
			Lime.Application.CurrentLanguage = The.Application.CurrentLanguage;
			The.LeanplumManager.SetUserAttributes(
				new Dictionary<string, object>
				{
					{ "Language", lang.ToLower() },
				});
			yield return ReloadLocalizationDictionaryTask("Dictionary");
			// Every node under World gets its font reset and its LocalizationElement re-applied,
			// so text already on screen switches language.
			foreach (var node in World.Descendants)
			{
				Toolbox.ResetFont(node);
				var localize = node.Components.Get<LocalizationElement>();
				if (localize != null) {
					localize.Apply();
				}
			}
			OverrideLithosProNormalFont();
			var resetEvent = new ManualResetEvent(false);
			// Texture discarding must run on the render thread. The reset event is polled with
			// WaitOne(0) once per frame, so the main coroutine never blocks.
			The.Window.InvokeOnRendering(() =>
			{
				TexturePool.Instance.DiscardAllTextures();
				resetEvent.Set();
			});
			yield return Task.WaitWhile(() => !resetEvent.WaitOne(0));
			yield return TutorialScene.PreloadScenesTask(true);
			yield return PromoEventCity.PreloadDialogTask(true);

			Window.Title = Lime.StringExtensions.Localize("[505]Gummy Drop!");

			lockFrame.Dispose();
		}

		/// <summary>
		/// Maps the game's language codes, such as "br", "cn", "tw", "kr" and "jp", to cultures;
		/// any other code gives null.
		/// </summary>
		private static System.Globalization.CultureInfo GetCultureInfoFromLanguageName(string name)
		{
			switch (name.ToLower())
			{
				case "fr":
				case "de":
				case "es":
				case "en":
				case "it":
				case "nl":
				case "ru":
					return new System.Globalization.CultureInfo(name);
				case "br":
					return new System.Globalization.CultureInfo("pt-BR");
				case "cn":
					return new System.Globalization.CultureInfo("zh-CN");
				case "tw":
					return new System.Globalization.CultureInfo("zh-TW");
				case "kr":
					return new System.Globalization.CultureInfo("ko-KR");
				case "jp":
					return new System.Globalization.CultureInfo("ja-JP");
				default:
					return null;
			}
		}

		/// <summary>
		/// Clears the pool with false and registers LithosProNormal again as a compound of the base
		/// font and its Common font.
		/// </summary>
		public static void OverrideLithosProNormalFont()
		{
			FontPool.Instance.Clear(false);
			FontPool.Instance.AddFont(
				"LithosProNormal",
				new CompoundFont(FontPool.Instance["LithosProNormal"], FontPool.Instance["LithosProNormal.Common"]));
		}

		public static void ConfirmAndCloseApplication()
		{
			new Confirmation("[2449]Exit from game placeholder", () => { }, true, null, null);
		}

		/// <summary>
		/// Maps OS language codes to the game's codes, case-sensitively. For example, "uk" gives
		/// "RU", "pt" gives "BR", and "en" or "FR" gives null, which stands for the default
		/// English.
		/// </summary>
		public static string TranslateISOLanguageName(string name)
		{
			switch (name)
			{
				case "fr":
				case "de":
				case "es":
				case "it":
				case "nl":
					return name.ToUpper();
				case "pt":
					return "BR";
				case "ja":
				case "jp":
					return "JP";
				case "ru":
				case "uk":
				case "be":
				case "kk":
				case "ky":
					return "RU";
				case "ko":
					return "KR";
				case "zh":
					return "CN";
				default:
					return null;
			}
		}

		/// <summary>
		/// A saved choice wins; otherwise the OS language is translated, which can give null.
		/// </summary>
		private string GetCurrentLanguage()
		{
			if (!string.IsNullOrEmpty(The.ApplicationData.CurrentLanguage))
			{
				return The.ApplicationData.CurrentLanguage;
			}

			return TranslateISOLanguageName(Lime.Localization.GetCurrentLanguage());
		}

		/// <summary>
		/// Follows the same precedence as GetCurrentLanguage.
		/// </summary>
		private System.Globalization.CultureInfo GetCurrentCultureInfo()
		{
			if (!string.IsNullOrEmpty(The.ApplicationData.CurrentLanguage))
			{
				return GetCultureInfoFromLanguageName(The.ApplicationData.CurrentLanguage);
			}

			return Lime.Localization.GetCurrentCultureInfo();
		}

		/// <summary>
		/// Does nothing until the memory check has passed. It is called once during startup and
		/// then on every window activation.
		/// </summary>
		private void StartCheckingUpdates()
		{
			if (insufficientMemoryCheckPassed)
			{
				StartDLCDownloading();
				CfgManager.CheckUpdatesAndReload();
				LocalizationServer.Instance.CheckUpdatesAndReload();
			}
		}

		/// Request a bundle to download.
		private IEnumerator<object> GetBundleToDownloadTask(TaskResult<GetBundleToDownloadResult> taskResult)
		{
			bool needAttach = false;
			bool autoDownload = false;
			DLCBundle bundle = null;
			void SetResult()
			{
				taskResult.Value = new GetBundleToDownloadResult { AutoDownload = autoDownload, NeedAttach = needAttach, Bundle = bundle };
			}
			TaskResult<bool> attachResult = new TaskResult<bool>();
			// Installed common and passport bundles are attached early. A failure here selects
			// nothing, because both are tried again further down the chain.
			if (DLCBundles.PuzzleEventCommon.Installed && !DLCBundles.PuzzleEventCommon.Attached)
			{
				yield return DLCBundles.PuzzleEventCommon.AttachTask(attachResult, false);
			}
			if (DLCBundles.Passport.Installed && !DLCBundles.Passport.Attached)
			{
				yield return DLCBundles.Passport.AttachTask(attachResult, false);
			}
			// Voice-over is the first bundle whose attach failure selects the result.
			yield return DLCBundles.VO.AttachTask(attachResult, false);
			if (!attachResult.Value)
			{
				needAttach = true;
				bundle = DLCBundles.VO;
			}
			else
			{
				attachResult = new TaskResult<bool>();
				yield return DLCBundles.Skins.AttachTask(attachResult, false);
				if (!attachResult.Value)
				{
					needAttach = true;
					bundle = DLCBundles.Skins;
				}
				else
				{
					attachResult = new TaskResult<bool>();
					yield return DLCBundles.Tournament.AttachTask(attachResult, false);
					if (!attachResult.Value)
					{
						needAttach = true;
						bundle = DLCBundles.Tournament;
					}
					else
					{
						attachResult = new TaskResult<bool>();
						yield return DLCBundles.Bingo.AttachTask(attachResult, false);
						if (!attachResult.Value)
						{
							needAttach = true;
							bundle = DLCBundles.Bingo;
						}
						else
						{
							attachResult = new TaskResult<bool>();
							yield return DLCBundles.TrialLifeLifter.AttachTask(attachResult, false);
							if (!attachResult.Value)
							{
								needAttach = true;
								bundle = DLCBundles.TrialLifeLifter;
							}
							else
							{
								attachResult = new TaskResult<bool>();
								yield return DLCBundles.VipAccount.AttachTask(attachResult, false);
								if (!attachResult.Value)
								{
									needAttach = true;
									bundle = DLCBundles.VipAccount;
								}
								else
								{
									attachResult = new TaskResult<bool>();
									yield return DLCBundles.CityList.AttachTask(attachResult, false);
									if (!attachResult.Value)
									{
										needAttach = true;
										bundle = DLCBundles.CityList;
									}
									else
									{
										attachResult = new TaskResult<bool>();
										yield return DLCBundles.PuzzleEventCommon.AttachTask(attachResult, false);
										if (!attachResult.Value)
										{
											needAttach = true;
											bundle = DLCBundles.PuzzleEventCommon;
										}
										else
										{
											attachResult = new TaskResult<bool>();
											yield return DLCBundles.Passport.AttachTask(attachResult, false);
											if (!attachResult.Value)
											{
												needAttach = true;
												bundle = DLCBundles.Passport;
											}
											else
											{
												attachResult = new TaskResult<bool>();
												yield return DLCBundles.CityResourceOfferPack.AttachTask(attachResult, false);
												if (!attachResult.Value)
												{
													needAttach = true;
													bundle = DLCBundles.CityResourceOfferPack;
												}
												else
												{
													attachResult = new TaskResult<bool>();
													yield return DLCBundles.BuildYourIsland.AttachTask(attachResult, false);
													if (!attachResult.Value)
													{
														needAttach = true;
														bundle = DLCBundles.BuildYourIsland;
													}
													else
													{
														// Island areas are tried in order, and the first
														// that fails to attach is returned at once.
														foreach(var areaBundle in DLCBundles.BuildYourIslandAreas)
														{
															attachResult = new TaskResult<bool>();
															yield return areaBundle.AttachTask(attachResult, false);
															if (!attachResult.Value)
															{
																needAttach = true;
																bundle = areaBundle;
																SetResult();
																yield break;
															}
														}
														attachResult = new TaskResult<bool>();
														yield return DLCBundles.TeamTournament.AttachTask(attachResult, false);
														if (!attachResult.Value)
														{
															needAttach = true;
															bundle = DLCBundles.TeamTournament;
														}
														else
														{
															// The decorative event is considered only when its
															// name is set and the current server time lies
															// inside its unlock range.
															if (!The.Config.DecorativeEventName.IsNullOrWhiteSpace() && The.Config.DecorativeEventUnlockRange.IsEffective(TimeServer.GetTime()))
															{
																attachResult = new TaskResult<bool>();
																yield return DLCBundles.DecorativeEventCommon.AttachTask(attachResult, false);
																if (!attachResult.Value)
																{
																	needAttach = true;
																	bundle = DLCBundles.DecorativeEventCommon;
																	SetResult();
																	yield break;
																}
																else
																{
																	var decorativeEventBundle = DLCBundles.GetDecorativeEventBundle(DecorativeEvent.GetBundleName(The.Config.DecorativeEventName));
																	if (decorativeEventBundle != null && !decorativeEventBundle.NotFoundOnServer)
																	{
																		attachResult = new TaskResult<bool>();
																		yield return decorativeEventBundle.AttachTask(attachResult, false);
																		if (!attachResult.Value)
																		{
																			needAttach = true;
																			bundle = decorativeEventBundle;
																			SetResult();
																			yield break;
																		}
																	}
																	// A pending bundle is returned with NeedAttach
																	// false, so DownloadDLCTask only installs it.
																	var pendingDecorativeEvent = DLCBundles.GetPendingDecorativeEventBundle();
																	if (pendingDecorativeEvent != null && !pendingDecorativeEvent.NotFoundOnServer)
																	{
																		needAttach = false;
																		bundle = pendingDecorativeEvent;
																		SetResult();
																		yield break;
																	}
																}
															}
															// Same steps as the decorative event above, for the
															// lite variant and its own config keys.
															if (!The.Config.DecorativeEventLiteName.IsNullOrWhiteSpace() && The.Config.DecorativeEventLiteUnlockRange.IsEffective(TimeServer.GetTime()))
															{
																attachResult = new TaskResult<bool>();
																yield return DLCBundles.DecorativeEventCommon.AttachTask(attachResult, false);
																if (!attachResult.Value)
																{
																	needAttach = true;
																	bundle = DLCBundles.DecorativeEventCommon;
																	SetResult();
																	yield break;
																}
																else
																{
																	var decorativeEventBundle = DLCBundles.GetDecorativeEventLiteBundle(DecorativeEventLite.GetBundleName(The.Config.DecorativeEventLiteName));
																	if (decorativeEventBundle != null && !decorativeEventBundle.NotFoundOnServer)
																	{
																		attachResult = new TaskResult<bool>();
																		yield return decorativeEventBundle.AttachTask(attachResult, false);
																		if (!attachResult.Value)
																		{
																			needAttach = true;
																			bundle = decorativeEventBundle;
																			SetResult();
																			yield break;
																		}
																	}
																	var pendingDecorativeEvent = DLCBundles.GetPendingDecorativeEventLiteBundle();
																	if (pendingDecorativeEvent != null && !pendingDecorativeEvent.NotFoundOnServer)
																	{
																		needAttach = false;
																		bundle = pendingDecorativeEvent;
																		SetResult();
																		yield break;
																	}
																}
															}
															attachResult = new TaskResult<bool>();
															yield return DLCBundles.TimeTrial.AttachTask(attachResult, false);
															if (!attachResult.Value)
															{
																needAttach = true;
																bundle = DLCBundles.TimeTrial;
															}
															else
															{
																attachResult = new TaskResult<bool>();
																yield return DLCBundles.LiveOpsLite.AttachTask(attachResult, false);
																if (!attachResult.Value)
																{
																	needAttach = true;
																	bundle = DLCBundles.LiveOpsLite;
																}
																else
																{
																	attachResult = new TaskResult<bool>();
																	yield return DLCBundles.MarbleEvents.AttachTask(attachResult, false);
																	if (!attachResult.Value)
																	{
																		needAttach = true;
																		bundle = DLCBundles.MarbleEvents;
																	}
																	else
																	{
																		attachResult = new TaskResult<bool>();
																		yield return DLCBundles.Backpack.AttachTask(attachResult, false);
																		if (!attachResult.Value)
																		{
																			needAttach = true;
																			bundle = DLCBundles.Backpack;
																		}
																		else
																		{
																			// The bundle is needed only while the event manager
																			// allows its download.
																			if (The.EventManager.GummyOlympics.CanDownloadBundle())
																			{
																				attachResult = new TaskResult<bool>();
																				yield return DLCBundles.GummyOlympics.AttachTask(attachResult, false);
																				if (!attachResult.Value)
																				{
																					needAttach = true;
																					bundle = DLCBundles.GummyOlympics;
																					SetResult();
																					yield break;
																				}
																			}
																			// Activate reskinnable cities.
																			foreach (var catalogCity in Toolbox.GetEnumValues<City>().Where(c => c.IsPuzzleEventCity()))
																			{
																				if (catalogCity.IsUnlocked())
																				{
																					var catalogCityBundle = DLCBundles.GetReskinnableCityBundle(catalogCity.Id());
																					if (catalogCityBundle != null && !catalogCityBundle.NotFoundOnServer)
																					{
																						attachResult = new TaskResult<bool>();
																						yield return catalogCityBundle.AttachTask(attachResult, false);
																						if (!attachResult.Value)
																						{
																							needAttach = true;
																							bundle = catalogCityBundle;
																							SetResult();
																							yield break;
																						}
																					}
																				}
																			}
																			// Collab city is not in the catalog. Activate it manually.
																			if (!The.Config.MutableEventCityId.IsNullOrWhiteSpace() && The.Config.MutableEventCityUnlockRange.IsEffective(TimeServer.GetTime(), The.Progress))
																			{
																				var mutableLevelCityBundle = DLCBundles.GetReskinnableCityBundle(The.Config.MutableEventCityId);
																				if (mutableLevelCityBundle != null && !mutableLevelCityBundle.NotFoundOnServer)
																				{
																					attachResult = new TaskResult<bool>();
																					yield return mutableLevelCityBundle.AttachTask(attachResult, false);
																					if (!attachResult.Value)
																					{
																						needAttach = true;
																						bundle = mutableLevelCityBundle;
																						SetResult();
																						yield break;
																					}
																				}
																			}
																			// Weekend Getaway city is not in the catalog. Activate it manually
																			if (!The.Config.WeekendGetawayCityId.IsNullOrWhiteSpace() && The.Config.WeekendGetawayCityUnlockRange.IsEffective(TimeServer.GetTime(), The.Progress))
																			{
																				var weekendGetawayCityBundle = DLCBundles.GetReskinnableCityBundle(The.Config.WeekendGetawayCityId);
																				if (weekendGetawayCityBundle != null && !weekendGetawayCityBundle.NotFoundOnServer)
																				{
																					attachResult = new TaskResult<bool>();
																					yield return weekendGetawayCityBundle.AttachTask(attachResult, false);
																					if (!attachResult.Value)
																					{
																						needAttach = true;
																						bundle = weekendGetawayCityBundle;
																						SetResult();
																						yield break;
																					}
																				}
																			}
																			if (The.EventManager.EoCTournament.CanDownloadBundle())
																			{
																				attachResult = new TaskResult<bool>();
																				yield return DLCBundles.EoCTournament.AttachTask(attachResult, false);
																				if (!attachResult.Value)
																				{
																					needAttach = true;
																					bundle = DLCBundles.EoCTournament;
																					SetResult();
																					yield break;
																				}
																			}
																			attachResult = new TaskResult<bool>();
																			yield return DLCBundles.TravelJar.AttachTask(attachResult, false);
																			if (!attachResult.Value)
																			{
																				needAttach = true;
																				bundle = DLCBundles.TravelJar;
																			}
																			else
																			{
																				attachResult = new TaskResult<bool>();
																				yield return DLCBundles.Marathon.AttachTask(attachResult, false);
																				if (!attachResult.Value)
																				{
																					needAttach = true;
																					bundle = DLCBundles.Marathon;
																				}
																				else if (The.ApplicationData.DownloadAllDLC)
																				{
																					autoDownload = true;
																					foreach (var rscCity in Toolbox.EnumerateAvailableCities())
																					{
																						var rscBundle = rscCity.GetBundle();
																						if (rscBundle != null && !rscBundle.Installed && rscCity.IsUnlocked())
																						{
																							bundle = rscBundle;
																							SetResult();
																							yield break;
																						}
																					}
																					foreach (var completedPuzzle in Match.PuzzleEvent.PuzzleEventCollectionsConfig.GetCompletedPuzzles())
																					{
																						var rscBundle = DLCBundles.GetReskinnableCityBundle(completedPuzzle.EventName);
																						if (rscBundle != null && !rscBundle.Installed && !rscBundle.NotFoundOnServer)
																						{
																							bundle = rscBundle;
																							SetResult();
																							yield break;
																						}
																					}
																					foreach(var completedDecorativeEvent in The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses)
																					{
																						var decorativeBundle = DLCBundles.GetDecorativeEventBundle(Match.DecorativeEvents.DecorativeEvent.GetBundleName(completedDecorativeEvent.EventName));
																						if (decorativeBundle != null && !decorativeBundle.Installed && !decorativeBundle.NotFoundOnServer)
																						{
																							bundle = decorativeBundle;
																							// Leaves only the loop; the SetResult call at the
																							// end records this bundle.
																							break;
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Reached when no early return was taken. Bundle is still null when every bundle
			// attached and no auto-download candidate was found.
			SetResult();
		}

		/// <summary>
		/// When a tracking choice is required, shows the game's own popup first, then the system
		/// request, and waits until the activation handler clears attShowing. Otherwise it applies
		/// both Facebook settings at once from the current status.
		/// </summary>
		public IEnumerator<object> AskATTPermissionTask(bool useJapanese, bool useKorean, bool useChinese)
		{
			if (bfgManager.ATTSelectionRequired)
			{
				Logger.Write("ATT selection required");
				yield return IDFAPopup.ShowIDFA(useJapanese, useKorean, useChinese).WaitForDisappear();
				attCloseNotificationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("BFG_NOTIFICATION_ATT_DIALOG_DISMISSED"), OnATTDialogDismissed);
				attShowing = true;
				bfgManager.RequestTrackingAuthorization();
				yield return Task.WaitWhile(() => attShowing);
			}
			else
			{
				Logger.Write("ATT selection not required");
				var tas = bfgutils.AttStatus().Int32Value;
				SetFacebookPolicy(tas);
				SetFacebookLoginMode(tas);
			}
		}

		/// <summary>
		/// Applies only the ad-tracking policy; the login mode is set by the Window.Activated
		/// handler instead.
		/// </summary>
		private void OnATTDialogDismissed(NSNotification notification)
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(attCloseNotificationObserver);
			var status = bfgutils.AttStatus().Int32Value;
			Logger.Write("OnAttDialogDismissed TrackingAuthorizationStatus: " + status);
			SetFacebookPolicy(status);
		}

		/// <summary>
		/// Statuses 1 and 2 turn advertiser tracking off. Status 3, 0, -1 and any other value leave
		/// it on.
		/// </summary>
		private void SetFacebookPolicy(int trackingAuthStatus)
		{
			var advertiserTrackingEnabled = true;
			switch (trackingAuthStatus)
			{
				case 1: // restricted
				case 2: // denied
					advertiserTrackingEnabled = false;
					break;
				case 3: // authorized
				default:
					break;
			}
			Logger.Write("SetFacebookPolicy advertiserTrackingEnabled: {0}", advertiserTrackingEnabled);
			global::Facebook.AudienceNetwork.FBAdSettings.SetAdvertiserTrackingEnabled(advertiserTrackingEnabled);

			// Sets Limited Data Usage - For data sharing for California residents (CCPA)
			global::Facebook.AudienceNetwork.FBAdSettings.SetDataProcessingOptions(new string[] { "LDU" }, 0, 0);
		}

		/// <summary>
		/// Statuses -1 and 0 return early. Status 3 moves from limited to classic mode, and 1 or 2
		/// move from classic to limited; any other combination keeps the mode. For example, status
		/// 2 with classic mode on switches to limited and, when the user is signed in through
		/// Facebook, syncs friends to refresh the token.
		/// </summary>
		private void SetFacebookLoginMode(int trackingAuthStatus, bool forceTokenRefresh = false)
		{
			if (trackingAuthStatus == -1)
			{
				// ATT status not available
				return;
			}
			else if (trackingAuthStatus == 0)
			{
				// wait for selection
				Logger.Write("SetFacebookLoginMode: ATT is NOT determined. Waiting for ATT selection to handle Facebook login mode and permissions");
				return;
			}

			var fbClassicMode = bfgRave.FacebookClassicLoginModeEnabled;
			var invalidateToken = forceTokenRefresh;

			var currentPermissions = bfgRave.GetCurrentFacebookPermissions;
			Logger.Write("SetFacebookLoginMode: ATT Status ({0}), Classic Mode enabled ({1}), Current Facebook Permissions ({2})", trackingAuthStatus, fbClassicMode, currentPermissions);
			if (trackingAuthStatus == 3 /* authorized */ && !fbClassicMode)
			{
				// Default, Classic login mode with public_profile,email,user_friends
				Logger.Write("Setting Facebook login mode to Classic");
				bfgRave.EnableFBClassicLoginMode(true);
				bfgRave.SetFacebookReadPermissions("public_profile,email,user_friends");
				invalidateToken = true;
			}
			else if ((trackingAuthStatus == 1 || trackingAuthStatus == 2) && fbClassicMode) // restricted || denied
			{
				Logger.Write("Setting Facebook login mode to Limited");
				bfgRave.EnableFBClassicLoginMode(false);
				bfgRave.SetFacebookReadPermissions("public_profile,email,user_friends");
				invalidateToken = true;
			}

			// The auth source is matched as a substring, so any source containing "facebook"
			// counts.
			if (invalidateToken && bfgRave.IsCurrentAuthenticated && bfgRave.GetAuthSource.Contains("facebook"))
			{
				Logger.Write("Facebook token invalidated and needs refreshed");
				CommonSocialManager.Instance.SyncFacebookFriends();
			}
		}

		/// <summary>
		/// On iOS 10 and later, requests alert, sound and badge permission, adding the app-settings
		/// option on iOS 12 and later; older versions use the legacy registration. The request's
		/// result callback is empty, and the asked flag is set whatever the user answers.
		/// </summary>
		public IEnumerator<object> AskPermissionForNotificationsTask()
		{
			if (Toolbox.CheckiOSVersion(10, 0))
			{
				var center = UNUserNotificationCenter.Current;
				if (center != null)
				{
					var options = UNAuthorizationOptions.Alert | UNAuthorizationOptions.Sound | UNAuthorizationOptions.Badge;
					if (Toolbox.CheckiOSVersion(12, 0))
					{
						options |= UNAuthorizationOptions.ProvidesAppNotificationSettings;
					}

					center.RequestAuthorization(options,
						(bool res, NSError err) => { });
				}
			}
			else
			{
				UIUserNotificationSettings settings = UIUserNotificationSettings.GetSettingsForTypes(UIUserNotificationType.Sound | UIUserNotificationType.Alert | UIUserNotificationType.Badge, new NSSet());
				UIApplication.SharedApplication.RegisterUserNotificationSettings(settings);
				UIApplication.SharedApplication.RegisterForRemoteNotifications();
			}

			The.ApplicationData.AskedForPushNotifications = true;
			yield return null;
		}

		/// <summary>
		/// Sets up font and skin hooks, runs the first-screen flow, then arms DLC downloading so it
		/// runs again on each config reload and each activation.
		/// </summary>
		private IEnumerator<object> Initialize()
		{
			Logger.Info("=== Initialize ===");
			World.Tasks.Add(NotEnoughDiskSpaceTrackerTask());
			Lime.FontPool.Instance.FontNameChanger = FontNameChanger;
			OverrideLithosProNormalFont();

			if (bfgManager.IsInitialized)
			{
				Logger.Write("bfgManager is initialized");
			}
			else
			{
				Logger.Write("bfgManager not initialized");
			}
			SkinElement.ApplySkins = Toolbox.ApplySkins;
			SocialIco.ApplySocialIco = Toolbox.ApplySocialIco;
			yield return DownloadLanguagesAndCreateFirstScreen();
			yield return null;
			// Together with the earlier StartCheckingUpdates call this sets requestForDLCDownload.
			// The first call only creates the download loop, which stays idle until a later call
			// raises that flag.
			StartDLCDownloading();
			CfgManager.OnConfigReload += delegate {
				StartDLCDownloading();
			};
			Window.Activated += () => {
				StartCheckingUpdates();
				The.Progress.LivesRefillLockCounter = 0;
				UIApplication.SharedApplication.ApplicationIconBadgeNumber = 0;
			};
		}

		/// <summary>
		/// Deletes the UseVulkan marker under Documents when it exists; otherwise does nothing.
		/// </summary>
		private void ToggleMoltenForNextLaunch()
		{
			string path = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "UseVulkan");
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public event Func<bool> AndroidBackButtonPressed;
		private object AndroidBackButtonEventLocker = new object();
		/// <summary>
		/// Handlers run in subscription order, and the first one that returns true stops the walk.
		/// The result is false when there are no handlers or when none claims the press.
		/// </summary>
		private bool TryHandleAndroidBackButton()
		{
			lock (AndroidBackButtonEventLocker)
			{
				if (AndroidBackButtonPressed != null)
				{
					foreach (Func<bool> handler in AndroidBackButtonPressed.GetInvocationList())
					{
						if (handler())
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For JP, KR and CN, the "Labels" and "LithProReg" names are swapped for fonts of that
		/// script; every other name, and every other language, passes through unchanged.
		/// </summary>
		private string FontNameChanger(string name)
		{
			if (The.Application.CurrentLanguage == "JP")
			{
				if (name == "Labels" || name == "LithProReg")
				{
					return "Japanese/LithProReg.JP";
				}
			}
			else if (The.Application.CurrentLanguage == "KR")
			{
				if (name == "Labels" || name == "LithProReg")
				{
					return "KoreanOther/NanumGothicNormal";
				}
			}
			else if (The.Application.CurrentLanguage == "CN")
			{
				if (name == "Labels" || name == "LithProReg")
				{
					return "ChineseOther/FZKaTongNew/FZKaTong";
				}
			}

			return name;
		}

		/// <summary>
		/// Wraps LithosProNormal with its Common font, as OverrideLithosProNormalFont does; other
		/// fonts are returned unchanged.
		/// </summary>
		private Lime.IFont FontPostProcessor(string name, Lime.IFont font)
		{
			if (name == "LithosProNormal")
			{
				return new Lime.CompoundFont(font, Lime.FontPool.Instance["LithosProNormal.Common"]);
			}

			return font;
		}

		private IEnumerator<object> CheckAvailableMemory()
		{
			var mb = 1024 * 1024;
			var freeMemory = (long)Toolbox.GetAvailableMemory();
			string freeMemoryString = Toolbox.FormatBytes(freeMemory);

			// The threshold is 5 * 1,048,576 = 5,242,880 bytes. With 4,000,000 bytes free, cheat
			// builds first show the raw figure, then every build shows the localized warning.
			if (freeMemory < 5 * mb)
			{
				if (Toolbox.CheatsEnabled())
				{
					yield return new AlertDialog($"Warning! Free memory: {freeMemoryString}").WaitForDisappear();
				}

				yield return new AlertDialog("[14048]Insufficient memory warning!").WaitForDisappear();
			}

			// Set even after the warning, so startup and DLC checks go on with low memory.
			insufficientMemoryCheckPassed = true;
		}

		/// Returns when languages are downloaded and first common screen was created
		private IEnumerator<object> DownloadLanguagesAndCreateFirstScreen()
		{
			// Wait for our legal required policies to be shown before allowing anything else to happen.
			yield return Task.WaitWhile(() => !RequiredPoliciesShown());

			// Runs once the policy wait above has been released by the consent callback.
			Logger.Info("=== DownloadLanguagesAndCreateFirstScreen ===");
			yield return CheckAvailableMemory();

			// Schedules local notifications on each deactivation unless speedupEnabled is set. The
			// flag is cleared every time, so it suppresses only one deactivation.
			Window.Deactivated += () => {
				if (!LocalNotifications.speedupEnabled)
				{
					var sw = new Stopwatch();
					sw.Start();
					LocalNotifications.Schedule(false, false, false, true);
					sw.Stop();
					Logger.Write("[Diagnostic]: Scheduling local notifications: {0}ms", sw.ElapsedMilliseconds);
				}
				LocalNotifications.speedupEnabled = false;
			};

			BundleSettings.Instance = new BundleSettings();
			BundleSettings.Instance.Reload();

			// DLC bundle objects must exist before the language-pack attaches below.
			DLCBundles.Init();
			DLCDataHelper.InitializeDLCData();



			// If the saved language is JP, KR or CN but its pack will not attach, the language is
			// cleared to null, so text falls back to the default, and the pack is offered after
			// config loads. At most one of the three can match.
			bool downloadJapanese = false;
			if (The.Application.CurrentLanguage == "JP" && !DLCBundles.Japanese.Attach())
			{
				The.Application.CurrentLanguage = null;
				Lime.Application.CurrentLanguage = null;
				downloadJapanese = true;
			}
			bool downloadKorean = false;
			if (The.Application.CurrentLanguage == "KR" && !DLCBundles.Korean.Attach())
			{
				The.Application.CurrentLanguage = null;
				Lime.Application.CurrentLanguage = null;
				downloadKorean = true;
			}
			bool downloadChinese = false;
			if (The.Application.CurrentLanguage == "CN" && !DLCBundles.Chinese.Attach())
			{
				The.Application.CurrentLanguage = null;
				Lime.Application.CurrentLanguage = null;
				downloadChinese = true;
			}

			// The dictionary is read with the language as it stands after the fallback above.
			yield return ReloadLocalizationDictionaryTask("Dictionary");

			// The language flags let the tracking popup match the language the player chose, even
			// though its pack is not attached yet.
			yield return AskATTPermissionTask(downloadJapanese, downloadKorean, downloadChinese);
			yield return AskPermissionForNotificationsTask();

			var splash = Splash.Create(OperatingSystem.IsAndroid());

			yield return splash.WaitTillLoaded();

			// Wait for splash to be closed
			yield return Task.WaitWhile(() => !splash.Done);

			// If first run or upgrade and kill before restart - facebook initialization is lost because keychain is not setup/cleaned yet
			if (!bfgRave.IsRaveInitialized)
			{
				// Rave must be initialized before Leanplum and config, both of which use the Rave
				// id.
				yield return Task.WaitWhile(() => !bfgRave.IsRaveInitialized);
			}

			yield return StartLeanplumTask();

			yield return null;

			BFGServices.Request.Initialize();
			// Statue product ids are loaded before config, because they feed both the purchase
			// list and EventManager.Initialize.
			var islandStatuesLoader = new AssetLoader<List<string>>("Shell/Events/BuildYourIsland/StatueIAPIds.json");
			var islandStatuesTask = islandStatuesLoader.LoadAsync();
			yield return islandStatuesTask;
			ApplicationData.SetupYuzuSwitchTracker();
			CfgManager.ReloadingConfigAllowed = true;
			Logger.Write("Start config initialization");
			World.Updating += CfgManager.OnUpdateFrame;
			// When the config server is disabled, downloaded configs are deleted so only the
			// built-in config can load.
			if (CfgManager.IsLorvozaConfigServerDisabled() && Directory.Exists(CfgManager.GetDownloadedConfigDir()))
			{
				Directory.Delete(CfgManager.GetDownloadedConfigDir(), recursive: true);
			}

			var raveID = Toolbox.GetRaveID();
			if (string.IsNullOrEmpty(raveID))
			{
				Crashlytics.RecordException(new NoRaveIdForConfigAtStartup());
			}

			// Each id becomes a product priced 2.99; for example "Lion" gives
			// "island_monument_statue_lion".
			Purchases.MonumentStatueProductIds = islandStatuesLoader.Asset.Select(id => new Product("island_monument_statue_" + id.ToLower(), 2.99, true)).ToArray();

			// On a fault, the failure is recorded, an update check is awaited, and the load is
			// retried with a freshly read Rave id. A second fault is rethrown with its original
			// stack, which ends startup.
			var configTask = CfgManager.LoadConfigAsync(raveID, The.Progress);
			yield return Toolbox.YieldUntilIsCompleted(configTask);
			if (configTask.IsFaulted)
			{
				Logger.Error("Failed to load config: {0}", configTask.Exception);
				Crashlytics.RecordException(new FailedToLoadConfigAtStartup(configTask.Exception));

				yield return Toolbox.YieldUntilIsCompleted(CfgManager.TryCheckUpdates());
				configTask = CfgManager.LoadConfigAsync(Toolbox.GetRaveID(), The.Progress);
				yield return Toolbox.YieldUntilIsCompleted(configTask);
				if (configTask.IsFaulted)
				{
					Logger.Error("Failed to load internal config: {0}", configTask.Exception);
					Crashlytics.RecordException(new FailedToLoadConfigAtStartupAfterUpdate(configTask.Exception));
					ExceptionDispatchInfo.Throw(configTask.Exception);
				}
			}
			Logger.Write("Config initialized!");

			The.SocialManager.StartUp();
			The.SocialManager.TrySync();

			// Once tutorial 0 appears in synced progress, the intro counts as shown, so later
			// launches open a normal globe.
			The.SocialManager.Synced += () => {
				if (!The.ApplicationData.SplashAndIntroShown && The.Progress.ShownTutorials.Contains(0))
				{
					The.ApplicationData.SplashAndIntroShown = true;
					The.ApplicationData.Save();
				}
			};

			yield return ReskinnableCityConfig.InitializePuzzleConfigCache();

			// Initialize these bundles after config related are initialized in order to use the config
			// values in order to determine if the feature is available.
			DLCBundles.AfterConfigLoadInitialization();

			DLCBundles.DeletePreviousVersions();
			DLCBundles.DeleteObsoleteBundles();

			The.EventManager.Initialize(islandStatuesLoader.Asset);

			yield return null;

			// For example, with a lapsed start day of 14, a player away for 20 days gets
			// ShouldShowWelcomeBack.
			DaysSinceLastPlayed = The.ApplicationData.CaluclateDaysSinceLastPlayed();
			if (DaysSinceLastPlayed >= The.Config.WelcomeBackGiftRewards1LapsedStartDay)
			{
				The.Progress.ShouldShowWelcomeBack = true;
			}

			The.ApplicationData.UpgradeAllProfiles();
			Purchases.Register();
			Toolbox.InitializeTesting();

			IntroDownloadDialog introDownloadDialog = null;
			Testing.DebugData debugData;
			var forceDownloadIntroBundle = Testing.DebugData.TryGetInstance(out debugData) && debugData.SimulateMainBundleDownload;
			// && binds tighter than ||. The download dialog appears when Main is missing, when
			// Sydney is needed but missing, or when a debug switch forces it. The splash closes
			// once the dialog is shown.
			if (!DLCBundles.Main.Installed || DLCBundles.NeedDownloadSydneyBundle() && !DLCBundles.Sydney.Installed || forceDownloadIntroBundle)
			{
				introDownloadDialog = new IntroDownloadDialog(forceDownloadIntroBundle);
				yield return introDownloadDialog.WaitTillShown();
				splash.Close();
				yield return Task.WaitWhile(() => !introDownloadDialog.IsFinished);
			}

			// A required bundle that is installed but fails to attach throws
			// FailedToAttachRequiredBundleException, ending startup.
			if (DLCBundles.Main.Installed && !DLCBundles.Main.Attached)
			{
				// Not possible to attach the world bundle while it is extracting
				yield return Task.WaitWhile(() => Bundle.IsAttachLocked());
				var attachResult = new TaskResult<bool>();
				yield return DLCBundles.Main.AttachTask(attachResult, false);
				if (!attachResult.Value)
				{
					throw new FailedToAttachRequiredBundleException(DLCBundles.Main);
				}
			}

			if (DLCBundles.NeedDownloadSydneyBundle() && DLCBundles.Sydney.Installed && !DLCBundles.Sydney.Attached)
			{
				// Not possible to attach the world bundle while it is extracting
				yield return Task.WaitWhile(() => Bundle.IsAttachLocked());
				var attachResult = new TaskResult<bool>();
				yield return DLCBundles.Sydney.AttachTask(attachResult, false);
				if (!attachResult.Value)
				{
					throw new FailedToAttachRequiredBundleException(DLCBundles.Sydney);
				}
			}

			yield return InitializePriorityDLCBundles();

			// The memory check has passed by now, so this starts DLC work, config checks and
			// localization checks.
			StartCheckingUpdates();

			{
				// Stays true while a language-pack dialog is open. Declining, or finishing the
				// download, clears it, and the loop below yields each frame until then.
				bool busy = true;
				if (downloadJapanese)
				{
					var filesize = DLCBundles.Japanese.Size.ToString();
					new NeedDownloadLanguagePackAtStartUp("Japanese", filesize, "日本語 でプレイするには追加ファイル( 6 MB )\nのダウンロードが必要です。\nファイルがダウンロードされないとゲームは英語で表示されます。", () =>
						{
							new DownloadingJapanese(() =>
							{
								busy = false;
							});
						}, () =>
						{
							busy = false;
						});
				}
				else if (downloadKorean)
				{
					var filesize = DLCBundles.Korean.Size.ToString();

					new NeedDownloadLanguagePackAtStartUp("Korean", filesize, "한국어 버전을 플레이하기 위해서 12 MB\n다운로드 해야 합니다.\n이 파일을 다운도르 받지 않으면 영어로 게임이 플레이 됩니다. ", () =>
						{
							new DownloadingKorean(() =>
							{
								busy = false;
							});
						}, () =>
						{
							busy = false;
						});
				}
				else if (downloadChinese)
				{
					var filesize = DLCBundles.Chinese.Size.ToString();

					new NeedDownloadLanguagePackAtStartUp("Chinese", filesize, "需要下载6 MB的文件来玩中文版本。\n没有下载该文件的话，游戏内容是全英文的。", () =>
						{
							new DownloadingChinese(() =>
							{
								busy = false;
							});
						}, () =>
						{
							busy = false;
						});
				}
				else
				{
					busy = false;
				}
				while (busy) yield return 0;
			}

			// From here on AssetBundle.Current already holds the required bundles, and any
			// language pack the player downloaded.
			BaseBundle = AssetBundle.Current;

			Logger.Info("=== PreloadScenes ===");
			yield return TutorialScene.PreloadScenesTask(false);
			yield return null;

			if (profileWasCorrupted)
			{
				profileWasCorrupted = false;

				var profileWasCorruptedDialog = new AlertDialog("[6300]The profile was corrupted and has been deleted.");
				yield return profileWasCorruptedDialog.WaitForDisappear();
			}

			// A test script runs from the bundle when TestLocal is set, otherwise from the server;
			// TestFast is passed either way.
			if (CommandLineFlags.TestScript != null)
			{
				if (CommandLineFlags.TestScript != null && CommandLineFlags.TestScript != null)
				{
					Testing.Flow.Driver.Init();
					if (CommandLineFlags[CommandLineFlag.TestLocal])
					{
						Testing.Flow.Driver.LoadAndRunTestFromBundle(CommandLineFlags.TestScript, CommandLineFlags[CommandLineFlag.TestFast]);
					}
					else
					{
						Testing.Flow.Driver.LoadAndRunTestFromServer(CommandLineFlags.TestScript, CommandLineFlags[CommandLineFlag.TestFast]);
					}
				}
			}

			if (CommandLineFlags.BotTargetCity != null)
			{
				// The bot plays each level of the city's first tier once, a level a game screen.
				var city = CommandLineFlags.BotTargetCity.Value;
				// Level numbers are one-based while LevelIdentity gets a zero-based index, so the
				// third level is recorded as Level 3 with identity index 2.
				var levels = LevelsGroup.GetOrAddFromCache(city).tier[0].Select((info, i) => new Testing.LevelInfoRecordPair {
					LevelRecord = new Testing.LevelRecord { Level = i + 1, BranchIndex = -1 }, LevelInfo = info }).ToList();
				Bot.Init();
				Bot.TestLevelsWithBot(levels, (info, tier, attempts, title) => {
					var screen = new ScreensAndDialogs.GameScreen.GameScreenImplementation(city, info.GetAllBoards(), -1, tier, attempts, true, title, false, false, new LevelIdentity(city, levels.FindIndex(l => l.LevelInfo == info)));
					screen.StartLoading();
					return screen;
				}, new Bot.BotRunOptions { PlayMode = Bot.BatchPlayGoal.Wins, AttemptsResetMode = Bot.AttemptsResetMode.NeverReset, WinsPerLevel = 1, LoseInARow = 1, TriesPerLevel = 1 });
			}

			GameBoxManager.Instance.DownloadAllMessages();
			Leanplum.Inbox.Inbox.Instance.DownloadMessages();
			The.BrainCloud.CustomerSupport.PostFetchMessagesTask();
			Logger.Info("=== PreloadFirstScreen ===");
			yield return PreloadFirstScreenTask();
			// The screen is rebuilt while it was closed during the intro. After five rebuilds, a
			// sixth closed screen throws.
			int attempt = 0;
			while (preloadedScreen.IsClosed)
			{
				if (attempt++ >= 5)
				{
					throw new Exception("Failed to create GlobalMap");
				}

				Logger.Debug("GlobalMap was closed during intro, recreating it...");
				yield return PreloadFirstScreenTask();
			}
			// Shows the screen first, then closes whichever cover is up: the download dialog if
			// one was used, the splash otherwise.
			preloadedScreen.Show();
			if (introDownloadDialog != null)
			{
				introDownloadDialog.Close();
			}
			else
			{
				splash.Close();
			}
			yield return null;
			yield return null;
			yield return null;
			// The reference is dropped after three frames so the shown screen is no longer held
			// here.
			preloadedScreen = null;

			Achievements.Connect();
			The.OfferWallManager.Init();
			The.AdvertisementManager.Init();
		}

		/// <summary>
		/// Attaches Skins and CityList when installed; attach results are ignored and bundles not
		/// installed are skipped.
		/// </summary>
		private IEnumerator<object> InitializePriorityDLCBundles()
		{
			var priorityBundles = new DLCBundle[] { DLCBundles.Skins, DLCBundles.CityList };
			foreach (var priorityBundle in priorityBundles)
			{
				if (priorityBundle.Installed)
				{
					var attachResult = new TaskResult<bool>();
					yield return priorityBundle.AttachTask(attachResult, false);
				}
			}
		}

		/// <summary>
		/// User id and language, which defaults to "en", go to Leanplum before the policy wait;
		/// consent is sent only after policies were shown.
		/// </summary>
		private IEnumerator<object> StartLeanplumTask()
		{
			yield return The.LeanplumManager.Start();
			The.LeanplumManager.SetUserId(Toolbox.GetRaveID());
			The.LeanplumManager.SetUserAttributes(
				new Dictionary<string, object>
				{
					{ "Language", The.Application.CurrentLanguage?.ToLower() ?? "en" },
				});

			// Wait for GDPR litigation to be resolved, otherwise Leanplum might confuse consents
			yield return Task.WaitWhile(() => !RequiredPoliciesShown());
			yield return SetLeanplumGDPRConsentTask();
		}

		/// <summary>
		/// Sends consent to Leanplum only when it differs from the stored AllowGDPR value, and
		/// stores the new value first.
		/// </summary>
		private IEnumerator<object> SetLeanplumGDPRConsentTask()
		{
			var gdprStatus = GetGDPRConsentStatus();
			if (The.Progress.AllowGDPR != gdprStatus)
			{
				Logger.Write("GDPR Status Change: {0}", gdprStatus);
				The.Progress.AllowGDPR = gdprStatus;
				yield return The.LeanplumManager.SetLeanplumGDPRConsent(gdprStatus);
			}
		}

		private void OnTerminate()
		{
			The.SocialManager.Dispose();
		}

		/// <summary>
		/// Flips between fullscreen and normal. The event always has the constructor's subscriber,
		/// so invoking it directly is enough.
		/// </summary>
		public void ToggleFullscreen()
		{
			ResolutionExtendedManager.Instance.MainWindowState = ResolutionExtendedManager.Instance.
				MainWindowState != WindowState.Fullscreen ?
				WindowState.Fullscreen : WindowState.Normal;
			OrientationChanged.Invoke();
		}

		/// <summary>
		/// Refreshes the offer-wall balance, then tells the top dialog about deactivation, logging
		/// the time each step takes.
		/// </summary>
		private void OnDectivated()
		{
			The.OfferWallManager.RequestBalance(null);
			Stopwatch sw = new Stopwatch();
			sw.Start();
			var topDialog = Dialog.GetTopDialog();
			Logger.Write("[Diagnostic]: Getting top dialog: {0}ms", sw.ElapsedMilliseconds);
			if (topDialog != null)
			{
				topDialog.OnWindowDeactivated();
				Logger.Write("[Diagnostic]: Deactivating top dialog: {0}ms", sw.ElapsedMilliseconds);
			}
			sw.Stop();
		}

		/// <summary>
		/// Tells every visible dialog about the activation, then checks free space in Documents.
		/// FreeSize is in bytes, so under 100 KiB (102,400 bytes) shows an alert that exits the
		/// process when closed; 80,000 bytes gives 78 and triggers it.
		/// </summary>
		private void OnActivated()
		{
			The.OfferWallManager.RequestBalance(null);
			foreach (var dialog in Dialog.VisibleDialogs)
			{
				dialog.OnWindowActivated();
			}

			// check free disk space to avoid incorrectly saved files
			ulong freeSpace = NSFileManager.DefaultManager.GetFileSystemAttributes(
				Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).FreeSize;
			if (freeSpace / 1024 < 100) {
				new AlertDialog("Device storage is full. Application will be closed.")
					.Closed += () => Environment.Exit(0);
			}
		}

		/// <summary>
		/// Only a rotation raises OrientationChanged; a plain resize is ignored.
		/// </summary>
		private void OnDeviceResized(bool rotated)
		{
			if (!rotated)
			{
				return;
			}

			OrientationChanged?.Invoke();
		}

		public void InvokeOrientationChanged()
		{
			OrientationChanged?.Invoke();
		}

		/// <summary>
		/// Three fingers down at once count as a speed-up input in the QA hotkey path.
		/// </summary>
		private bool IsTripleTouch()
		{
			return Window.Input.IsTouching(0) && Window.Input.IsTouching(1) && Window.Input.IsTouching(2);
		}

		/// <summary>
		/// Set by StartDLCDownloading while the loop exists. The loop clears it when a pass starts,
		/// so a request made during a pass causes one more pass.
		/// </summary>
		bool requestForDLCDownload = false;

		/// <summary>
		/// Creates the download loop the first time, or when it has completed. Otherwise it raises
		/// the request flag. The loop never ends by itself, so later calls only raise the flag.
		/// </summary>
		public void StartDLCDownloading()
		{
			if (dlcDownloadingTask == null || dlcDownloadingTask.Completed)
			{
				dlcDownloadingTask = World.Tasks.Add(DownloadDLCTask());
				dlcDownloadingTask.Advance(0);
			}
			else
			{
				requestForDLCDownload = true;
			}
		}

		Task dlcDownloadingTask;
		/// <summary>
		/// Name and progress of the bundle in flight, for display; both reset when it finishes.
		/// </summary>
		public string currentDownloadingDLCName;
		public int currentDownloadingDLCProgress;

		/// <summary>
		/// Idles until a request arrives, then keeps asking GetBundleToDownloadTask for the next
		/// bundle until that returns null. Each chosen bundle is downloaded and attached if needed.
		/// Download attempts wait until the memory check has passed, and auto-downloads are held
		/// back on metered networks.
		/// </summary>
		private IEnumerator<object> DownloadDLCTask()
		{
			while (true)
			{
				if (!requestForDLCDownload)
				{
					yield return null;
					continue;
				}
				while (requestForDLCDownload)
				{
					requestForDLCDownload = false;
					while (true)
					{
						TaskResult<GetBundleToDownloadResult> bundleToDownloadTaskResult = new TaskResult<GetBundleToDownloadResult>();
						yield return GetBundleToDownloadTask(bundleToDownloadTaskResult);
						var bundle = bundleToDownloadTaskResult.Value.Bundle;
						if (bundle == null)
						{
							break;
						}
						var needAttach = bundleToDownloadTaskResult.Value.NeedAttach;
						var autoDownload = bundleToDownloadTaskResult.Value.AutoDownload;
						currentDownloadingDLCName = bundle.Name;
						currentDownloadingDLCProgress = 0;
						// Waits 5 and asks again, so the choice is made anew once memory or
						// network conditions change.
						if (!insufficientMemoryCheckPassed || (meteredConnection && autoDownload && !bundle.Installed))
						{
							yield return 5;
							continue;
						}

						requestForDLCDownload = false;
						bundle.StartDownload(autoDownload);
						int fails = 0;
						bool isNotFoundOnServer = false;
						while (!bundle.Installed)
						{
							// Auto-downloads stop as soon as the network becomes metered or
							// DownloadAllDLC is turned off.
							if (meteredConnection && autoDownload)
							{
								bundle.StopDownload();
								break;
							}
							if (autoDownload && !The.ApplicationData.DownloadAllDLC)
							{
								bundle.StopDownload();
								break;
							}
							if (bundle.DownloadFail)
							{
								// A bundle missing on the server ends the whole pass, so the next
								// bundle waits for the next request.
								if (bundle.NotFoundOnServer)
								{
									Logger.Write("Stopping trying to download bundle {0} because its not found on server", bundle.Name);
									needAttach = false;
									isNotFoundOnServer = true;
									break;
								}

								if (!NetworkMonitor.Instance.IsAvailable)
								{
									// Wait until network is available again, so we don't spam download attempts and download error counter is properly reset.
									yield return Task.WaitWhile(() => !NetworkMonitor.Instance.IsAvailable);
								}
								else if (++fails > 5)
								{
									yield return 300;
								}
								else
								{
									yield return 5;
								}
								bundle.StartDownload(autoDownload);
							}
							// Progress is copied on every step, so the display follows the
							// download.
							currentDownloadingDLCProgress = bundle.Progress;
							yield return 1;
						}
						if (needAttach)
						{
							var attachResult = new TaskResult<bool>();
							yield return bundle.AttachTask(attachResult, false);
							// A failed attach waits 1, then the next round asks again and will
							// usually pick the same bundle.
							if (!attachResult.Value)
							{
								yield return 1;
							}
						}
						currentDownloadingDLCName = null;
						currentDownloadingDLCProgress = 0;
						if (isNotFoundOnServer)
						{
							break;
						}

						yield return null;
					}
				}
			}
		}

		public bool IsPaused { get; private set; }
		public bool SingleStep { get; private set; }
		public long CurrentFrameIndex { get; private set; }

		/// <summary>
		/// Computed by SetupViewport during rendering and applied to input at the start of the next
		/// update.
		/// </summary>
		private Matrix32 mousePositionTransform;

		/// <summary>
		/// Measures its own time and refreshes the metered-network and GC samples about every five
		/// seconds. It runs debug and cheat hotkeys, fires BeforeUpdateOnce, then either updates
		/// the world or, when paused, only rebuilds the render chain.
		/// </summary>
		private void OnUpdateFrame(float delta)
		{
			updateFrameStopwatch.Restart();
			The.Window.Input.MousePositionTransform = mousePositionTransform;
			infoGatherElapsed += delta;

			if (infoGatherElapsed >= 5)
			{
				meteredConnection = Toolbox.IsNetworkMetered();
				// Only the whole part is subtracted, so 5.3 leaves 0.3, and a long stall of 10.2
				// leaves 0.2 without a second refresh.
				infoGatherElapsed -= (int)infoGatherElapsed;
				memoryUsage = GC.GetTotalMemory(forceFullCollection: false);
			}

			UpdateDebug(delta);

			The.BrainCloud.DetectThatDownloadProgressRequestsAreCalledTooFrequently();
			Messaging.UnsetFetchRequestsWasCalledOnCurrentUpdate();

			The.BrainCloud.Update();

			// False only when the focused widget has EditorParams; the QA hotkeys below need it to
			// be false.
			bool processCommonHotKeys = Lime.Widget.Focused?.Components?.Contains<EditorParams>() != true;

			if (Window.Input.IsKeyPressed(Key.Alt) && Window.Input.WasKeyPressed(Key.Enter))
			{
				// Deferred to the next update so the window state does not change in the middle of
				// input handling.
				Lime.Application.InvokeOnNextUpdate(ToggleFullscreen);
			}

			// Multiplies the delta given to UpdateWorld: 0.1 while tilde is held, 10 with Shift,
			// the mouse button, SpeedUpAnimations, a triple touch or SpeedMode.
			float speed = 1f;
			if (Toolbox.CheatsEnabled())
			{
				if (Window.Input.WasKeyPressed(Key.F11))
				{
					ResolutionSimulatePresets.Instance.SwitchToNextScreenResolution(false);
					OrientationChanged.SafeInvoke();
				}

				if (Toolbox.QAEnvironment() && !processCommonHotKeys && shortcutsEnabled)
				{
					if (Window.Input.WasKeyPressed(Key.F12))
					{
						if (Window.Input.IsKeyPressed(Key.Alt))
						{
							ResolutionSimulatePresets.Instance.ToggleIPhoneXOvelay();
						}
						else if (Window.Input.IsKeyPressed(Key.Control))
						{
							ResolutionSimulatePresets.Instance.RotateOverlayIPhoneXFrame();
						}
						else
						{
							ResolutionSimulatePresets.Instance.ToggleOrientation();
						}
						OrientationChanged.SafeInvoke();
					}

					if (Window.Input.WasKeyPressed(Key.Home))
					{
						IsPaused = !IsPaused;
					}
					if (IsPaused)
					{
						if (Window.Input.WasKeyPressed(Key.Insert) || Window.Input.WasKeyRepeated(Key.Insert))
						{
							SingleStep = true;
						}
					}

					if (Window.Input.WasKeyPressed(Key.F10) && shortcutsEnabled)
					{
						The.Window.InvokeOnRendering(() => TexturePool.Instance.DiscardTexturesUnderPressure());
					}

					if (Window.Input.WasKeyPressed(Key.F9) && shortcutsEnabled)
					{
						LocalNotifications.Print();
					}

					if (Window.Input.WasKeyPressed(Key.S) && Window.Input.IsKeyPressed(Key.Shift))
					{
						SpeedMode = !SpeedMode;
					}

					if (Window.Input.IsKeyPressed(Key.Tilde))
					{
						speed = 0.1f;
					}
					else if (Window.Input.IsKeyPressed(Key.Shift) || Window.Input.IsKeyPressed(Key.Mouse1) || SpeedUpAnimations || IsTripleTouch() || SpeedMode)
					{
						speed = 10.0f;
					}
				}
			}

			if (BeforeUpdateOnce != null)
			{
				var f = BeforeUpdateOnce;
				BeforeUpdateOnce = null;
				f();
			}

			if (spinner != null)
			{
				spinner.Position = World.Size / 2;
				spinner.Rotation += delta * 0.3f;
			}

			// Enable pausing for easier debug
			if (!IsPaused || SingleStep)
			{
				SingleStep = false;
				UpdateWorld(delta * speed);
			}
			else
			{
				// While paused, the private renderChain field is read by reflection and refilled,
				// so the scene is still drawn without being updated.
				RenderChain renderChain = (RenderChain)World.GetType().GetField("renderChain", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(World);
				renderChain.Clear();
				renderChain.ClipRegion = new Lime.Rectangle(Lime.Vector2.Zero, World.Size);
				World.RenderChainBuilder?.AddToRenderChain(renderChain);
			}

			World.PrepareToRender();
			CurrentFrameIndex++;
			updateFrameStopwatch.Stop();
			LastUpdateFrameTime = updateFrameStopwatch.Elapsed;
		}

		/// <summary>
		/// Set by WaitForRenderingOnNextFrame. It stops UpdateWorld's sub-step loops early and
		/// skips input simulation, and is cleared at the end of each UpdateWorld.
		/// </summary>
		bool requiredToWaitForWindowRendering = false;

		public void WaitForRenderingOnNextFrame()
		{
			requiredToWaitForWindowRendering = true;
		}

		/// <summary>
		/// Chooses how the frame's delta is stepped. Bots use a fixed 0.016, or 0.08 times 1000 in
		/// frame-skip mode, which is 80 seconds of game time per frame. The hook may adjust the
		/// values, a custom updater may take over, and otherwise a single iteration is split into
		/// capped sub-steps.
		/// </summary>
		private void UpdateWorld(float delta)
		{
			bool isTimeQuantized = false;
			int iterationsCount = 1;
			if (Bot.Running)
			{
				delta = 0.016f;
				if (Window.Input.IsKeyPressed(Key.Tilde))
				{
					delta = 0.001f;
				}
				else if (Window.Input.IsKeyPressed(Key.Shift) || SpeedUpAnimations)
				{
					iterationsCount = 10;
				}

				if (Bot.FrameSkipMode)
				{
					delta = 0.08f;
					iterationsCount = 1000;
				}
			}

			CalculatingWorldUpdatingParameters?.Invoke(ref delta, ref iterationsCount, ref isTimeQuantized);

			if (CustomWorldUpdating != null)
			{
				CustomWorldUpdating(delta, iterationsCount, isTimeQuantized, UpdateFrame);
			}
			else if (iterationsCount == 1)
			{
				// Sub-steps are capped at 0.0300003. For a delta of 0.07 that gives two 0.0300003
				// steps and a remainder of 0.0099994, run as a third step unless time is
				// quantized. A delta of 0.016 gives one step with no remainder.
				var halfFrameTime = Mathf.Clamp(delta, 0, 0.0300003f);
				iterationsCount = (int)(delta / halfFrameTime);
				var remainder = delta - halfFrameTime * iterationsCount;
				for (int i = 0; i < iterationsCount; i++)
				{
					// Input simulation runs between frames only, so the last step of a frame has
					// it off unless a remainder step follows.
					UpdateFrame((float)halfFrameTime, i + 1 < iterationsCount || remainder > 0);
					if (requiredToWaitForWindowRendering)
					{
						break;
					}
				}

				if (remainder > 0 && !isTimeQuantized)
				{
					UpdateFrame((float)remainder);
				}
			}
			else
			{
				for (int i = 0; i < iterationsCount; i++)
				{
					UpdateFrame(delta, i + 1 < iterationsCount);
					if (requiredToWaitForWindowRendering)
					{
						break;
					}
				}
			}

			requiredToWaitForWindowRendering = false;
		}

		/// <summary>
		/// Runs one world step in a fixed order: cheat keys, test driver and bot first, then the
		/// world. Between frames, input simulation follows unless a render wait is pending, and the
		/// overlay updates last.
		/// </summary>
		private void UpdateFrame(float delta, bool requiredInputSimulation = false)
		{
			AccumulatedApplicationDelta += delta;
			Cheats.ProcessCheatKeys(delta);
			Match.Testing.Flow.Driver.Update(delta);
			Bot.Update(delta);

			World.Update(delta);
			if (requiredInputSimulation && !requiredToWaitForWindowRendering)
			{
				Lime.Application.Input.Simulator.OnBetweenFrames(delta);
			}
			
			DebugOverlayManager.Update(delta);
		}

		/// <summary>
		/// Draws the world, then the overlay, inside one begin/end frame pair. The timing is taken
		/// before FrameRendered handlers run.
		/// </summary>
		private void OnRenderFrame()
		{
			renderFrameStopwatch.Restart();
			Lime.RendererWrapper.Current.BeginFrame();
			SetupViewport();
			World.RenderAll();
			DebugOverlayManager.Render();
			RenderDebug();
			Lime.RendererWrapper.Current.EndFrame();
			LastRenderFrameTime = renderFrameStopwatch.Elapsed;
			FrameRendered?.Invoke();
		}

		/// <summary>
		/// Sets a projection over the world size and derives the mouse transform for the next
		/// update. With letterboxing, the viewport's pixel rectangle is divided by PixelScale. The
		/// window origin is removed and positions are scaled by world size over window size; a
		/// 1024-wide world in a 512-wide area scales x by 2.
		/// </summary>
		private void SetupViewport()
		{
			WindowRect? viewport = World.IsLetterboxing ? (WindowRect?)World.CustomViewport : null;
			Vector2 windowResolution;
			Vector2 windowOrigin;
			if (viewport == null)
			{
				windowResolution = Window.ClientSize;
				windowOrigin = Vector2.Zero;
			}
			else
			{
				var pixelScale = Window.PixelScale;
				windowResolution = new Vector2(
					viewport.Value.Width / pixelScale,
					viewport.Value.Height / pixelScale);
				windowOrigin = new Vector2(
					viewport.Value.X / pixelScale,
					viewport.Value.Y / pixelScale);
			}
			var screenWidth = World.Width;
			var screenHeight = World.Height;
			RendererWrapper.Current.SetOrthogonalProjection(
				0, 0, screenWidth, screenHeight);
			var transform =  Matrix32.Scaling(
				screenWidth / windowResolution.X, screenHeight / windowResolution.Y);
			mousePositionTransform = Matrix32.Translation(-windowOrigin) * transform;
		}

		public string GetVersion()
		{
			return bundleVersion;
		}

		/// <summary>
		/// Removes everything from the first "-r" on, so "4.1.0-r123" gives "4.1.0"; a version
		/// without "-r" is returned unchanged.
		/// </summary>
		public string GetVersionWithoutRevision()
		{
			string version = GetVersion();
			int i = version.IndexOf("-r");
			if (i >= 0)
			{
				version = version.Remove(i);
			}
			return version;
		}

		public static string GetBuiltInVersion()
		{
			return "4.89.2";
		}

		/// <summary>
		/// Short side over long side, so it never exceeds 1; a 1080x1920 window gives 0.5625 in
		/// either orientation.
		/// </summary>
		public float PortraitAspectRatio
		{
			get
			{
				var rez = ResolutionExtendedManager.Instance.GetMainWindowResolution();
				var firstValue = (float)Mathf.Max(rez.Width, rez.Height);
				return ((float)Mathf.Min(rez.Width, rez.Height)) / firstValue;
			}
		}

		public float LandscapeAspectRatio
		{
			get
			{
				// The reciprocal, so 0.5625 gives about 1.778.
				return 1 / PortraitAspectRatio;
			}
		}

		/// <summary>
		/// While the CityMap overlay is active, keeps the first visible Map dialog; otherwise the
		/// reference is cleared.
		/// </summary>
		private void UpdateDebug(float delta)
		{
			if (DebugOverlayManager.CurrentMode is DebugOverlay.Modes.CityMap)
			{
				mapDialog =
					Dialog.VisibleDialogs
						.Where(d => d is Match.ScreensAndDialogs.Map.Map).FirstOrDefault() as Match.ScreensAndDialogs.Map.Map;
			}
			else
			{
				mapDialog = null;
			}
		}
		private Match.ScreensAndDialogs.Map.Map mapDialog;
		private void RenderDebug()
		{
		}

		/// <summary>
		/// Queues the node for the scheduler component, which disposes it in the post-late-update
		/// stage of the current frame.
		/// </summary>
		public void DeferredDisposeNode(Node node)
		{
			World.Components.Get<NodeDisposeScheduler>().Enqueue(node);
		}

		/// <summary>
		/// Loads the base dictionary, then the current language's layer unless the language is null
		/// or "EN", all into the same dictionary. Unless baked-only mode is on, each layer is
		/// loaded twice: first with the fourth argument true, then with it false. The language is
		/// read before any await, and ConfigureAwait(false) lets the rest continue off the main
		/// thread.
		/// </summary>
		public async System.Threading.Tasks.Task<LocalizationDictionary> ReadLocalizationDictionaryAsync(CancellationToken cancellationToken, bool checkProgress = true, string baseName = "Dictionary")
		{
			var dict = new LocalizationDictionary();
			Testing.DebugData debugData;
			var onlyLocal = Testing.DebugData.TryGetInstance(out debugData) && debugData.UseBakedLocalization;
			var curLang = Instance.CurrentLanguage;
			if (!onlyLocal)
			{
				await LocalizationServer.Instance.LoadLocalizationDictionaryAsync(baseName, null, dict, true, cancellationToken, checkProgress).ConfigureAwait(false);
			}

			await LocalizationServer.Instance.LoadLocalizationDictionaryAsync(baseName, null, dict, onlyLocal, cancellationToken, checkProgress).ConfigureAwait(false);
			if (curLang != null && curLang != "EN")
			{
				if (!onlyLocal)
				{
					await LocalizationServer.Instance.LoadLocalizationDictionaryAsync(baseName, curLang, dict, true, cancellationToken, checkProgress).ConfigureAwait(false);
				}

				await LocalizationServer.Instance.LoadLocalizationDictionaryAsync(baseName, curLang, dict, onlyLocal, cancellationToken, checkProgress).ConfigureAwait(false);
			}

			return dict;
		}

		public static void OnWindowFocusChanged(bool focus)
		{
			IsWindowFocused = focus;
		}

		private long texturesMemoryUsage;
		/// <summary>
		/// Sampled by OnUpdateFrame about every five seconds with GC.GetTotalMemory, without
		/// forcing a collection.
		/// </summary>
		private long memoryUsage;
		private bool workingSetDirtyFlag;
		private long workingSet;
		private float infoGatherElapsed;
		/// <summary>
		/// Refreshed on the same five-second sample; DownloadDLCTask reads it to pause
		/// auto-downloads.
		/// </summary>
		private bool meteredConnection;

		public long GetWorkingSetSize()
		{
			if (workingSetDirtyFlag)
			{
				workingSetDirtyFlag = false;
			}

			return workingSet;
		}

		/// <summary>
		/// Returns the last five-second sample, not a fresh reading.
		/// </summary>
		public long GetManagedMemoryUsage()
		{
			return memoryUsage;
		}

		public long GetTextureMemoryUsage()
		{
			return texturesMemoryUsage;
		}

		bool QuickStartMode()
		{
			return true;
		}
	}
}
