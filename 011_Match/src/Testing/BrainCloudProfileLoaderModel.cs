/*
 * Lists exported player-profile files from a local data directory and from remote storage, turns
 * each file name into sortable metadata, and applies a chosen export to the running game. The
 * public list tasks run LoadFileListTask, which stores the parsed results in localFiles or
 * remoteFiles, and then publish one or both lists as FilesMetadata. ApplyFileTask first copies a
 * remote record into local storage, then reads and deserializes it and rebuilds the game progress
 * from it. CurrentFile is set only when all of these steps succeed. Errors travel through the
 * shared FileLoaderContext, and the tasks stop early once HasError is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Lime;
using Newtonsoft.Json;
using Yuzu;
using Yuzu.Json;
using Match;

namespace Match.Testing;

public sealed class BrainCloudProfileLoaderModel : IFileLoaderModel
{
	private sealed class BraincloudProfile : IFileMetadata
	{
		/// <summary>
		/// Translates the app id in a file name into a display environment; an id that is not
		/// listed here makes parsing throw.
		/// </summary>
		private static readonly Dictionary<string, string> appIdToNameMap = new() {
			{ "DEV-APP-ID", "Dev" },
			{ "STAGE-APP-ID", "Stage" },
			{ "PROD-APP-ID", "Prod" },
			{ "QA-APP-ID", "QA" }
		};

		public string Environment { get; private set; }
		public string ProfileId { get; private set; }
		public DateTime ExportTime { get; private set; }
		public string LocalVersion { get; private set; }
		public bool IsLocal { get; private set; }
		/// <summary>
		/// Rebuilds the name that CreateFromFileName parses, mapping Environment back to its app
		/// id, so a record found remotely names the same file once it has been copied locally.
		/// </summary>
		public string FileName => $"ExportFile_{GetAppIdFromName(Environment)}_{ProfileId}_{ExportTime:yyyy-MM-dd-HH-mm}_{LocalVersion}.json";

		/// <summary>
		/// The fields follow the comparer's indices 0 to 3; the profile id is shortened to its
		/// first and last eight characters, which requires at least eight.
		/// </summary>
		public IEnumerable<string> FieldStrings => [
			LocalVersion,
			Environment,
			ProfileId[..8] + "..." + ProfileId[^8..],
			ExportTime.ToString("dd.MM.yyyy HH:mm"),
		];

		public static BraincloudProfile CreateFromFileName(string fileName, bool isLocal)
		{
			if (string.IsNullOrEmpty(fileName)) {
				throw new InvalidDataException("Filename is empty");
			}
			if (fileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0) {
				throw new InvalidDataException("Filename contains invalid characters");
			}
			if (Path.GetExtension(fileName) != ".json") {
				throw new InvalidDataException("Filename has an invalid extension");
			}
			// Because the name is split on '_', the profile id and version must not contain
			// underscores; otherwise there are more than five fields and the name is rejected.
			var fields = Path.GetFileNameWithoutExtension(fileName).Split('_');
			if (fields.Length != 5 || fields.Length == 0 || fields[0] != "ExportFile") {
				throw new InvalidDataException("Invalid filename format");
			}
			DateTime exportTime = DateTime.ParseExact(fields[3], "yyyy-MM-dd-HH-mm", System.Globalization.CultureInfo.InvariantCulture);
			return new BraincloudProfile {
				Environment = GetAppNameFromId(fields[1]),
				ProfileId = fields[2],
				ExportTime = exportTime,
				LocalVersion = fields[4],
				IsLocal = isLocal
			};
		}

		private static string GetAppNameFromId(string appId)
		{
			if (!appIdToNameMap.TryGetValue(appId, out var appName)) {
				throw new InvalidDataException();
			}
			return appName;
		}

		private static string GetAppIdFromName(string appName)
		{
			var appIdNamePair = appIdToNameMap.FirstOrDefault(appIdNamePair => appIdNamePair.Value == appName);
			// FirstOrDefault yields a pair of nulls when no name matches, and that is how a miss
			// is detected.
			if (appIdNamePair.Equals(default(KeyValuePair<string, string>))) {
				throw new InvalidDataException();
			}
			return appIdNamePair.Key;
		}
	}

	private sealed class BraincloudProfileComparer : IFileMetadataComparer, IComparer<BraincloudProfile>
	{
		private int keyFieldIndex;
		public string KeyFieldName => keyFieldIndex switch {
			0 => "Local version",
			1 => "Environment",
			2 => "Profile ID",
			3 => "Export Time",
			_ => throw new NotImplementedException(),
		};
		public bool AscendingOrder { get; set; }

		public void SwitchSortingFiled() => keyFieldIndex = ++keyFieldIndex % 4;

		public void SwitchSortingOrder() => AscendingOrder = !AscendingOrder;

		public int Compare(IFileMetadata x, IFileMetadata y) => Compare(x as BraincloudProfile, y as BraincloudProfile);

		public int Compare(BraincloudProfile x, BraincloudProfile y)
		{
			// Nulls, including failed casts from the other overload, sort before non-null values;
			// two nulls give 1.
			if (y is null) {
				return 1;
			}
			if (x is null) {
				return -1;
			}
			int result;
			int compareFieldIndex = keyFieldIndex;
			// Compares the key field first, then each following field in cyclic order, until one
			// differs or all four have been tried; with key 3, a tie on ExportTime falls through
			// to LocalVersion, then Environment, then ProfileId.
			do {
				result = compareFieldIndex switch {
					0 => x.LocalVersion.CompareTo(y.LocalVersion),
					1 => x.Environment.CompareTo(y.Environment),
					2 => x.ProfileId.CompareTo(y.ProfileId),
					3 => x.ExportTime.CompareTo(y.ExportTime),
					_ => throw new NotImplementedException(),
				};
				compareFieldIndex = (compareFieldIndex + 1) % 4;
			} while (result == 0 && compareFieldIndex != keyFieldIndex);

			// On a full tie the remote copy comes before the local one, and this result ignores
			// AscendingOrder.
			if (result == 0 && x.IsLocal != y.IsLocal) {
				return x.IsLocal ? 1 : -1;
			}
			return result * (AscendingOrder ? 1 : -1);
		}
	}

	private IEnumerable<IFileMetadata> localFiles;
	private IEnumerable<IFileMetadata> remoteFiles;

	private readonly LocalFileStorage localStorage;
	private readonly RemoteFileStorage remoteStorage;

	/// <summary>
	/// Each read builds a fresh comparer with key field 0 and AscendingOrder false, so it sorts in
	/// descending order.
	/// </summary>
	public IFileMetadataComparer Comparer => new BraincloudProfileComparer();
	public IEnumerable<IFileMetadata> FilesMetadata { get; private set; }
	public IFileMetadata CurrentFile { get; private set; }

	public BrainCloudProfileLoaderModel()
	{
		localFiles = [];
		remoteFiles = [];

		localStorage = new LocalFileStorage(Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "BrainCloudProfiles"));
		remoteStorage = new RemoteFileStorage(
			"https://dumps.example/export",
			"ls",
			"download",
			"upload"
		);
	}

	public IEnumerator<object> LoadLocalFileListTask(TaskResult<FileLoaderContext> loaderContext)
	{
		yield return LoadFileListTask(true, loaderContext);
		// This runs even when loading stopped on an error; in that case the list kept from before,
		// initially empty, is published.
		FilesMetadata = localFiles;
	}

	public IEnumerator<object> LoadRemoteFileListTask(TaskResult<FileLoaderContext> loaderContext)
	{
		yield return LoadFileListTask(false, loaderContext);
		FilesMetadata = remoteFiles;
	}

	public IEnumerator<object> LoadBothFileListTask(TaskResult<FileLoaderContext> loaderContext)
	{
		yield return LoadFileListTask(true, loaderContext);
		yield return LoadFileListTask(false, loaderContext);
		// Concat receives the two current list objects, so later loads that replace the fields do
		// not change this sequence.
		FilesMetadata = localFiles.Concat(remoteFiles);
	}

	private IEnumerator<object> LoadFileListTask(bool isLocal, TaskResult<FileLoaderContext> loaderContext)
	{
		IFileStorage storage = isLocal ? localStorage : remoteStorage;

		TaskResult<IEnumerable<string>> listOfFilesResult = new TaskResult<IEnumerable<string>>();
		yield return storage.GetListOfFilesTask(listOfFilesResult, loaderContext);
		// A failed listing leaves the list already stored for this storage untouched.
		if (loaderContext.Value.HasError) {
			yield break;
		}

		// A bad name records an error and becomes null; ToList forces every name to be parsed
		// here, and any error discards the whole list.
		var fileMetadata = listOfFilesResult.Value.Select(fileName => {
			try {
				return BraincloudProfile.CreateFromFileName(fileName, isLocal);
			} catch (Exception ex) {
				string storageName = isLocal ? "local" : "remote";
				loaderContext.Value.SetError($"Failed to get files from {storageName} storage: {ex.Message}");
				return null;
			}
		}).ToList();
		if (loaderContext.Value.HasError) {
			yield break;
		}

		if (isLocal) {
			localFiles = fileMetadata;
		} else {
			remoteFiles = fileMetadata;
		}
	}

	public IEnumerator<object> ApplyFileTask(IFileMetadata record, TaskResult<FileLoaderContext> loaderContext)
	{
		// Remote records are copied into local storage first, so the read below always uses the
		// local copy.
		if (!record.IsLocal) {
			yield return DownloadFileTask(record, loaderContext);
			if (loaderContext.Value.HasError) {
				yield break;
			}
		}

		var readStreamResult = new TaskResult<MemoryStream>();
		yield return localStorage.ReadFileTask(record.FileName, readStreamResult, loaderContext);
		if (loaderContext.Value.HasError) {
			yield break;
		}

		using (var reader = new StreamReader(readStreamResult.Value)) {
			var readStringTask = reader.ReadToEndAsync();
			yield return readStringTask.YieldUntilIsCompleted();

			readStreamResult.Value.Dispose();
			if (loaderContext.Value.HasError) {
				yield break;
			}

			try {
				WELRARIOBrainCloudWrapper.ExportFile exportFile = Persistence.ReadFromString<WELRARIOBrainCloudWrapper.ExportFile>(readStringTask.Result);
				// Single throws unless the export holds exactly one progress entity; the catch
				// below turns that into a loader error.
				GameProgress gameProgress = exportFile.CustomEntities.Progress.Single().Data;
				gameProgress.RestoreDataOfAllCities();
				foreach (var cityDataEntity in exportFile.CustomEntities.CityData) {
					// Numeric city ids, read as double, select a built-in City value; string ids
					// are keys in the reskinnable cities dictionary.
					if (cityDataEntity.Data.CityId is double standardCityId) {
						gameProgress.SetCityDataRaw((City)(int)standardCityId, cityDataEntity.Data.ToCityData());
						continue;
					}
					if (cityDataEntity.Data.CityId is string reskinnableCityId) {
						gameProgress.ReskinnableCitiesData[reskinnableCityId] = cityDataEntity.Data.ToCityData();
					}
				}

				// The progress task is driven to completion here by advancing it with zero time,
				// so any exception it raises reaches the catch.
				var task = new Lime.Task(The.ApplicationData.SetProgressSafe(gameProgress));
				while(!task.Completed) task.Advance(0);
				The.SocialManager.NotifyAboutProgressLoaded(true);

				// If no matching external credential exists, Find returns null and reading its id
				// throws, which is reported as a load error.
				var rave = exportFile.Credentials.Find(c => c.AuthenticationType == "External" && c.AuthSubType == "Rave");
				CfgManager.ReloadAllConfigsAsync(rave.ExtrenalId, The.Progress, true);

			} catch (Exception ex) {
				loaderContext.Value.SetError("Failed to load BrainCloud profile from file: " + ex.Message);
				yield break;
			}

			CurrentFile = record;
		}
	}

	public IEnumerator<object> DownloadFileTask(IFileMetadata record, TaskResult<FileLoaderContext> loaderContext)
	{
		yield return remoteStorage.CopyFileToTask(localStorage, record.FileName, loaderContext);
	}

	/// <summary>
	/// Serializer settings for reading exports; unknown fields are allowed, so extra data in an
	/// export does not make deserialization fail.
	/// </summary>
	private static Persistence CreatePersistenceInstance()
	{
		CommonOptions commonOptions = new() {
			TagMode = TagMode.Aliases,
			AllowEmptyTypes = true,
			CheckForEmptyCollections = true,
			AllowUnknownFields = true,
			ReportErrorPosition = true,
		};
		JsonSerializeOptions jsonSerializeOptions = new() {
			ArrayLengthPrefix = false,
			Indent = "\t",
			FieldSeparator = "\n",
			SaveClass = JsonSaveClass.None,
			Unordered = true,
			MaxOnelineFields = 8,
			BOM = true,
			EnumAsString = true,
		};
		return new Persistence(commonOptions, jsonSerializeOptions);
	}

	private static Persistence Persistence { get; } = CreatePersistenceInstance();
}
