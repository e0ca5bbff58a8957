/*
 * A debug dialog that lists configuration archives from a local folder or a remote directory
 * listing, and applies the one the user picks as the game's active configuration. Button handlers
 * start coroutines through RunJob, which keeps one job running at a time. Each job downloads or
 * reads a zip into memory, extracts it to a temporary folder, moves that folder into the
 * downloaded-config location and reloads all configs. The list state (files, isLocal, the sort
 * flags and configMap) is shared by the load, sort and filter paths. The status bar reports each
 * step through the StartProgress, UpdateProgress and Fail or Success calls.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Yuzu.Json;

namespace Match.Testing
{
	public class ConfigLoaderDialog : Dialog
	{
        /// <summary>
        /// One list entry: its label is a path or a file name with a .zip suffix, and its time is
        /// already converted to local time.
        /// </summary>
        private struct ConfigRecord
        {
            public string Label { get; set; }

            public DateTime Created { get; set; }
        }

		private SimpleText currentConfigLabel;
        /// <summary>
        /// Looks the text child up on every access rather than caching it, so it always points at
        /// the current child of statusBar.
        /// </summary>
        private IText statusBarText {
            get {
                return statusBar["Text"] as IText;
            }
        }
		private Editor filter;
		private Button localButton;
		private Button remoteButton;
		private Button defaultButton;
		private Frame itemGroup;
        private ListView listView;
        private Button itemTemplate;
        private Button remoteItemTemplate;
        private Frame statusBar;
		/// <summary>
		/// An identity token shared by every job, so that RunJob can stop the previous job by tag.
		/// </summary>
		private object jobTaskTag = new object { };
		private string progressJobName;
        private Frame orderingGroup;
        private Button orderBy;
        private Button sortingOrder;
        private Button lorvozaQAButton;
        private Button lorvozaStageButton;
        private Button lorvozaProdButton;

		private bool isShown=false;
        /// <summary>
        /// Keyed by the label without its extension plus whether it is local, so a local and a
        /// remote config with the same name can both be listed. A repeat of the same pair is
        /// ignored in AddItem.
        /// </summary>
        private Dictionary<(string, bool), Button> configMap = new Dictionary<(string, bool), Button>();

        private string localConfigDirectory;
		private string remoteConfigDirectory;
		/// <summary>
		/// A deferred query, not a materialised list: each re-sort enumerates it again, which lists
		/// the directory again or parses the stored HTML again.
		/// </summary>
		private IEnumerable<ConfigRecord> files = null;
		private bool isLocal = false;
		private bool orderByLabel = false;
		private bool ascendingOrder = true;

		public ConfigLoaderDialog() : base("Testing/config_loader", "Show") {
            // Local configs live in a DebugConfigs subfolder of the library data directory.
            localConfigDirectory = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "DebugConfigs");
			remoteConfigDirectory = "https://qa.studio.example:4848/cfg/travelmatch/ConfigLoader/";
			currentConfigLabel = Root["CurrentConfigGroup"]["CurrentConfig"] as SimpleText;
            DebugData.TryGetInstance(out var debugData);
            currentConfigLabel.Text = debugData.LoadedConfigName;
            filter = EditorHelper.Create(Root["FilterGroup"]["Filter"] as SimpleText);
			filter.DisplayWidget.Tasks.Add(UpdateFilterTask);
            localButton = Root["ButtonsGroup"]["LocalButton"] as Button;
            localButton.Clicked += LoadConfigListFromLocal;
            remoteButton = Root["ButtonsGroup"]["RemoteButton"] as Button;
            remoteButton.Clicked += () => RunJob(LoadConfigListFromRemoteTask());
            defaultButton = Root["ButtonsGroup"]["DefaultButton"] as Button;
            defaultButton.Clicked += SetDefault;
            lorvozaQAButton = Root["ButtonsGroup"]["LorvozaQAButton"] as Button;
            lorvozaQAButton.Clicked += () => RunJob(LoadConfigsFromLorvozaServerTask(ExecutionEnvironment.QA));
            lorvozaStageButton = Root["ButtonsGroup"]["LorvozaStageButton"] as Button;
            lorvozaStageButton.Clicked += () => RunJob(LoadConfigsFromLorvozaServerTask(ExecutionEnvironment.Stage));
            lorvozaProdButton = Root["ButtonsGroup"]["LorvozaProdButton"] as Button;
            lorvozaProdButton.Clicked += () => RunJob(LoadConfigsFromLorvozaServerTask(ExecutionEnvironment.Production));
            (Root["HideButton"] as Button).Clicked += Close;
            itemGroup = Root["ItemGroup"] as Frame;
            itemTemplate = itemGroup["ItemTemplate"] as Button;
            // The templates are unlinked from the widget tree so they are never shown and serve
            // only as clone sources in AddItem.
            itemTemplate.Unlink();
            remoteItemTemplate = itemGroup["ItemTemplateRemote"] as Button;
            remoteItemTemplate.Unlink();
            listView = new ListView(itemGroup, ScrollDirection.Vertical);
            listView.BounceZoneThickness = 0;

            orderingGroup = Root["OrderingGroup"] as Frame;
            sortingOrder = orderingGroup["SortingOrder"] as Button;
            orderBy = orderingGroup["OrderBy"] as Button;
            sortingOrder.Clicked += SwitchSortingOrder;
            orderBy.Clicked += SwitchOrderBy;

            statusBar = Root["StatusGroup"] as Frame;
            statusBar.RunAnimation("Normal");
        }

		/// <summary>
		/// Stops any job with the shared tag before adding the new one. Clicking another button
		/// while a download runs therefore replaces the running job instead of running both.
		/// </summary>
		private void RunJob([NotNull] IEnumerator<object> task) {
			Root.Tasks.StopByTag(jobTaskTag);
			Root.Tasks.Add(task, jobTaskTag);
		}

		private void SwitchOrderBy() {
            orderByLabel = !orderByLabel;
            if (orderByLabel)
            {
				(orderBy["Text"] as SimpleText).Text = "Label";
            }
            else
            {
				(orderBy["Text"] as SimpleText).Text = "Date";
			}
			// Rebuilds the list from the last loaded source with the new key. Nothing is reloaded
			// from disk or the network beyond re-enumerating the deferred query.
			FillConfigList(files, isLocal);
        }

		private void SwitchSortingOrder()
		{
			ascendingOrder = !ascendingOrder;
			if (ascendingOrder)
			{
				(sortingOrder["Text"] as SimpleText).Text = "Ascending";
			}
			else
			{
				(sortingOrder["Text"] as SimpleText).Text = "Descending";
			}
			FillConfigList(files, isLocal);
		}

		private void FillConfigList(IEnumerable<ConfigRecord> files, bool isLocal)
		{
			// Sort toggles pressed before any list was loaded only change the button caption.
			if (files == null) return;
			// remove items
			foreach (var key in configMap.Keys.ToArray())
			{
				listView.Remove(configMap[key]);
				configMap.Remove(key);
			}
			foreach (var title in SortConfigList(files))
                AddItem(title, isLocal);
		}

        public void LoadConfigListFromLocal() {
			// The flag is set before the checks, so a failed local load still makes later re-sorts
			// treat the list as local.
			isLocal = true;
			StartProgress("Load config list from local");
            if (!Directory.Exists(localConfigDirectory)) {
                FailProgress($"Local config directory doesn't exist");
                return;
            }
            // An empty folder is reported as a failure and the current list is left as it is.
            if (Directory.GetFiles(localConfigDirectory).Length == 0)
            {
                FailProgress($"Local config directory empty");
                return;
            }
            RemoveItems(isLocal: true);
			files = GetFileListFromLocal();
			FillConfigList(files, isLocal: true);
			SuccessProgress();
        }

		private IEnumerable<ConfigRecord>GetFileListFromLocal()
		{
			// Directory.GetFiles yields paths that include the directory. AddItem later reduces
			// each one to its bare file name.
			IEnumerable<string> dir = Directory.GetFiles(localConfigDirectory);
            return dir.Select(f => new ConfigRecord
            {
                Label = f,
                Created = new FileInfo(Path.Combine(localConfigDirectory, f)).CreationTime.ToLocalTime(),
            });
		}

		private IEnumerable<ConfigRecord> SortConfigList(IEnumerable<ConfigRecord> source)
		{
			// The key is boxed as object, so the default comparer calls the IComparable of string
			// or DateTime. Within one sort all keys are of the same type, because the flag is read
			// for each record.
			return ascendingOrder ? source.OrderBy(OrderKeySelector) : source.OrderByDescending(OrderKeySelector);
		}

		private object OrderKeySelector(ConfigRecord record)
		{
			return orderByLabel ? record.Label : (object)record.Created;
		}

		private IEnumerator<object> LoadConfigListFromRemoteTask() {
            // The flag is set at the start. If the download fails, the old list stays, but
            // re-sorts will treat it as remote.
            isLocal = false;
			TaskResult<string> result = new TaskResult<string>();
			yield return DownloadStringTask(remoteConfigDirectory, result);
			// A null value means the download or read failed, and the failure is already shown in
			// the status bar.
			if (result.Value == null) yield break;
            RemoveItems(isLocal: false);
			files = GetFileListFromHtml(result.Value)
                .OrderByDescending(e => e.Created);
			FillConfigList(files, isLocal: false);
		}

		public IEnumerator<object> LoadConfigsFromLorvozaServerTask(ExecutionEnvironment environment)
		{
			// Stops regular config updates from replacing the loaded config. SetDefault clears
			// this flag again.
			CfgManager.SkipConfigUpdates = true;
			// Builds the Levels folder address for the chosen environment. The inner overload
			// appends Levels.zip to it.
			yield return LoadConfigsFromLorvozaServerTask($"{GetAssetServerUrl(environment)}/Levels/");
            // The label is stored in DebugData and saved, so the loaded config name persists when
            // the dialog is next built.
            var label = $"LORVOZA {environment}";
            currentConfigLabel.Text = label;
            DebugData.TryGetInstance(out var debugData);
            debugData.LoadedConfigName = label;
            debugData.Save();
        }

		private IEnumerator<object> LoadConfigsFromLorvozaServerTask(string url)
		{
            // Directory.Move in SetConfigFromZippedStreamTask consumes the temporary folder, so it
            // must be created again before each extraction.
            Directory.CreateDirectory(CfgManager.GetTempConfigDir());
            var zippedConfigStream = new TaskResult<MemoryStream>();
            yield return DownloadStreamTask($"{url}Levels.zip", zippedConfigStream);
            if (zippedConfigStream.Value == null) yield break;
            // DownloadStreamTask hands ownership of the stream to the caller, so it is disposed
            // here.
            using (var stream = zippedConfigStream.Value)
            {
                var zipResult = new TaskResult<bool>();
                yield return SetConfigFromZippedStreamTask(stream, zipResult);
            }
		}

		private void SetDefault()
		{
			StartProgress("Set default");
			// Turns regular updates back on, deletes the downloaded override and forces an update
			// check, so the game goes back to its normal config source.
			CfgManager.SkipConfigUpdates = false;
			if (Directory.Exists(CfgManager.GetDownloadedConfigDir()))
				Directory.Delete(CfgManager.GetDownloadedConfigDir(), recursive: true);
            CfgManager.TryForceCheckUpdatesCheat();
            currentConfigLabel.Text = "Default";
            DebugData.TryGetInstance(out var debugData);
            debugData.LoadedConfigName = "Default";
            debugData.Save();
            SuccessProgress();
		}

        private void AddItem(ConfigRecord record, bool isLocal) {
            var label = record.Label;
            // Turns a full path such as a folder path ending in name.zip into the bare name.
            // SetConfigTask appends .zip again when it builds the source path.
            label = Path.GetFileNameWithoutExtension(label);
            var key = (label, isLocal);
            if (!configMap.ContainsKey(key)) {
                var newItem = isLocal ? itemTemplate.Clone<Button>() : remoteItemTemplate.Clone<Button>();
                (newItem["Title"] as SimpleText).Text = label;
                (newItem["Created"] as SimpleText).Text = record.Created.ToString();
                // The key captured here carries the name and source, so a click applies the config
                // from the source it was listed under.
                newItem.Clicked += () => RunJob(SetConfigTask(key.Item1, key.Item2));
                if (!isLocal)
                {
					(newItem["DownloadButton"] as Button).Clicked += () => RunJob(SaveToLocalStorageTask(label));
				}
                listView.Add(newItem);
                configMap.Add(key, newItem);
            }
        }

        private IEnumerable<ConfigRecord> GetFileListFromHtml(string html)
        {
            // Splitting on both characters leaves empty pieces between CR and LF, and the
            // whitespace test drops them. Only lines that open with an anchor tag are treated as
            // listing entries.
            return html.Split("\r\n".ToCharArray()).
                Where(s => !String.IsNullOrWhiteSpace(s) && s.StartsWith("<a")).
                Select(s => 
                    {
                        // The lazy pattern removes each tag on its own, so the anchor text and the
                        // trailing text of the line remain.
                        s = Regex.Replace(s, "<.*?>", String.Empty);
                        // Runs of spaces are collapsed so the date pattern below, which expects
                        // one space before the time, can match.
                        s = Regex.Replace(s, @"\s+", " ");
                        // Greedy, so the label runs from the start of the line up to the last .zip
                        // on it.
                        var label = Regex.Match(s, @".*\.zip").Value;
                        // Expects digits, a word and digits separated by dashes, then
                        // hours:minutes. If there is no match the line is not a listing entry
                        // and is dropped.
                        var createdDateTimeString = Regex.Match(s, @"\d*-\w*-\d* \d*:\d*").Value;
                        // A failed parse returns a default record whose Label is null, and the
                        // filter at the end removes it.
                        if (!DateTime.TryParse(createdDateTimeString, out var utcDateTime)) return default(ConfigRecord);
                        // TryParse gives an Unspecified kind here, and ToLocalTime treats that as
                        // UTC, so the listing time is taken to be UTC.
                        var localDateTime = utcDateTime.ToLocalTime();
                        return new ConfigRecord
                        {
                            Label = label,
                            Created = localDateTime,
                        };
                    }
                ).Where(r => r.Label != null);
        }

        public string StripTagsRegex(string source)
        {
			// For example, an anchor tag with the text name.zip inside it becomes just name.zip.
			return Regex.Replace(source, "<.*?>", String.Empty);
        }

        private IEnumerator<object> UnzipConfigTask(Stream zippedConfigStream, string outputDir, TaskResult<bool> isSuccess) {
            // Set to false first, so that every early exit reports failure to the caller.
            isSuccess.Value = false;
			StartProgress("Unzip config");
            // Extraction runs on a thread-pool thread so the frame loop keeps running. The rethrow
            // turns a false result into a faulted task that the check below reads.
            var unzipTask = Task.Run(() => 
            {
                if (!CfgManager.ExtractConfigsZip(zippedConfigStream, outputDir, out var exception))
                {
                    throw exception;
                }
            });
			yield return unzipTask.YieldUntilIsCompleted();
			if (unzipTask.Exception != null)
			{
				FailProgress(unzipTask.Exception);
				yield break;
			}
            SuccessProgress();
			isSuccess.Value = true;
        }

        /// <summary>
        /// Applies one listed config: it copies or downloads the zip into memory, then passes it to
        /// SetConfigFromZippedStreamTask. The label and DebugData change only if that step reports
        /// success.
        /// </summary>
        private IEnumerator<object> SetConfigTask(string fileName, bool isLocal) {
            CfgManager.SkipConfigUpdates = true;
            // Clears what is left of an earlier extraction so that old files are not mixed into
            // the new config.
            if (Directory.Exists(CfgManager.GetTempConfigDir())) {
                Directory.Delete(CfgManager.GetTempConfigDir(), recursive: true);
            }
            Directory.CreateDirectory(CfgManager.GetTempConfigDir());

            string path;
            if (!isLocal)
            {
                path = $"{remoteConfigDirectory}{fileName}.zip";
            }
            else
            {
                path = Path.Combine(localConfigDirectory, fileName + ".zip");
            }
            using (var zippedConfigStream = new MemoryStream()) {
				if (isLocal)
				{
                    StartProgress($"Copy local config to stream {fileName}");
					// FileMode.Open throws if the local archive was removed after the list was
					// built.
					using (var fileStream = new FileStream(path, FileMode.Open))
					{
						var catTask = fileStream.CopyToAsync(zippedConfigStream);
						yield return catTask.YieldUntilIsCompleted();
						if (catTask.Exception != null)
						{
							FailProgress(catTask.Exception);
							yield break;
						}
					}
				}
				else
				{
					TaskResult<bool> downloadResult = new TaskResult<bool>();
					yield return DownloadToStreamTask(path, zippedConfigStream, downloadResult);
					// A failed download has already set the status bar, so the job just ends.
					if (!downloadResult.Value) yield break;
				}

                TaskResult<bool> zipResult = new TaskResult<bool>();
                yield return SetConfigFromZippedStreamTask(zippedConfigStream, zipResult);
                if (!zipResult.Value) yield break;

                currentConfigLabel.Text = fileName;
                DebugData.TryGetInstance(out var debugData);
                debugData.LoadedConfigName = fileName;
                debugData.Save();
            }
        }

		private IEnumerator<object> SetConfigFromZippedStreamTask(Stream zippedStream, TaskResult<bool> isSuccess) {
			isSuccess.Value = false;
            var zipResult = new TaskResult<bool>();
            // Extraction writes to the temporary folder first, so a failed unzip leaves the
            // current downloaded config in place.
            yield return UnzipConfigTask(zippedStream, CfgManager.GetTempConfigDir(), zipResult);
            if (!zipResult.Value) yield break;
			// Directory.Move throws if the destination exists, so the old downloaded config has to
			// be deleted first.
			if (Directory.Exists(CfgManager.GetDownloadedConfigDir())) {
                Directory.Delete(CfgManager.GetDownloadedConfigDir(), recursive: true);
            }
            Directory.Move(CfgManager.GetTempConfigDir(), CfgManager.GetDownloadedConfigDir());
			Toolbox.SetSkipBackupAttribute(CfgManager.GetDownloadedConfigDir(), true);
            // The reload starts before StartProgress is called, and its progress goes to
            // The.Progress rather than to this dialog's bar.
            var loadTask = CfgManager.ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress);
            StartProgress($"Loading config");
            yield return loadTask.YieldUntilIsCompleted();
            if (loadTask.Exception != null) {
                FailProgress(loadTask.Exception);
                yield break;
            }
            SuccessProgress();
			isSuccess.Value = true;
		}

        private IEnumerator<object> SaveToLocalStorageTask(string fileName) {
            if (!Directory.Exists(localConfigDirectory)) {
                Directory.CreateDirectory(localConfigDirectory);
            }
			var zippedConfigStream = new TaskResult<MemoryStream>();
            yield return DownloadStreamTask($"{remoteConfigDirectory}{fileName}.zip", zippedConfigStream);
            if (zippedConfigStream.Value == null) yield break;
			using (var stream = zippedConfigStream.Value)
			{
                // FileMode.Create overwrites an earlier local copy with the same name.
                using (var fileStream = new FileStream(Path.Combine(localConfigDirectory, fileName + ".zip"), FileMode.Create))
                {
                    StartProgress($"Save to local storage {fileName}");
                    var task = stream.CopyToAsync(fileStream);
                    yield return task.YieldUntilIsCompleted();
                    if (task.Exception != null)
                    {
                        FailProgress(task.Exception);
                    }
                    else
                    {
                        SuccessProgress();
                    }
                }
            }
        }

        private string GetAssetServerUrl(ExecutionEnvironment environment) {
            // The forced stage flag overrides the requested environment. Production is the
            // fallback for any value other than QA or Stage.
            if (Toolbox.ForceStageEnvironment) {
                return "http://f2p-st.publisher.example/WorldSaga";
            }
            if (environment == ExecutionEnvironment.QA) {
                return "http://cdn-f2p-qa.publisher.example/WorldSaga1";
            }
            if (environment == ExecutionEnvironment.Stage) {
                return "http://cdn-f2p-st.publisher.example/WorldSaga";
            }
            return "http://cdn-f2p.publisher.example/WorldSaga";
        }

        private IEnumerator<object> UpdateFilterTask() {
			string filterText = filter.Text.DisplayText;
			// Runs for the life of the dialog. On each pass it shows only the entries whose label
			// contains the filter text, ignoring case, and an empty filter matches every entry.
			while (true) {
                if (!isShown || filter.Text.DisplayText==filterText) {
                    yield return null;
                }
                filterText = filter.Text.DisplayText;
				foreach (var key in configMap.Keys) {
					configMap[key].Visible = key.Item1.IndexOf(
						filterText, StringComparison.OrdinalIgnoreCase) >= 0;
				}
			}
		}
		
		/// <summary>
		/// Removes only the entries of one source. A new local or remote load therefore replaces
		/// its own entries and leaves the other source's entries in the list.
		/// </summary>
		private void RemoveItems(bool isLocal) {
			foreach (var key in configMap.Keys.ToArray()) {
				if (key.Item2 == isLocal) {
					listView.Remove(configMap[key]);
					configMap.Remove(key);
				}
			}
		}

		/// <summary>
		/// Nested jobs each call this, so the name shown is that of the latest step, such as
		/// Downloading and then Unzip config.
		/// </summary>
		private void StartProgress(string jobName) {
			progressJobName = jobName;
			statusBar.RunAnimation("Process");
			UpdateProgress(0);
		}

		private void UpdateProgress(int percent) {
            statusBarText.SetLocalizeArguments(progressJobName, $"{percent}%");
		}

		private void FailProgress(Exception exception) {
			// Exceptions from awaited tasks arrive as AggregateException, so that type name is
			// what appears here.
			FailProgress($"{exception.GetType()}: '{exception.Message}'");
		}

		private void FailProgress(string failureReason) {
			statusBar.RunAnimation("Failure");
			statusBarText.SetLocalizeArguments(progressJobName, failureReason);
		}

		private void SuccessProgress() {
			statusBar.RunAnimation("Success");
			statusBarText.SetLocalizeArguments(progressJobName);
		}

        /// <summary>
        /// Wraps DownloadStreamTask and reads the whole body as text. result stays null on any
        /// failure, which callers test for.
        /// </summary>
        private IEnumerator<object> DownloadStringTask([NotNull] string url, [NotNull] TaskResult<string> result) {
            result.Value = null;
            TaskResult<MemoryStream> streamResult = new TaskResult<MemoryStream>();
            yield return DownloadStreamTask(url, streamResult);
            if (streamResult.Value == null) yield break;
            using (var stream = streamResult.Value)
            {
                StartProgress($"Reading string from '{url}'");
                using (var reader = new StreamReader(stream))
                {
                    var task = reader.ReadToEndAsync();
                    yield return task.YieldUntilIsCompleted();
                    if (task.Exception != null)
                    {
                        FailProgress(task.Exception);
                    }
                    else
                    {
                        result.Value = task.Result;
                        SuccessProgress();
                    }
                }
            }
        }

 		/// <summary>
 		/// On success the stream is rewound to position 0 and handed to the caller, who must
 		/// dispose it. On failure it is disposed here and result stays null.
 		/// </summary>
 		private IEnumerator<object> DownloadStreamTask([NotNull] string url, [NotNull] TaskResult<MemoryStream> result) {
            result.Value = null;
            var stream = new MemoryStream();
            var isSuccess = new TaskResult<bool>();
            yield return DownloadToStreamTask(url, stream, isSuccess);
            if (!isSuccess.Value) {
                stream.Dispose();
            } else {
                stream.Position = 0;
                result.Value = stream;
            }
        }

        private IEnumerator<object> DownloadToStreamTask([NotNull] string url, [NotNull] Stream output, TaskResult<bool> isSuccess) {
            isSuccess.Value = false;

            using(var cancellationTokenSource = new CancellationTokenSource())
            {
                try
                {
                    StartProgress($"Downloading '{url}'");

                    // ResponseHeadersRead lets the body be copied while frames keep running, so
                    // progress can be polled. The continuation turns a non-success status into a
                    // faulted task.
                    var responseTask = GameHttpClient.Instance.Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token)
                        .ContinueWith(t => t.Result.EnsureSuccessStatusCode());

                    yield return responseTask.YieldUntilIsCompleted();

                    if (responseTask.Exception != null)
                    {
                        FailProgress(responseTask.Exception);
                    }
                    else
                    {
                        using (var response = responseTask.Result)
                        {
                            var maxLength = response.Content.Headers.ContentLength;
                            var percent = 0;
                            var copyTask = response.Content.CopyToAsync(output, cancellationTokenSource.Token);
                            // Progress counts only the bytes added by this copy, so a stream that
                            // already holds data does not start above 0%.
                            var startLength = output.Position;
                            while (!copyTask.IsCompleted)
                            {
                                if (maxLength != null)
                                {
                                    // For example, with a Content-Length of 2000 and 500 bytes
                                    // written, this gives 25%. Without a Content-Length header it
                                    // stays at 0.
                                    percent = (int)((output.Position - startLength) * 100f / maxLength);
                                }

                                UpdateProgress(percent);
                                yield return null;
                            }
                            if (copyTask.Exception != null)
                            {
                                FailProgress(copyTask.Exception);
                            }
                            else
                            {
                                isSuccess.Value = true;
                                SuccessProgress();
                            }
                        }
                    }
                }
                finally
                {
                    // Cancels the token when the block is left, so any copy still tied to it is
                    // signalled to stop.
                    cancellationTokenSource.Cancel();
                }
            }
        }
	}
}
