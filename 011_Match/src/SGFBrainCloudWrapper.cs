/*
 * Adds debugging and diagnostic tools to the client for the BrainCloud backend: a cheat menu
 * section, JSON dumps of the local and server progress, and a debug overlay of connection state,
 * profile switches, checksums and gift counters. It also has small helpers that run server scripts
 * and save progress. Menu items and overlay lines read the shared `The.*` singletons each time
 * they run, with one exception noted at the gifting items. The static checksum fields are filled
 * by `UpdateChecksumsForDebugOverlay`, which runs at most once every 5 seconds, and are read by
 * `WriteDebugOverlay`. A profile-source override in `DebugData` takes precedence over the value in
 * `The.Config`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using BrainCloud;
using BrainCloud.Common;
using BrainCloud.Internal;
using Lime;
using Match.Social;
using Match.Testing;
using Newtonsoft.Json;
using RainbowDash;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		/// <summary>
		/// Only printed as the first line of the debug overlay.
		/// </summary>
		private const bool UseDevEnvironment = false;

		/// <summary>
		/// Checksums of the live in-memory progress, recomputed on each throttled overlay refresh.
		/// </summary>
		private static int phpChecksum;
		private static int brainCloudChecksum;
		private static bool showChesksumsInRealTime;
		/// <summary>
		/// Checksums of server copies; they stay 0 until a real-time download succeeds, which needs
		/// `showChesksumsInRealTime` set.
		/// </summary>
		private static int remotePhpChecksum;
		private static int remoteBrainCloudChecksum;

		/// <summary>
		/// Background reload of the save from disk; only one runs at a time, and it fills the two
		/// local checksums below.
		/// </summary>
		private static Task updateLocalChecksumsTask;
		private static int localPhpChecksum;
		private static int localBrainCloudChecksum;

		private BrainCloudClient client;
		private WrapperData wrapperData;
		private string storagePath;
		private GameProgressChecksums serverGameProgressChecksums;

		/// <summary>
		/// Builds the "BrainCloud" cheat section and returns it so the caller can add more to it.
		/// Each item acts on the current singletons when it is clicked. A few labels and choices
		/// are fixed at build time.
		/// </summary>
		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("BrainCloud");

			// The getter gives null when there is no debug data or no override, and the formatter
			// then labels the switch with the config's own source.
			section.Switch("RemoteSource", () => {
				DebugData debugData;
				RemoteSource? enumVlaue = null;
				if (DebugData.TryGetInstance(out debugData))
				{
					enumVlaue = debugData.RemoteProfileSource;
				}
				return enumVlaue;
			}, (RemoteSource? v) => {
				// ReSharper disable once ConvertIfStatementToReturnStatement
				if (!v.HasValue)
				{
					return $"Config - {The.Config.RemoteProfileSource}";
				}
				return $"Cheat - {v}";
			}, v => {
				DebugData debugData;
				if (DebugData.TryGetInstance(out debugData))
				{
					// Saved straight away, so `GetRemoteProfileSource` uses the override from then
					// on.
					debugData.RemoteProfileSource = v;
					debugData.Save();
				}
			}, 3);

			section.Item("Save profile to braincloud", () => {
				// The success flag from the save is ignored.
				The.BrainCloud.SaveProgress(The.SocialManager.GetUserInfo(), The.Progress, success => {});
			});

			section.Item("Load profile from braincloud", () => {
				The.BrainCloud.DownloadProgress(result => {
					// Only an Ok download replaces the progress; any other status leaves the
					// current progress untouched.
					if (result.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
					{
						The.ApplicationData.Progress = result.BrainCloudData;
						The.ApplicationData.Progress.Upgrade(The.ApplicationData.ProgressOwner);
						// The stuck state is cleared when the current server time no longer counts
						// as stuck for the downloaded progress.
						if (!SelectFriends.IsStuck(TimeServer.GetTime(false), The.ApplicationData.Progress))
						{
							The.ApplicationData.Progress.StuckProgress.Unstuck();
						}
						The.ApplicationData.Progress.LevelAttemptsStatistics.ResetCurrentSessionStatistics();
						The.SocialManager.NotifyAboutProgressLoaded(true);
						// Configs are reloaded against the newly loaded progress.
						CfgManager.ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress);
					}
				});
			});

			section.Item("Load profile from php server", () => {
				The.World.Tasks.Add(hcv());
			});

			section.Item("Save profile to php server", () => {
				The.World.Tasks.Add(RemoteStorage.UploadGameProgress(
					Toolbox.GetRaveID(), new RemoteStorage.UserInfo(), The.Progress,
					success => {
						Logger.Write($"Upload completed with success? - {success}");
					}, false
				));
			});

			section.Item("Open profile loader", ProfileLoader.Toggle);

			section.Item("Load local profile from Yuzu", () => {
				The.Config.BrainCloudEnabled = true;
				The.Config.YuzuSaveProfileEnabled = true;
				// The marker file's existence is what the overlay reports as "Will use on load:
				// Yuzu".
				File.Create(ApplicationData.UseYuzuFilePath);
				ApplicationData.Load(false);
				The.SocialManager.NotifyAboutProgressLoaded(true);
			});

			section.Item("Load local profile from Protobuf", () => {
				The.Config.BrainCloudEnabled = false;
				The.Config.YuzuSaveProfileEnabled = false;
				// Removing the marker makes the next load use the other format.
				File.Delete(ApplicationData.UseYuzuFilePath);
				ApplicationData.Load(false);
				The.SocialManager.NotifyAboutProgressLoaded(true);
			});

			section.CheckBox(
				"Ignore fallback php profile",
				() => {
					DebugData debugData;
					// Reads as unchecked when no debug data exists.
					return DebugData.TryGetInstance(out debugData) && debugData.IgnorePhpProfile;
				},
				() => {
					DebugData debugData;
					if (DebugData.TryGetInstance(out debugData))
					{
						debugData.IgnorePhpProfile = !debugData.IgnorePhpProfile;
						debugData.Save();
					}
				}
			);

			var giftsSection = section.SubSection("Gifting");

			// The label text is built once, so it shows the timeout as it was when the menu was
			// built.
			giftsSection.Item($"Set fetch timeout, current {The.Config.BrainCloudFetchUserRequestsEvery} sec.", () => {
				TextInputDialog dialog = new TextInputDialog("Enter seconds", new Regex(@"\d+"), "");
				dialog.Closed += s => {
					// The entered text becomes the fetch interval in seconds.
					The.Config.BrainCloudFetchUserRequestsEvery = Int32.Parse(s);
				};
			});

			giftsSection.Item("Reset shared lives counter", () => {
				The.ApplicationData.SharedLivesCounter = 0;
			});

			giftsSection.Item("Reset requested lives counter", () => {
				The.ApplicationData.RequestedLivesCounter = 0;
			});

			giftsSection.Item("Reset request resources flag", () => {
				// The overlay counts this timestamp as ready once 24 hours have passed. Setting it
				// 25 hours back makes it ready at once, with an hour to spare.
				The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime(false) - TimeSpan.FromHours(25);
			});

			giftsSection.Item("Reset IsFacebookRewardLifeAchieved", () => {
				The.Progress.IsFacebookRewardLifeAchieved = false;
			});

			giftsSection.Item("Reset IsFacebookRewardMoneyAchieved", () => {
				The.Progress.IsFacebookRewardMoneyAchieved = false;
			});

			// Which of the two items is added is decided when the menu is built. Toggling does not
			// swap the label until the menu is built again.
			if (!The.Config.BrainCloudMigrationMessagingEnabled)
			{
				giftsSection.Item("Enable BC gifting", () => {
					The.Config.BrainCloudMigrationMessagingEnabled = true;
				});
			}
			else
			{
				giftsSection.Item("Disable BC gifting", () => {
					The.Config.BrainCloudMigrationMessagingEnabled = false;
				});
			}


			// gifts
			
			var giftNSection = giftsSection.SubSection("Send N gift to yourself");
			foreach (var requestType in Toolbox.GetEnumValues<SocialRequestType>())
			{
				// Each item's lambda keeps its own copy of the request type.
				var requestTypeClosured = requestType;
				giftNSection.Item(requestType.ToString(), () => {
					TextInputDialog amaountDialog = new TextInputDialog("Gifts count", new Regex(@"\d+"), "");
					amaountDialog.Closed += amount => {
						// For example, entering 3 sends three separate requests of this type to
						// the player's own id, and each response is logged on its own.
						var giftSentCount = Int32.Parse(amount);
						for (int i = 0; i < giftSentCount; i++)
						{
							The.BrainCloud.SendUserRequest(
								Toolbox.GetRaveID(), requestTypeClosured, response => {
									// The response is logged through the main thread.
									Application.InvokeOnMainThread(() => {
										Logger.Info(
											$"Sending gift {requestTypeClosured} result Type({response.Type}) : IsSuccess({response.IsSuccess}) : ErrorMessage({response.ErrorMessage})"
										);
									});
								}
							);
						}
					};
				});
			}
			
			var giftOneSection = giftsSection.SubSection("Send gift to yourself");
			foreach (var requestType in Toolbox.GetEnumValues<SocialRequestType>())
			{
				var requestTypeClosured = requestType;
				giftOneSection.Item(requestType.ToString(), () => {
					The.BrainCloud.SendUserRequest(
						Toolbox.GetRaveID(), requestTypeClosured, response => {
							Application.InvokeOnMainThread(() => {
								Logger.Info(
									$"Sending gift {requestTypeClosured} result Type({response.Type}) : IsSuccess({response.IsSuccess}) : ErrorMessage({response.ErrorMessage})"
								);
							});
						}
					);
				});
			}

			giftOneSection.Item("50 random gifts", () => {
				var requestTypes = Toolbox.GetEnumValues<SocialRequestType>();
				for (int i = 0; i < 50; i++)
				{
					// Types are picked at random for each send, so some may repeat and others may
					// not appear. These responses are logged without going through the main
					// thread.
					var requestType = Mathf.RandomItem(requestTypes);
					The.BrainCloud.SendUserRequest(
						Toolbox.GetRaveID(), requestType, response => {
							Logger.Info($"Sending gift {requestType} result {response}");
						}
					);
				}
			});

			giftsSection.Item("Reset last time fetched", () => {
				Messaging.CheatResetLastTimeFetched();
			});

			giftsSection.Item("Fetch gifts", () => {
				The.World.Tasks.Add(Messaging.FetchRequests());
			});
			
			giftsSection.Item("Fetch gifts 10 times in parallel", () => {
				for (int i = 0; i < 10; i++)
				{
					// Queues ten fetch tasks at once, so the fetches run side by side.
					The.World.Tasks.Add(Messaging.FetchRequests());
				}
			});


			// other

			section.Item("Logout", () => {
				// Null callbacks mean the result of the logout is not reported.
				The.BrainCloud.client.PlayerStateService.Logout(null, null, null);
			});

			section.Item("Authenticate as", () => {
				TextInputDialog dialog = new TextInputDialog("RaveId");
				dialog.Closed += raveId => {
					// On success, requests for the new identity are fetched; on failure, the
					// request list is cleared.
					The.BrainCloud.AuthenticateRave(raveId, "abababababa", true, true, (json, cbObj) => {
						Logger.Write($"[BC]: Authenticate rave success : {json}");
						
						The.World.Tasks.Add(Messaging.FetchRequests());
					},
														(status, reasonCode, jsonError, cbObject) => {
															Logger.Write($"[BC]: Authenticate rave fail : {status} {reasonCode} {jsonError}");
															Messaging.ClearRequests();
														}, null
					);
				};
			});
			
			section.Item("dump progresses", () => {WELRARIOBrainCloudWrapper.DumpProgresses(true);});

			// When checked, each throttled overlay refresh also starts a server download and a
			// legacy-server download.
			section.CheckBox(
				"Show checksums in realtime (warn: will spam with download requests every 5 seconds)",
				() => showChesksumsInRealTime,
				() => {showChesksumsInRealTime = !showChesksumsInRealTime;}
			);

			section.Item("create fake vip account cs request", () => {
				The.BrainCloud.CustomerSupport.CreateVipAccountTestPackage();
			});

			section.Item("create fake avatar element cs request", () => {
				The.World.Tasks.Add(The.BrainCloud.CustomerSupport.CreateAvatarElementTestPackageTask());
			});

			section.Item("create test cs request for GD-30913", () => {
				The.BrainCloud.CustomerSupport.CreateGiftTestPackage();
			});

			section.Item("Parse message form CS in parallel", () => {
				for (int i = 0; i < 10; i++)
				{
					The.BrainCloud.CustomerSupport.CheatRunParallelFetch();
				}
			});

			return section;
		}

		/// <summary>
		/// The dumps go to a ProfileDumps folder inside the cache data directory.
		/// </summary>
		public static string GetProfileDumpsDirectory()
		{
			return Path.Combine(
				Toolbox.GetDataDirectory(DataDirectoryType.Cache),
				"ProfileDumps"
			);
		}

		/// <summary>Puts the progress as saved on the device into result.LocallyCachedData.</summary>
		public void LoadCurrentProgressFromLocal(bool empty, RemoteStorage.GameProgressDownloadResult result) =>
			result.LocallyCachedData = ApplicationData.LoadApplicationData(empty, true).Progress;

		public enum ProgressSaveReason { SAVE_REASON_CHANGES_EVERY_MINUTE }

		/// <summary>
		/// Names passed to `RunScript` as server script names.
		/// </summary>
		static class ScriptNames
		{
			public const string SyncLastActiveTimestamp = "SyncLastActiveTimestamp", SaveProgress = "SaveProgress",
				SynchronizeShortPaymentTransactions = "SynchronizeShortPaymentTransactions", SyncRewardedVideoHistory = "SyncRewardedVideoHistory";
		}

		static class JsonData
		{
			/// <summary>
			/// Serializes a dictionary with Newtonsoft.Json to give a script's JSON payload.
			/// </summary>
			public static string CreateJsonObject(Dictionary<string, object> data) => JsonConvert.SerializeObject(data);
		}

		/// <summary>An object's fields, as the persistence writes them, keyed by name.</summary>
		static Dictionary<string, object> cdToDict(object data, Lime.Persistence persistence) =>
			JsonConvert.DeserializeObject<Dictionary<string, object>>(persistence.WriteToJsonString(data));

		/// <summary>Runs a server script; onDone follows its answer, whichever it is.</summary>
		void RunScript(string name, Dictionary<string, object> data, Action onDone) =>
			client.ScriptService.RunScript(name, data == null ? null : JsonData.CreateJsonObject(data), (json, cb) => onDone?.Invoke(),
				(status, reason, json, cb) => onDone?.Invoke(), null);

		/// <summary>Saves the live progress (or the one given) to the server.</summary>
		public void SaveMemento(bool force, ProgressSaveReason reason, GameProgress progress, Action onSuccess, Action<string> onFailure) =>
			SaveProgress(The.SocialManager.GetUserInfo(), progress ?? The.Progress, ok => {
				// A null progress falls back to `The.Progress`. A failed save hands the reason's
				// enum name, such as "SAVE_REASON_CHANGES_EVERY_MINUTE", to `onFailure`.
				if (ok) onSuccess?.Invoke(); else onFailure?.Invoke(reason.ToString());
			}, force);

		/// <summary>
		/// The payments are sent under the single key "events". `onDone` runs whether the script
		/// succeeds or fails.
		/// </summary>
		public void SynchronizeShortPaymentTransactions(List<FiscalManager.Payment> events, Action onDone) =>
			RunScript(ScriptNames.SynchronizeShortPaymentTransactions, new Dictionary<string, object> { { "events", events } }, onDone);

		/// <summary>
		/// Runs the script with no payload.
		/// </summary>
		public void SyncRewardedVideoHistory(Action onDone) => RunScript(ScriptNames.SyncRewardedVideoHistory, null, onDone);

		/// <summary>
		/// Writes the device's saved progress and the server progress to timestamped JSON files.
		/// Either one can be passed in; otherwise it is loaded.
		/// </summary>
		public static void DumpProgresses(
			bool showAlert = false, GameProgress currentProgress = null, GameProgress remoteProgress = null
		)
		{
			Logger.Write("[BrainCloud] Dumping progresses");
			// With no remote progress given, the server's copy is downloaded first and the dump waits for its
			// answer, which may come on a worker thread.
			var downloaded = new TaskCompletionSource<bool>();
			// ReSharper disable once ConvertIfDoToWhile
			if (remoteProgress == null)
			{
				// The callback stores the server copy, which may be null, and then releases the
				// waiting continuation.
				The.BrainCloud.DownloadProgress(result => { remoteProgress = result.BrainCloudData; downloaded.SetResult(true); }, true);
			}
			else
			{
				// A progress passed in needs no download, so the continuation can go ahead at
				// once.
				downloaded.SetResult(true);
			}
			// The file work runs as a world task once the completion source is done.
			The.World.Tasks.Add(
				Toolbox.ContinueWith(
					downloaded.Task.YieldUntilIsCompleted(),
					() => {
						var progressDumpsFolder = GetProfileDumpsDirectory();
						if (!Directory.Exists(progressDumpsFolder))
						{
							Directory.CreateDirectory(progressDumpsFolder);
						}

						// ReSharper disable once ConvertIfDoToWhile
						if (currentProgress == null)
						{
							// This is the copy saved on the device, read from disk, not the live
							// `The.Progress`.
							var result = new RemoteStorage.GameProgressDownloadResult();
							The.BrainCloud.LoadCurrentProgressFromLocal(false, result);
							currentProgress = result.LocallyCachedData;
						}

						// If either copy is missing, nothing is written and a failure alert is
						// shown.
						if (currentProgress != null && remoteProgress != null)
						{
							void SaveProgressToFile(GameProgress progress, String name)
							{
								var json = JsonConvert.SerializeObject(progress, Formatting.Indented);
								// Each file is named with the current time in round-trip format
								// plus a suffix, for example "<time>-CurrentLocal.json". The two
								// files take their timestamps separately, so the times can differ
								// slightly.
								File.WriteAllText(Path.Combine(progressDumpsFolder, $"{DateTime.Now:O}-{name}.json"), json);
							}

							SaveProgressToFile(currentProgress, "CurrentLocal");
							SaveProgressToFile(remoteProgress, "Server");
							if (showAlert)
							{
								new AlertDialog(
									$"Profiles were saved to folder{Environment.NewLine}{progressDumpsFolder}"
								);
							}
						}
						else
						{
							new AlertDialog("Failed load profile to save");
						}
					}
				)
			);
		}


		/// <summary>
		/// Writes one line per diagnostic through `writeLine`: connection state, profile switches,
		/// checksums, gift cooldowns, save files and queued server calls.
		/// </summary>
		public static void WriteDebugOverlay(Action<string> writeLine)
		{
			// Authenticated takes precedence. An initialized client then reports pending
			// authentication, then the last error if one exists. An uninitialized client reports
			// that first.
			var status = The.BrainCloud.client.Authenticated ? "Authenticated" : 
								The.BrainCloud.client.Initialized ? 
									The.BrainCloud.pendingAuthentications.Count > 0 ? "Authenticating..." :
									The.BrainCloud.lastError == null ? "Unknown! CALL PROGRAMMER!" : $"{The.BrainCloud.lastError.Status}:{The.BrainCloud.lastError.Reason}: {The.BrainCloud.lastError.Json}"
								: "Not initialized";

			writeLine($"Use Dev Env: {UseDevEnvironment}");
			writeLine("Status: " + status);
			writeLine("SessionId: " + The.BrainCloud.client.SessionID);
			writeLine("ProfileId: " + The.BrainCloud.client.ProfileId);
			writeLine($"BrainCloudEnabled: {The.Config.BrainCloudEnabled}");
			// Added to each line whose setting is overridden while `BrainCloudEnabled` is false.
			var ignorePlaceholder = The.Config.BrainCloudEnabled ? "" : "(ignored because of kill switch - using default behavior)";
			writeLine($"BrainCloudSaveProfileEnabled: {The.Config.BrainCloudSaveProfileEnabled}{ignorePlaceholder}");
			writeLine($"RemoteProfileSource: {The.BrainCloud.GetRemoteProfileSource()}{ignorePlaceholder}{(The.BrainCloud.CloudSaveProfileEnabled ? "" : "(using legacy - saves to brainCloud are disabled)")}");
			writeLine($"LegacyServerSaveProfileEnabled: {The.Config.LegacyServerSaveProfileEnabled}");
			writeLine($"YuzuSaveProfileEnabled: {The.Config.YuzuSaveProfileEnabled}{ignorePlaceholder}");
			writeLine($"BrainCloudMigrationMessagingEnabled: {The.Config.BrainCloudMigrationMessagingEnabled}{ignorePlaceholder}");
			// May start background work. The checksum fields below can still hold values from an
			// earlier refresh.
			UpdateChecksumsForDebugOverlay();

			var progressExtraData = The.ApplicationData.GetProgressExtraData();

			// The columns are, in order: live progress, stored local extra data, stored server
			// extra data, last legacy-server download and last reload from disk.
			writeLine($"PhpChecksums: {phpChecksum} | {progressExtraData.LocalProgressCheckSum} | {progressExtraData.ServerProgressCheckSum} | {remotePhpChecksum} | {localPhpChecksum}");
			writeLine($"BrainCloudChecksums: {brainCloudChecksum} | {progressExtraData.LocalProgressBrainCloudCheckSum} | {progressExtraData.ServerProgressBrainCloudCheckSum} | {remoteBrainCloudChecksum} | {localBrainCloudChecksum}");

			var time = The.ApplicationData.LastRequestedLifeDate.Date;
			// Truncating to the date and adding a day gives the next midnight after the last
			// request. For example, a request at 15:00 stays on cooldown until 00:00, and the line
			// shows the remaining time until then.
			var diff = time.AddDays(1) - TimeServer.GetTime(false);

			writeLine($"RequestedLivesCounter: {The.ApplicationData.RequestedLivesCounter}/{The.Config.LivesRequestedFromFriendsPerDay} | {The.ApplicationData.LastRequestedLifeDate.ToString("MM/dd/yy HH:mm:ss")} | {(diff > TimeSpan.Zero ? Toolbox.GetFormattedTime(diff) : "Ready" )}");

			time = The.ApplicationData.LastSharedLifeDate.Date;
			diff = time.AddDays(1) - TimeServer.GetTime(false);

			writeLine($"SharedLivesCounter: {The.ApplicationData.SharedLivesCounter}/{The.Config.LivesSharedWithFriendsPerDay} | {The.ApplicationData.LastSharedLifeDate.ToString("MM/dd/yy HH:mm:ss")} | {(diff > TimeSpan.Zero ? Toolbox.GetFormattedTime(diff) : "Ready" )}");

			// The ask-friends cooldown is a rolling 24 hours from the timestamp, not reset at
			// midnight.
			diff = The.Progress.LatestAskFriendsForResourcesTimeStamp.AddHours(24) - TimeServer.GetTime(false);
			writeLine($"LatestAskFriendsForResourcesTimeStamp: {The.Progress.LatestAskFriendsForResourcesTimeStamp.ToString("MM/dd/yy HH:mm:ss")} | {(diff > TimeSpan.Zero ? Toolbox.GetFormattedTime(diff) : "Ready" )}");

			writeLine($"IsFacebookRewardLifeAchieved: {The.Progress.IsFacebookRewardLifeAchieved}");
			writeLine($"IsFacebookRewardMoneyAchieved: {The.Progress.IsFacebookRewardMoneyAchieved}");


			var yuzuFile = new FileInfo(ApplicationData.GetYuzuDataFilePath());
			var protobufFile = new FileInfo(ApplicationData.GetDataFilePath());
			// The presence of the marker file, not the data files, decides which format is loaded.
			var willUseOnLoadFile = new FileInfo(ApplicationData.UseYuzuFilePath);

			if (yuzuFile.Exists)
			{
				writeLine($"Yuzu: Exists | created ({yuzuFile.CreationTime.ToString("MM/dd/yy HH:mm:ss")}) | modified ({yuzuFile.LastWriteTime.ToString("MM/dd/yy HH:mm:ss")})");
			}
			else
			{
				writeLine("Yuzu: Not Exists");
			}
			if (protobufFile.Exists)
			{
				writeLine($"Protobuf: Exists | created ({protobufFile.CreationTime.ToString("MM/dd/yy HH:mm:ss")}) | modified ({protobufFile.LastWriteTime.ToString("MM/dd/yy HH:mm:ss")})");
			}
			else
			{
				writeLine("Protobuf: Not Exists");
			}
			writeLine("Will use on load: " + (willUseOnLoadFile.Exists ? "Yuzu" : "Protobuf"));


			writeLine($"LastTimeRequestsFetched: {Messaging.LastTimeFetched.ToString("MM/dd/yy HH:mm:ss")}");
			writeLine($"InitializedTimes: {The.BrainCloud.initializeCallCount}");

			// The call queues are printed only when a communications object exists. The three
			// tuple items are the wait, process and timeout queues.
			if (The.BrainCloud?.client?.Comms != null)
			{
				var commQueus = The.BrainCloud.client.Comms.GetQueues();
				var waitQueue = commQueus.Item1;
				var processQueue = commQueus.Item2;
				var timeoutQueue = commQueus.Item3;
				
				PrintServerCallList(waitQueue, writeLine, "WaitQueue");
				PrintServerCallList(processQueue, writeLine, "ProcessQueue");
				PrintServerCallList(timeoutQueue, writeLine, "TimeoutQueue");
			}
		}

		/// <summary>
		/// Throttled to once every 5 seconds. The live checksums are always refreshed after that;
		/// the remote downloads happen only while the real-time checkbox is on.
		/// </summary>
		private static void UpdateChecksumsForDebugOverlay()
		{
			if ((DateTime.Now - lastTimeChecksumUpdated).TotalSeconds < 5)
				return;

			lastTimeChecksumUpdated = DateTime.Now;

			phpChecksum = The.Progress.CalcCheckSum();
			brainCloudChecksum = The.Progress.CalcCheckSumBrainCloud();

			if (!showChesksumsInRealTime)
				return;

			The.BrainCloud.DownloadProgress(r => {
				// A download with no data leaves the previous remote checksum in place.
				if (r.BrainCloudData != null)
				{
					remoteBrainCloudChecksum = r.BrainCloudData.CalcCheckSumBrainCloud();
				}
			});

			var raveId = Toolbox.GetRaveID();
			var result = new RemoteStorage.GameProgressDownloadResult();

			The.World.Tasks.Add(
				Toolbox.ContinueWith(
					RemoteStorage.DownloadGameProgressByUserId(RemoteStorage.ServerUrl, raveId, result, false), () => {
						// `remotePhpChecksum` changes only when the download is Ok, the compressed
						// data is not blank and it decompresses.
						if (result.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
						{
							if (!String.IsNullOrWhiteSpace(result.CompressedData) &&
								RemoteStorage.TryDecompressGameProgress(result.CompressedData, out GameProgress remoteProgress, false)
							)
							{
								remotePhpChecksum = remoteProgress.CalcCheckSum();
							}
						}
					}
				)
			);
			
			// If a reload is still running, no new one starts until it completes.
			if (updateLocalChecksumsTask == null || updateLocalChecksumsTask.IsCompleted)
			{
				// Runs on the thread pool with its own freshly loaded `ApplicationData`. The
				// results land in static fields that the overlay reads later.
				updateLocalChecksumsTask = Task.Run(() => {
					// NOTE - we shouldnt reuse a single ApplocationData object on multiple threads!
					var appData = ApplicationData.LoadApplicationData(false, true);
					localPhpChecksum = appData.Progress.CalcCheckSum();
					localBrainCloudChecksum = appData.Progress.CalcCheckSumBrainCloud();
				});
			}
		}

		private static void PrintServerCallList(List<ServerCall> list, Action<string> writeLine, string name)
		{
			writeLine(name);

			foreach (var serverCall in list)
			{
				var jsonData = serverCall.GetJsonData();
				// The script name is shown only for calls whose payload has the run-script name
				// key; otherwise it is left empty.
				var scriptName = jsonData != null && jsonData.Contains(OperationParam.ScriptServiceRunScriptName.Value) ? jsonData[OperationParam.ScriptServiceRunScriptName.Value] : "";
				
				writeLine($"    {serverCall.GetService()} {serverCall.GetOperation()} {scriptName}");
			}
		}

		/// <summary>
		/// Null until wrapper data exists.
		/// </summary>
		public string ProfileId => wrapperData?.ProfileId;

		public static Platform GetPlatform()
		{
			// Returns iOS whatever device the code runs on.
			return Platform.iOS;
		}

		public static Persistence CreatePersistenceInstance()
		{
			// Shared options: alias tags, unknown fields accepted, empty types and collections
			// allowed, and error positions reported.
			var commonOptions = new Yuzu.CommonOptions {
				TagMode = Yuzu.TagMode.Aliases,
				AllowEmptyTypes = true,
				CheckForEmptyCollections = true,
				AllowUnknownFields = true,
				ReportErrorPosition = true,
			};
			// JSON output is tab-indented, unordered and has no class names. Enums are written as
			// strings and a BOM is added.
			var jsonOptions = new Yuzu.Json.JsonSerializeOptions {
				ArrayLengthPrefix = false,
				Indent = "\t",
				FieldSeparator = "\n",
				SaveClass = Yuzu.Json.JsonSaveClass.None,
				Unordered = true,
				MaxOnelineFields = 8,
				BOM = true,
				EnumAsString = true,
			};
			return new Persistence(commonOptions, jsonOptions);
		}

		/// <summary>
		/// Both the master switch and the save switch must be on.
		/// </summary>
		public bool CloudSaveProfileEnabled => 
			The.Config.BrainCloudEnabled && The.Config.BrainCloudSaveProfileEnabled;

		public RemoteSource GetRemoteProfileSource()
		{
			DebugData debugData;
			// A debug override, when it has a value, wins over the config.
			if (DebugData.TryGetInstance(out debugData))
			{
				if (debugData.RemoteProfileSource.HasValue)
				{
					return debugData.RemoteProfileSource.Value;
				}
			}
			return The.Config.RemoteProfileSource;
		}
		/// <summary>
		/// Loading from the server needs cloud saving on and the source set to BrainCloud.
		/// </summary>
		public bool LoadProfileFromBrainCloud => CloudSaveProfileEnabled && GetRemoteProfileSource() == RemoteSource.BrainCloud;
		/// <summary>
		/// Like `CloudSaveProfileEnabled`, but it also needs the legacy-server switch.
		/// </summary>
		public bool LegacyServerSaveProfileEnabled => 
			The.Config.BrainCloudEnabled && The.Config.BrainCloudSaveProfileEnabled && The.Config.LegacyServerSaveProfileEnabled;


		public BrainCloudTournamentApi TournamentApi;
		public CustomerSupportInbox CustomerSupport;
		public BrainCloudLevelLeaderboardsApi LevelLeaderboardsApi;
		public BrainCloudFriendsApi FriendsApi;
		public BrainCloudTimeServerApi TimeServerApi;

		public BrainCloudTeamTournamentApi TeamTournamentApi;

		/// <summary>
		/// Read by the overlay status. Null means no error is recorded.
		/// </summary>
		private BCError lastError = null;
		/// <summary>
		/// Shown in the overlay as InitializedTimes.
		/// </summary>
		private int initializeCallCount = 0;
		private bool startUpInitializeCalled = false;
		private bool authennticationInProgress = false;
	}
}
