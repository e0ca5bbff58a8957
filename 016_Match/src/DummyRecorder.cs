/*
 * Records frames without audio and produces a video that can show a looping preview but writes no
 * file. DummyRecorder times the recording with a stopwatch while the application captures frames
 * between Start and Finish; Finish passes a DummyRecordedVideo to the callback and yields once in
 * every case. The preview replays frames into a small render texture, drawing each one when the
 * elapsed preview time reaches its millisecond timestamp, and pauses for a second between loops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Lime;

namespace Match
{
	class DummyRecordedVideo : RecordedVideo
	{
		FrameRecorder frames;
		IntVector2 size;
		double previewTime;
		long nextPreviewFrameTime;

		public DummyRecordedVideo(double duration, FrameRecorder frames, IntVector2 size) : base(duration, frames, null, size)
		{
			this.frames = frames;
			this.size = size;
		}

		/// <summary>
		/// The body is empty, so no file is produced and progressCallback is never called.
		/// </summary>
		public void WriteFile(Action<float, bool> progressCallback, Frame description)
		{
		}

		public override void GeneratePreview()
		{
			int renderWidth = size.X, renderHeight = size.Y;
			Toolbox.CapDimensions(256, ref renderWidth, ref renderHeight);
			preview = new RenderTexture(renderWidth, renderHeight);

			frames.Rewind(0);
			previewTime = 0;
			RenderNextFrameToPreview();
		}

		public override void UpdatePreview(float delta)
		{
			if (preview == null)
			{
				return;
			}

			// A negative next frame time means the last frame has been shown; previewTime then
			// counts the one second pause down before the frames are rewound.
			if (nextPreviewFrameTime < 0)
			{
				// between loops, count down to 0 before starting new loop
				previewTime -= delta;
				if (previewTime < 0)
				{
					frames.Rewind(0);
					previewTime = 0;
				}
				else
				{
					return;
				}
			}
			previewTime += delta;

			// previewTime is in seconds and frame times are in milliseconds, so 0.04 s is compared
			// as 40.
			if ((long)(previewTime*1000) >= nextPreviewFrameTime)
			{
				RenderNextFrameToPreview();
			}
		}

		void RenderNextFrameToPreview()
		{
			frames.OverrideDefaultViewport = new WindowRect(0, 0, preview.ImageSize.Width, preview.ImageSize.Height);
			Renderer.BeginFrame();
			preview.SetAsRenderTarget();
			Renderer.ClearRenderTarget(0, 0, 0, 1);
			frames.PlayFrame();
			preview.RestoreRenderTarget();
			Renderer.EndFrame();

			nextPreviewFrameTime = frames.ReadPresentationTime();
			if (nextPreviewFrameTime < 0)
			{
				previewTime = 1;  // one second delay between loops
			}
		}
	}

	public class DummyRecorder : IVideoRecorder
	{
		int width, height;
		Stopwatch stopwatch;
		bool recording = false;
		public bool Recording { get { return recording; } }

		/// <summary>
		/// There is no audio to wait for, so the video is built at once.
		/// </summary>
		public IEnumerator<object> Finish(Action<RecordedVideo> callback)
		{
			if (recording)
			{
				recording = false;
				var duration = stopwatch.Elapsed.TotalSeconds;
				stopwatch = null;

				var recordedFrames = The.Application.StopRecordingFrames();

				var recordedVideo = new DummyRecordedVideo(duration, recordedFrames, new IntVector2(width, height));
				if (callback != null)
				{
					callback(recordedVideo);
				}
				Logger.Write("finished video recording");
			}
			yield return 0;
		}

		/// <summary>
		/// Returns the render action unchanged.
		/// </summary>
		public Action WrapRenderFrame(Action OnRenderFrame)
		{
			return OnRenderFrame;
		}

		public void Start()
		{
			if (recording)
			{
				Logger.Write("already recording!");
				return;
			}

			recording = true;
			width = (int)(The.World.Window.ClientSize.X * The.World.Window.PixelScale);
			height = (int)(The.World.Window.ClientSize.Y * The.World.Window.PixelScale);

			The.Application.StartRecordingFrames();
			stopwatch = Stopwatch.StartNew();
			Logger.Write("started video recording");
		}

		public void Init (Action renderFrame)
		{
		}

		public void Shutdown ()
		{
		}
	}
}
