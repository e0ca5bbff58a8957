/*
 * Coordinates one recording at a time through a single shared instance. Start measures the window
 * in pixels and starts frame capture and a stopwatch, which also timestamps the audio recorder.
 * Finish is a coroutine that stops capture, waits for the audio worker to drain, then passes a
 * RecordedVideo to the callback. Finish does nothing when no recording is running.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Diagnostics;
using Android.Media;
using Android.Views;
using Android.Opengl;
using Java.Nio;
using Android.OS;

namespace Match
{
	static class AndroidVideoRecordingToolbox
	{
		public static void RestoreDefaultContext ()
		{
			var gameView = ActivityDelegate.Instance.GameView;
		}
	}

	public class VideoRecorder
	{
		public static readonly VideoRecorder GlobalRecorder = new VideoRecorder ();

		int width;
		int height;
		AudioRecorder audioRecorder;
		Stopwatch stopwatch;
		bool recording;

		public bool Recording { get { return recording; } }

		private VideoRecorder ()
		{
		}

		public void Start ()
		{
			if (recording) {
				Lime.Debug.Write ("already recording!");
				return;
			}
			recording = true;
			// Pixel size is client size times pixel scale: 360×640 at scale 2 gives 720×1280,
			// which also sizes the encoded video.
			width = (int)(The.World.Window.ClientSize.X * The.World.Window.PixelScale);
			height = (int)(The.World.Window.ClientSize.Y * The.World.Window.PixelScale);
			The.Application.StartRecordingFrames ();
			stopwatch = Stopwatch.StartNew ();
			audioRecorder = new AudioRecorder ();
			audioRecorder.Start (stopwatch);
			Lime.Debug.Write ("started video recording");
		}

		public IEnumerator<object> Finish (Action<RecordedVideo> callback = null)
		{
			if (recording) {
				recording = false;
				// Duration is taken before waiting for the audio, so that wait is not counted.
				var duration = stopwatch.Elapsed.TotalSeconds;
				stopwatch = null;
				var recordedFrames = The.Application.StopRecordingFrames ();
				yield return audioRecorder.Finish ();
				var audio = audioRecorder.Result;
				var video = new RecordedVideo (duration, recordedFrames, audio, new IntVector2 (width, height));
				callback?.Invoke (video);
				Lime.Debug.Write ("finished video recording, duration: {0}", duration);
			}
		}

		public void Shutdown ()
		{
		}
	}
}
