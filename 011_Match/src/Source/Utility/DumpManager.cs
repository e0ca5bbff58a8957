/*
 * Saves, lists, uploads, downloads, applies and deletes snapshots of ApplicationData, both in a
 * local Dumps folder beside the data file and on an HTTP file server, and offers these actions
 * through a debug menu. CreateMenu first scans the local folder, merges it with the last server
 * listing, and builds per-device sub-sections whose items call back into the network and file
 * helpers. Dump names follow an id#device#datetime pattern, which AddDump parses into DumpInfo
 * entries grouped by device in two static dictionaries. Upload, download and delete send their
 * result dialogs and state changes back through Application.InvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.BuildYourIsland.IslandMap;
using Match.Events.GummyOlympics.Dialogs;
using EventDialog = Match.Events.GummyOlympics.Dialogs.EventDialog;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Newtonsoft.Json;
using RainbowDash;
using UIKit;
using Yuzu;
using Yuzu.Json;

namespace Match.Source.Utility
{
	public static class DumpManager
	{
		/// <summary>
		/// Base address for every request; each endpoint constant below is appended to it, and
		/// download and delete also append "/" plus the dump name.
		/// </summary>
		private const string FileUrl = "http://192.168.0.53:8080/file";

		private const string UploadUrl = "/upload";

		private const string GetFileNamesUrl = "/files";

		private const string DownloadUrl = "/download";

		private const string DeleteUrl = "/delete";

		/// <summary>
		/// Device name to dumps, rebuilt from scratch each time the server returns a parseable file
		/// list; it stays null until the first successful listing.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> serverDumps;

		/// <summary>
		/// Device name to dumps found in the local Dumps folder; FillLocalDumpsList replaces it on
		/// every CreateMenu call, and SaveLocalCopy relies on it being non-null.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> localDumps;

		/// <summary>
		/// Toggled by the "Use Json" checkbox; only the fixed-name local dump (save and apply)
		/// reads it, while per-dump saves and loads always use the legacy format.
		/// </summary>
		private static bool UseJson = false;

		/// <summary>
		/// Yuzu persistence for human-readable dumps: tab-indented JSON with a byte-order mark,
		/// aliased type tags, enums written as names and fields written unordered.
		/// </summary>
		public static readonly Persistence JsonDumpingPersistence = new Persistence(
			new CommonOptions
			{
				TagMode = TagMode.Aliases,
				AllowEmptyTypes = true,
				CheckForEmptyCollections = true,
				Meta = new MetaOptions
				{
					RequiredAttribute = typeof(YuzuMemberAttribute),
					MemberAttribute = typeof(FlagsAttribute)
				}
			},
			new JsonSerializeOptions
			{
				ArrayLengthPrefix = false,
				Indent = "\t",
				FieldSeparator = "\n",
				SaveClass = JsonSaveClass.None,
				Unordered = true,
				MaxOnelineFields = 8,
				BOM = true,
				EnumAsString = true
			}
		);

		private static string GetLocalStorage()
			=> Path.Combine(Path.GetDirectoryName(ApplicationData.GetDataFilePath()), "Dumps");

		/// <summary>
		/// Because this is async void, callers cannot await it or observe its exceptions, so every
		/// failure is caught inside and reported through the dialog.
		/// </summary>
		private static async void UploadDump(string filePath)
		{
			bool failed = false;
			var responseContent = "";

			string deviceModel = GetDeviceModel();
			// The current time is formatted and stripped of path separators so it can be used as
			// the third '#'-separated part of a file name.
			string dateTime = ReplaceInvalidChars(DateTime.Now.ToString(), '-');
			string id = Guid.NewGuid().ToString();

			try
			{
				Logger.Write("[HttpClient]: DumpManager.UploadDump: {0}", filePath);

				// The server receives id, device and datetime as separate form fields alongside
				// the raw data file.
				var content = new MultipartFormDataContent();

				content.Add(new StringContent(id), "id");
				content.Add(new StringContent(deviceModel), "device");
				content.Add(new StringContent(dateTime), "datetime");

				var fileContent = new StreamContent(new FileStream(filePath, FileMode.Open, FileAccess.Read));
				fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");

				content.Add(fileContent, "\"file\"", "\"ApplicationData\"");

				var request = new HttpRequestMessage
				{
					Method = HttpMethod.Post,
					RequestUri = new Uri(FileUrl + UploadUrl),
					Headers =
					{
						Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
					},
					Content = content
				};

				using (request)
				{
					using (var response = await GameHttpClient.Instance.Client.SendAsync(request))
					{
						if (!response.IsSuccessStatusCode)
						{
							failed = true;
						}
						else
						{
							responseContent = await response.Content.ReadAsStringAsync();
						}
					}
				}
			}
			catch (Exception e)
			{
				Logger.Write("[Exception] Failed to upload dump: {0}", e);
				failed = true;
			}

			// The server's reply to a successful upload is treated as the new file list; if the
			// upload failed, responseContent is still empty and the parse fails without changing
			// serverDumps.
			Application.InvokeOnMainThread(() =>
			{
				ShowDialog(!failed, "Data successfully uploaded", "Unable to upload data");

				TryParseFileNames(responseContent);

				// The local copy uses the same id#device#datetime name sent to the server, so
				// AddDump can later pair the local and remote entries by id.
				SaveLocalCopy(id + "#" + deviceModel + "#" + dateTime);
			});
		}

		/// <summary>
		/// Replaces each backslash, slash and colon; for example "a:b/c" with '-' becomes "a-b-c".
		/// A '#' is left untouched, so a device name containing one yields a name that AddDump
		/// skips.
		/// </summary>
		private static string ReplaceInvalidChars(string str, char replacement)
		{
			string invalidChars = @"\/:";

			for (int i = 0; i < invalidChars.Length; i++)
			{
				str = str.Replace(invalidChars[i], replacement);
			}

			return str;
		}

		/// <summary>
		/// Returns false and keeps the previous serverDumps when the body cannot be deserialized or
		/// deserializes to null. On success the server map is replaced rather than merged.
		/// </summary>
		private static bool TryParseFileNames(string response)
		{
			try
			{
				var fileNames = JsonConvert.DeserializeObject<List<string>>(response);
				if (fileNames == null)
				{
					Logger.Write("[Exception] Server returned 0 file names");
					return false;
				}

				serverDumps = new Dictionary<string, List<DumpInfo>>();

				foreach (var fileName in fileNames)
				{
					AddDump(serverDumps, fileName, false);
				}
			}
			catch (Exception e)
			{
				Logger.Write("[Exception] Failed to parse file names: {0}", e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// No status check is made here; whatever body comes back is passed to TryParseFileNames,
		/// which logs parse problems instead of throwing.
		/// </summary>
		private static async Task GetFileNames()
		{
			Logger.Write("[HttpClient]: DumpManager.GetFileNames");

			var request = new HttpRequestMessage
			{
				Method = HttpMethod.Get,
				RequestUri = new Uri(FileUrl + GetFileNamesUrl),
				Headers =
				{
					Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
				}
			};

			using (request)
			{
				// ConfigureAwait(false) means the parse and the write to serverDumps may happen
				// off the main thread.
				var response = await GameHttpClient.Instance.Client.SendAsync(request).ConfigureAwait(false);
				using (response)
				{
					TryParseFileNames(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
				}
			}
		}

		/// <summary>
		/// The dialog reports success unless GetFileNames threw or was cancelled. A body that could
		/// not be parsed still counts as received.
		/// </summary>
		private static void RefreshAvailableDumps()
		{
			Task task = GetFileNames();
			task.ContinueWith(_ =>
			{
				Application.InvokeOnMainThread(() =>
				{
					ShowDialog(!task.IsFaulted && !task.IsCanceled,
						"Data from server successfully received",
						"Unable to receive any appdata from server");
				});
			});
		}

		private static async Task DownloadDump(string name)
		{
			bool failed = false;
			ApplicationData appData = null;

			try
			{
				Logger.Write("[HttpClient]: DumpManager.DownloadDump: {0}", name);

				var request = new HttpRequestMessage
				{
					Method = HttpMethod.Get,
					RequestUri = new Uri(FileUrl + DownloadUrl + "/" + name),
					Headers =
					{
						Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
					}
				};

				using (request)
				{
					using (var response = await GameHttpClient.Instance.Client.SendAsync(request))
					{
						if (!response.IsSuccessStatusCode)
						{
							failed = true;
						}
						else
						{
							// The whole response is buffered into memory before the legacy
							// deserializer reads it.
							using (var stream = new MemoryStream(await response.Content.ReadAsByteArrayAsync()))
							{
								appData = LegacySerialization.ReadObject<ApplicationData>(null, stream, null);
							}
						}
					}
				}

				// A response that succeeds but deserializes to null is still a failure, so
				// ApplicationData.Instance is never set to null.
				if (appData == null)
				{
					failed = true;
				}
			}
			catch (Exception e)
			{
				Logger.Write("[Exception] Failed to download or deserialize dump: {0}", e);
				failed = true;
			}

			Application.InvokeOnMainThread(() =>
			{
				if (!failed)
				{
					// The downloaded data replaces the live instance before SaveLocalCopy runs, so
					// the local copy saved under the same name is expected to contain that data.
					ApplicationData.Instance = appData;
					SaveLocalCopy(name);
				}

				ShowDialog(!failed,
					"Successfully downloaded AppData",
					"Failed to download or deserialize dump");
			});
		}

		/// <summary>
		/// On success, the server's reply is used as the refreshed file list.
		/// </summary>
		private static async void DeleteDump(string name, DumpInfo dump)
		{
			bool failed = false;
			var responseContent = "";

			try
			{
				Logger.Write("[HttpClient]: DumpManager.DeleteDump : {0}", name);

				var request = new HttpRequestMessage
				{
					Method = HttpMethod.Delete,
					RequestUri = new Uri(FileUrl + DeleteUrl + "/" + name),
					Headers =
					{
						Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
					}
				};

				using (request)
				{
					using (var response = await GameHttpClient.Instance.Client.SendAsync(request))
					{
						if (response.IsSuccessStatusCode)
						{
							responseContent = await response.Content.ReadAsStringAsync();
						}
						else
						{
							failed = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Logger.Write("[Exception] Failed to delete dump: {0}", e);
				failed = true;
			}

			Application.InvokeOnMainThread(() =>
			{
				// Runs whatever the server answered, removing any local entry with the same device
				// and id together with its file.
				DeleteDump(dump);

				ShowDialog(!failed, "Dump successfully deleted", "Unable to delete dump");

				TryParseFileNames(responseContent);
			});
		}

		private static void ShowDialog(bool succeeded, string successText, string failureText)
		{
			if (succeeded)
			{
				new AlertDialog(successText, Layer.Alert);
			}
			else
			{
				new AlertDialog(failureText, Layer.Alert);
			}
		}

		/// <summary>
		/// Always writes in the legacy format (last argument false), then registers the name in
		/// localDumps.
		/// </summary>
		private static void SaveLocalCopy(string fileName)
		{
			var directory = GetLocalStorage();
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			The.ApplicationData.SaveDump(directory, fileName, false);
			AddDump(localDumps, fileName, true);
		}

		/// <summary>
		/// Files whose names do not split into three '#'-separated parts are ignored, including the
		/// fixed-name AppData.localdump.
		/// </summary>
		private static void FillLocalDumpsList()
		{
			localDumps = new Dictionary<string, List<DumpInfo>>();
			string directory = GetLocalStorage();

			if (!Directory.Exists(directory))
			{
				return;
			}

			var directoryInfo = new DirectoryInfo(directory);
			foreach (FileInfo fileInfo in directoryInfo.EnumerateFiles())
			{
				AddDump(localDumps, fileInfo.Name, true);
			}
		}

		/// <summary>
		/// Names without exactly three '#'-separated parts are dropped. Within a device group a
		/// repeated id is ignored, so the first entry added for that id is kept.
		/// </summary>
		private static void AddDump(Dictionary<string, List<DumpInfo>> dumpList, string fileName, bool local)
		{
			string[] parts = fileName.Split('#');
			if (parts.Length != 3)
			{
				return;
			}

			var newDump = new DumpInfo
			{
				Id = parts[0],
				DeviceName = parts[1],
				DateTime = parts[2],
				IsLocal = local
			};

			if (!dumpList.TryGetValue(newDump.DeviceName, out var dumpGroup))
			{
				dumpList.Add(newDump.DeviceName, new List<DumpInfo>());
			}
			else if (dumpGroup.Any(d => d.Id == newDump.Id))
			{
				return;
			}

			dumpList[newDump.DeviceName].Add(newDump);
		}

		/// <summary>
		/// Only the in-memory local list and the local file are touched; a dump known only from the
		/// server leaves both unchanged.
		/// </summary>
		private static void DeleteDump(DumpInfo dump)
		{
			if (localDumps != null && localDumps.TryGetValue(dump.DeviceName, out var dumpGroup))
			{
				DumpInfo dumpToRemove = dumpGroup.FirstOrDefault(d => d.Id == dump.Id);
				if (dumpToRemove != null)
				{
					dumpGroup.Remove(dumpToRemove);

					var path = Path.Combine(GetLocalStorage(), dump.FileName);
					if (File.Exists(path))
					{
						File.Delete(path);
					}
				}
			}
		}

		/// <summary>
		/// appData is replaced only after a read that did not throw, and the live instance and
		/// progress upgrade are applied only in that case. The JSON branch appends ".json" to the
		/// given path.
		/// </summary>
		private static bool TryToLoadLocalDump(string filePath, bool useJson = false)
		{
			ApplicationData appData = new ApplicationData();
			bool succeeded = false;

			try
			{
				if (useJson)
				{
					appData = The.Persistence.ReadFromFile<ApplicationData>(filePath + ".json");
				}
				else
				{
					appData = LegacySerialization.ReadObjectFromFile<ApplicationData>(filePath);
				}

				succeeded = true;
			}
			catch (Exception e)
			{
				Logger.Write("[Exception] Failed to read application data dump: {0}", e);
			}

			if (succeeded)
			{
				ApplicationData.Instance = appData;
				The.Progress.Upgrade(The.ApplicationData.ProgressOwner);
			}

			return succeeded;
		}

		/// <summary>
		/// Both dump maps are read when the menu is built, so the per-device entries show the state
		/// at that moment; "Get Remote List" changes them only for menus built afterwards.
		/// </summary>
		public static void CreateMenu(Menu menu)
		{
			FillLocalDumpsList();
			Dictionary<string, List<DumpInfo>> totalMap = MergeDumpLists();

			Section section = menu.Section("Progress dumps");
			section.Item("Dump to Local", SaveApplicationDataDumpLocally);
			section.Item("Apply Local Dump", ApplyLocalApplicationDataDump);
			section.Item("Dump to Remote", () => UploadDump(ApplicationData.GetDataFilePath()));
			section.CheckBox("Use Json", () => UseJson, () => UseJson = !UseJson);
			section.Item("Get Remote List", RefreshAvailableDumps);

			// totalMap may be null when there are no local dumps and no server listing has
			// succeeded yet.
			if (totalMap != null && totalMap.Count > 0)
			{
				var deviceSections = new Dictionary<string, Section>();

				foreach (KeyValuePair<string, List<DumpInfo>> keyValuePair in totalMap)
				{
					foreach (var dump in keyValuePair.Value)
					{
						if (deviceSections.TryGetValue(dump.DeviceName, out var group))
						{
							CreateDumpSubmenu(group, dump);
						}
						else
						{
							var nextGroup = section.SubSection(dump.DeviceName);
							deviceSections.Add(dump.DeviceName, nextGroup);
							CreateDumpSubmenu(nextGroup, dump);
						}
					}
				}
			}
		}

		/// <summary>
		/// When either side is empty, the other dictionary itself is returned, not a copy.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> MergeDumpLists()
		{
			if (localDumps == null || localDumps.Count == 0)
			{
				return serverDumps;
			}

			if (serverDumps == null || serverDumps.Count == 0)
			{
				return localDumps;
			}

			// This copies only the dictionary. The List objects are shared, so server dumps added
			// to an existing device group also end up in localDumps' lists.
			var result = new Dictionary<string, List<DumpInfo>>(localDumps);

			foreach (KeyValuePair<string, List<DumpInfo>> keyValuePair in serverDumps)
			{
				if (result.TryGetValue(keyValuePair.Key, out var group))
				{
					foreach (var serverDump in keyValuePair.Value)
					{
						if (!group.Any(d => d.Id == serverDump.Id))
						{
							group.Add(serverDump);
						}
					}
				}
				else
				{
					// Devices known only to the server get a fresh list, so later additions do not
					// touch serverDumps.
					result.Add(keyValuePair.Key, new List<DumpInfo>(serverDumps[keyValuePair.Key]));
				}
			}

			return result;
		}

		private static void CreateDumpSubmenu(Section section, DumpInfo dump)
		{
			// Local entries carry a "(Local) " prefix, because the same device section can hold
			// both local and server dumps.
			Section current = section.SubSection((dump.IsLocal ? "(Local) " : "") + "AppData " + dump.DateTime);
			current.Item("Apply", () =>
			{
				// A local apply only loads the data, upgrades progress and notifies; unlike
				// ApplyLocalApplicationDataDump it neither saves nor reopens the current dialog.
				if (dump.IsLocal)
				{
					if (!TryToLoadLocalDump(Path.Combine(GetLocalStorage(), dump.FileName)))
					{
						return;
					}
				}
				else
				{
					// The upgrade and the loaded notice are queued on the main thread after the
					// download, behind the step that applies the downloaded data.
					Task.Factory.StartNew(
						async () =>
					{
						await DownloadDump(dump.FileName);
						Application.InvokeOnMainThread(() =>
						{
							The.Progress.Upgrade(The.ApplicationData.ProgressOwner);
							The.SocialManager.NotifyAboutProgressLoaded(true);
						});
					});
					return;
				}

				The.SocialManager.NotifyAboutProgressLoaded(true);
			});

			current.Item("Delete", () =>
			{
				if (dump.IsLocal)
				{
					DeleteDump(dump);
				}
				else
				{
					// Server dumps are deleted remotely by name, and any local copy with the same
					// id is removed once the reply arrives.
					DeleteDump(dump.FileName, dump);
				}
			});
		}

		/// <summary>
		/// The device's name as reported by UIKit; it becomes the grouping key and the middle part
		/// of every uploaded dump's name.
		/// </summary>
		private static string GetDeviceModel()
			=> UIDevice.CurrentDevice.Name;

		public static void SaveApplicationDataDumpLocally()
		{
			GetLocalPathOfApplicationDataDump(out string directory, out string fileName);
			The.ApplicationData.SaveDump(directory, fileName, UseJson);
		}

		/// <summary>
		/// After loading, the data is saved as the live data, the island model is refreshed and the
		/// top dialog is reopened so screens show the new progress.
		/// </summary>
		public static void ApplyLocalApplicationDataDump()
		{
			GetLocalPathOfApplicationDataDump(out string directory, out string fileName);

			if (!TryToLoadLocalDump(Path.Combine(directory, fileName), UseJson))
			{
				return;
			}

			The.ApplicationData.Save();
			The.EventManager.BuildYourIsland.RefreshModel();

			// Only these four dialog types know how to rebuild themselves; any other top dialog
			// leaves the old view on screen and asks the user to reopen it.
			Dialog currentDialog = Dialog.Top;
			switch (currentDialog)
			{
				case Map map:
					map.Close();
					Map.Create(map.City, null, -2, -1, -1, false, false).StartLoading();
					break;
				case GlobalMap globalMap:
					globalMap.Close();
					GlobalMap.Create();
					break;
				case IslandMapDialog islandMapDialog:
					islandMapDialog.CheatReopen();
					break;
				case EventDialog.GummyOlympicsDialog gummyOlympicsDialog:
					EventDialog.GummyOlympicsDialog.TransitToGummyOlympicsDialog(gummyOlympicsDialog);
					break;
				default:
					new AlertDialog("Can't reload dialog after applying local application data. Please do it manually.", Layer.Alert);
					break;
			}
		}

		/// <summary>
		/// A single fixed name, so each local save overwrites the previous one.
		/// </summary>
		private static void GetLocalPathOfApplicationDataDump(out string directory, out string fileName)
		{
			directory = GetLocalStorage();
			fileName = "AppData.localdump";
		}
	}
}
