/*
 * Records the game on Android by capturing rendered frames through the application and the mixed
 * audio through an OpenALRecorder, with one stopwatch timing both. Finish is a coroutine that
 * stops both, waits for the audio to drain, and gives the callback an AndroidRecordedVideo that
 * holds the frames and the audio as PCM in memory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Lime;

namespace Match
{
	public class AndroidVideoRecorder: IVideoRecorder
	{
		int width, height;
		OpenALRecorder audioRecorder;
		Stopwatch stopwatch;
		bool recording = false;
		public bool Recording { get { return recording; } }

		public AndroidVideoRecorder()
		{
		}

		public void Init (Action renderFrame)
		{
		}

		public void Shutdown ()
		{
		}

		public void Start()
		{
			if (recording)
			{
				Logger.Write("already recording!");
				return;
			}

			recording = true;
			// Size in physical pixels: the window's client size times its pixel scale.
			width = (int)(The.World.Window.ClientSize.X * The.World.Window.PixelScale);
			height = (int)(The.World.Window.ClientSize.Y * The.World.Window.PixelScale);

			The.Application.StartRecordingFrames();
			stopwatch = Stopwatch.StartNew();
			audioRecorder = new OpenALRecorder();
			audioRecorder.Start(stopwatch);
			Logger.Write("started video recording");
		}

		/// <summary>
		/// When not recording this ends without yielding and the callback is not called.
		/// </summary>
		public IEnumerator<object> Finish(Action<RecordedVideo> callback = null)
		{
			if (recording)
			{
				recording = false;
				var duration = stopwatch.Elapsed.TotalSeconds;
				stopwatch = null;

				var recordedFrames = The.Application.StopRecordingFrames();

				yield return audioRecorder.Finish();
				var wav = audioRecorder.Result;

				var memstream = new MemoryBlockStream(65536);
				wav.SavePCM(memstream);

				// Rewound after writing so that readers start at the first sample.
				memstream.Seek(0, SeekOrigin.Begin);

				var recordedVideo = new AndroidRecordedVideo(duration, recordedFrames, memstream, new IntVector2(width, height));
				if (callback != null)
				{
					callback(recordedVideo);
				}
				Logger.Write("finished video recording, duration: {0}", duration);
			}
		}
	}
}
