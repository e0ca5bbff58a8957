/*
 * Provides a debug menu that downloads a zip of levels and lets one of them be played on the last
 * available city. The downloaded stream is kept in a static field, so reopening the dialog
 * rebuilds the menu from it without a new download. RecreateRainbowDash turns each zip entry into
 * an item and nests sections by directory. Reload and the server switch start DownloadLevelsTask;
 * the downloading flag blocks overlapping downloads and disables the switch button until the task
 * ends. Opening a level hides this dialog under a game screen and shows it again when the level
 * completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lime;
using RainbowDash;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public class LevelsSandbox : Dialog
	{
		Menu rainbowDash;
		Section rootSection;
		RainbowDash.Item refreshButton;
		RainbowDash.Item switchServerButton;
		ZipStorer zip;
		bool downloading;
		RainbowDash.Item highlightedItem;
		Color4 highlightedItemColor;
		static MemoryStream downloadedFile;
		private bool useWELRARIOServer = true;

		public event Action Closed;

		/// <summary>
		/// The returned URLs are tried in order, and DownloadLevelsTask stops at the first one that
		/// yields a stream.
		/// </summary>
		string[] GetSandboxURLs()
		{
			if (useWELRARIOServer) {
				return new[]
				{
					"http://git.levels.example:8111/WorldSaga/sandbox/sandbox.zip",
					"http://" + Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("LocalServerAddress") + "/WorldSaga/sandbox/sandbox.zip"
				};
			} else {
				return new[]
				{
					RemoteStorage.ServerUrl + "/sandbox/sandbox.zip",
				};
			}

		}

		string GetSwitchServerButtonCaption()
		{
			if (!useWELRARIOServer) {
				return "Switch to WELRARIO server";
			} else {
				return "Switch to LORVOZA server";
			}
		}

		public static LevelsSandbox Open()
		{
			if (!CheckLastCity())
				return null;
			return new LevelsSandbox();
		}

		public LevelsSandbox() : base(CreateProto(), "Show", Layer.DialogUnderGameScreen, true)
		{
			The.SoundManager.PlayMusic(null, true, 1, 0.5f);
			RecreateRainbowDash();
			// RecreateRainbowDash sets zip only when an earlier download exists, so the first
			// opening starts a download.
			if (zip == null) {
				RefreshButtonClick();
			}
		}

		void RecreateRainbowDash()
		{
			// Unsubscribing before closing the old menu keeps its close from also closing this
			// dialog.
			if (rainbowDash != null) {
				rainbowDash.OnClose -= Close;
				rainbowDash.Close();
			}
			rainbowDash = new Menu(Root, 0);
			rootSection = rainbowDash.Section();
			rainbowDash.OnClose += Close;
			zip = null;

			var actionsSection = rainbowDash.Section();
			refreshButton = actionsSection.Item("Reload", RefreshButtonClick);
			switchServerButton = actionsSection.Item(GetSwitchServerButtonCaption(), SwitchServerButtonClick);

			if (downloadedFile != null) {
				var sections = new Dictionary<string, Section>();
				// Rewinds the shared stream, which an earlier read of the central directory or an
				// extraction may have moved.
				downloadedFile.Seek(0, SeekOrigin.Begin);
				zip = ZipStorer.Open(downloadedFile, FileAccess.Read);
				foreach (var i in zip.ReadCentralDir()) {
					var name = Path.GetFileName(i.FilenameInZip);
					var section = GetSection(Path.GetDirectoryName(i.FilenameInZip), sections);
					if (!string.IsNullOrEmpty(name)) {
						// Copies the loop entry, and declares item before assigning it, so each
						// lambda captures its own entry and the item it creates.
						var savedEntry = i;
						RainbowDash.Item item = null;
						item = section.Item(name, () => OpenLevel(savedEntry, item));
					}
				}
			}
			rainbowDash.Show();
		}

		/// <summary>
		/// Builds nested sections from a directory path and caches each one by its full path. For
		/// a/b it builds a under the root section, then b under a. An empty path maps to the root
		/// section.
		/// </summary>
		Section GetSection(string path, Dictionary<string, Section> sections)
		{
			if (string.IsNullOrEmpty(path)) {
				return rootSection;
			}
			Section section;
			if (sections.TryGetValue(path, out section)) {
				return section;
			}
			var name = Path.GetFileName(path);
			var dirName = Path.GetDirectoryName(path);
			section = GetSection(dirName, sections).SubSection(name);
			sections[path] = section;
			return section;
		}

		void OpenLevel(ZipStorer.ZipFileEntry entry, RainbowDash.Item item)
		{
			if (!CheckLastCity()) {
				return;
			}
			var stream = new MemoryStream();
			if (!zip.ExtractFile(entry, stream)) {
				new AlertDialog(string.Format("Error extracting {0}", entry.FilenameInZip), Layer.Alert);
				return;
			}
			stream.Seek(0, SeekOrigin.Begin);
			// Only the first level in the file is played, and a null items string becomes empty.
			var levelInfo = LevelInfo.LoadLevels(stream).First();
			if (string.IsNullOrEmpty(levelInfo.items)) {
				levelInfo.items = "";
			}
			var tutorialName = "Sandbox";

			// Uses the same last city that CheckLastCity just checked.
			var city = Toolbox.EnumerateAvailableCities().Last();
			var gameScreen = new Match.ScreensAndDialogs.GameScreen.GameScreenImplementation(city,
				levelInfo.GetAllBoards(), -1, -1, 0, true, tutorialName, true, false, null);
			gameScreen.StartLoading();
			gameScreen.LevelComplete = (won, lose, replay, loseWithoutLosingLife) => {
				gameScreen.Close();
				DialogComponent.Hidden = false;
			};
			DialogComponent.Hidden = true;

			if (highlightedItem != item) {
				highlightedItem = item;
			}
		}

		IEnumerator<object> DownloadLevelsTask()
		{
			try {
				refreshButton.Text = "Downloading...";
				var file = new TaskResult<MemoryStream>();
				foreach (var i in GetSandboxURLs()) {
					yield return Toolbox.DownloadFile(i, file);
					if (file.Value != null) break;
				}
				// Every URL failed, so the button text turns into a retry prompt.
				if (file.Value == null) {
					refreshButton.Text = "Download error, tap here to try again.";
					downloading = false;
					switchServerButton.LazyButton.Value.Enabled = true;
					yield break;
				}
				downloadedFile = file.Value;
				refreshButton.Text = "Reload";
				RecreateRainbowDash();
			} finally {
				downloading = false;
				switchServerButton.LazyButton.Value.Enabled = true;
			}
		}

		void RefreshButtonClick()
		{
			if (!downloading) {
				downloading = true;
				switchServerButton.LazyButton.Value.Enabled = false;
				Root.Tasks.Add(DownloadLevelsTask());
			}
		}

		void SwitchServerButtonClick()
		{
			if (!downloading) {
				// Switches only while no download runs, then downloads again from the newly chosen
				// server.
				useWELRARIOServer = !useWELRARIOServer;
				switchServerButton.Text = GetSwitchServerButtonCaption();
				RefreshButtonClick();
			}
		}

		public static bool CheckLastCity()
		{
			var city = Toolbox.EnumerateAvailableCities().Last();
			// A city without a bundle passes; one whose bundle fails to attach shows an alert and
			// blocks sandbox use.
			if (city.GetBundle() != null && !city.GetBundle().Attach()) {
				new AlertDialog(string.Format("Please download {0} assets first", city.Id()), Layer.Alert);
				return false;
			}
			return true;
		}

		private static Frame CreateProto()
		{
			return new Frame {
				Size = new Vector2(1024, 768),
				Anchors = Anchors.LeftRightTopBottom,
			};
		}

		public override void Close()
		{
			base.Close();
			Closed.SafeInvoke();
		}

		/// <summary>
		/// The back button closes the dialog and reports the press as handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
