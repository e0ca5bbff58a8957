/*
 * Lists DLC patch files on the download server, either by reading a per-platform meta JSON (Fetch)
 * or by probing every recent from-version of each bundle (Crawl). Each result becomes a cloned
 * slot widget carrying a PatchSlot behavior, which downloads its patch into a local
 * ValidatePatches folder and validates it as a packed asset bundle. Network work runs in
 * thread-pool tasks while Lime coroutines poll for completion each frame and drive progress bars.
 * The batch buttons act on the selected slots one at a time, and the search box hides slots whose
 * names lack the typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.IO;
using Lime;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Net.Http.Json;

namespace Match.Testing.BundleValidation;

public class PatchesViewDialog : Dialog
{
	/// <summary>
	/// Size is the megabyte figure shown in the slot; the crawl path derives it from
	/// Content-Length, the meta path casts the meta Size field unchanged.
	/// </summary>
	public struct PatchFileData
	{
		public string FileName;
		public int Size;
	}
	
	/// <summary>
	/// Deserialized with IncludeFields, so the public fields map through JsonPropertyName; Size
	/// stays -1 and FormatVersion 8 when the JSON omits them.
	/// </summary>
	private class PatchMeta
	{
		public PatchMeta() { }

		[JsonPropertyName("BundleName")]
		public string BundleName;

		[JsonPropertyName("Checksum")]
		public int Checksum;

		[JsonPropertyName("Size")]
		public long Size = -1;

		[JsonPropertyName("FromVersion")]
		public int FromVersion;

		[JsonPropertyName("ToVersion")]
		public int ToVersion;

		[JsonPropertyName("FormatVersion")]
		public int FormatVersion = 8;

		[JsonPropertyName("IsTooBig")]
		public bool IsTooBig;

		/// <summary>
		/// Example: BundleName "Levels", FromVersion 3, ToVersion 5, extension "ext" gives
		/// "Levels_v3_to_v5.ext", the same pattern the crawl probes.
		/// </summary>
		public string GetPatchFileName(string extension) => $"{BundleName}_v{FromVersion}_to_v{ToVersion}.{extension}";
	}

	/// <summary>
	/// Nested as bundle name, then ToVersion, then FromVersion; lookups must go to-version first.
	/// </summary>
	private class PatchesMeta : Dictionary<string, Dictionary<int, Dictionary<int, PatchMeta>>>
	{
		/// <summary>
		/// Returns false with patch null for an unknown bundle, a null or empty bundle entry, or a
		/// missing version pair.
		/// </summary>
		public bool TryGetPatch(string bundleName, int fromVersion, int toVersion, out PatchMeta patch)
		{
			patch = null;
			if (!TryGetValue(bundleName, out var bundle))
			{
				return false;
			}

			if (bundle == null || bundle.Count == 0)
			{
				return false;
			}

			if (!bundle.TryGetValue(toVersion, out var version))
			{
				return false;
			}

			if (!version.TryGetValue(fromVersion, out patch))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Lazily yields every patch not flagged IsTooBig across all bundles and versions, in
		/// dictionary order.
		/// </summary>
		public IEnumerable<PatchMeta> EnumerateValidPatches()
		{
			foreach (var bundle in Values)
			{
				foreach (var version in bundle.Values)
				{
					foreach (var patch in version.Values)
					{
						if (!patch.IsTooBig)
						{
							yield return patch;
						}
					}
				}
			}
		}
	}

	private class PatchSlot : NodeBehavior
	{
		private bool buttonsShown;
		private Widget checkbox;
		public string FileName { get; }
		public int FileSize { get; }
		public bool IsSelected { get; private set; }
		/// <summary>
		/// Only the persistent path counts; the temp file used during download never makes a slot
		/// look downloaded.
		/// </summary>
		public bool IsDownloaded => File.Exists(persistentPatchFilePath);

		private string netPatchFilePath => Path.Combine(DLCBundle.GetNetStoragePath(), FileName);
		private string persistentPatchFilePath => Path.Combine(DLCBundle.GetTemporaryLocalStoragePath(), "ValidatePatches", FileName);
		/// <summary>
		/// Downloads land here first and are moved to the ValidatePatches path only on success, so
		/// a partial file is never seen as installed.
		/// </summary>
		private string tempPatchFilePath => Path.Combine(DLCBundle.GetTemporaryLocalStoragePath(), FileName);

		new public Widget Owner => (Widget)base.Owner;

		public PatchSlot(string fileName, int size)
		{
			FileName = fileName;
			FileSize = size;
		}

		/// <summary>
		/// Re-read every frame so the slot height follows that child's current height.
		/// </summary>
		public override void Update(float delta)
		{
			Owner.Height = Owner["HUDBarSmallMore"].Height;
		}
		
		/// <summary>
		/// Wiring happens when the behavior is attached to a widget; detaching, where Owner becomes
		/// null, does nothing.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			if (Owner != null)
			{
				Initialize();
			}
		}

		private void Initialize()
		{
			Owner["FileName"].Text = FileName;

			Owner.HitTestTarget = true;
			// Each click on the slot toggles between the ShowButtons and Def animations.
			Owner.Clicked += () =>
			{
				buttonsShown = !buttonsShown;
				if (buttonsShown)
				{
					Owner.RunAnimation("ShowButtons");
					return;
				}

				Owner.RunAnimation("Def");
			};

			Owner["Validate"].Clicked += () =>
			{
				// Validation is offered only for an already downloaded patch; otherwise an alert
				// explains why.
				if (File.Exists(persistentPatchFilePath))
				{
					new BundleValidationConfigDialog(config =>
					{
						_ = Validate(config);
					});
					return;
				}

				new AlertDialog("Patch " + FileName + " cannot be validated because it is not installed", Layer.Alert);
			};

			Owner["Download"].Clicked += () =>
			{
				_ = Download();
			};

			Owner["Status"].Text = File.Exists(persistentPatchFilePath) ? "Downloaded" : "Not downloaded";
			Owner["Size"].Text = $"{FileSize}MB";

			checkbox = Owner["Selection/Check"];
			Owner["Selection/BtnCheck"].Clicked += () =>
			{
				if (IsSelected)
				{
					Unselect();
					return;
				}

				Select();
			};
		}

		public void Select()
		{
			if (!IsSelected)
			{
				IsSelected = true;
				checkbox.RunAnimation("Check");
			}
		}

		public void Unselect()
		{
			if (IsSelected)
			{
				IsSelected = false;
				checkbox.RunAnimation("Uncheck");
			}
		}

		/// <summary>
		/// Schedules the coroutine on the owner's task list and returns a predicate that a caller
		/// coroutine can yield to wait until it completes.
		/// </summary>
		public WaitPredicate Validate(BundleValidationConfig config, TaskResult<ValidationResult> taskResult = null)
		{
			var task = Owner.Tasks.Add(ValidateTask(config, taskResult));
			return Lime.Task.WaitWhile(() => !task.Completed);
		}

		private IEnumerator<object> ValidateTask(BundleValidationConfig config, TaskResult<ValidationResult> taskResult)
		{
			if (!IsDownloaded)
			{
				yield return Download();
			}

			// Checked again because the download above may fail; the failure is then reported
			// through taskResult.
			if (!IsDownloaded)
			{
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to download patch."));
				yield break;
			}

			// The using declaration disposes the bundle once the validation coroutine finishes and
			// this iterator ends.
			using var patchBundle = new PackedAssetBundle(persistentPatchFilePath);
			yield return BundleValidation.ValidateBundleTask(patchBundle, config, taskResult);
		}
		
		public WaitPredicate Download()
		{
			var task = Owner.Tasks.Add(DownloadTask());
			return Lime.Task.WaitWhile(() => !task.Completed);
		}

		private IEnumerator<object> DownloadTask()
		{
			// Removes any earlier copy first, so IsDownloaded stays false during a fresh download;
			// File.Delete does not throw for a missing file.
			Directory.CreateDirectory(Path.GetDirectoryName(persistentPatchFilePath));

			File.Delete(persistentPatchFilePath);
			Directory.CreateDirectory(DLCBundle.GetTemporaryLocalStoragePath());

			var finished = false;
			var success = false;
			// The callback only sets flags and moves or deletes files; the coroutine loop below
			// notices finished on its next frame.
			var fd = new FileDownloader(netPatchFilePath, tempPatchFilePath, true, result =>
			{
				finished = true;
				success = result.Exception == null;
				if (success)
				{
					File.Move(tempPatchFilePath, persistentPatchFilePath);
					return;
				}

				File.Delete(tempPatchFilePath);
			});

			// Shows the downloader's percentage each frame until the callback fires.
			while (!finished)
			{
				Owner["Status"].Text = $"{fd.Progress}%";
				yield return null;
			}

			if (success)
			{
				Owner["Status"].Text = "Downloaded";
				yield break;
			}
			
			// A failure is reported as a missing connection when the network monitor says none is
			// available, otherwise as a generic failure.
			if (!NetworkMonitor.Instance.IsAvailable)
			{
				Owner["Status"].Text = "No internet connection";
				yield break;
			}
			
			Owner["Status"].Text = "Download failed";
		}
	}

	private ListView patchView;
	/// <summary>
	/// Recomputed on every access by projecting each list node to its PatchSlot component.
	/// </summary>
	private IEnumerable<PatchSlot> slots => patchView.Content.Nodes.Select(n => n.Components.Get<PatchSlot>());

	public PatchesViewDialog() : base("Testing/PatchesViewDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
	{
		Root["BtnClose"].Clicked += Close;

		Root["BtnFetch"].Clicked += () =>
		{
			Root.Tasks.Add(FetchTask);
		};

		Root["BtnCrawl"].Clicked += () =>
		{
			Root.Tasks.Add(CrawlTask);
		};

		// The server group animation starts out matching DLCBundle.UseLocalServer; the two buttons
		// below switch both the animation and the flag.
		if (DLCBundle.UseLocalServer)
		{
			Root["ChangeServerGroup"].RunAnimation("Local");
		} 
		else
		{
			Root["ChangeServerGroup"].RunAnimation("Remote");
		}

		Root["BtnChangeServerToLocal"].Clicked += () => {
			Root["ChangeServerGroup"].RunAnimation("Local");
			DLCBundle.UseLocalServer = true;
		};

		Root["BtnChangeServerToRemote"].Clicked += () => {
			Root["ChangeServerGroup"].RunAnimation("Remote");
			DLCBundle.UseLocalServer = false;
		};

		Root["BtnSelectAll"].Clicked += () =>
		{
			// Only visible slots are affected, so Select All and Deselect All respect the current
			// search filter.
			var visibleSlots = slots.Where(s => s.Owner.Visible);
			foreach (var slot in visibleSlots)
			{
				slot.Select();
			}
		};

		Root["BtnDeselectAll"].Clicked += () =>
		{
			var visibleSlots = slots.Where(s => s.Owner.Visible);
			foreach (var slot in visibleSlots)
			{
				slot.Unselect();
			}
		};

		Root["BtnValidateSelected"].Clicked += () =>
		{
			new BundleValidationConfigDialog(config =>
			{
				Root.Tasks.Add(ValidateSelectedTask(config));
			});
		};

		Root["BtnDownloadSelected"].Clicked += () =>
		{
			Root.Tasks.Add(DownloadSelectedTask);
		};

		patchView = new ListView((Frame)Root["Slots"]);
		var textBox = Root["Search"] as SimpleText;
		var editor = EditorHelper.Create(textBox);
		// The filter coroutine lives on the text box, so it stops running when the text box goes
		// away.
		textBox.Tasks.Add(FilterTextTask(textBox, editor));
	}

	/// <summary>
	/// Clicking the box toggles focus. When the text changes, each slot stays visible only if its
	/// name contains the text, ignoring case, so "v3" shows "Levels_v3_to_v5.ext". Empty text
	/// matches every slot because IndexOf returns 0.
	/// </summary>
	private IEnumerator<object> FilterTextTask(SimpleText filter, Editor editor)
	{
		string currentFilterText = filter.Text;
		bool focused = false;
		while (true)
		{
			if (filter == null || filter.Parent == null)
				break;
			if (filter.WasClicked())
			{
				focused = !focused;
				if (focused)
				{
					filter.SetFocus();
				}
				else
				{
					filter.RevokeFocus();
				}
			}
			if (currentFilterText != filter.Text)
			{
				currentFilterText = filter.Text;

				foreach (var patch in slots)
				{
					patch.Owner.Visible = patch.FileName.IndexOf(currentFilterText, StringComparison.OrdinalIgnoreCase) >= 0;
				}
			}
			yield return null;
		}
	}

	private static async Task<IEnumerable<PatchFileData>> FetchPatchesViaMetaFile()
	{
		using var client = new HttpClient();
		
		static async Task<PatchesMeta> FetchPatchesMeta(HttpClient client)
		{
			// Joined by plain concatenation, so the net storage path must already end with a
			// separator.
			var patchFile = "PatchesMeta." + DLCBundle.GetPlatformSuffix() + ".json";
			var url = DLCBundle.GetNetStoragePath() + patchFile;
			try
			{
				Logger.Write("[FetchPatchesMeta] : " + url);
				using var response = await client.GetAsync(url).ConfigureAwait(continueOnCapturedContext: false);
				Logger.Write($"[FetchPatchesMeta] : {response.StatusCode}");
				foreach (var kv in response.Headers)
				{
					Logger.Write("[FetchPatchesMeta] : " + kv.Key + " - " + String.Join(',', kv.Value));
				}
				// Any failure, including a request error or bad JSON, is logged and turns into
				// null, which the caller treats as an empty list.
				return await response.Content.ReadFromJsonAsync<PatchesMeta>(new JsonSerializerOptions() { IncludeFields = true });
			}
			catch (Exception exc)
			{
				Logger.Write($"{patchFile} -'{url}': {exc}");
				return null;
			}
		}
		var patchesMeta = await FetchPatchesMeta(client).ConfigureAwait(continueOnCapturedContext: false);
		var patches = new List<PatchFileData>();
		// parse meta
		foreach (var meta in patchesMeta?.EnumerateValidPatches() ?? Enumerable.Empty<PatchMeta>())
		{
			// The long Size is cast to int without any unit conversion.
			patches.Add(new PatchFileData() {FileName = meta.GetPatchFileName(DLCBundle.GetPlatformSuffix()), Size = (int)meta.Size});
		}
		Logger.Write($"Total patches in meta: {patches.Count} - {String.Join(", ", patches.Select(p => $"{p.FileName} ({p.Size})"))}");
		return patches;
	}

	/// <summary>
	/// Probes each bundle for patches from up to 60 earlier versions to its current version, one
	/// request at a time. Example: version 100 probes from 40 to 99, 60 requests; version 25 probes
	/// from 0 to 24, 25 requests. totalCount sums these counts so progress reaches 1 after the last
	/// request.
	/// </summary>
	private static async Task<IEnumerable<PatchFileData>> CrawlAllPatchFileNamesAsync(IProgress<float> progress = null)
	{
		const int threshold = 60;
		var totalCount = DLCBundles.All.Sum(b => b.Version - Math.Max(b.Version - threshold, 0));
		var completed = 0;

		using var client = new HttpClient();
		var patches = new List<PatchFileData>();

		// Returns filename for bundle by from and to versions if such bundle exists in download server
		// Returns null if bundle doesn't exist or exception happened
		static async Task<PatchFileData?> GetPatchFilenameAsync(DLCBundle bundle, int from, int to, HttpClient client)
		{
			var patchFile = $"{bundle.Name}_v{from}_to_v{to}.{DLCBundle.GetPlatformSuffix()}";
			var url = DLCBundle.GetNetStoragePath() + patchFile;
			try
			{
				// Reading only the headers is enough to learn whether the file exists and how
				// large it is, without downloading the body.
				using var response = await client
					.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(continueOnCapturedContext: false);
				if (response.IsSuccessStatusCode)
				{
					Logger.Write("Found patch '" + url + "'");
					// Integer division truncates: 5,500,000 bytes gives 5 MB. A missing
					// Content-Length makes .Value throw, and the generic catch then returns null.
					return new PatchFileData() {FileName = patchFile, Size = (int)response.Content.Headers.ContentLength.Value / 1024 / 1024};
				}
				Logger.Write($"Patch not found '{response.StatusCode}' '{url}'");
			}
			catch (TaskCanceledException)
			{
				Logger.Write("Patch not found 'Timeout' '" + url + "'");
			}
			catch (Exception exc)
			{
				Logger.Write($"Failed to get patch '{url}': {exc}");
			}
			return null;
		}

		foreach (var bundle in DLCBundles.All)
		{
			var from = Math.Max(bundle.Version - threshold, 0);
			while (from < bundle.Version)
			{
				var patch = await GetPatchFilenameAsync(bundle, from, bundle.Version, client);
				completed++;
				// The Progress callback stores the fraction that CrawlTask reads into the progress
				// bar each frame.
				progress?.Report((float)completed / (float)totalCount);
				if (patch != null)
				{
					patches.Add(patch.Value);
				}
				from++;
			}
		}
		Logger.Write($"Total requests: {patches.Count}/{totalCount} {String.Join(", ", patches.Select(p => $"{p.FileName} ({p.Size})"))}");
		return patches;
	}

	/// <summary>
	/// Clones the hidden template for each entry, ids it by file name and attaches a PatchSlot,
	/// whose OnOwnerChanged then wires the clone's labels and buttons.
	/// </summary>
	private void FillPatchView(IEnumerable<PatchFileData> data)
	{
		foreach (var p in data)
		{
			var instance = (Widget)Root["SlotTemplate"].Clone();
			instance.Visible = true;
			instance.Id = "Slot_" + p.FileName;
			instance.Components.Add(new PatchSlot(p.FileName, p.Size));
			patchView.Add(instance);
		}
	}

	private IEnumerator<object> FetchTask()
	{
		patchView.Clear();
		// The fetch runs on the thread pool while this coroutine yields each frame under a
		// progress bar; the list is filled only after the task completes.
		var task = System.Threading.Tasks.Task.Run(FetchPatchesViaMetaFile);
		using (new NamedProgressBar("Crawling..."))
		{
			while (!task.IsCompleted)
				yield return null;
		}
		FillPatchView(task.Result);
	}

	private IEnumerator<object> CrawlTask()
	{
		patchView.Clear();
		var fraction = 0f;
		var task = System.Threading.Tasks.Task.Run(() => CrawlAllPatchFileNamesAsync(new Progress<float>(f => fraction = f)));
		using (var bar = new NamedProgressBar("Crawling..."))
		{
			while (!task.IsCompleted)
			{
				bar.Progress = fraction;
				yield return null;
			}
		}
		FillPatchView(task.Result);
	}

	/// <summary>
	/// Validates the selected slots one after another, downloading any missing patch first.
	/// patchesResults keeps only results that have a warning or an error, so every count in the
	/// message is taken over those results.
	/// </summary>
	private IEnumerator<object> ValidateSelectedTask(BundleValidationConfig config)
	{
		var patchesResults = new List<ValidationResult>();
		foreach (var slot in slots.Where(s => s.IsSelected))
		{
			if (!slot.IsDownloaded)
			{
				yield return slot.Download();
			}

			var result = new TaskResult<ValidationResult> { Value = new ValidationResult() };
			yield return slot.Validate(config, result);
			if (!result.Value.NoWarningsAndErrors())
			{
				patchesResults.Add(result.Value);
			}
		}

		var failedPatches = patchesResults.Where(p => !p.NoErrors());
		var patchesWithWarnings = patchesResults.Where(p => !p.NoWarnings());
		
		var message =
			$"Total patches validated: {patchesResults.Count}\nFailed patches: {failedPatches.Count()}\nPatches with warnings: {patchesWithWarnings.Count()}"; 
		Logger.Write(message);
		new AlertDialog(message, Layer.Alert);
		Logger.Write("Patches validation results");
		foreach (var result in patchesResults)
		{
			// The flags are combined so that errors and warnings are logged together for each kept
			// result.
			foreach (var validationMessage in result.GetMessagesByCategory(MessageCategory.Error | MessageCategory.Warning))
			{
				Logger.Write(validationMessage.GetLoggerMessage());
			}
		}
	}

	/// <summary>
	/// Downloads the selected slots one at a time, each waiting for the previous one. Patches
	/// already on disk are fetched again because DownloadTask deletes the existing file first.
	/// </summary>
	private IEnumerator<object> DownloadSelectedTask()
	{
		foreach (var slot in slots.Where(s => s.IsSelected))
		{
			yield return slot.Download();
		}
	}
}
