/*
 * Provides a QA-only overlay for browsing exported player profiles, either files in a local export
 * folder or a list fetched over HTTP, and applying one to the running game. Init must run first:
 * it loads the overlay scene, wires the button handlers and detaches the two row templates that
 * GetRecordButton later clones. Loading a list parses each entry into a ProfileRecord and builds
 * one button per record into the local or remote map. RefillProfileButtonList then shows the map
 * chosen by isLocal, sorted by the current key and direction. Clicking a row fetches that export,
 * deserializes it and replaces the game's progress, and remote rows can also be downloaded into
 * the local folder.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Yuzu.Json;
using Yuzu;


namespace Match.Testing
{
	public static class ProfileLoader
	{
		private static Frame mainFrame;
		private static SimpleText lastAppliedProfileLabel;
		private static Button loadLocalButton;
		private static Button loadRemoteButton;
		private static Frame statusBar;

		private static Button orderByButton;
		private static Button sortingOrderButton;

		private static Button localItemTemplate;
		private static Button remoteItemTemplate;

		private static ListView listOfRecordsButtons;

		private static bool isShown;

		/// <summary>
		/// One row button per record for each source; each map is rebuilt wholesale on every load,
		/// and only the one chosen by isLocal is displayed.
		/// </summary>
		private static Dictionary<ProfileRecord, Button> remoteRecordsMap;
		private static Dictionary<ProfileRecord, Button> localRecordsMap;
		/// <summary>
		/// Set by the last list load, so later sort changes redraw the list from that same source.
		/// </summary>
		private static bool isLocal;

		/// <summary>
		/// Sort key index: 0 AppId, 1 ProfileId, 2 ExportTime, 3 LocalVersion, matching
		/// OrderKeySelector; starts at 0.
		/// </summary>
		private static int orderByPartOfRecord;
		/// <summary>
		/// Starts false, so lists are sorted descending until the order button is first pressed.
		/// </summary>
		private static bool ascendingOrder;

		private static string localProfileDirectory;

		private const string remoteProfileStorageUrl = "https://profile-dumps.example/export";
		private const string downloadProfileUrl = "/download";
		private const string profileListUrl = "/files";

		public static void Init()
		{
			remoteRecordsMap = new Dictionary<ProfileRecord, Button>();
			localRecordsMap = new Dictionary<ProfileRecord, Button>();
			// Local exports live in an Export subfolder of the library data directory; the loaders
			// create it on demand.
			localProfileDirectory = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "Export");
			

			mainFrame = Node.Load("Testing/profile_loader") as Frame;
			The.World.GetRoot().AddNode(mainFrame);
			mainFrame.Size = The.World.GetRoot().AsWidget.Size;
			mainFrame.Layer = 33;
			lastAppliedProfileLabel = mainFrame["LastAppliedProfileGroup"]["LastAppliedProfile"] as SimpleText;
			lastAppliedProfileLabel.Text = "None";

			loadLocalButton = mainFrame["ButtonsGroup"]["LocalButton"] as Button;
			loadLocalButton.Clicked += LoadProfileListFromLocal;
			loadRemoteButton = mainFrame["ButtonsGroup"]["RemoteButton"] as Button;
			loadRemoteButton.Clicked += LoadProfileListFromRemote;
			(mainFrame["HideButton"] as Button).Clicked += Toggle;

			var itemTemplateFrame = mainFrame["ItemGroup"] as Frame;
			localItemTemplate = itemTemplateFrame["ItemTemplate"] as Button;
			// The templates are detached from the scene so they serve only as prototypes for Clone
			// and never show in the list themselves.
			localItemTemplate.Unlink();
			remoteItemTemplate = itemTemplateFrame["ItemTemplateRemote"] as Button;
			remoteItemTemplate.Unlink();
			listOfRecordsButtons = new ListView(itemTemplateFrame);
			listOfRecordsButtons.BounceZoneThickness = 0f;

			var selectingOrderFrame = mainFrame["OrderingGroup"] as Frame;
			sortingOrderButton = selectingOrderFrame["SortingOrder"] as Button;
			orderByButton = selectingOrderFrame["OrderBy"] as Button;
			sortingOrderButton.Clicked += SwitchSortingOrder;
			orderByButton.Clicked += SwitchOrderBy;

			statusBar = mainFrame["StatusGroup"] as Frame;
			statusBar.RunAnimation("Normal");
		}

		private static void SwitchOrderBy()
		{
			// Cycles the key 0→1→2→3→0; e.g. from 3 the incremented 4 wraps to 0, and the label
			// then names the new key.
			orderByPartOfRecord = ++orderByPartOfRecord % 4;
			switch (orderByPartOfRecord)
			{
				case 0:	(orderByButton["Text"] as SimpleText).Text = "AppName"; break;
				case 1: (orderByButton["Text"] as SimpleText).Text = "ProfileId"; break;
				case 2: (orderByButton["Text"] as SimpleText).Text = "Date"; break;
				case 3: (orderByButton["Text"] as SimpleText).Text = "LocalVersion"; break;
			}

			// Only re-sorts the already built buttons; nothing is reloaded.
			RefillProfileButtonList();
		}

		private static void SwitchSortingOrder()
		{
			ascendingOrder = !ascendingOrder;
			if (ascendingOrder)
			{
				(sortingOrderButton["Text"] as SimpleText).Text = "Ascending";
			}
			else
			{
				(sortingOrderButton["Text"] as SimpleText).Text = "Descending";
			}

			RefillProfileButtonList();
		}

		public static void Update(float delta)
		{
			// Alt+End opens or closes the overlay, but only while Update is being called.
			if (The.Window.Input.WasKeyPressed(Key.End))
			{
				if (The.Window.Input.IsKeyPressed(Key.Alt))
				{
					ProfileLoader.Toggle();
				}
			}
		}

		public static void Toggle()
		{
			// Outside the QA environment the overlay never opens or closes, whether from the
			// shortcut or the hide button.
			if (!Toolbox.QAEnvironment())
			{
				return;
			}

			// The animation is picked from the state before flipping: a shown overlay plays Hide,
			// a hidden one plays Show.
			mainFrame.RunAnimation(isShown ? "Hide" : "Show");
			isShown = !isShown;

			if (isShown)
			{
				// While shown, input is scoped to the overlay; hiding lifts the restriction.
				mainFrame.Input.RestrictScope();
			}
			else
			{
				mainFrame.Input.DerestrictScope();
			}

			mainFrame.Visible = isShown;
		}

		private static void SaveNewProfileList(IEnumerable<ProfileRecord> proflies, bool isLocal)
		{
			var map = isLocal ? localRecordsMap : remoteRecordsMap;
			// Replaces the whole map; records are struct keys compared by all four fields, so two
			// identical records would make Add throw.
			map.Clear();
			foreach (var profile in proflies)
			{
				var button = GetRecordButton(profile, isLocal);
				map.Add(profile, button);
			}
		}

		private static void RefillProfileButtonList()
		{
			listOfRecordsButtons.Clear();
			foreach (var button in SortProfileDictionary(isLocal ? localRecordsMap : remoteRecordsMap))
			{
				listOfRecordsButtons.Add(button.Value);
			}
		}

		private static Button GetRecordButton(ProfileRecord profile, bool isLocal)
		{
			// Remote rows use a separate template that carries a download button.
			var button = (isLocal ? localItemTemplate.Clone() : remoteItemTemplate.Clone()) as Button;
			(button["LocalVersion"] as SimpleText).Text = profile.LocalVersion;
			(button["AppName"] as SimpleText).Text = AppNameConverter.GetAppName(profile.AppId);
			string profileIdShortText = profile.ProfileId;
			// Long ids are cut to their first 8 and last 8 characters around "...", 19 characters
			// in all; e.g. a 32-character id shows only its two ends.
			if (profile.ProfileId.Length >= 19)
			{
				profileIdShortText = profile.ProfileId.Substring(0, 8) + "..." + profile.ProfileId.Substring(profile.ProfileId.Length - 8, 8);
			}
			(button["ProfileId"] as SimpleText).Text = profileIdShortText;
			(button["ExportTime"] as SimpleText).Text = profile.ExportTime.ToString("dd/MM/yyyy HH:mm");
			// The handler captures this record and source, so a click applies the profile from the
			// same place the list was loaded.
			button.Clicked += () => SetProfile(profile, isLocal);
			if (!isLocal)
			{
				(button["DownloadButton"] as Button).Clicked += () => SaveToLocalStorage(profile);
			}
			return button;
		}

		private static IEnumerable<KeyValuePair<ProfileRecord, Button>> SortProfileDictionary(IEnumerable<KeyValuePair<ProfileRecord, Button>> source)
		{
			// Sorting uses each record's raw field for the current key, so key 0 orders by app id,
			// not by the displayed app name.
			return ascendingOrder ?
				source.OrderBy(OrderKeySelector) :
				source.OrderByDescending(OrderKeySelector);
		}

		private static IComparable OrderKeySelector(KeyValuePair<ProfileRecord, Button> record)
		{
			return orderByPartOfRecord switch
			{
				0 => record.Key.AppId,
				1 => record.Key.ProfileId,
				2 => record.Key.ExportTime,
				3 => record.Key.LocalVersion,
				_ => throw new InvalidDataException(),
			};
		}

		/// <summary>
		/// Every file in the export folder needs a name CreateFromFileName accepts, and its version
		/// is read from the file's content.
		/// </summary>
		private static void LoadProfileListFromLocal()
		{
			isLocal = true;
			statusBar.RunAnimation("Process");
			if (!Directory.Exists(localProfileDirectory))
			{
				Directory.CreateDirectory(localProfileDirectory);
			}

			localRecordsMap.Clear();
			SaveNewProfileList(
				Directory.GetFiles(localProfileDirectory).Select(fileName =>
					ProfileRecord.CreateFromFileName(Path.GetFileName(fileName), GetLocalVersion(fileName))),
				isLocal);
			RefillProfileButtonList();
			statusBar.RunAnimation("Success");
		}

		private static async void LoadProfileListFromRemote()
		{
			isLocal = false;
			statusBar.RunAnimation("Process");
			// Fetches the list of remote export descriptions; any non-Ok status shows failure and
			// leaves the remote map unchanged.
			var response = await GameHttpClient.Instance.GetStringAsync(remoteProfileStorageUrl + profileListUrl);
			if (response.Status != GameHttpClient.StatusCode.Ok)
			{
				ShowAnimation(loadRemoteButton, "Failure");
				statusBar.RunAnimation("Failure");
				return;
			}

			// Cleared before parsing, so a parse failure leaves the remote map empty; the list
			// view isn't refilled in that case and keeps its previous rows.
			remoteRecordsMap.Clear();
			if (TryParseFileDescriptions(response.Value, out var records))
			{
				SaveNewProfileList(records, isLocal);
				RefillProfileButtonList();
				statusBar.RunAnimation("Success");
			}
			else
			{
				ShowAnimation(loadRemoteButton, "Failure");
				statusBar.RunAnimation("Failure");
			}
		}

		private static bool TryParseFileDescriptions(string response, out IEnumerable<ProfileRecord> records)
		{
			var newList = new List<ProfileRecord>();
			try
			{
				// Expects a JSON array of strings, each a description CreateFromFileDescription
				// splits; a null result or any exception, including a malformed description,
				// yields false and no records.
				var proflieJsons = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(response);
				if (proflieJsons == null)
				{
					records = null;
					return false;
				}
				foreach (var profile in proflieJsons)
				{
					newList.Add(ProfileRecord.CreateFromFileDescription(profile));
				}
			}
			// Most likely JSON would have unexpected stucture/
			catch (Exception)
			{
				records = null;
				return false;
			}

			records = newList;
			return true;
		}

		private static async void SetProfile(ProfileRecord record, bool isLocal)
		{
			statusBar.RunAnimation("Process");
			string content;
			WELRARIOBrainCloudWrapper.ExportFile exportFile;
			GameProgress progress;
			string fileName;
			Task task;
			try
			{
				if (isLocal)
				{
					// The local file is found by the name GetFileName rebuilds from the record, so
					// the record must round-trip its file name.
					content = File.ReadAllText(Path.Combine(localProfileDirectory, record.GetFileName("json")));
				}
				else
				{
					fileName = record.GetFileName("json");
					string fullName = remoteProfileStorageUrl + downloadProfileUrl + "/" + fileName;
					var response = await GameHttpClient.Instance.GetStreamCopyAsync(fullName);
					if (response.Status != GameHttpClient.StatusCode.Ok)
					{
						ShowAnimation(loadRemoteButton, "Failure");
						statusBar.RunAnimation("Failure");
						return;
					}
					content = new StreamReader(response.Value).ReadToEnd();
				}

				// Parsed with this class's Persistence instance; Single requires exactly one
				// progress entity and throws otherwise, which the catch turns into a failure
				// status.
				exportFile = Persistence.ReadFromString<WELRARIOBrainCloudWrapper.ExportFile>(content);
				progress = exportFile.CustomEntities.Progress.Single().Data;

				// Per-city data is restored first, then each exported city entry overwrites it: a
				// numeric CityId is cast to a City value, and a string id is used as a key of the
				// reskinnable cities.
				progress.RestoreDataOfAllCities();
				foreach (var city in exportFile.CustomEntities.CityData)
				{
					var cityId = city.Data.CityId;
					switch (cityId)
					{
						case double id: progress.SetCityDataRaw((City)(int)id, city.Data.ToCityData()); break;
						case string sId: progress.ReskinnableCitiesData[sId] = city.Data.ToCityData(); break;
					}
				}

				// The coroutine is driven to completion in place by advancing it with zero delta
				// until done, so progress is set before the notification and config reload below.
				task = new Task(The.ApplicationData.SetProgressSafe(progress));
				while (!task.Completed)
				{
					task.Advance(0);
				}

				The.SocialManager.NotifyAboutProgressLoaded(true);
				CfgManager.ReloadAllConfigsAsync(exportFile.Credentials.Find(c => c.AuthenticationType == "External" && c.AuthSubType == "Rave").ExtrenalId, The.Progress, true);
			}
			catch (Exception e)
			{
				statusBar.RunAnimation("Failure");
				Logger.Write(e);
				return;
			}
			// Only a successful apply updates the label and hides the overlay through Toggle.
			lastAppliedProfileLabel.Text = $"{AppNameConverter.GetAppName(record.AppId)}     {record.ProfileId}     {record.ExportTime:yyyy-MM-dd-HH-mm}";
			statusBar.RunAnimation("Success");
			Toggle();
		}

		private static async void SaveToLocalStorage(ProfileRecord record)
		{
			statusBar.RunAnimation("Process");
			if (!Directory.Exists(localProfileDirectory))
			{
				Directory.CreateDirectory(localProfileDirectory);
			}

			// Saved under the same name GetFileName builds, so LoadProfileListFromLocal can parse
			// it back with CreateFromFileName.
			var fullFileName = record.GetFileName("json");
			var response = await GameHttpClient.Instance.GetStreamCopyAsync(remoteProfileStorageUrl + downloadProfileUrl + "/" + fullFileName);
			if (response.Status != GameHttpClient.StatusCode.Ok)
			{
				ShowAnimation(loadRemoteButton, "Failure");
				statusBar.RunAnimation("Failure");
				return;
			}
			// FileMode.Create overwrites an earlier download of the same record.
			using (var fileStream = new FileStream(Path.Combine(localProfileDirectory, fullFileName), FileMode.Create))
			{
				await response.Value.CopyToAsync(fileStream);
				response.Value.Dispose();
			}

			statusBar.RunAnimation("Success");
		}

		private static void ShowAnimation(Widget widget, string animation)
		{
			// Queues the animation as a task on the scene root instead of running it inline.
			The.World.GetRoot().Tasks.Add(ShowAnimationTask(widget, animation));
		}

		private static IEnumerator<object> ShowAnimationTask(Widget widget, string animation)
		{
			yield return widget.RunAnimation(animation);
		}

		private static string GetLocalVersion(string pathToFile)
		{
			// Looks for the first line containing a quoted Version key; e.g. "Version": "1.2",
			// splits on ':' into two parts, and trimming spaces, quotes, commas and tabs gives
			// 1.2. A value that itself contains ':' gives more parts and returns Invalid, and a
			// file with no such line returns N/A.
			var lines = File.ReadAllLines(pathToFile);
			foreach (var line in lines)
			{
				if (line.Contains("\"Version\""))
				{
					string[] versionLines = line.Split(':');
					if (versionLines.Length != 2)
					{
						return "Invalid";
					}
					char[] charsToTrim = { ' ', '"', ',', '\t' };
					return versionLines[1].Trim(charsToTrim);
				}
			}
			return "N/A";
		}

		/// <summary>
		/// Parsed identity of one export; GetFileName and CreateFromFileName mirror each other, so
		/// AppId and ProfileId must not contain '_' or '.' for a name to parse back.
		/// </summary>
		private struct ProfileRecord
		{
			public string AppId { get; set; }
			public string ProfileId { get; set; }
			public DateTime ExportTime { get; set; }
			public string LocalVersion { get; set; }
			public readonly string GetFileName(string extention = null)
			{
				// Without an extension only the base name is returned.
				if (extention == null || extention == string.Empty) return $"UD_{AppId}_user_{ProfileId}_export_{ExportTime:yyyy-MM-dd-HH-mm}";
				else return $"UD_{AppId}_user_{ProfileId}_export_{ExportTime:yyyy-MM-dd-HH-mm}.{extention}";
			}

			public static ProfileRecord CreateFromFileDescription(string fileDescription)
			{
				// A remote description has four '_'-separated fields: app id, profile id, export
				// time in yyyy-MM-dd-HH-mm form, and version; any other count throws
				// FormatException.
				var fileParts = fileDescription.Split('_');
				if (fileParts.Length != 4)
				{
					throw new FormatException();
				}
				var dateTime = DateTime.ParseExact(fileParts[2], "yyyy-MM-dd-HH-mm", CultureInfo.InvariantCulture);
				return new ProfileRecord
				{
					AppId = fileParts[0],
					ProfileId = fileParts[1],
					ExportTime = dateTime,
					LocalVersion = fileParts[3]
				};
			}

			public static ProfileRecord CreateFromFileName(string fileName, string LocalVersion)
			{
				// Accepts a name with at most one '.', then six '_' fields in the GetFileName
				// layout, taking fields 1, 3 and 5; the fixed fields between them aren't checked.
				var fileParts = fileName.Split('.');
				if (fileParts.Length > 2)
				{
					throw new FormatException();
				}

				var nameParts = fileParts[0].Split('_');
				if (nameParts.Length != 6)
				{
					throw new FormatException();
				}
				var dateTime = DateTime.ParseExact(nameParts[5], "yyyy-MM-dd-HH-mm", CultureInfo.InvariantCulture);
				return new ProfileRecord
				{
					AppId = nameParts[1],
					ProfileId = nameParts[3],
					ExportTime = dateTime,
					LocalVersion = LocalVersion
				};
			}
		}

		/// <summary>
		/// Maps app ids to short display names; an unknown id or name throws InvalidDataException.
		/// </summary>
		private static class AppNameConverter
		{
			private static readonly Dictionary<string, string> appIdToNameMap = new Dictionary<string, string>
			{
				{ "DEV_APP_ID", "Dev"},
				{ "STAGE_APP_ID", "Stage"},
				{ "PROD_APP_ID", "Prod"},
				{ "QA_APP_ID", "QA"},
			};

			public static string GetAppName(string appId)
			{
				if (appIdToNameMap.TryGetValue(appId, out var appName))
				{
					return appName;
				}
				else
				{
					throw new InvalidDataException();
				}
			}

			public static string GetAppName(int appId)
			{
				// Numeric ids are looked up by their decimal string form.
				return GetAppName(appId.ToString());
			}

			public static string GetAppId(string appName)
			{
				return appIdToNameMap.FirstOrDefault(appIdNamePair => appIdNamePair.Value == appName).Key ?? throw new InvalidDataException();
			}
		}

		/// <summary>
		/// These JSON settings allow unknown fields and empty types, so exports carrying extra data
		/// still parse.
		/// </summary>
		private static Persistence CreatePersistenceInstance()
		{
			var comOpts = new CommonOptions
			{
				TagMode = TagMode.Aliases,
				AllowEmptyTypes = true,
				CheckForEmptyCollections = true,
				AllowUnknownFields = true,
				ReportErrorPosition = true
			};
			var opts = new JsonSerializeOptions
			{
				ArrayLengthPrefix = false,
				Indent = "\t",
				FieldSeparator = "\n",
				SaveClass = JsonSaveClass.None,
				Unordered = true,
				MaxOnelineFields = 8,
				BOM = true,
				EnumAsString = true
			};
			return new Persistence(comOpts, opts);
		}

		private static Persistence Persistence { get; } = CreatePersistenceInstance();
	}
}
