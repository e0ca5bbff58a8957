/*
 * Holds the game's saved settings and the current player's progress, and reads and writes them as
 * one data file in two serialized forms: a Yuzu file and a legacy protobuf file. Load picks the
 * form from a marker file and tries a fixed list of locations until one yields data; otherwise it
 * creates fresh data. The result is published through the static Instance. Save refreshes volumes
 * and timestamps and then writes each form that the BrainCloud flags enable, either through the
 * shared AsyncStorage objects or synchronously. Synchronous writes go to a .tmp file, re-read it
 * as a check, then swap it in and keep a .bak copy. Each player's progress also lives in its own
 * Profiles/<owner>/Progress file, which SwitchProgress saves and loads when the owner changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using Lime;
using ProtoBuf;
using Yuzu;
using Match.Components;
using Match.Passport;
using Match.ScreensAndDialogs;
using Match.Source.Utility;
using Match.Storage;
using Match.Testing;
using Match.Tournament;

namespace Match
{
	[ProtoContract]
	[DeepCloneGenerationRequired]
	public partial class ApplicationData : ICloneable
	{
		/// <summary>
		/// Read only by LoadApplicationData, which moves these two fields into Progress once and
		/// then zeroes _SecondsUntilNextLife.
		/// </summary>
		[YuzuMember]
		[ProtoMember(11)]
		public DateTime _LastLifeCheckTime;

		[YuzuMember]
		[ProtoMember(12)]
		public int _SecondsUntilNextLife;

		[Obsolete("Unused in refactored shop")]
		[YuzuMember]
		[ProtoMember(13)]
		public int StorePage;

		[YuzuMember]
		[ProtoMember(14)]
		public DateTime LastSharedLifeDate;

		[YuzuMember]
		[ProtoMember(15)]
		public int SharedLivesCounter;

		[YuzuMember]
		[ProtoMember(16)]
		public bool PlayedResourceExchangeAnimation;

		[YuzuMember]
		[ProtoMember(18)]
		public DateTime? _LastWheelOfFortuneUseTime;

		[YuzuMember]
		[ProtoMember(20)]
		public DateTime HelpStuckFriendsTimestamp;

		[YuzuMember]
		[ProtoMember(21)]
		public int _FreeTurnsOnWheelCount;

		[YuzuMember]
		[ProtoMember(25)]
		public bool SplashAndIntroShown;

		[YuzuMember]
		[ProtoMember(26)]
		public bool NetworkErrorMessageDisplayed;

		[YuzuMember]
		[ProtoMember(27)]
		public DateTime? ActivityTimestamp;

		[YuzuMember]
		[ProtoMember(30)]
		public bool AskedForPushNotifications;

		public const int BFGSignificatEventsToRatePrompt = 6;

		[YuzuMember]
		[ProtoMember(31)]
		public int BFGSignificantEventsCount;

		[YuzuMember]
		[ProtoMember(33)]
		public DateTime ConnectCTASessionStartTime;

		[YuzuMember]
		[ProtoMember(34)]
		public int ConnectCTAEventCounter;

		[YuzuMember]
		[ProtoMember(35)]
		public int ConnectCTADisplays;

		[YuzuMember]
		[ProtoMember(37)]
		public string CurrentLanguage;

		[YuzuMember]
		[ProtoMember(40)]
		public bool UseCustomAvatar;

		[YuzuMember]
		[ProtoMember(43)]
		public int DefaultAvatarID;

		[YuzuMember]
		[ProtoMember(44)]
		public string AvatarPath;

		[YuzuMember]
		[ProtoMember(45)]
		public DateTime LastRequestedLifeDate;

		[YuzuMember]
		[ProtoMember(46)]
		public int RequestedLivesCounter;

		[YuzuMember]
		[ProtoMember(47)]
		public DateTime PromptFacebookSignInDate;

		[YuzuMember]
		[ProtoMember(51)]
		public int AskForPushNotificationsCounter;

		[Obsolete("Look to DebugData.LevelHelperDebugInfoEnabled")]
		[YuzuMember]
		[ProtoMember(52)]
		public bool LevelHelperDebugInfoEnabled;

		[YuzuMember]
		[ProtoMember(53)]
		public bool __KingPackBought;

		[YuzuMember]
		[ProtoMember(54)]
		public int _FreeTimeOnWheelCount;

		[YuzuMember]
		[ProtoMember(55)]
		public int _FreeColdFusionOnWheelCount;

		[YuzuMember]
		[ProtoMember(56)]
		public string _WhatsNewSeenVersion;

		[YuzuMember]
		[ProtoMember(57)]
		public bool DownloadAllDLC;

		[YuzuMember]
		[ProtoMember(58)]
		public TimeSpan LastRegisteredUptime;

		[YuzuMember]
		[ProtoMember(59)]
		public DateTime LastRegisteredUptimeTime;

		[YuzuMember]
		[ProtoMember(63)]
		public int WelcomeBackGiftGivenTimes;

		[YuzuMember]
		[ProtoMember(67)]
		public bool DisableVoiceovers;

		[YuzuMember]
		[ProtoMember(66)]
		public string FakeRaveId { get; set; }
		
		/// <summary>
		/// Set by Load once the data is fully prepared.
		/// </summary>
		public static ApplicationData Instance;
		/// <summary>
		/// Default ProgressOwner, and the key under which guest progress is kept in KnownProfiles.
		/// </summary>
		public const string GuestId = "[guest]";

		/// <summary>
		/// True only while the serializer is writing this object inside the city-data lock.
		/// </summary>
		public bool WritingSaveFile;

		/// <summary>
		/// Set by OnLoaded and TryLoadApplicationData when data comes from disk rather than being
		/// created fresh.
		/// </summary>
		public bool playWelcomeBack;

		private static string dataFilePath;

		/// <summary>
		/// Both storages are rooted at the documents directory, so the paths handed to them are
		/// relative to it.
		/// </summary>
		private static readonly AsyncStorage yuzuStorage;
		private static readonly AsyncStorage legacyStorage;
		
		/// <summary>
		/// Has no serializer attribute, so it is not saved; a loaded object gets a new scheduler
		/// from this initializer.
		/// </summary>
		public readonly SaveProgressScheduler SaveProgressScheduler = new SaveProgressScheduler();

		[YuzuMember]
		[ProtoMember(1)]
		public float MusicVolume = 0.5f;

		[YuzuMember]
		[ProtoMember(2)]
		public float EffectsVolume = 0.5f;

		[YuzuMember]
		[ProtoMember(3)]
		public float Fullscreen = 1f;

		[YuzuMember]
		[ProtoMember(9)]
		public GameProgress Progress = new GameProgress();

		[YuzuMember]
		[ProtoMember(22)]
		public float VoiceVolume = 0.5f;

		[YuzuMember]
		[ProtoMember(23)]
		public bool ShowTutorials = true;

		[YuzuMember]
		[ProtoMember(24)]
		public bool ShowNotifications = true;

		[YuzuMember]
		[ProtoMember(28)]
		public string ProgressOwner = GuestId;

		[Obsolete("Migrate to files. Look at KnownProfiles")]
		[YuzuMember]
		[ProtoMember(29)]
		public Dictionary<string, GameProgress> ProfilesDB = new Dictionary<string, GameProgress>();

		[ProtoMember(32)]
		[YuzuMember]
		public Dictionary<string, GameProgressExtraData> ExtraProgressDataDB = new Dictionary<string, GameProgressExtraData>();

		[ProtoMember(36)]
		[YuzuMember]
		public bool ShowBragPlane = true;

		[ProtoMember(38)]
		[YuzuMember]
		public Avatar CustomAvatar = new Avatar();

		[ProtoMember(41)]
		[YuzuMember]
		public string CustomID = "";

		[ProtoMember(42)]
		[YuzuMember]
		public string CustomName = "";

		[ProtoMember(50)]
		[YuzuMember]
		public bool LevelPlaySummaryEnabled = true;

		[YuzuMember]
		[ProtoMember(64)]
		public LocalNotifications.NotificationsInfo NotificationsInfo = new LocalNotifications.NotificationsInfo();

		[YuzuMember]
		[ProtoMember(65)]
		public TournamentAppData Tournament = new TournamentAppData();

		[YuzuMember]
		[ProtoMember(69)]
		public TournamentAppData EoCTournament = new TournamentAppData();

		[YuzuMember]
		[ProtoMember(70)]
		public DLCData DLCData = new DLCData();

		[YuzuMember]
		[ProtoMember(71)]
		public TournamentAppData TeamTournament = new TournamentAppData();

		[YuzuMember]
		[ProtoMember(72)]
		public TournamentAppData FTUETournament = new TournamentAppData();

		[YuzuMember]
		[ProtoMember(73)]
		public Dictionary<string, ProfileInfo> KnownProfiles = new Dictionary<string, ProfileInfo>();

		[YuzuMember]
		[ProtoMember(74)]
		public Dictionary<LocalizationServerTarget, LocalizationServerData> LocalizationTargetData =
			new Dictionary<LocalizationServerTarget, LocalizationServerData>();
		
		/// <summary>
		/// True only for data created fresh by LoadApplicationData; OnLoaded clears it.
		/// </summary>
		public bool FirstSession { get; internal set; }

		/// <summary>
		/// Null means Save reads live mixer volumes; otherwise Save writes this snapshot.
		/// </summary>
		private ApplicationData.AudioVolumeLockedValues audioVolumeLockedValues;

		public static void setDataFilePath(string customDataFilePath)
		{
			dataFilePath = customDataFilePath;
		}

		public static string GetDataFilePath()
		{
			// The main data file, <documents>/AppData; the Yuzu file and the marker file append
			// suffixes to this path.
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "AppData");
		}

		public static string GetDataFileName()
		{
			return "AppData";
		}

		private static string GetOrCreateProfileFolderPath(string owner)
		{
			// Creates the absolute folder, but returns a path relative to the documents directory,
			// to match the root of yuzuStorage.
			Directory.CreateDirectory(Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "Profiles", owner));
			return Path.Combine("Profiles", owner);
		}

		/// <summary>
		/// Marker file whose presence makes Load prefer the Yuzu form.
		/// </summary>
		public static string UseYuzuFilePath => GetDataFilePath() + "UseYuzu";

		public static string GetYuzuDataFilePath()
		{
			return GetDataFilePath() + "Yuzu";
		}

		/// <summary>
		/// False when no config is loaded yet, so early loads take the synchronous path.
		/// </summary>
		private static bool AsyncStorageEnabled => The.Config?.AsyncStorageEnabled ?? false;

		static ApplicationData()
		{
			yuzuStorage = new AsyncStorage(Toolbox.GetDataDirectory(DataDirectoryType.Documents), new YuzuStorageImplementation(Lime.Persistence.Format.Yuzu));
			legacyStorage = new AsyncStorage(Toolbox.GetDataDirectory(DataDirectoryType.Documents), new LegacyStorageImplementation());
		}

		public static void SetupYuzuSwitchTracker()
		{
			// On every config reload the marker file is made to match the server flag, so the next
			// Load reads the form that Save now writes.
			CfgManager.OnConfigReload += () =>
			{
				string progressPath = GetDataFilePath();
				if (The.BrainCloud.YuzuSaveProfileEnabled)
				{
					// The stream returned by File.Create is disposed at once; only the file's
					// existence matters.
					using (File.Create(UseYuzuFilePath))
					{
					}
				}
				else
				{
					File.Delete(UseYuzuFilePath);
				}
			};
		}
		
		public static IEnumerator<object> LoadTask(bool empty)
		{
			// Runs Load on a thread-pool task and yields in the coroutine until that task
			// completes.
			yield return System.Threading.Tasks.Task.Run(() => Load(empty)).YieldUntilIsCompleted();
		}
		
		/// <summary>A copy for the background save: the progress is cloned deeply, the other members are shared.</summary>
		public object Clone()
		{
			var clone = (ApplicationData)MemberwiseClone();
			clone.Progress = Progress?.DeepClone();
			return clone;
		}

		/// <summary>Reads the data file at path (a file, or a folder holding one), its Yuzu form first when asked.</summary>
		private static bool TryFindAndLoadProgressSync(bool useYuzu, string path, ref ApplicationData result)
		{
			// A folder path is resolved to the AppData file inside it.
			var file = Directory.Exists(path) ? Path.Combine(path, GetDataFileName()) : path;
			if (useYuzu)
			{
				result = new AsyncStorage(Path.GetDirectoryName(file), new YuzuStorageImplementation(Lime.Persistence.Format.Yuzu)).Load<ApplicationData>(Path.GetFileName(file) + "Yuzu", (p, exception) => DumpApplicationDataFile(p));
			}
			// When the Yuzu read gives null or is skipped, the legacy file with the same base name
			// is tried; each read's failure handler dumps the file it got.
			result ??= new AsyncStorage(Path.GetDirectoryName(file), new LegacyStorageImplementation()).Load<ApplicationData>(Path.GetFileName(file), (p, exception) => DumpApplicationDataFile(p));
			result?.OnLoaded();
			return result != null;
		}

		private static bool TryFindAndLoadProgress(bool useYuzu, ref ApplicationData result)
		{
			// Synchronous path: the documents location first, then the legacy data directory if
			// one exists.
			if (!AsyncStorageEnabled)
			{
				bool loaded = TryFindAndLoadProgressSync(useYuzu, GetDataFilePath(), ref result);
				if (!loaded && Toolbox.TryGetLegacyDataDirectory(out string dataDirectory))
				{
					loaded = TryFindAndLoadProgressSync(useYuzu, dataDirectory, ref result);
				}
				return loaded;
			}

			string path = GetDataFileName();
			if (useYuzu)
			{
				path += "Yuzu";
			}

			// The try order with Yuzu enabled is documents Yuzu, documents legacy, legacy-folder
			// Yuzu, legacy-folder legacy; the first non-null result wins and gets OnLoaded.
			List<AsyncStorage> loaders = new List<AsyncStorage>();
			if (useYuzu)
			{
				loaders.Add(yuzuStorage);
			}
			
			loaders.Add(legacyStorage);
			
			if (Toolbox.TryGetLegacyDataDirectory(out string legacyDirectory))
			{
				if (useYuzu)
				{
					loaders.Add(new AsyncStorage(legacyDirectory, new YuzuStorageImplementation(Lime.Persistence.Format.Yuzu)));
				}
				loaders.Add(new AsyncStorage(legacyDirectory, new LegacyStorageImplementation()));
			}

			foreach (AsyncStorage loader in loaders)
			{
				result = loader.Load<ApplicationData>(path,  (p, exception) => { DumpApplicationDataFile(p);});
				bool loaded = result != null;
				if (loaded)
				{
					result.OnLoaded();				
					break;
				}
			}

			return result != null;
		}
		
		public static ApplicationData LoadApplicationData(bool empty, bool useYuzu)
		{
			ApplicationData result = null;
			bool AppDataFileExists = false;
			if (!empty)
			{
				AppDataFileExists = TryFindAndLoadProgress(useYuzu, ref result);
			}
			if (!AppDataFileExists)
			{
				// Nothing was read, or an empty start was requested: fresh data, with FirstSession
				// left true.
				result = new ApplicationData();
				result.Progress.Init();
				result.FirstSession = true;
			}
			// Moves life-timer fields from the outer object into Progress. Example:
			// _SecondsUntilNextLife 120 and Progress.SecondsUntilNextLife 0 copy 120 and the check
			// time when lives can be restored; the outer field is then zeroed either way, so this
			// runs only once.
			if (result._SecondsUntilNextLife > 0 && result.Progress.SecondsUntilNextLife == 0)
			{
				if (result.Progress.CanRestoreLives())
				{
					result.Progress.SecondsUntilNextLife = result._SecondsUntilNextLife;
					result.Progress.LastLifeCheckTime = result._LastLifeCheckTime;
				}
				result._SecondsUntilNextLife = 0;
			}
			result.Progress.LevelAttemptsStatistics.ResetCurrentSessionStatistics();
			foreach (var kv in result.ExtraProgressDataDB)
			{
				GameProgressExtraData extraProgressData = kv.Value;
				// A zero local checksum is seeded from the matching server checksum, so both start
				// equal.
				if (extraProgressData.LocalProgressCheckSum == 0)
				{
					extraProgressData.LocalProgressCheckSum = extraProgressData.ServerProgressCheckSum;
				}
				if (extraProgressData.LocalProgressBrainCloudCheckSum == 0)
				{
					extraProgressData.LocalProgressBrainCloudCheckSum = extraProgressData.ServerProgressBrainCloudCheckSum;
				}
			}
			return result;
		}

		public static void Load(bool empty)
		{
			// The marker file chooses between the Yuzu and legacy forms.
			var appData = LoadApplicationData(empty, File.Exists(UseYuzuFilePath));

			AudioSystem.SetGroupVolume(AudioChannelGroup.Music, appData.MusicVolume);
			AudioSystem.SetGroupVolume(AudioChannelGroup.Effects, appData.EffectsVolume);
			AudioSystem.SetGroupVolume(AudioChannelGroup.Dialogue, appData.VoiceVolume);
			TimeServer.SetLastRegisteredUptime(appData.LastRegisteredUptime, appData.LastRegisteredUptimeTime);

			// Keeps the in-memory record of uptime current, so the next Save stores the latest
			// reading.
			TimeServer.TimeUpdated += uptimeRecord => {
				appData.LastRegisteredUptime = uptimeRecord.Uptime;
				appData.LastRegisteredUptimeTime = uptimeRecord.Time;
			};

			// Published only after volumes and the uptime handler are set up.
			Instance = appData;
			MarbleEvent.SavedLastTimeSeen = The.Progress.LastTimeSeen;
		}

		public static void DumpApplicationDataFile(string path)
		{
			try
			{
				// Opens the file with OpenOrCreate.
				using(var inputStream = new FileStream(path, FileMode.OpenOrCreate))
				using (var outputStream = new MemoryStream())
				{
					// leaveOpen is true so outputStream is still usable after the deflate stream
					// is disposed; disposing it writes the final compressed block before the
					// length is read.
					using (var deflateStream = new DeflateStream(outputStream, CompressionMode.Compress, true))
					{
						inputStream.CopyTo(deflateStream);
					}

					outputStream.Flush();
					var bytes = new byte[outputStream.Length];
					// GetBuffer can be longer than the data written, so only Length bytes are
					// copied.
					Array.Copy(outputStream.GetBuffer(), bytes, bytes.Length);

					var dumpStr = Convert.ToBase64String(bytes);
					// The file is logged as base64 of its deflated bytes; CreateAppDataFromDump
					// reverses this.
					Crashlytics.Log("AppDataDump: {0}",dumpStr);
					try
					{
						FileInfo fileInfo = new FileInfo(path);
						Crashlytics.Log("AppData fileInfo: Creation({0}) LastWrite({1}) LastAccess({2}) Length({3})"
							,fileInfo.CreationTimeUtc
							,fileInfo.LastWriteTimeUtc
							,fileInfo.LastAccessTimeUtc
							,fileInfo.Length);
					}
					catch (Exception ex)
					{
						Logger.Write ("Failed to get AppData file info: {0}", ex);
					}
				}

			}
			catch (Exception e)
			{
				Crashlytics.Log("Failed to dump app data file: {0}", e);
			}		
		}

		public static ApplicationData CreateAppDataFromDump(string data)
		{
			try
			{
				if (data == null)
				{
					Logger.Warn("AppData can't be null");
					return null;
				}

				// Invalid base64 throws and lands in the catch, which returns null.
				var bytes = Convert.FromBase64String(data);
				if (bytes == null || bytes.Length == 0)
				{
					Logger.Warn("AppData can't be empty");
					return null;
				}
				
				using (var inputStream = new MemoryStream(bytes))
				using (var deflateStream = new DeflateStream(inputStream, CompressionMode.Decompress, true))
				{
					// Inflates the bytes and deserializes them with the legacy protobuf reader.
					return LegacySerialization.ReadObject<ApplicationData>(null, deflateStream);
				}
			}
			catch (Exception e)
			{
				Logger.Error($"Error decompressing game progress (\"{data}\") : {e}");
				return null;
			}
		}

		public void UpgradeAllProfiles()
		{
			// The old in-object profiles are moved to files before the current progress is
			// upgraded.
			MigrateProfilesDB();

			// Upgrade current profile
			Progress.Upgrade(ProgressOwner);
		}

		private void MigrateProfilesDB()
		{
			foreach (var (owner, profile) in ProfilesDB)
			{
				// Each old profile gets its own file and a KnownProfiles entry stamped with its
				// own update time.
				SaveProfile(owner, profile);
				KnownProfiles[owner] = new ProfileInfo() { UpdatedTimeStamp = profile.UpdatedTimeStamp };
			}
			// Clearing the dictionary stops later saves from carrying the migrated profiles again.
			ProfilesDB.Clear();
		}
		
		public void LockSavedAudioValues()
		{
			// Freezes the volumes that Save will write, whatever the mixer holds until
			// UnlockSavedAudioValues.
			this.audioVolumeLockedValues = new ApplicationData.AudioVolumeLockedValues
			{
				EffectsVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Effects),
				MusicVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Music),
				VoiceVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Dialogue)
			};
		}

		public void UnlockSavedAudioValues()
		{
			this.audioVolumeLockedValues = null;
		}

		public void SaveInSeconds(int seconds)
		{
			SaveProgressScheduler.SaveInSeconds(seconds);
		}

		public void SaveOnNextFrame()
		{
			SaveProgressScheduler.SaveOnNextFrame();
		}

		public void Save()
		{
			Logger.Write("ApplicationData.Save Call");
			// The scheduler is reset before any checks, so a save already pending is replaced by
			// this one.
			SaveProgressScheduler.Reset();
			if (!Application.IsMain(Application.CurrentThread))
			{
				// A call off the main thread is only reported; the save still goes ahead.
				Crashlytics.RecordException(new NotMainThreadException("Trying to save AppData from other thread", Environment.StackTrace));
			}
			// Progress that has not been migrated throws in the QA environment and is only
			// reported elsewhere, and then the save continues.
			if (!Progress.IsMigrated)
			{
				Exception ex = new MigrationSkipException();
				if (Toolbox.QAEnvironment())
				{
					throw ex;
				}
				Crashlytics.RecordException(System.Runtime.ExceptionServices.ExceptionDispatchInfo.SetCurrentStackTrace(ex));
			}

			EffectsVolume = audioVolumeLockedValues == null ? AudioSystem.GetGroupVolume(AudioChannelGroup.Effects) : audioVolumeLockedValues.EffectsVolume;
			MusicVolume = audioVolumeLockedValues == null ? AudioSystem.GetGroupVolume(AudioChannelGroup.Music) : audioVolumeLockedValues.MusicVolume;
			VoiceVolume = audioVolumeLockedValues == null ? AudioSystem.GetGroupVolume(AudioChannelGroup.Dialogue) : audioVolumeLockedValues.VoiceVolume;

			var time = TimeServer.GetTime();
			Progress.UpdatedTimeStamp = time;
			DebugData.TryGetInstance(out DebugData debugData);
			// LastTimeSeen only moves forward, and not while an absence is being simulated.
			if (time > Progress.LastTimeSeen && (debugData == null || !debugData.AbsenceSimulated))
			{
				Progress.LastTimeSeen = time;
			}
			if (Toolbox.CheatsEnabled() && TimeServer.CheatedTime.TotalSeconds > 0.0)
			{
				// Example: a cheated time of 2 hours sets LastTimeSeen to now minus 2 hours.
				Progress.LastTimeSeen = TimeServer.GetTime() - TimeServer.CheatedTime;
			}
			if (Toolbox.CheatsEnabled() && WelcomeBack.SetDaysSinceLastPlayed > 0)
			{
				// Example: SetDaysSinceLastPlayed 3 moves LastTimeSeen back another 3 days.
				Progress.LastTimeSeen = Progress.LastTimeSeen.Subtract(TimeSpan.FromDays(WelcomeBack.SetDaysSinceLastPlayed));
			}
			Progress.UpdateTotalLevelsCompleted();

			// The two flags are independent, so one save can write both forms, only one, or
			// neither.
			if (The.BrainCloud.YuzuSaveProfileEnabled)
			{
				if (AsyncStorageEnabled)
				{
					yuzuStorage.Save(GetDataFileName() + "Yuzu", this);
				}
				else
				{
					SaveSyncByYuzu();
				}
			}

			if (The.BrainCloud.LegacyLocalSaveProfileEnabled)
			{
				if (AsyncStorageEnabled)
				{
					legacyStorage.Save(GetDataFileName(), this);
				}
				else
				{
					SaveSyncLegacy();
				}
			}
		}

		private void SaveSyncByYuzu()
		{
			try
			{
				var filePath = GetDataFilePath() + "Yuzu";
				using (var memoryStream = new MemoryStream())
				{
					// Serialization holds the city-data lock, so that state cannot change while it
					// is being written.
					lock (Progress.CityDataLockObject)
					{
						WritingSaveFile = true;
						The.Persistence.WriteToStream(memoryStream, this, Lime.Persistence.Format.Yuzu);
						WritingSaveFile = false;
					}

					memoryStream.Seek(0, SeekOrigin.Begin);

					// An empty result throws; the outer catch logs it, and no file is touched.
					if (memoryStream.Length == 0)
					{
						throw new Exception($"[Yuzu]: stream length is 0");
					}

					using (var outputStream = new FileStream(filePath + ".tmp", FileMode.Create, FileAccess.Write, FileShare.None))
					{
						memoryStream.CopyTo(outputStream);
					}

					// The .tmp file is read back before it replaces the real file; if it cannot be
					// read, the real file stays as it was.
					bool validationSucceed = true;
					try
					{
						The.Persistence.ReadFromFile<ApplicationData>(filePath + ".tmp");
					}
					catch (Exception ex)
					{
						if (Toolbox.QAEnvironment())
						{
							Logger.Error($"[Yuzu]: Failed to validate AppData on save : {ex}", ex);
						}
						Crashlytics.RecordException(new Exception($"[Yuzu]: Failed to validate AppData on save : {ex}", ex));
						validationSucceed = false;
					}

					if (validationSucceed)
					{
						if (File.Exists(filePath))
						{
							// The previous file is kept as .bak; on the first save there is
							// nothing to replace, so the file is simply moved.
							File.Replace(filePath + ".tmp", filePath, filePath + ".bak");
						}
						else
						{
							File.Move(filePath + ".tmp", filePath);
						}
					}
				}
			}
			catch (Exception e)
			{
				// IO failures raise the pending low-disk-space message flag; every failure is
				// logged and not rethrown.
				if (e is IOException)
				{
					The.Application.NotEnoughDiskSpaceMsgPending = true;
				}
				Logger.Write(LogLevel.Error, "[Yuzu]: Profile saving failed: " + e.Message);
			}
		}
		
		/// <summary>
		/// The same write, check and swap steps as SaveSyncByYuzu, using the legacy protobuf
		/// serializer and the plain AppData path.
		/// </summary>
		private void SaveSyncLegacy()
		{
			try
			{
				var filePath = GetDataFilePath();
				using (var memoryStream = new MemoryStream())
				{
					lock (Progress.CityDataLockObject)
					{
						WritingSaveFile = true;
						LegacySerialization.WriteObject(filePath, memoryStream, this);
						WritingSaveFile = false;
					}

					memoryStream.Seek(0, SeekOrigin.Begin);

					if (memoryStream.Length == 0)
					{
						throw new Exception($"[Protobuf]: stream length is 0");
					}

					using (var outputStream = new FileStream(filePath + ".tmp", FileMode.Create, FileAccess.Write, FileShare.None))
					{
						memoryStream.CopyTo(outputStream);
					}

					bool validationSucceed = true;
					try
					{
						LegacySerialization.ReadObjectFromFile<ApplicationData>(filePath + ".tmp");
					}
					catch (Exception ex)
					{
						if (Toolbox.QAEnvironment())
						{
							Logger.Error($"[Protobuf]: Failed to validate AppData on save : {ex}", ex);
						}
						Crashlytics.RecordException(new Exception($"[Protobuf]: Failed to validate AppData on save : {ex}", ex));
						validationSucceed = false;
					}

					if (validationSucceed)
					{
						if (File.Exists(filePath))
						{
							File.Replace(filePath + ".tmp", filePath, filePath + ".bak");
						}
						else
						{
							File.Move(filePath + ".tmp", filePath);
						}
					}
				}
			}
			catch (Exception e)
			{
				if (e is IOException)
				{
					The.Application.NotEnoughDiskSpaceMsgPending = true;
				}
				Logger.Write(LogLevel.Error, "[Protobuf]: Profile saving failed: " + e.Message);
			}
		}
		
		/// <summary>
		/// Writes a one-off copy straight to the named file, with no .tmp step or check; an empty
		/// stream throws to the caller.
		/// </summary>
		public void SaveDump(string path, string name, bool asJson = false)
		{
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			using (var outputStream = new MemoryStream())
			{
				var fullPath = Path.Combine(path, name);
				lock (Progress.CityDataLockObject)
				{
					WritingSaveFile = true;
					if (asJson)
					{
						// JSON dumps get a .json suffix; binary dumps keep the name as given.
						fullPath += ".json";
						DumpManager.JsonDumpingPersistence.WriteToStream(outputStream, this, Lime.Persistence.Format.Json);
					} 
					else
					{
						LegacySerialization.WriteObject(fullPath, outputStream, this);
					}
					WritingSaveFile = false;
				}

				outputStream.Seek(0, SeekOrigin.Begin);

				if (outputStream.Length == 0)
				{
					throw new Exception($"stream length is 0");
				}

				using (var fileOut = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					outputStream.CopyTo(fileOut);
				}

			}
		}

		public void OnLoaded()
		{
			// Marks data that was read from disk as a returning session.
			playWelcomeBack = true;
			FirstSession = false;
		}

		private void ShowAppdataSaveErrorDialog(string module, string message)
		{
			if (Toolbox.QAEnvironment())
			{
				new AlertDialog(module + " appdata saving error: " + message, Layer.Alert);
			}
		}

		public static void Delete()
		{
			// Removes both data files through yuzuStorage, then the marker, so the next Load
			// starts fresh.
			string[] filenames = new[] { GetDataFileName(), GetDataFileName() + "Yuzu" };

			foreach (var s in filenames)
			{
				yuzuStorage.Delete(s);
			}

			if (File.Exists(UseYuzuFilePath))
			{
				File.Delete(UseYuzuFilePath);
			}
		}

		/// <returns>true if progress was loaded</returns>
		internal bool TryLoadProfile(string owner, out GameProgress result)
		{
			GameProgress LoadSync()
			{
				string path = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "Profiles", owner);
				Directory.CreateDirectory(path);

				path = Path.Combine(path, "Progress");
				GameProgress sync = null;
				// The .bak file is read when the main file is missing or fails to read.
				if (File.Exists(path))
				{
					try
					{
						sync = The.Persistence.ReadFromFile<GameProgress>(path);
					}
					catch (Exception e)
					{
						sync = null;
					}
				}
				if (sync == null && File.Exists(path + ".bak"))
				{
					try
					{
						sync = The.Persistence.ReadFromFile<GameProgress>(path + ".bak");
					}
					catch (Exception e)
					{
						sync = null;
					}
				}
				return sync;
			}

			// The relative path suits yuzuStorage; LoadSync builds its own absolute path.
			string path = Path.Combine(GetOrCreateProfileFolderPath(owner), "Progress");
			if (AsyncStorageEnabled)
			{
				result = yuzuStorage.Load<GameProgress>(path);
			}
			else
			{
				result = LoadSync();
			}
			return result != null;
		}

		private void SaveProfile(string owner, GameProgress progress)
		{
			// Writes the profile through .tmp, checks it, and swaps it in with a .bak copy;
			// returns false on any failure, deleting the .tmp file when the check fails.
			bool SaveSync()
			{
				try
				{
					string path = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "Profiles", owner);
					Directory.CreateDirectory(path);

					path = Path.Combine(path, "Progress");
					using (var memoryStream = new MemoryStream())
					{
						The.Persistence.WriteToStream(memoryStream, progress, Lime.Persistence.Format.Yuzu);

						memoryStream.Seek(0, SeekOrigin.Begin);

						if (memoryStream.Length == 0)
						{
							throw new Exception($"[Yuzu]: stream length is 0");
						}

						using (var outputStream = new FileStream(path + ".tmp", FileMode.Create, FileAccess.Write, FileShare.None))
						{
							memoryStream.CopyTo(outputStream);
						}

						bool validationSucceed = true;
						try
						{
							The.Persistence.ReadFromFile<GameProgress>(path + ".tmp");
						}
						catch (Exception ex)
						{
							if (Toolbox.QAEnvironment())
							{
								Logger.Error($"[Yuzu]: Failed to validate Profile {owner} on save : {ex}", ex);
							}
							Crashlytics.RecordException(new Exception($"[Yuzu]: Failed to validate Profile {owner} on save : {ex}", ex));
							File.Delete(path + ".tmp");
							validationSucceed = false;
						}

						if (validationSucceed)
						{
							if (File.Exists(path))
							{
								File.Replace(path + ".tmp", path, path + ".bak");
							}
							else
							{
								File.Move(path + ".tmp", path);
							}
							return true;
						}
					}
				}
				catch (Exception e)
				{
					if (e is IOException)
					{
						The.Application.NotEnoughDiskSpaceMsgPending = true;
					}
					Logger.Write(LogLevel.Error, $"[Yuzu]: Profile {owner} saving failed: " + e.Message);
				}
				return false;
			}
			
			if (AsyncStorageEnabled)
			{
				string path = Path.Combine(GetOrCreateProfileFolderPath(owner), "Progress");
				yuzuStorage.Save(path, progress);
			}
			else
			{
				SaveSync();
			}
		}
		
		private void DeleteProfile(string owner)
		{
			string path = Path.Combine(GetOrCreateProfileFolderPath(owner), "Progress");
			yuzuStorage.Delete(path);
		}

		public bool SwitchProgress(string owner, NewProgressAction newProgressAction = NewProgressAction.MakeFresh, List<string> previousIds = null)
		{
			// Switching to the current owner does nothing and saves nothing.
			if (ProgressOwner == owner)
			{
				return false;
			}

			// Save current profile
			SaveProfile(ProgressOwner, Progress);
			// The outgoing profile is saved and remembered with its update time before the owner
			// changes.
			KnownProfiles[ProgressOwner] = new ProfileInfo() { UpdatedTimeStamp = (DateTime)Progress.UptimeDateTime };
			ProgressOwner = owner;

			// Known owner: its file is loaded, and it leaves KnownProfiles because it is now the
			// current profile.
			if (KnownProfiles.ContainsKey(owner) && TryLoadProfile(owner, out GameProgress progress))
			{
				// Known profile
				KnownProfiles.Remove(owner);
				Progress = progress;
				MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
				Logger.Write("Switched progress to user {0}", owner);
			}
			else if (previousIds != null && previousIds.Count > 0)
			{
				// Picks the known profile with the latest UpdatedTimeStamp among the earlier IDs.
				// Example: A at t1 and B at t2 with t2 > t1 loads B; B stays in KnownProfiles.
				var knownProfilesFromPreviousIds = KnownProfiles.Where(p => previousIds.Contains(p.Key)).ToList();
				if (knownProfilesFromPreviousIds.Count > 0)
				{
					var mostRecentKnownProfile = knownProfilesFromPreviousIds.FirstOrDefault();
					foreach (var profile in knownProfilesFromPreviousIds)
					{
						if (mostRecentKnownProfile.Value.UpdatedTimeStamp < profile.Value.UpdatedTimeStamp)
						{
							mostRecentKnownProfile = profile;
						}
					}

					if (TryLoadProfile(mostRecentKnownProfile.Key, out progress))
					{
						Progress = progress;
						MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
						Logger.Write("Restoring progress from local storage {0} copied to {1}", mostRecentKnownProfile.Key, owner);
					}
				}
			}
			else if (newProgressAction == NewProgressAction.AdoptGuest && KnownProfiles.ContainsKey(GuestId) && TryLoadProfile(GuestId, out progress))
			{
				// Guest profile
				KnownProfiles.Remove(GuestId);
				Progress = progress;
				MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
				Logger.Write("Local guest progress linked to user {0}", owner);
			}
			else
			{
				// Fresh new progress
				Progress = new GameProgress();
				Progress.Init();
				MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
				Logger.Write("Created fresh progress for user {0}", owner);
			}

			// Whichever branch ran, the new progress is upgraded, unstuck unless still stuck, and
			// its session statistics are reset.
			Progress.Upgrade(ProgressOwner);
			if (!SelectFriends.IsStuck(TimeServer.GetTime(), Progress))
			{
				Progress.StuckProgress.Unstuck();
			}
			Progress.LevelAttemptsStatistics.ResetCurrentSessionStatistics();


			// Log some info
			Logger.Write("Total users on this device: {0}", KnownProfiles.Count + 1);
			Logger.Write("1: {0} (current)", ProgressOwner);
			int id = 2;
			foreach(var user in KnownProfiles)
			{
				Logger.Write("{0}: {1}", id, user.Key);
				id++;
			}

			return true;
		}

		public GameProgressExtraData GetProgressExtraData()
		{
			GameProgressExtraData data;
			// Creates and stores an empty record for the current owner on first use.
			if (!ExtraProgressDataDB.TryGetValue(ProgressOwner, out data))
			{
				data = new GameProgressExtraData();
				ExtraProgressDataDB[ProgressOwner] = data;
			}
			return data;
		}

		public int GetLivesByTime()
		{
			int lastSecondsLeft = Progress.GetLivesByTime();
			if (lastSecondsLeft > 0)
			{
				// A positive result means lives were restored, so the change is saved at once.
				Save();
			}
			return lastSecondsLeft;
		}

		public bool CanShareLifeToday()
		{
			// A new calendar day resets the counter before the check.
			if (LastSharedLifeDate.Date != TimeServer.GetTime().Date)
			{
				SharedLivesCounter = 0;
			}
			// Example: a limit of 5 and 5 shares already made today gives false; a share last made
			// on another date gives true.
			return LastSharedLifeDate.Date != TimeServer.GetTime().Date || SharedLivesCounter < The.Config.LivesSharedWithFriendsPerDay;
		}

		public TimeSpan TimeUntilNextLifeShareOrRequest()
		{
			DateTime now = TimeServer.GetTime();
			// Time left until midnight. Example: at 22:30 this is 1 hour 30 minutes.
			return now.Date.AddDays(1) - now;
		}

		public void IncrementSharedLivesCounter()
		{
			if (LastSharedLifeDate.Day != TimeServer.GetTime().Day)
			{
				SharedLivesCounter = 0;
			}
			LastSharedLifeDate = TimeServer.GetTime();
			SharedLivesCounter++;
		}

		public bool CanRequestLifeToday()
		{
			if (LastRequestedLifeDate.Date != TimeServer.GetTime().Date)
			{
				RequestedLivesCounter = 0;
			}
			return LastRequestedLifeDate.Date != TimeServer.GetTime().Date || RequestedLivesCounter < The.Config.LivesRequestedFromFriendsPerDay;
		}

		public int GetRemainedLifeRequestCount()
		{
			// Example: a daily limit of 5 with 2 requests made leaves 3.
			return The.Config.LivesRequestedFromFriendsPerDay - The.ApplicationData.RequestedLivesCounter;
		}

		public void IncrementRequestedLivesCounter()
		{
			if (LastRequestedLifeDate.Day != TimeServer.GetTime().Day)
			{
				RequestedLivesCounter = 0;
			}
			LastRequestedLifeDate = TimeServer.GetTime();
			RequestedLivesCounter++;
		}

		public int CaluclateDaysSinceLastPlayed()
		{
			// Always 0 until the splash and intro have been shown.
			if (!SplashAndIntroShown)
			{
				return 0;
			}
			// Counts whole days only; 2 days 20 hours gives 2.
			return (TimeServer.GetTime() - Progress.LastTimeSeen).Days;
		}

		public IEnumerator<object> ShowNetworkErrorMessage(bool force)
		{
			// Shown once until ClearNetworkErrorMessage, unless force is set.
			if (!NetworkErrorMessageDisplayed || force)
			{
				NetworkErrorMessageDisplayed = true;
				// Waits for the localization dictionary to load, so the dialog has text.
				yield return Task.WaitWhile(() => Lime.Localization.Dictionary.Count == 0);
				if (force)
				{
					var d = new NoInternetConnectionDialog(Layer.Alert);
					yield return d.WaitForDisappear();
				}
				else
				{
					var d = new NetworkErrorDialog();
					yield return d.WaitForDisappear();
				}
			}
		}

		public void ClearNetworkErrorMessage()
		{
			if (NetworkErrorMessageDisplayed)
			{
				NetworkErrorMessageDisplayed = false;
			}
		}

		public IEnumerator<object> SetProgressSafe(GameProgress progress)
		{
			// Replaces Progress while holding this object's lock, with the same follow-up steps as
			// SwitchProgress, but without saving the outgoing profile.
			yield return Toolbox.ExecuteLocked(this, () =>
			{
				Logger.Write("[ApplicationData]: Called SetProgressSafe");
				Progress = progress;
				MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
				Progress.Upgrade(ProgressOwner);
				Progress.LevelAttemptsStatistics.ResetCurrentSessionStatistics();
				if (!SelectFriends.IsStuck(TimeServer.GetTime(), Progress))
				{
					Progress.StuckProgress.Unstuck();
				}
			});
		}

		public IEnumerator<object> SwitchProgressSafe(string owner, NewProgressAction newProgressAction, List<string> previousIds)
		{
			// Runs SwitchProgress while holding this object's lock.
			yield return Toolbox.ExecuteLocked(this, () => SwitchProgress(owner, newProgressAction, previousIds));
		}

		internal static bool TryLoadApplicationData(Func<string, object, ApplicationData> loader, string path, string loaderName, bool isBackup, out ApplicationData result)
		{
			bool loaded;
			try
			{
				Logger.Write("[AppData][" + loaderName + "]: Loading progress " + (isBackup ? "from backup" : ""));
				// A null result from the loader throws on the next line, so it is handled like a
				// read failure: result null, the file dumped, and false returned.
				result = loader(path, null);
				result.playWelcomeBack = true;
				result.FirstSession = false;
				loaded = true;
			}
			catch (Exception e)
			{
				result = null;
				loaded = false;
				Logger.Write((string)$"[AppData][{loaderName}]: Failed to read application data {(isBackup ? "from backup" : "")}: {e}");
				DumpApplicationDataFile(path);
			}
			return loaded;
		}

		/// <summary>
		/// Snapshot of the three channel volumes taken by LockSavedAudioValues.
		/// </summary>
		private class AudioVolumeLockedValues
		{
			public float EffectsVolume;

			public float MusicVolume;

			public float VoiceVolume;
		}
	}
}
