/*
 * Builds a debug panel, shown and hidden with the End key or its hide button, that lists config
 * archives from a local folder or a remote listing page and switches the game to the chosen one.
 * Init must run before any other member, since every static field is set there. Clicking an item
 * runs SetConfig, which extracts the archive into a temporary folder, moves it over the downloaded
 * config folder and reloads all configs. SetDefault deletes that folder and asks for a fresh
 * update check. The filter task hides items whose label doesn't contain the typed text.
 */
using Lime;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Text.RegularExpressions;

namespace Match.Testing
{
	public static class ConfigLoader
	{
		private static Frame mainFrame;
		private static SimpleText currentConfigLabel;
		private static Editor filter;
		private static Button localButton;
		private static Button remoteButton;
		private static Button defaultButton;
		private static Frame itemGroup;
		private static ListView listView;
		private static Button itemTemplate;
		private static Button remoteItemTemplate;
		private static Frame statusBar;

		private static bool isShown;

		/// <summary>
		/// One button per label and source; the flag holds AddItem's isLocal value, so it is true
		/// for local entries, and the same name can appear once from each source.
		/// </summary>
		private static Dictionary<(string label, bool remote), Button> configMap;

		private static string localConfigDirectory;
		private static string remoteConfigDirectory;


		public static void Init()
		{
			configMap = new Dictionary<(string label, bool remote), Button>();

			localConfigDirectory = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "DebugConfigs");
			remoteConfigDirectory = "http://203.0.113.64/WorldSaga/DLC//Levels/Configs/";

			mainFrame = Node.CreateFromAssetBundle("Testing/config_loader") as Frame;
			The.World.GetRoot().AddNode(mainFrame);
			mainFrame.Layer = 31;

			currentConfigLabel = mainFrame["CurrentConfigGroup"]["CurrentConfig"] as SimpleText;
			currentConfigLabel.Text = "Default";

			filter = EditorHelper.Create(mainFrame["FilterGroup"]["Filter"] as SimpleText);
			filter.DisplayWidget.Tasks.Add(UpdateFilterTask);

			localButton = mainFrame["ButtonsGroup"]["LocalButton"] as Button;
			localButton.Clicked += LoadConfigListFromLocal;
			remoteButton = mainFrame["ButtonsGroup"]["RemoteButton"] as Button;
			remoteButton.Clicked += LoadConfigListFromRemote;
			defaultButton = mainFrame["ButtonsGroup"]["DefaultButton"] as Button;
			defaultButton.Clicked += SetDefault;
			(mainFrame["HideButton"] as Button).Clicked += Toggle;

			itemGroup = mainFrame["ItemGroup"] as Frame;
			itemTemplate = itemGroup["ItemTemplate"] as Button;
			// The templates are taken out of the tree so that they are never shown themselves and
			// serve only as sources for clones.
			itemTemplate.Unlink();
			remoteItemTemplate = itemGroup["ItemTemplateRemote"] as Button;
			remoteItemTemplate.Unlink();

			listView = new ListView(itemGroup);
			statusBar = mainFrame["StatusGroup"] as Frame;
			statusBar.RunAnimation("Normal");
		}

		public static void Update(float delta)
		{
			if (The.Window.Input.WasKeyPressed(Key.End)) {
				Toggle();
			}
		}

		public static void Toggle()
		{
			// The animation is chosen from the state before the flip: a visible panel plays Hide.
			mainFrame.RunAnimation(isShown ? "Hide" : "Show");
			isShown = !isShown;
			if (isShown) {
				mainFrame.Input.RestrictScope();
			} else {
				mainFrame.Input.DerestrictScope();
			}
			mainFrame.Visible = isShown;
		}

		public static void LoadConfigListFromLocal()
		{
			statusBar.RunAnimation("Process");
			// A missing folder and an empty folder are both reported as failures.
			if (!Directory.Exists(localConfigDirectory) || Directory.GetFiles(localConfigDirectory).Length == 0) {
				ShowAnimation(localButton, "Failure");
				statusBar.RunAnimation("Failure");
				return;
			}
			foreach (var p in Directory.GetFiles(localConfigDirectory)) {
				AddItem(p, true);
			}
			statusBar.RunAnimation("Success");
		}

		private static async void LoadConfigListFromRemote()
		{
			statusBar.RunAnimation("Process");
			var response = await GameHttpClient.Instance.GetStringAsync(remoteConfigDirectory);
			if (response.Status != GameHttpClient.StatusCode.Ok) {
				ShowAnimation(remoteButton, "Failure");
				statusBar.RunAnimation("Failure");
				return;
			}
			// The listing is plain page text, so entries come from pattern matches rather than
			// from a structured response.
			var p = GetFileListFromHtml(response.Value);
			foreach (var c in p) {
				AddItem(c, false);
			}
			statusBar.RunAnimation("Success");
		}

		private static async void SetDefault()
		{
			statusBar.RunAnimation("Process");
			// Turns updates back on, which SetConfig turns off while a chosen config is active,
			// and removes the chosen config before forcing a check.
			CfgManager.SkipConfigUpdates = false;
			if (Directory.Exists(CfgManager.GetDownloadedConfigDir()))
				Directory.Delete(CfgManager.GetDownloadedConfigDir(), true);
			CfgManager.TryForceCheckUpdatesCheat();
			currentConfigLabel.Text = "Default";
			statusBar.RunAnimation("Success");
		}

		private static void AddItem(string label, bool isLocal)
		{
			// Example: "Configs/a.zip" becomes "a", and a later "a.zip" from the same source is
			// skipped as a duplicate.
			label = Path.GetFileNameWithoutExtension(label);
			var key = (label, isLocal);
			if (!configMap.ContainsKey(key)) {
				var item = isLocal ? itemTemplate.Clone<Button>() : remoteItemTemplate.Clone<Button>();
				(item["Title"] as SimpleText).Text = label;
				item.Clicked += () => SetConfig(key.label, key.isLocal);
				if (!isLocal) {
					(item["DownloadButton"] as Button).Clicked += () => SaveToLocalStorage(label);
				}
				listView.Add(item);
				configMap.Add(key, item);
			}
		}

		private static List<string> GetFileListFromHtml(string html)
		{
			var result = new List<string>();
			// Matches names made of word characters and whitespace ending in .zip, .rar or .7z; a
			// name found more than once in the page is still added only once by AddItem.
			foreach (System.Text.RegularExpressions.Match match in new Regex("([\\w\\d\\s]+\\.(zip|rar|7z))").Matches(html)) {
				result.Add(match.Groups[0].Value);
			}
			return result;
		}

		private static async void SetConfig(string fileName, bool isLocal)
		{
			statusBar.RunAnimation("Process");
			CfgManager.SkipConfigUpdates = true;
			// Extraction starts from an empty temporary folder, so files from an earlier attempt
			// can't mix in.
			if (Directory.Exists(CfgManager.GetTempConfigDir())) {
				Directory.Delete(CfgManager.GetTempConfigDir(), true);
			}
			Directory.CreateDirectory(CfgManager.GetTempConfigDir());

			string path = isLocal ? Path.Combine(localConfigDirectory, fileName + ".zip") : remoteConfigDirectory + fileName + ".zip";
			var zippedConfigStream = new MemoryStream();
			if (isLocal) {
				using (var stream = new FileStream(path, FileMode.Open)) {
					await stream.CopyToAsync(zippedConfigStream);
				}
			} else {
				var streamResponse = await GameHttpClient.Instance.GetStreamCopyAsync(path);
				if (streamResponse.Status != GameHttpClient.StatusCode.Ok) {
					ShowAnimation(remoteButton, "Failure");
					statusBar.RunAnimation("Failure");
					return;
				}
				zippedConfigStream = streamResponse.Value;
			}

			// Extraction runs off the calling thread and its result is discarded.
			await Task.Run(() => {
				return CfgManager.ExtractConfigsZip(zippedConfigStream, CfgManager.GetTempConfigDir(), out _);
			});
			// Directory.Move fails when the destination exists, so the old downloaded configs are
			// deleted first.
			if (Directory.Exists(CfgManager.GetDownloadedConfigDir()))
				Directory.Delete(CfgManager.GetDownloadedConfigDir(), true);
			Directory.Move(CfgManager.GetTempConfigDir(), CfgManager.GetDownloadedConfigDir());
			Toolbox.SetSkipBackupAttribute(CfgManager.GetDownloadedConfigDir(), true);
			await CfgManager.ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress);
			currentConfigLabel.Text = fileName;
			statusBar.RunAnimation("Success");
		}

		private static async void SaveToLocalStorage(string fileName)
		{
			statusBar.RunAnimation("Process");
			if (!Directory.Exists(localConfigDirectory)) {
				Directory.CreateDirectory(localConfigDirectory);
			}
			var response = await GameHttpClient.Instance.GetStreamCopyAsync(remoteConfigDirectory + fileName + ".zip");
			if (response.Status != GameHttpClient.StatusCode.Ok) {
				ShowAnimation(remoteButton, "Failure");
				statusBar.RunAnimation("Failure");
				return;
			}

			var path = Path.Combine(localConfigDirectory, fileName + ".zip");
			using (var stream = new FileStream(path, FileMode.Create)) {
				await response.Value.CopyToAsync(stream);
			}
			// Both lists are rebuilt so that the newly saved file appears as a local entry; the
			// remote call isn't awaited, so its items can arrive after the Success status below.
			listView.Clear();
			configMap.Clear();
			LoadConfigListFromLocal();
			LoadConfigListFromRemote();
			statusBar.RunAnimation("Success");
		}

		private static void ShowAnimation(Widget widget, string animation)
		{
			// Runs the animation as a task on the world root, so the caller doesn't wait for it.
			The.World.GetRoot().Tasks.Add(ShowAnimationTask(widget, animation));
		}

		private static IEnumerator<object> ShowAnimationTask(Widget widget, string animation)
		{
			yield return widget.RunAnimation(animation);
		}

		private static IEnumerator<object> UpdateFilterTask()
		{
			// Matching is a case-insensitive substring test, so an empty filter shows every item.
			var previousText = filter.Text.DisplayText;
			while (true) {
				if (!isShown || filter.Text.DisplayText == previousText) {
					yield return null;
				}
				previousText = filter.Text.DisplayText;
				var currentText = filter.Text.DisplayText;
				foreach (var key in configMap.Keys) {
					configMap[key].Visible = (key.label.IndexOf(currentText, StringComparison.OrdinalIgnoreCase) >= 0);
				}
			}
		}
	}

}
