/*
 * Keeps the localization dictionaries current by downloading them from a server, per target, in
 * the background. CheckUpdatesAndReload throttles the checks and starts at most one task per
 * target. Each task fetches a config, downloads and parses a zip when the stored file name
 * differs, moves the files into the library directory, and then swaps the active dictionary on the
 * main thread. Running tasks and their cancellation sources live in updateTasks, guarded by
 * ctsLock together with each task's own cleanup. Dictionary loading prefers downloaded files and
 * falls back to bundled ones; the PC target is added only when loadPCTarget is set from the debug
 * menu.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.Testing;
using RainbowDash;

namespace Match
{
	public partial class LocalizationServer
	{
		const string LocalizationConfigFile = "LocalizationConfig.json";
		const string LoggerTag = "[Dictionary update]";
		/// <summary>
		/// Minimum gap between two rounds started by CheckUpdatesAndReload.
		/// </summary>
		static readonly TimeSpan updateRate = TimeSpan.FromMinutes(5.0);
		/// <summary>
		/// Pause after each failed attempt before the next retry.
		/// </summary>
		static readonly TimeSpan attemptPause = TimeSpan.FromMinutes(2.0);

		/// <summary>
		/// One running update per target, with the source used to cancel it; entries are removed by
		/// the task's finally or by the debug reload item.
		/// </summary>
		ConcurrentDictionary<LocalizationServerTarget, (Task task, CancellationTokenSource cts)> updateTasks = new();
		/// <summary>
		/// Version parsed from the latest config per target, shown by GetVersion and the debug
		/// overlay.
		/// </summary>
		ConcurrentDictionary<LocalizationServerTarget, string> mappedVersions = new();
		object ctsLock = new();

		/// <summary>
		/// Time the last round of checks was started; it stays default until the first round, so
		/// the first call passes the throttle.
		/// </summary>
		DateTime lastUpdateTime;
		/// <summary>
		/// Set here only from the debug menu; when true, the PC target is checked, loaded and
		/// reported next to the default one.
		/// </summary>
		bool loadPCTarget;

		public static LocalizationServer Instance { get; private set; } = new LocalizationServer();

		/// <summary>
		/// Takes the file name from its first x.y.z version up to, but not including, a trailing
		/// .zip; for "Dict_1.2.3b.zip" it yields "1.2.3b".
		/// </summary>
		[GeneratedRegex(@"(\d+\.\d+\.\d+.*)(?=\.zip$)")]
		private static partial Regex VersionRegex();

		/// <summary>
		/// Suffix for per-target directory names: empty for Default, otherwise an underscore and
		/// the enum name, e.g. "_PC".
		/// </summary>
		public static string TargetPostfix(LocalizationServerTarget target) => target switch
		{
			LocalizationServerTarget.Default => string.Empty,
			_ => $"_{target}",
		};

		/// <summary>
		/// Base URL of a target's dictionary files, ending in a slash so that file names can be
		/// appended.
		/// </summary>
		public static string GetServerDirectory(LocalizationServerTarget target)
		{
			// The debug switch redirects downloads to a QA server.
			if (DebugData.TryGetInstance(out var debugData) && debugData.UseDictionaryLocalServer)
			{
				return "https://dictionaries-qa.example:4848/cfg/app/Localization/Dictionaries" + TargetPostfix(target) + "/";
			}

			return RemoteStorage.AssetServerUrl + "/Dictionaries" + TargetPostfix(target) + "/";
		}

		/// <summary>
		/// Where validated downloads for a target end up; LoadUpdatesAsync replaces this directory
		/// as a whole.
		/// </summary>
		public static string GetDownloadedDirectory(LocalizationServerTarget target)
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "Dictionaries" + TargetPostfix(target));
		}

		/// <summary>
		/// Subfolder of the bundled dictionaries for a target, used as the fallback in
		/// OpenDictionaryFile.
		/// </summary>
		public static string GetInternalDirectory(LocalizationServerTarget target)
		{
			return target switch
			{
				LocalizationServerTarget.Default => string.Empty,
				LocalizationServerTarget.PC => "Dictionary.PC/",
				_ => string.Empty,
			};
		}

		/// <summary>
		/// Does nothing within five minutes of the previous round; otherwise starts the checks
		/// without waiting for them.
		/// </summary>
		public void CheckUpdatesAndReload()
		{
			if (TimeServer.GetTime() - lastUpdateTime < updateRate)
			{
				return;
			}

			CheckUpdatesAndReloadForTarget(LocalizationServerTarget.Default);

			if (loadPCTarget)
			{
				CheckUpdatesAndReloadForTarget(LocalizationServerTarget.PC);
			}

			// Records when the round started, since the tasks keep running without being awaited.
			lastUpdateTime = TimeServer.GetTime();
		}

		public void CheckUpdatesAndReloadForTarget(LocalizationServerTarget target)
		{
			// A check for this target is still running, so a second one is not started.
			if (updateTasks.ContainsKey(target))
			{
				return;
			}

			// May be null when nothing has been downloaded for this target yet; the config check
			// then treats the target as outdated.
			var serverData = The.ApplicationData.LocalizationTargetData.GetValueOrDefault(target);
			var cts = new CancellationTokenSource();
			// The lock holds back the task's finally until the entry is stored; a task that
			// finished on this thread has its entry removed here.
			lock (ctsLock)
			{
				Task task = CheckUpdateAndReloadAsync(The.Application.GetVersionWithoutRevision(), serverData, target, cts);

				updateTasks.TryAdd(target, (task, cts));

				if (task.IsCompleted)
				{
					updateTasks.TryRemove(target, out _);
				}
			}
		}

		/// <summary>
		/// Result of one attempt: None comes before the first, DownloadFail causes a retry,
		/// Outdated leads to a download, and Updated leads to swapping in the new dictionary.
		/// </summary>
		private enum UpdateStatus
		{
			None,
			DownloadFail,
			UpToDate,
			Outdated,
			Updated
		}

		/// <summary>
		/// Runs the whole update for one target; on every exit, whether success, failure or
		/// cancellation, it removes the updateTasks entry and disposes the source.
		/// </summary>
		public async Task CheckUpdateAndReloadAsync(string currentVersion, LocalizationServerData serverData, LocalizationServerTarget target, CancellationTokenSource cts)
		{
			var cancellationToken = cts.Token;
			try
			{
				var status = UpdateStatus.None;
				LocalizationConfig config = null;

				var attempts = 0;
				// The first attempt always runs; later ones run only while the last attempt ended
				// in DownloadFail, up to ten attempts in total, with about twenty minutes of
				// pauses.
				while (attempts == 0 || (status == UpdateStatus.DownloadFail) && (attempts < 10f))
				{
					(status, config) = await CheckConfigUpdatesAsync(currentVersion, serverData, target, cancellationToken).ConfigureAwait(false);

					if (status == UpdateStatus.Outdated)
					{
						// Outdated is replaced by the download result, so a failed download or
						// extraction is retried starting from the config fetch.
						status = await LoadUpdatesAsync(currentVersion, config, target, cancellationToken).ConfigureAwait(false);
					}

					if (status == UpdateStatus.DownloadFail)
					{
						await Task.Delay(attemptPause, cancellationToken).ConfigureAwait(false);
					}

					attempts++;
				}

				// UpToDate leaves the current dictionary in place.
				if (status == UpdateStatus.Updated)
				{
					var dictionary = await The.Application.ReadLocalizationDictionaryAsync(cancellationToken, false, "Dictionary").ConfigureAwait(false);

					// Application data and the active dictionary are changed only on the main
					// thread; the target's data entry is created here if none existed yet.
					Application.InvokeOnMainThread(() =>
					{
						if (!The.ApplicationData.LocalizationTargetData.TryGetValue(target, out var data))
						{
							data = new LocalizationServerData();
							The.ApplicationData.LocalizationTargetData[target] = data;
						}

						// Stores the downloaded file name, which the next check compares against
						// the config to decide between Outdated and UpToDate.
						data.DownloadedDictionariesVersion = config.GetDictionaryTarget(currentVersion);
						The.ApplicationData.SaveOnNextFrame();
						Localization.Dictionary = dictionary;
					});
				}
			}
			catch (TaskCanceledException)
			{
				// Cancellation from the retry pause, from a download or from the debug reload item
				// ends the task quietly.
				Logger.Info($"{LoggerTag} Cancel checking updates for {target}");
			}
			catch (Exception ex)
			{
				// Any other error is reported and ends this update; a later round may start a new
				// one.
				Crashlytics.RecordException(ex);
			}
			finally
			{
				lock (ctsLock)
				{
					updateTasks.TryRemove(target, out _);
					cts.Dispose();
				}
			}
		}

		/// <summary>
		/// Fetches the target's config and decides whether the stored download matches the file the
		/// config names for this app version; no network or a bad response counts as DownloadFail.
		/// </summary>
		private async Task<(UpdateStatus status, LocalizationConfig config)> CheckConfigUpdatesAsync(string currentVersion, LocalizationServerData data, LocalizationServerTarget target, CancellationToken cancellationToken)
		{
			if (!Toolbox.IsNetworkAvailable())
			{
				Logger.Info("[Dictionary update] Internet connection unavailable");
				return (UpdateStatus.DownloadFail, null);
			}

			var configUrl = GetServerDirectory(target) + LocalizationConfigFile;
			var configResult = await GameHttpClient.Instance.GetStreamCopyAsync(configUrl, cancellationToken).ConfigureAwait(false);

			// Fatal exceptions are rethrown, and cancellation is rethrown with its original stack
			// so the caller's cancel handler sees it; other exceptions fall through to the status
			// check below.
			if (configResult.Exception is { } configException)
			{
				Toolbox.RethrowIfFatalException(configException);
			}

			if (configResult.Exception is TaskCanceledException)
			{
				ExceptionDispatchInfo.Throw(configResult.Exception);
			}

			if (configResult.Status != GameHttpClient.StatusCode.Ok || configResult.Value == null)
			{
				Logger.Error($"{LoggerTag} Failed to load config for target '{target}'");
				return (UpdateStatus.DownloadFail, null);
			}

			// The config maps the app version to a file name, which serves both as the download
			// path and as the version stored after a successful update.
			var config = The.Persistence.ReadFromStream<LocalizationConfig>(configResult.Value);
			var dictionaryUrl = config.GetDictionaryTarget(currentVersion);

			var versionMatch = VersionRegex().Match(dictionaryUrl);
			if (versionMatch.Success)
			{
				mappedVersions[target] = versionMatch.Value;
			}

			// This is also true when no data exists for the target, so a first run downloads.
			if (data?.DownloadedDictionariesVersion != dictionaryUrl)
			{
				Logger.Info($"{LoggerTag} Loaded config for target '{target}'");
				return (UpdateStatus.Outdated, config);
			}

			// Matching names are not enough: if the downloaded directory is gone, the files are
			// fetched again.
			if (!Directory.Exists(GetDownloadedDirectory(target)))
			{
				Logger.Info("[Dictionary update] Downloaded dictionaries does not exist. Reload.'");
				return (UpdateStatus.Outdated, config);
			}

			Logger.Info($"{LoggerTag} Localization version are up to date for target '{target}'");
			return (UpdateStatus.UpToDate, config);
		}

		/// <summary>
		/// Downloads the zip named by the config, extracts it into a temporary cache directory and
		/// checks it before replacing the downloaded directory, so an archive that fails these
		/// checks never replaces the previous files.
		/// </summary>
		private async Task<UpdateStatus> LoadUpdatesAsync(string currentVersion, LocalizationConfig config, LocalizationServerTarget target, CancellationToken cancellationToken)
		{
			var fileName = config.GetDictionaryTarget(currentVersion);

			var downloadFileUrl = GetServerDirectory(target) + fileName;
			var dictionariesResult = await GameHttpClient.Instance.GetStreamCopyAsync(downloadFileUrl, cancellationToken).ConfigureAwait(false);

			if (dictionariesResult.Exception is { } dictionariesException)
			{
				Toolbox.RethrowIfFatalException(dictionariesException);
			}

			if (dictionariesResult.Exception is TaskCanceledException)
			{
				ExceptionDispatchInfo.Throw(dictionariesResult.Exception);
			}

			if (dictionariesResult.Status != GameHttpClient.StatusCode.Ok || dictionariesResult.Value == null)
			{
				Logger.Error($"{LoggerTag} Failed to load {fileName}, status {dictionariesResult.Status}, exception {dictionariesResult.Exception}");
				return UpdateStatus.DownloadFail;
			}

			var postfix = TargetPostfix(target);

			var tempDirectory = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "Dictionary_Temp" + postfix);
			// Clears leftovers from an earlier attempt, including one that failed while reading
			// files below.
			await DeleteDirectorySafe(tempDirectory, cancellationToken).ConfigureAwait(false);

			if (!await ExtractZipAsync(dictionariesResult.Value, tempDirectory, cancellationToken).ConfigureAwait(false))
			{
				Logger.Error("[Dictionary update] Failed to extract archive from " + fileName);
				await DeleteDirectorySafe(tempDirectory, cancellationToken).ConfigureAwait(false);
				return UpdateStatus.DownloadFail;
			}

			// The archive must contain Dictionary.txt at its top level to be accepted.
			var textPath = Path.Combine(tempDirectory, "Dictionary.txt");
			if (!File.Exists(textPath))
			{
				Logger.Error("[Dictionary update] Missed file Dictionary.txt in archive");
				await DeleteDirectorySafe(tempDirectory, cancellationToken).ConfigureAwait(false);
				return UpdateStatus.DownloadFail;
			}

			// Each extracted file is parsed into a throwaway dictionary, and a single parse error
			// rejects the whole archive.
			var files = Directory.GetFiles(tempDirectory);
			foreach (var file in files)
			{
				try
				{
					using var stream = OpenDictionaryStream(file);
					await LocalizationDictionaryTextSerializerAsync.ReadAsync(new LocalizationDictionary(), stream, cancellationToken).ConfigureAwait(false);
				}
				catch (TaskCanceledException)
				{
					// Cancellation is passed up instead of being counted as a broken file.
					throw;
				}
				catch (Exception ex)
				{
					Logger.Error("[Dictionary update] Failed to read downloaded dictionary file '" + file + "'");
					Toolbox.RethrowIfFatalException(ex);
					Crashlytics.RecordException(ex);
					return UpdateStatus.DownloadFail;
				}
			}

			var downloadedDirectory = GetDownloadedDirectory(target);
			// The destination must be gone before Directory.Move, which fails when the target path
			// exists.
			await DeleteDirectorySafe(downloadedDirectory, cancellationToken).ConfigureAwait(false);
			Directory.Move(tempDirectory, downloadedDirectory);
			Toolbox.SetSkipBackupAttribute(downloadedDirectory, true);
			Logger.Info("[Dictionary update] Dictionary files updated to version " + fileName);

			return UpdateStatus.Updated;
		}

		/// <summary>
		/// Writes every entry of the zip stream into outputDir. Returns false when an entry can't
		/// be extracted or any non-fatal error occurs, such as an entry path leaving outputDir, and
		/// rethrows cancellation.
		/// </summary>
		private async Task<bool> ExtractZipAsync(Stream zipContent, string outputDir, CancellationToken cancellationToken)
		{
			try
			{
				using var zip = ZipStorer.Open(zipContent, FileAccess.Read);
				var dir = zip.ReadCentralDir();

				foreach (var entry in dir)
				{
					// Extracting into memory first means a failed extraction leaves no partial
					// file for this entry.
					using var output = new MemoryStream();

					if (!zip.ExtractFile(entry, output))
					{
						return false;
					}

					output.Seek(0, SeekOrigin.Begin);
					await SaveFileAsync(output, outputDir, entry.FilenameInZip, cancellationToken).ConfigureAwait(false);
				}

				Logger.Info($"{LoggerTag} Extracted {dir.Count} files from localization archive");
				return true;
			}
			catch (TaskCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error($"{LoggerTag} {ex}");
				Toolbox.RethrowIfFatalException(ex);
				return false;
			}
		}

		private async Task SaveFileAsync(MemoryStream contents, string dir, string fileName, CancellationToken cancellationToken)
		{
			// The trailing separator makes the prefix check exact: with dir "/c/Tmp", a resolved
			// "/c/TmpX/a.txt" does not start with "/c/Tmp/" and is rejected, as is "../a.txt" once
			// GetFullPath resolves it.
			var fullDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dir)) + Path.DirectorySeparatorChar;
			var file = Path.GetFullPath(Path.Combine(fullDir, fileName));

			if (!file.StartsWith(fullDir, StringComparison.Ordinal))
			{
				throw new InvalidDataException($"Archive entry '{fileName}' points outside of '{dir}'");
			}

			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			using FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 4096, true);
			// The buffer is rewound here as well, so the method does not depend on the caller's
			// stream position.
			contents.Seek(0, SeekOrigin.Begin);
			await contents.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Removes a directory tree and waits until it is really gone, repeating the delete every 2
		/// ms, because callers then extract into that path or move onto it.
		/// </summary>
		private async Task DeleteDirectorySafe(string path, CancellationToken cancellationToken)
		{
			if (!Directory.Exists(path))
			{
				return;
			}

			Directory.Delete(path, true);

			while (Directory.Exists(path))
			{
				await Task.Delay(2, cancellationToken).ConfigureAwait(false);
				Directory.Delete(path, true);
			}
		}

		/// <summary>
		/// Builds the file name from the base name and language ("Dictionary" with "DE" gives
		/// "Dictionary.DE.txt", while "EN" or no language gives "Dictionary.txt"), then reads the
		/// default target's file.
		/// </summary>
		public async Task LoadLocalizationDictionaryAsync(string baseFileName, string lang, LocalizationDictionary dictionary, bool onlyLocal, CancellationToken cancellationToken, bool checkProgress)
		{
			var fileName = baseFileName;
			if (!string.IsNullOrEmpty(lang) && lang != "EN")
			{
				fileName += "." + lang;
			}

			fileName += ".txt";

			using (var stream = OpenDictionaryFile(fileName, onlyLocal, LocalizationServerTarget.Default, checkProgress))
			{
				await LocalizationDictionaryTextSerializerAsync.ReadAsync(dictionary, stream, cancellationToken).ConfigureAwait(false);
			}

			if (loadPCTarget)
			{
				// The PC file is read second into the same dictionary and ignores onlyLocal.
				using (var stream = OpenDictionaryFile(fileName, false, LocalizationServerTarget.PC, checkProgress))
				{
					await LocalizationDictionaryTextSerializerAsync.ReadAsync(dictionary, stream, cancellationToken).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Prefers the downloaded copy unless onlyLocal is set; with checkProgress, it also
		/// requires stored data for the target, which exists only after a completed update. Falls
		/// back to the bundled file when no downloaded file is found.
		/// </summary>
		private Stream OpenDictionaryFile(string fileName, bool onlyLocal, LocalizationServerTarget target, bool checkProgress)
		{
			if (!onlyLocal && (!checkProgress || The.ApplicationData.LocalizationTargetData.ContainsKey(target)))
			{
				var loadedDictionariesStream = OpenDictionaryStream(fileName, GetDownloadedDirectory(target));

				if (loadedDictionariesStream != null)
				{
					return loadedDictionariesStream;
				}
			}

			return Application.Bundle.OpenFile(GetInternalDirectory(target) + fileName, FileMode.Open);
		}

		/// <summary>
		/// Returns null instead of throwing when the file is absent, which OpenDictionaryFile uses
		/// to fall back to the bundle.
		/// </summary>
		private Stream OpenDictionaryStream(string fileName, string directory = null)
		{
			var path = directory != null ? Path.Combine(directory, fileName) : fileName;
			if (!File.Exists(path))
			{
				return null;
			}

			return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true);
		}

		/// <summary>
		/// Reports the stored version, or "0" if there is none. A differing version from the latest
		/// config gets an "m" suffix: a stored "Dict_1.2.3.zip" with config version "1.2.4" gives
		/// "1.2.4m".
		/// </summary>
		private string GetVersionForTarget(LocalizationServerTarget target)
		{
			var versionOrDefault = The.ApplicationData.LocalizationTargetData.GetValueOrDefault(target)?.DownloadedDictionariesVersion;

			if (versionOrDefault != null)
			{
				var match = VersionRegex().Match(versionOrDefault);

				if (match.Success)
				{
					versionOrDefault = match.Value;
				}
			}

			var mappedVersion = mappedVersions.GetValueOrDefault(target);
			if (mappedVersion != null && mappedVersion != versionOrDefault)
			{
				return mappedVersion + "m";
			}

			return versionOrDefault ?? "0";
		}

		/// <summary>
		/// Joins both targets with a slash when the PC target is on, e.g. "1.2.3/0".
		/// </summary>
		public string GetVersion()
		{
			var versionDefault = GetVersionForTarget(LocalizationServerTarget.Default);
			if (loadPCTarget)
			{
				var versionPC = GetVersionForTarget(LocalizationServerTarget.PC);
				return versionDefault + "/" + versionPC;
			}

			return versionDefault;
		}

		/// <summary>
		/// Adds debug toggles for the QA server, the PC target and baked localization, plus an item
		/// that forces a fresh download.
		/// </summary>
		public Section AddCheatSection(Menu menu)
		{
			Section cheatSection = menu.Section("Localization server");

			cheatSection.CheckBox("Use local dictionaries server",
				() => DebugData.TryGetInstance(out var debugData) && debugData.UseDictionaryLocalServer,
				() =>
				{
					if (!DebugData.TryGetInstance(out var debugData))
					{
						return;
					}

					debugData.UseDictionaryLocalServer = !debugData.UseDictionaryLocalServer;
					debugData.Save();
				});

			cheatSection.CheckBox("Should load PC target",
				() => loadPCTarget,
				() => loadPCTarget = !loadPCTarget);

			cheatSection.CheckBox("Use baked localization",
				() => DebugData.TryGetInstance(out var debugData) && debugData.UseBakedLocalization,
				() =>
				{
					if (!DebugData.TryGetInstance(out var debugData))
					{
						return;
					}

					debugData.UseBakedLocalization = !debugData.UseBakedLocalization;
					debugData.Save();

					// A global map on top is reopened once the reload finishes.
					if (Dialog.Top is GlobalMap globalMap)
					{
						The.World.Tasks.Add(The.Application.ReloadLocalizationDictionaryTask().ContinueWith(globalMap.Reopen));
					}
					else
					{
						The.World.Tasks.Add(The.Application.ReloadLocalizationDictionaryTask());
					}
				});

			cheatSection.Item("Reload dictionaries from server", () =>
			{
				// Forgetting all stored versions makes every target outdated on the next check.
				The.ApplicationData.LocalizationTargetData = new Dictionary<LocalizationServerTarget, LocalizationServerData>();
				The.ApplicationData.Save();
				// Resetting the time lets the CheckUpdatesAndReload call below pass its throttle.
				lastUpdateTime = default;

				foreach (var target in updateTasks.Keys)
				{
					lock (ctsLock)
					{
						// Entries are removed before cancelling, so CheckUpdatesAndReloadForTarget
						// does not skip the targets that are restarted below.
						if (updateTasks.TryRemove(target, out var value))
						{
							value.cts.Cancel();
						}
					}
				}

				CheckUpdatesAndReload();
			});

			return cheatSection;
		}

		/// <summary>
		/// Writes per-target status lines, with a blank line between the default and PC blocks.
		/// </summary>
		public void WriteDebugOverlay(Action<string> writeLine)
		{
			WriteDebugOverlayForTarget(writeLine, LocalizationServerTarget.Default);

			if (loadPCTarget)
			{
				writeLine("");
				WriteDebugOverlayForTarget(writeLine, LocalizationServerTarget.PC);
			}
		}

		private void WriteDebugOverlayForTarget(Action<string> writeLine, LocalizationServerTarget target)
		{
			writeLine($"Localization info for target {target}");
			writeLine("");
			writeLine("Server: " + GetServerDirectory(target));
			writeLine($"Last check started at: {lastUpdateTime}");
			writeLine("Mapped localization version: " + mappedVersions.GetValueOrDefault(target, string.Empty));

			if (The.ApplicationData.LocalizationTargetData.TryGetValue(target, out var data))
			{
				writeLine("Downloaded localization file: " + data.DownloadedDictionariesVersion);
			}
			else
			{
				writeLine("Localization not loaded!");
			}

			// An entry in updateTasks means a check for this target is still running.
			if (updateTasks.Any(t => t.Key == target))
			{
				writeLine("Checking updates!");
			}
		}
	}

	/// <summary>
	/// Per-target record of the downloaded dictionary file name, persisted with the application
	/// data.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class LocalizationServerData : ICloneable
	{
		[ProtoBuf.ProtoMember(1), Yuzu.YuzuMember]
		public string DownloadedDictionariesVersion { get; set; }

		/// <summary>
		/// A memberwise copy is enough because the only member is an immutable string.
		/// </summary>
		public LocalizationServerData DeepClone()
		{
			return (LocalizationServerData)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}

	/// <summary>
	/// A list that disposes all its items when it is disposed, swallowing each item's exception so
	/// that the rest are still disposed.
	/// </summary>
	public sealed class DisposableList<T> : List<T>, IDisposable where T : IDisposable
	{
		public DisposableList(IEnumerable<T> items) : base(items)
		{
		}

		public void Dispose()
		{
			foreach (var item in this)
			{
				try
				{
					item.Dispose();
				}
				catch
				{
				}
			}
		}
	}
}
