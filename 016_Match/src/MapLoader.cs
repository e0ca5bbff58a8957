/*
 * Runs a crossfade scene over the world while a city map loads. The constructor puts a frame on
 * layer 29, captures all input and starts the Show animation and MainTask. MainTask then calls
 * afterFadeIn and starts DLC downloading. It waits for the update check, builds the map, calls
 * beforeFadeOut, hides and unlinks the frame, and finally calls afterFadeOut with the map.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lime;
using Match.Networking.Modules.Login;
using Match.ScreensAndDialogs.Map;
using RainbowDash;
using BFGsdk;
using Match.Networking.Services.RestApi;

namespace Match
{
	class MapLoader
	{
		public const string DefScenePath = "Shell/LoadingCrossfade";
		public const string CloudsScenePath = "Shell/LoadingCrossfadeClouds";
		City city;
		Frame frame;
		Action afterFadeIn;
		Action<Map> afterFadeOut;
		Action<Map> beforeFadeOut;

        public MapLoader (City city, Action afterFadeIn = null, Action<Map> afterFadeOut = null) : this("Shell/LoadingCrossfade", city, afterFadeIn, afterFadeOut)
		{
		}

		public MapLoader (string scenePath, City city, Action afterFadeIn = null, Action<Map> afterFadeOut = null, Action<Map> beforeFadeOut = null)
		{
			this.city = city;
			this.afterFadeIn = afterFadeIn;
			this.afterFadeOut = afterFadeOut;
			this.beforeFadeOut = beforeFadeOut;
			frame = new Frame (scenePath);
			frame.Layer = 29;
			frame.PushToNode (The.World);
			frame.Size = The.World.Size;
			if (Toolbox.CarnivalSkin() && city == City.RioDeJaneiro)
			{
				Toolbox.ApplyCarnivalSkin(frame);
			}
			frame.Input.CaptureAll ();
			frame.RunAnimation ("Show");
			frame.Tasks.Add (MainTask ());
		}

		IEnumerator<object> MainTask ()
		{
			// Waits on the frame before input is released and afterFadeIn runs.
			yield return frame;
			frame.Input.ReleaseAll();

			if (TutorialDialog.Instance != null) {
				TutorialDialog.Instance.Close(false);
			}

			afterFadeIn.SafeInvoke ();
			GC.Collect();

			Application.Instance.StartDLCDownloading();

            // Waiting AppVersionForceCheck for 5 seconds max
            var startVersionCheck = DateTime.Now;
            // Polls once per frame until the update check finishes or 5 seconds pass. After that
            // the loader moves on whatever the check's state.
            while (UpdateForcer.IsCheckInProgress() && (DateTime.Now - startVersionCheck).TotalSeconds < 5)
            {
                yield return 0;
            }

            // A locked game shows the update screen and removes the crossfade. No map is created,
            // so beforeFadeOut and afterFadeOut never run.
            if (UpdateForcer.IsGameLocked())
            {
                new UpdateForcer (showSplash:false);
                frame.RunAnimation("Hide");
                yield return frame;
                frame.Unlink();
                yield break;
            }

			Map map;
			{
				var result = new TaskResult<Map>();
				yield return Map.CreateAsync(result, city);
				map = result.Value;
			}

			while (!map.IsLoaded)
			{
				Thread.Sleep(50);
				yield return 0;
			}

			beforeFadeOut.SafeInvoke(map);
			frame.RunAnimation ("Hide");
			yield return frame;
			frame.Unlink ();
			// Times the work after the frame is removed: collection, analytics calls and
			// afterFadeOut. Over 500 ms is logged and sent to Crashlytics as a
			// PossibleANRonMapLoaderException.
			var sw = new System.Diagnostics.Stopwatch ();
			sw.Start ();
			GC.Collect ();
			Logger.Write ("[MapLoader]: GC.Collect {0}ms", sw.ElapsedMilliseconds);
			Toolbox.LogCustomPlacement ("map_open");
			Logger.Write ("[MapLoader]: map_open {0}ms", sw.ElapsedMilliseconds);
			Toolbox.LogCustomPlacement (String.Format("{0}_enter", city.KontagentName()));
			Logger.Write ("[MapLoader]: _enter {0}ms", sw.ElapsedMilliseconds);
			afterFadeOut.SafeInvoke (map);
			Logger.Write ("[MapLoader]: afterFadeOut {0}ms", sw.ElapsedMilliseconds);
			sw.Stop ();

			if (sw.ElapsedMilliseconds > 500) {
				Logger.Write ("Possible ANR in MapLoader taken {0}ms", sw.ElapsedMilliseconds);
				Crashlytics.RecordException(new PossibleANRonMapLoaderException("Possible ANR in MapLoader"));
			}
		}
	}

	class PossibleANRonMapLoaderException: Exception {
		public PossibleANRonMapLoaderException(string message):base(message) {}
	}
}
