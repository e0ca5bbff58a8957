/*
 * Shows a single download dialog for the main content bundle and keeps the bundle's download, the
 * Pause/Resume buttons and a progress bar in step. The constructor registers the one allowed
 * instance; if the game is already locked, it only creates an UpdateForcer and wires nothing else.
 * Otherwise it hooks the download-completion callback, both buttons and a per-frame update. Each
 * frame, the update moves the progress bar, adds elapsed milliseconds to timer and rechecks the
 * lock, stopping the download once the lock turns on. Close stops any download and clears Instance
 * so a new window can be built. Nested dialogs show alert scenes and raise Closed when dismissed.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class BootstrapWindow : Dialog
	{
		/// <summary>
		/// Set by the constructor and cleared by Close; constructing a second window while it is
		/// set throws.
		/// </summary>
		public static BootstrapWindow Instance { get; private set; }

		public event Action OnDownloadCompleted;
		public event Action OnPaused;
		public event Action OnResumed;
		public event Action<Exception> OnException;

		private bool isDownloading;
		/// <summary>
		/// Milliseconds summed from frame deltas by UpdateHandler; the restart task resets it to 0
		/// and waits on it.
		/// </summary>
		private long timer;
		/// <summary>
		/// Set by either button handler, so a pending restart task ends without restarting.
		/// </summary>
		private bool isRestartTaskCancelled;
		/// <summary>
		/// When true, Start does nothing and UpdateHandler returns at once.
		/// </summary>
		private bool locked;

		public BootstrapWindow () : base ("BootstrapShell/Downloader", "Show", Layer.Dialog, true)
		{
			if (Instance != null) {
				throw new System.InvalidOperationException ("BootstrapWindow has already created");
			}
			Instance = this;
			locked = UpdateForcer.IsGameLocked;
			// When the game is locked at construction, no handlers are attached, so the buttons,
			// progress bar and per-frame checks stay inactive.
			if (locked) {
				new UpdateForcer (locked);
				return;
			}
			DLCBundles.Main.DownloadCompletionCallback += DownloadCompletedHandler;
			Root.Find<Widget> ("BtnPause").Clicked += PauseButton_Clicked;
			Root.Find<Widget> ("BtnResume").Clicked += ResumeButton_Clicked;
			Root.Find<Widget> ("DownloaderDialog").RunAnimation ("Show", null);
			Root.Updating += UpdateHandler;
			// Resume is shown first because nothing downloads until Start is called.
			SetIsDownloadingButtonState (false);
		}

		protected override bool HandleAndroidBackButton ()
		{
			// Returning true consumes the back press, so the dialog cannot be dismissed with it.
			return true;
		}

		public void Start ()
		{
			// Prevents a second StartDownload call while a download is running.
			if (locked || isDownloading) {
				return;
			}
			DLCBundles.Main.StartDownload ();
			SetIsDownloadingButtonState (true);
			isDownloading = true;
		}

		public void Stop ()
		{
			if (!isDownloading) {
				return;
			}
			DLCBundles.Main.StopDownload ();
			SetIsDownloadingButtonState (false);
			isDownloading = false;
		}

		public override void Close ()
		{
			// Stops the bundle download before closing, and clears Instance so a new
			// BootstrapWindow may be created.
			Stop ();
			Instance = null;
			base.Close ();
		}

		public static bool MountDownloadedAssets ()
		{
			// If the main menu scene already exists in the built-in assets, nothing needs to be
			// attached; otherwise the result of attaching the downloaded bundle is returned.
			if (AssetsBundle.Instance.FileExists ("Shell/MainMenu.scene")) {
				return true;
			}
			return DLCBundles.Main.Attach ();
		}

		private void SetIsDownloadingButtonState (bool state)
		{
			Root .Find<Widget> ("BtnPause").Visible = state;
			Root .Find<Widget> ("BtnResume").Visible = !state;
		}

		private void PauseButton_Clicked ()
		{
			isRestartTaskCancelled = true;
			// Tests the bundle's own Downloading flag rather than isDownloading, so a pause still
			// stops a download the bundle reports as running.
			if (DLCBundles.Main.Downloading) {
				DLCBundles.Main.StopDownload ();
				isDownloading = false;
			}
			SetIsDownloadingButtonState (false);
			if (OnPaused != null) {
				OnPaused ();
			}
		}

		private void ResumeButton_Clicked ()
		{
			isRestartTaskCancelled = true;
			if (!DLCBundles.Main.Downloading) {
				DLCBundles.Main.StartDownload ();
				isDownloading = true;
			}
			SetIsDownloadingButtonState (true);
			if (OnResumed != null) {
				OnResumed ();
			}
		}

		private void UpdateProgressBar (int progress)
		{
			// Progress is a percentage; for example, 45 fills 0.45 of the bar.
			Toolbox.SetProgressBar (Root.Find<Widget> ("ProgressBar"), "Start", "End", progress / 100.0f);
		}

		private void UpdateHandler (float delta)
		{
			if (locked) {
				return;
			}
			// A progress of 0 is skipped, so the bar keeps its previous value.
			if (isDownloading && DLCBundles.Main.Progress > 0) {
				UpdateProgressBar (DLCBundles.Main.Progress);
			}
			// Delta is in seconds; a delta of 0.016 adds 16 ms.
			timer += (long)(delta * 1000);
			// The lock counts only once no update check is in progress; after it turns on, later
			// frames return at the top.
			locked = !UpdateForcer.IsCheckInProgress && UpdateForcer.IsGameLocked;
			if (locked) {
				Stop ();
				new UpdateForcer (locked);
			}
			if (WasCheatsHotSpotClicked ()) {
				ShowCheatsMenu ();
			}
		}

		private void ShowCheatsMenu ()
		{
			var menu = new RainbowDash.Menu (The.World, 99);
			menu.Section ().Item (
					DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (192.168.0.64)",
					delegate {
						DLCBundle.UseLocalServer = !DLCBundle.UseLocalServer;
					}
				);
			Toolbox.AddDebugInfoMenu (menu);
			menu.Show ();
		}

		private IEnumerator<object> DoRestartDownloadTask (int milliseconds)
		{
			isRestartTaskCancelled = false;
			timer = 0;
			// Waits one frame per yield until timer reaches the limit or a button press cancels;
			// with 5000, it ends after about 5 s of summed deltas.
			while (timer < milliseconds && !isRestartTaskCancelled) {
				yield return 0;
			}
			// Restarts with Stop then Start only if not cancelled and still downloading.
			if (!isRestartTaskCancelled && isDownloading) {
				Stop ();
				Start ();
			}
		}

		public class AlertDialog : Dialog
		{
			/// <summary>
			/// Starts with an empty handler, so Closed() can be called without a null check.
			/// </summary>
			public event Action Closed = () => {
			};

			public AlertDialog (string text) : base ("BootstrapShell/Alert", "Show", Layer.Dialog, true)
			{
				var title = Root.Find<RichText> ("Title");
				title.OverflowMode = TextOverflowMode.Minify;
				title.Text = text;
				// Assigning with = replaces any click handler already set.
				Root.Find<Widget> ("BtnOk").Clicked = delegate {
					Hide ("Hide");
					Closed ();
				}
				;
			}

			protected override bool HandleAndroidBackButton ()
			{
				// The back button acts like OK: hide, notify, then consume the press.
				Hide ("Hide");
				Closed ();
				return true;
			}
		}

		class CustomAlertDialog : Dialog
		{
			public event Action Closed = () => {
			};

			public CustomAlertDialog (string scenePath) : base (scenePath, "Show", Layer.Dialog, true)
			{
				// OK closes the dialog; the Close override raises Closed after base.Close.
				Root.Find<Widget>("BtnOk").Clicked = Close;
			}

			public override void Close ()
			{
				base.Close ();
				Closed ();
			}
		}

		class NoInternetConnectionDialog : CustomAlertDialog
		{
			public NoInternetConnectionDialog () : base ("BootstrapShell/NoInternetConnection")
			{
			}
		}

		class NotEnoughDiskSpace : CustomAlertDialog
		{
			public NotEnoughDiskSpace () : base ("BootstrapShell/NotEnoughDiskSpace")
			{
			}
		}
	}
}
