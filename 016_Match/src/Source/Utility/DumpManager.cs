/*
 * Debug menu tooling that uploads, lists, downloads, applies and deletes snapshots of the
 * application data file, both on an HTTP server and in a Dumps folder beside the data file.
 * CreateMenu is the entry point: it loads the local list once, merges it with the last server list
 * and builds one subsection per device with Apply and Delete items. Every snapshot is named
 * id#device#datetime, and AddDump parses that name back into a DumpInfo filed under its device.
 * The two static dictionaries are the shared state: server responses replace serverDumps, while
 * local saves and deletions edit localDumps. Each operation reports its outcome in an AlertDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Lime;
using Newtonsoft.Json;
using RainbowDash;
using Match.ScreensAndDialogs.Map;
using File = System.IO.File;
using Directory = System.IO.Directory;
using Task = System.Threading.Tasks.Task;
using System.IO;

namespace Match.Source.Utility
{
	/// <summary>
	/// One snapshot entry; FileName rebuilds the id#device#datetime name that AddDump splits, so a
	/// part containing '#' gives a name AddDump drops.
	/// </summary>
	public class DumpInfo
	{
		public string Id;
		public string DateTime;
		public string DeviceName;
		public bool IsLocal;
		public string FileName => Id + "#" + DeviceName + "#" + DateTime;
	}

	public static class DumpManager
	{
		private const string FileUrl = "http://192.168.0.53:8080/file";
		private const string UploadUrl = "/upload";
		private const string GetFileNamesUrl = "/files";
		private const string DownloadUrl = "/download";
		private const string DeleteUrl = "/delete";

		/// <summary>
		/// Device name to its snapshots as last returned by the server; null until a server list is
		/// parsed.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> serverDumps;
		/// <summary>
		/// Device name to snapshots in the Dumps folder; null until FillLocalDumpsList runs, and
		/// SaveLocalCopy passes it to AddDump, so CreateMenu fills it first.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> localDumps;

		/// <summary>
		/// Ends in a separator so a file name can be appended directly.
		/// </summary>
		private static string GetLocalStorage()
		{
			return System.IO.Path.GetDirectoryName(ApplicationData.GetDataFilePath()) + "\\Dumps\\";
		}

		/// <summary>
		/// Resolves both paths and accepts only paths strictly below the folder: the folder itself
		/// fails the length test, and a name whose resolved path leaves the folder fails the prefix
		/// test.
		/// </summary>
		private static bool IsInsideLocalStorage(string path)
		{
			var baseDir = System.IO.Path.GetFullPath(GetLocalStorage());
			var fullPath = System.IO.Path.GetFullPath(path);
			return fullPath.Length > baseDir.Length && fullPath.StartsWith(baseDir, StringComparison.Ordinal);
		}

		/// <summary>
		/// Sends the file as multipart form data with id, device and datetime fields, treats the
		/// response body as the new server list, and keeps a local copy under the same
		/// id#device#datetime name.
		/// </summary>
		private static void UploadDump(string filePath)
		{
			bool failed = false;
			string response = "";

			string deviceName = GetDeviceModel();
			// DateTime.Now.ToString() can contain slashes and colons; they become '-' so the text
			// can be part of a file name.
			string dateTime = ReplaceInvalidChars(System.DateTime.Now.ToString(), '-');
			string id = Guid.NewGuid().ToString();

			try {
				Logger.Write("[HttpClient]: DumpManager.UploadDump: {0}", filePath);
				HttpClient client = new HttpClient();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				var content = new MultipartFormDataContent();
			
				// Give named content
				content.Add(new StringContent(id), @"id");
				content.Add(new StringContent(deviceName), @"device");
				content.Add(new StringContent(dateTime), @"datetime");

				// Give file content
				var fileContent = new StreamContent(new System.IO.FileStream(filePath, FileMode.Open, FileAccess.Read));
				fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
				content.Add(fileContent, "\"file\"", "\"ApplicationData\"");

				// Send server request
				var task = client.PostAsync(FileUrl + UploadUrl, content);
				// Reading Result blocks until the request completes, and an exception from it
				// lands in the catch below.
				if (!task.Result.IsSuccessStatusCode) {
					failed = true;
				} else {
					// Parse response
					response = task.Result.Content.ReadAsStringAsync().Result;
				}

			} catch (Exception) {
				failed = true;
			}

			ShowDialog(!failed, "Data successfully uploaded", "Unable to upload data");

			// Runs even after a failed upload, with the response still empty.
			TryParseFileNames(response);
			// The local copy is saved whatever the upload result.
			SaveLocalCopy(id + "#" + deviceName + "#" + dateTime);
		}

		/// <summary>
		/// Replaces each backslash, slash and colon; with '-', "a/b:c" becomes "a-b-c".
		/// </summary>
		private static string ReplaceInvalidChars(string str, char replacement)
		{
			string chars = @"\/:";
			for (int i = 0; i < chars.Length; i++) {
				str = str.Replace(chars[i], replacement);
			}
			return str;
		}

		/// <summary>
		/// Expects a JSON array of file names. serverDumps is replaced by a new dictionary only
		/// after deserialization succeeds, then refilled through AddDump, which skips malformed
		/// names; any exception yields false.
		/// </summary>
		private static bool TryParseFileNames(string response)
		{
			try {
				var fileNames = JsonConvert.DeserializeObject<List<string>>(response);
				serverDumps = new Dictionary<string, List<DumpInfo>>();
				foreach (string fileName in fileNames) {
					AddDump(serverDumps, fileName, false);
				}
			} catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Blocks on the request, so its exceptions reach the caller's try block and the list is
		/// updated before it returns.
		/// </summary>
		private static void GetFileNames()
		{
			Logger.Write("[HttpClient]: DumpManager.GetFileNames");
			HttpClient client = new HttpClient();
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			var response = client.GetAsync(FileUrl + GetFileNamesUrl).Result;
			TryParseFileNames(response.Content.ReadAsStringAsync().Result);
		}

		/// <summary>
		/// Runs GetFileNames on a task-pool thread and blocks until it finishes, so a failure has
		/// set failed before the dialog picks its message.
		/// </summary>
		private static void RefreshAvailableDumps()
		{
			bool failed = false;
			var task = Task.Factory.StartNew(async () =>
			{
				try {
					GetFileNames();
				} catch {
					failed = true;
				}
			});
			// GetFileNames blocks, so waiting for the outer lambda also waits for the list
			// update before the dialog appears.
			task.Result.Wait();

			ShowDialog(!failed, "Data from server successfully received", "Unable to receive any appdata from server");
		}

		/// <summary>
		/// Fetches the named snapshot, deserializes it into a new ApplicationData and makes it the
		/// current instance; the local copy is saved only on success.
		/// </summary>
		private static async Task DownloadDump(string name)
		{
			bool failed = false;
			try {
				Logger.Write("[HttpClient]: DumpManager.DownloadDump: {0}", name);
				using (var client = new HttpClient()) {
					client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					using (var response = client.GetAsync(FileUrl + DownloadUrl + "/" + name).Result) {
						if (response.IsSuccessStatusCode) {
							var byteArray = response.Content.ReadAsByteArrayAsync().Result;
							using (var ms = new MemoryStream(byteArray)) {
								var appData = new ApplicationData();
								Serialization.ReadObject<ApplicationData>("\\", ms, appData);
								ApplicationData.Instance = appData;
							}

						} else {
							failed = true;
						}
					}
				}
			} catch {
				failed = true;
			}
			if (!failed) {
				SaveLocalCopy(name);
			}
			ShowDialog(!failed, "Successfully downloaded AppData", "Failed to download");
		}
		/// <summary>
		/// Asks the server to delete the snapshot, then removes the local copy whether or not that
		/// succeeded, and re-reads the server list from the response body.
		/// </summary>
		private static void DeleteDump(string name, DumpInfo dump)
		{
			bool failed = false;
			string response = "";
			try {
				Logger.Write("[HttpClient]: DumpManager.DeleteDump : {0}", name);
				HttpClient client = new HttpClient();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				var task = client.DeleteAsync(FileUrl + DeleteUrl + "/" + name);
				if (task.Result.IsSuccessStatusCode) {
					response = task.Result.Content.ReadAsStringAsync().Result;
				} else {
					failed = true;
				}
			} catch {
				failed = true;
			}

			DeleteDump(dump);
			ShowDialog(!failed, "Dump successfully deleted", "Unable to delete dump");
			TryParseFileNames(response);
		}

		private static void ShowDialog(bool succeeded, string successText, string failureText)
		{
			if (succeeded) {
				new AlertDialog(successText, false);
			} else {
				new AlertDialog(failureText, false);
			}
		}

		/// <summary>
		/// Saves the current data under the given name in the Dumps folder, creating the folder if
		/// needed, and lists the copy in localDumps; a name resolving outside the folder is logged
		/// and skipped.
		/// </summary>
		private static void SaveLocalCopy(string fileName)
		{
			var dir = GetLocalStorage();
			if (!IsInsideLocalStorage(dir + fileName)) {
				Logger.Write("Invalid dump file name: {0}", fileName);
				return;
			}
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
			The.ApplicationData.SaveDump(dir, fileName);
			AddDump(localDumps, fileName, true);
		}

		/// <summary>
		/// Scans the Dumps folder only on the first call; later calls keep the cached list, which
		/// SaveLocalCopy and DeleteDump update afterwards.
		/// </summary>
		private static void FillLocalDumpsList()
		{
			if (localDumps != null) {
				return;
			}
			localDumps = new Dictionary<string, List<DumpInfo>>();
			var dir = GetLocalStorage();
			if (!Directory.Exists(dir)) {
				return;
			}

			var info = new DirectoryInfo(dir);
			foreach (var file in info.EnumerateFiles()) {
				AddDump(localDumps, file.Name, true);
			}
		}

		/// <summary>
		/// Splits on '#' and needs exactly three parts: "abc#DEV#t" gives Id abc, DeviceName DEV,
		/// DateTime t, while "abc#DEV" is dropped. A second entry with the same Id under the same
		/// device is ignored.
		/// </summary>
		private static void AddDump(Dictionary<string, List<DumpInfo>> dumpList, string fileName, bool local)
		{
			var fileNameParts = fileName.Split('#');
			if (fileNameParts.Length != 3) {
				return;
			}
			var dump = new DumpInfo {  Id= fileNameParts[0], DeviceName = fileNameParts[1], DateTime = fileNameParts[2], IsLocal = local };

			if (!dumpList.ContainsKey(dump.DeviceName)) {
				dumpList.Add(dump.DeviceName, new List<DumpInfo>());
			} else if (dumpList[dump.DeviceName].Any(d => d.Id == dump.Id)) {
				return;
			}
			dumpList[dump.DeviceName].Add(dump);
		}

		/// <summary>
		/// Removes the matching entry from localDumps and, when the path stays inside the Dumps
		/// folder and exists, the file too; a dump not listed locally changes nothing.
		/// </summary>
		private static void DeleteDump(DumpInfo dump)
		{
			if (localDumps != null && localDumps.ContainsKey(dump.DeviceName)) {
				var info = localDumps[dump.DeviceName].FirstOrDefault(d => d.Id == dump.Id);
				if (info != null) {
					localDumps[dump.DeviceName].Remove(info);
					string path = GetLocalStorage() + dump.FileName;
					if (IsInsideLocalStorage(path) && File.Exists(path)) {
						File.Delete(path);
					}
				}
			}
		}

		/// <summary>
		/// On a bad name or a read failure the current ApplicationData stays in place; only a fully
		/// read dump replaces it.
		/// </summary>
		private static void LoadLocalDump(string name)
		{
			var path = GetLocalStorage() + name;
			if (!IsInsideLocalStorage(path)) {
				Logger.Write("Invalid dump file name: {0}", name);
				return;
			}
			ApplicationData appData = new ApplicationData();
			bool success = false;
			try {
				appData = Serialization.ReadObjectFromFile<ApplicationData>(path);
				success = true;
			} catch (Exception Ex) {
				Logger.Write("Failed to read application data dump: {0}", Ex);
			}

			if (success) {
				ApplicationData.Instance = appData;
			}
		}

		public static void CreateMenu(Menu menu)
		{
			FillLocalDumpsList();
			var sentDumps = MergeDumpLists();
			var section = menu.Section("Progress dumps");
			section.Item("Dump AppData", () => {
				UploadDump(ApplicationData.GetDataFilePath());
			});
			section.Item("Get appdata list", () => {
				RefreshAvailableDumps();
			});
			if (sentDumps != null && sentDumps.Count > 0) {
				// Maps each device name to its subsection so all snapshots of one device share it.
				var usersection = new Dictionary<string, Section>();
				foreach (var userdumpInfo in sentDumps) {
					foreach (var dump in userdumpInfo.Value) {
						if (usersection.ContainsKey(dump.DeviceName)) {
							CreateDumpSubmenu(usersection[dump.DeviceName], dump);
						} else {
							var subsection = section.SubSection(dump.DeviceName);
							usersection.Add(dump.DeviceName, subsection);
							CreateDumpSubmenu(subsection, dump);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a stored dictionary itself when the other is null or empty, otherwise a new one.
		/// The new dictionary copies the local keys but shares their List objects, so server
		/// entries added under an existing device also land in the lists held by localDumps.
		/// Entries whose Id is already present under that device are skipped.
		/// </summary>
		private static Dictionary<string, List<DumpInfo>> MergeDumpLists()
		{
			if (localDumps == null || localDumps.Count == 0) {
				return serverDumps;
			}
			if (serverDumps == null || serverDumps.Count == 0) {
				return localDumps;
			}

			var mergedLists = new Dictionary<string, List<DumpInfo>>(localDumps);

			foreach (var serverDump in serverDumps) {
				if (mergedLists.ContainsKey(serverDump.Key)) {
					foreach (var dump in serverDump.Value) {
						if (!mergedLists[serverDump.Key].Any(d => d.Id == dump.Id)) {
							mergedLists[serverDump.Key].Add(dump);
						}
					}
				} else {
					mergedLists.Add(serverDump.Key, new List<DumpInfo>(serverDumps[serverDump.Key]));
				}
			}
			return mergedLists;
		}

		private static void CreateDumpSubmenu(Section section, DumpInfo dump)
		{
			// Label is "(Local) AppData t" for a local snapshot or "AppData t" for a server one.
			var dumpmenu = section.SubSection((dump.IsLocal ? "(Local) " : "") + "AppData " + dump.DateTime);
			dumpmenu.Item("Apply", () => {
				if (dump.IsLocal) {
					LoadLocalDump(dump.FileName);
				} else {
					// DownloadDump blocks on its requests, so the download has finished when
					// ReloadMap is called.
					DownloadDump(dump.FileName).Wait();
				}
				ReloadMap();
			});
			dumpmenu.Item("Delete", () => {
				if (dump.IsLocal) {
					DeleteDump(dump);
				} else {
					DeleteDump(dump.FileName, dump);
				}
			});
		}

		/// <summary>
		/// Refreshes whichever map is open after the data changes: a visible GlobalMap is reopened;
		/// otherwise a visible Map is closed and recreated for the same city.
		/// </summary>
		private static void ReloadMap()
		{
			GlobalMap globalMap = Dialog.VisibleDialogs.FirstOrDefault(d => d is GlobalMap) as GlobalMap;
			if (globalMap != null) {
				globalMap.Reopen();	
				return;
			}

			Map map = Dialog.VisibleDialogs.FirstOrDefault(d => d is Map) as Map;
			if (map != null) {
				var city = map.City;
				map.Close();
				Map.Create(city, -2, -1, -1, false, true);
			}
		}

		/// <summary>
		/// Uppercases both values and avoids repeating the maker: maker "Abc" with model "Abc 10"
		/// gives "ABC 10", and with model "10" also gives "ABC 10".
		/// </summary>
		private static string GetDeviceModel()
		{
			var manufacturer = Android.OS.Build.Manufacturer.ToUpperInvariant();
			var model = Android.OS.Build.Model.ToUpperInvariant();
			return model.StartsWith(manufacturer) ? model : manufacturer + " " + model;
		}
	}
}
