/*
 * Loads a city map behind a transition screen, first making sure the city's content bundle is
 * downloaded and attached, and falls back to the global map when that fails. The constructor turns
 * MainTask into an enumerator and hands it to TransitionScreen.Transit, keeping the returned
 * predicate that WaitLoad gives out. MainTask shares one failure counter of ten between bundle
 * attach retries and map load retries, so early attach failures shorten the map retry budget.
 * After a good load it shows the map, starts music, posts tracking events, times that work and
 * finally passes the map to the beforeFadeOut callback. The four exception types carry a message
 * and are recorded with Crashlytics.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using RainbowDash;
using Yuzu;
using System.Diagnostics;

namespace Match {
	public class MapLoader {
		public const string DefScenePath = "Shell/LoadingCrossfade";
		public const string CloudsScenePath = "Shell/LoadingCrossfadeClouds";

		/// <summary>
		/// Null until a load succeeds, and reset to null after each invalid load.
		/// </summary>
		public ScreensAndDialogs.Map.Map Map { get; private set; }

		private City city;
		private Action afterFadeIn;
		private Action<ScreensAndDialogs.Map.Map> beforeFadeOut;
		private WaitPredicate completionPredicate;

		/// <summary>
		/// Same as the main constructor, but with the default crossfade scene.
		/// </summary>
		public MapLoader(City city, Action afterFadeIn = null, Action<ScreensAndDialogs.Map.Map> beforeFadeOut = null, int progressAdvancedBranch = -2, int unlockedNewCard = -1, 
				int cheatShowCutscene = -1, bool backgroundLoading = false, LevelTrackerPayload payload = null) : this(DefScenePath, city, afterFadeIn, beforeFadeOut, 
					progressAdvancedBranch, unlockedNewCard, cheatShowCutscene, backgroundLoading, payload) { }

		public MapLoader(string scenePath, City city, Action afterFadeIn = null, Action<ScreensAndDialogs.Map.Map> beforeFadeOut = null, int progressAdvancedBranch = -2, 
				int unlockedNewCard = -1, int cheatShowCutscene = -1, bool backgroundLoading = false, LevelTrackerPayload payload = null) {
			InitVariables(city, afterFadeIn, beforeFadeOut);
			var mainTask = MainTask(progressAdvancedBranch, unlockedNewCard, cheatShowCutscene, backgroundLoading, payload);
			// Loading starts here through the transition; callers then wait on WaitLoad.
			completionPredicate = TransitionScreen.Transit(scenePath, mainTask, null);
		}

		public WaitPredicate WaitLoad() {
			return completionPredicate;
		}

		private void InitVariables(City city, Action afterFadeIn, Action<ScreensAndDialogs.Map.Map> beforeFadeOut) {
			this.city = city;
			this.afterFadeIn = afterFadeIn;
			this.beforeFadeOut = beforeFadeOut;
		}

		private IEnumerator<object> MainTask(int progressAdvancedBranch, int unlockedNewCard, int cheatShowCutscene, bool backgroundLoading, LevelTrackerPayload payload) {
			// Runs before any download or loading work in the task.
			afterFadeIn?.Invoke();
			Application.Instance.StartDLCDownloading();
			GameBoxManager.Instance.DownloadAllMessages();
			The.BrainCloud.CustomerSupport.PostFetchMessagesTask(false);
			int failCount = 0;
			var bundle = city.GetBundle();
			// A city without its own bundle may still use a shared reskinnable city bundle looked
			// up by the city id.
			if(bundle == null && city.IsReskinnableCity()) {
				var per = city.Id();
				bundle = DLCBundles.GetReskinnableCityBundle(per);
			}
			if (bundle != null) {
				if (!bundle.Installed) {
					// A download is started only if one isn't already running; the second check
					// skips waiting if StartDownload didn't leave the bundle downloading.
					if (!bundle.Downloading) {
						bundle.StartDownload(false, true);
					}
					if (bundle.Downloading) {
						yield return Task.WaitWhile(() => bundle.Downloading);
					}
				}
				if (bundle.Installed) {
					// Allows up to ten attach attempts; on success, failCount keeps the number of
					// failed tries, e.g. two failures leave eight map attempts.
					while (failCount < 10) {
						var attachTaskResult = new TaskResult<bool>();
						yield return bundle.AttachTask(attachTaskResult);
						if (attachTaskResult.Value) break;
						Logger.Warn($"[MapLoader]: Attach {bundle.Id} failed, retry {failCount}...");
						failCount++;
					}
				} else {
					// A bundle that still isn't installed, or no bundle at all, uses up the whole
					// budget and goes straight to the global map.
					failCount = 10;
				}
			} else {
				failCount = 10;
			}
			if(failCount >= 10) {
				Crashlytics.RecordException(new BundleFailureDuringMapLoaderException($"Failed to download or attach bundle {bundle?.Id} for city {city.Id()}"));
				// Opens the global map instead and ends the task, so no city map is created.
				var forceGlobalMap = GlobalMap.Create(false, true, false, false, false, true, null, false);
				yield return forceGlobalMap.WaitTillLoaded();
				yield break;
			}
			do {
				Map = ScreensAndDialogs.Map.Map.Create(city, payload, progressAdvancedBranch, unlockedNewCard, cheatShowCutscene, backgroundLoading, showManually: true);
				Map.StartLoading();
				yield return Map.WaitTillLoaded();
				// An invalid map is closed and dropped; if the bundle is installed but no longer
				// attached, it is re-attached using the same remaining budget before the next
				// attempt.
				if(Map.IsInvalid) {
					failCount++;
					Logger.Error("[MapLoader]: Map is invalid");
					Map.Close();
					Map = null;
					bundle = city.GetBundle();
					if(bundle != null && bundle.Installed && !bundle.IsAttached()) {
						Crashlytics.RecordException(new BundleDetachedDuringMapLoaderException($"Bundle {bundle.Id} was detached during loading city {city.Id()}"));
						while (failCount < 10) {
							var attachTaskResult = new TaskResult<bool>();
							yield return bundle.AttachTask(attachTaskResult);
							if (attachTaskResult.Value) break;
							Logger.Warn($"[MapLoader]: Attach {bundle.Id} failed, retry {failCount}...");
							failCount++;
						}
					}
				}
			} while (Map == null && failCount < 10);
			if(failCount >= 10) {
				Logger.Error("[MapLoader]: Unable to load map. Opening GlobalMap instead");
				Crashlytics.RecordException(new UnableToLoadMapException($"Unable to load map for city {city.Id()}"));
				// Same fallback as above, but with the sixth argument false instead of true.
				var forceGlobalMap = GlobalMap.Create(false, true, false, false, false, false, null, false);
				yield return forceGlobalMap.WaitTillLoaded();
				yield break;
			}
			// Shown only now because the map was created with showManually, so it appears once it
			// has loaded and passed the validity check.
			Map.Show();
			Map.PlayCityMusic();
			// Times GC.Collect and the tracking calls that follow; if they take over 500 ms, a
			// Crashlytics exception is recorded.
			var sw = new Stopwatch();
			sw.Start();
			GC.Collect();
			Logger.Write("[MapLoader]: GC.Collect {0}ms", sw.ElapsedMilliseconds);
			Toolbox.LogCustomPlacement("map_open");
			The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
			Logger.Write("[MapLoader]: map_open {0}ms", sw.ElapsedMilliseconds);
			Toolbox.LogCustomPlacement(string.Format("{0}_enter", city.DataTrackingName()));
			// Only Sydney gets the navigate...Enter event, whose name is built from the city's
			// ToString().
			if(city == City.Sydney) {
				The.LeanplumManager.PostTrackingEvent("navigate" + city.ToString() + "Enter");
			}
			// In-app messaging is enabled only after the map is shown.
			The.LeanplumManager.ReadyForInAppMessaging = true;
			The.LeanplumManager.InAppMessageCheckpoint();
			Logger.Write("[MapLoader]: _enter {0}ms", sw.ElapsedMilliseconds);
			Logger.Write("[MapLoader]: afterFadeOut {0}ms", sw.ElapsedMilliseconds);
			sw.Stop();
			if(sw.ElapsedMilliseconds > 500) {
				Logger.Write("Possible ANR in MapLoader taken {0}ms", sw.ElapsedMilliseconds);
				Crashlytics.RecordException(new PossibleANRonMapLoaderException($"Possible ANR in MapLoader"));
			}
			// Called last, with the shown map, after all tracking work.
			beforeFadeOut?.Invoke(Map);
		}
	}

	public class PossibleANRonMapLoaderException : Exception {
		public PossibleANRonMapLoaderException(string message) : base(message)
		{
		}
	}

	public class BundleDetachedDuringMapLoaderException : Exception {
		public BundleDetachedDuringMapLoaderException(string message) : base(message)
		{
		}
	}

	public class BundleFailureDuringMapLoaderException : Exception {
		public BundleFailureDuringMapLoaderException(string message) : base(message)
		{
		}
	}

	public class UnableToLoadMapException : Exception {
		public UnableToLoadMapException(string message) : base(message)
		{
		}
	}
}
