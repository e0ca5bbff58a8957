/*
 * Holds the debug and QA switches for the game and persists them as JSON in the documents
 * directory. Access goes through TryGetInstance, which only works in a QA environment and lazily
 * loads one shared instance through Load. Load falls back to defaults on any read or parse error.
 * Fields marked with StatusBarMember, including the computed properties, carry a name, icon path
 * and description for status bar display. Save and Delete both check the static loading flag that
 * Load raises, so neither touches the file while a load is in progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using Yuzu;
using Match.LevelLeaderboards.Sources;

namespace Match.Testing
{
	/// <summary>
	/// Класс для сохранения различных настроек для дебага игры.
	/// <br />Как добавить доп. настройку:
	/// <br />1. Добавляем соответствующий Property в DebugData.
	/// <br />2. Добавляем соответствующий код в методы для переключения внутренних настроек программы. 
	/// </summary>
	public class DebugData
	{
		/// <summary>
		/// Compared with DefaultConfigName by NotUsingDefaultConfig, so any other stored name
		/// lights that status bar entry.
		/// </summary>
		[YuzuOptional]
		public string LoadedConfigName = DefaultConfigName;

		[YuzuOptional]
		public bool UseYuzu = true;

		[YuzuOptional]
		public bool FirebaseAnalyticsEnabled;

		[YuzuOptional]
		public bool AbsenceSimulated;

		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/EmulateNoNetwork",
			description: "Network is emulated to be disabled")]
		[YuzuOptional]
		public bool EmulateNoNetwork;

		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/RemovePromoPopup",
			description: "Promo popups is disabled")]
		[YuzuOptional]
		public bool RemovePromoPopup = false;

		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/PreventForceUpdate",
			description: "Force update will not run")]
		[YuzuOptional]
		public bool PreventForceUpdate = false;
		
		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/AdvertisementTestMode",
			description: "Always ready to show ads, does not show them for real")]
		[YuzuOptional]
		public bool AdvertisementTestModeEnabled = false;

		[YuzuOptional]
		public float AdvertisementTestModeCooldown = -1f;

		[YuzuOptional]
		public bool UseIronSourceGummyDropDevAppkey = false;
		
		[YuzuOptional]
		public RemoteSource? RemoteProfileSource;

		[YuzuOptional]
		public LevelLeaderboardSource LevelLeaderboardSource;

		[YuzuOptional]
		public float LevelLeaderboardAdditionalDelay;

		[StatusBarMember(
			name: "Helper Debug",
			description: "Level helper debug info is shown.")]
		[YuzuOptional]
		public bool LevelHelperDebugInfoEnabled;

		[YuzuOptional]
		public bool EmulateLowMemoryDevice;

		[StatusBarMember(
			name: "Time Cheat Test Mode",
			description: "Registration for TeamTournament scheduled for the future is available.")]
		[YuzuOptional]
		public bool TeamTournamentTimeCheatTestMode;

		/// <summary>
		/// Nullable, so it has three states: unset (null), forced on and forced off.
		/// </summary>
		[StatusBarMember(
			name: "Forced Reduce Final Cascade value",
			description: "Forced Reduce Final Cascade value for all cities")]
		[YuzuOptional]
		public bool? ForceReduceFinalCascade;
		

		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/BoardLogger",
			description: "Board logger enabled")]
		[YuzuOptional]
		public bool EnableBoardLogging = false;
		
		/// <summary>
		/// An empty string means the default time source. QATimeServerDialog writes a full URL
		/// here, IsExternalTimeServer tests for non-empty, and QATimeServer fetches from it.
		/// </summary>
		[YuzuOptional]
		public string TimeServerUrl = string.Empty;
		
		/// <summary>
		/// Initialised so a JSON file without this key still yields an empty list rather than null.
		/// </summary>
		[YuzuOptional]
		public List<string> DisabledBundles = new List<string>();

		[StatusBarMember(
			name: "Show debug overlay over cheat menu",
			description: "The Debug Overlay will be shown over cheats menu")]
		[YuzuOptional]
		public bool ShowDebugOverlayOverCheatMenu = false;

		[StatusBarMember(
			name: "Ignore php profile",
			description: "Php profile will not be used if downloaded as fallback solution by brainCloud")]
		[YuzuOptional]
		public bool IgnorePhpProfile = false;

		[YuzuOptional]
		public bool RemoteScriptingAutoConnect = false;

		[YuzuOptional]
		public string RemoteScriptingIpAddress;

		[YuzuOptional]
		public bool SimulateMainBundleDownload;

		[StatusBarMember(
			name: "Use Dictionary Local Server",
			description: "Load dictionaries from local server")]
		[YuzuOptional]
		public bool UseDictionaryLocalServer;
		
		[StatusBarMember(
			name: "Use baked localization",
			description: "Use only baked localization dictionary")]
		[YuzuOptional]
		public bool UseBakedLocalization = false;

		[YuzuOptional]
		public bool DisableSaveConflictDialog;

		[YuzuOptional]
		public bool ForceCloseDialogOnBackButton;

		/// <summary>
		/// Computed on each read and has no Yuzu attribute; it exists so the status bar can show
		/// the config state.
		/// </summary>
		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/ConfigLoader",
			description: "Non-default config is currently in use"
		)]
		public bool NotUsingDefaultConfig => LoadedConfigName != DefaultConfigName;

		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/QATimeServer",
			description: "Time shifter is currently active"
		)]
		public bool IsExternalTimeServer => TimeServerUrl != string.Empty;

		/// <summary>
		/// Static and read from the application's command line flags, not from the saved JSON.
		/// </summary>
		[StatusBarMember(
			name: "Offline Mode",
			description: "Network is disabled by command line"
		)]
		public static bool OfflineMode => The.Application.CommandLineFlags[CommandLineFlag.OfflineMode];

		/// <summary>
		/// Reports whether the console logger's current level differs from its default.
		/// </summary>
		[StatusBarMember(
			iconPath: "Testing/StatusBarIcons/LogLevel",
			description: "Not all logs are captured due to log level settings"
		)]
		public bool IsUsingCustomLogLevel => ConsoleLogger.Instance.LogLevel != ConsoleLogger.DefaultLogLevel;

		public static string DebugDataDirectory => Toolbox.GetDataDirectory(DataDirectoryType.Documents);
		public static string DebugDataPath => Path.Combine(DebugDataDirectory, "DebugData.json");
		/// <summary>
		/// Shared lazily created instance; it is only assigned inside the lock in TryGetInstance.
		/// </summary>
		private static DebugData instance = null;

		private static readonly object locker = new object();
		/// <summary>
		/// Raised for the duration of Load; Save and Delete do nothing while it is true.
		/// </summary>
		private static bool currentlyLoading = false;
		private const string DefaultConfigName = "Default";

		/// <summary>
		/// Returns a new object on every call, so only TryGetInstance provides the shared instance.
		/// </summary>
		public static DebugData Load()
		{
			currentlyLoading = true;
			try {
				using (var stream = new FileStream(
					DebugDataPath,
					FileMode.Open,
					FileAccess.Read,
					FileShare.None))
				{
					// Deserializes into a freshly constructed DebugData, so any field absent from
					// the file keeps its initializer value, for example UseYuzu stays true.
					var data = (DebugData)new Yuzu.Json.JsonDeserializer().FromStream(new DebugData(), stream);
					Logger.Write(
						LogLevel.Message,
						$"Loaded DebugData from {DebugDataPath}.");
					currentlyLoading = false;
					return data;
				}
			} catch {
				Logger.Write(
					LogLevel.Message,
					$"Couldn't load DebugData from {DebugDataPath}, new one was created");
				currentlyLoading = false;
				return new DebugData();
			}
		}

		/// <summary>
		/// FileMode.Create truncates or creates the file, so the whole object is rewritten each
		/// time.
		/// </summary>
		public void Save()
		{
			if (!currentlyLoading) {
				using (var stream = new FileStream(
					DebugDataPath,
					FileMode.Create,
					FileAccess.Write,
					FileShare.None))
				{
					new Yuzu.Json.JsonSerializer().ToStream(this, stream);
				}
			}
		}
		
		/// <summary>
		/// Removes only the file; an already loaded instance in memory keeps its values.
		/// </summary>
		public static void Delete()
		{
			if (!currentlyLoading && File.Exists(DebugDataPath)) {
				File.Delete(DebugDataPath);
			}
		}

		/// <summary>
		/// Outside a QA environment it returns false with a null result and never reads the file.
		/// </summary>
		public static bool TryGetInstance(out DebugData result)
		{
			if (!Toolbox.QAEnvironment()) {
				result = null;
				return false;
			}
			
			// The lock ensures concurrent first callers trigger one Load and all receive the same
			// object.
			lock (locker) {
				if (instance == null) {
					instance = DebugData.Load();
				}
			}
			result = instance;
			return true;
		}
	}

	/// <summary>
	/// Атрибут для отображения Name и Icon в StatusBar'е.
	/// <br />Флаги автоматически превращаются на StatusBarMemeber'ы
	/// <br />Пример:
	/// <br />[StatusBarMember(
	/// <br />    iconPath: @"CheatStatusBar/Event",
	/// <br />    description: "Event state is emulated"
	/// <br />)]
	/// <br />public EventState Event { get; private set; }
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class StatusBarMember : Attribute
	{
		public string Name;
		public string IconPath;
		public string Description;

		/// <summary>
		/// CallerMemberName fills name with the annotated member's name when the attribute omits
		/// it, for example "EmulateNoNetwork".
		/// </summary>
		public StatusBarMember(
			[System.Runtime.CompilerServices.CallerMemberName] string name = null,
			string iconPath = null,
			string description = null
		)
		{
			Name = name;
			IconPath = iconPath;
			Description = description;
		}
	}
}
