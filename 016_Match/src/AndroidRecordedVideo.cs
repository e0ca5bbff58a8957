/*
 * Holds a finished recording as recorded frames plus a PCM audio stream, and turns it either into
 * an mp4 or into a looping preview. WriteFile starts a task that replays every frame into an
 * AndroidVideoEncoder surface, draws an optional description frame over each one, and reports
 * progress until the file path is set. GeneratePreview and UpdatePreview replay the same frames
 * into a small render texture on a timer. Both paths share the frame recorder's playback position
 * and viewport override, so preview work is refused or skipped while a file is being written.
 */
using System;
using System.Collections.Generic;

using Lime;

namespace Match
{
	class AndroidRecordedVideo : RecordedVideo
	{
		FrameRecorder frames;
		System.IO.Stream audio;
		IntVector2 size;
		bool writingFile = false;
		double previewTime;
		/// <summary>
		/// Presentation time in milliseconds of the next preview frame; a negative value means the
		/// recording has ended and previewTime is counting down to the next loop.
		/// </summary>
		long nextPreviewFrameTime;

		public AndroidRecordedVideo(double duration, FrameRecorder frames, System.IO.Stream audio, IntVector2 size) : base(duration, frames, null, size)
		{
			this.frames = frames;
			this.audio = audio;
			this.size = size;
		}

		/// <summary>
		/// A second call while a write is running is ignored; the work runs as a task on The.World
		/// over several updates, not inside this call.
		/// </summary>
		public void WriteFile(Action<float, bool> progressCallback, Frame description)
		{
			if (!writingFile)
			{
				writingFile = true;

				The.World.Tasks.Add(WriteFileTask(progressCallback, description));
			}
		}

		IEnumerator<object> WriteFileTask(Action<float, bool> progressCallback, Frame description)
		{
			string path = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), "mp4");

			int videoWidth = size.X, videoHeight = size.Y;
			Toolbox.CapDimensions(1024, ref videoWidth, ref videoHeight);

			if (description != null)
			{
				description.Size = new Vector2(videoWidth, videoHeight);
			}

			// Rewinds the PCM so the encoder reads the audio from its start.
			audio.Seek(0, System.IO.SeekOrigin.Begin);

			// The encoder surface is 150 pixels taller than the video; the description is later
			// drawn in a viewport shifted up by those 150 pixels.
			AndroidVideoEncoder encoder = new AndroidVideoEncoder(path, videoWidth, videoHeight + 150, 30, audio);

			frames.Rewind(0);
			frames.OverrideDefaultViewport = new WindowRect(0, 0, videoWidth, videoHeight);

			int numFrames = 0;
			long presentationTime = frames.ReadPresentationTime();
			while (presentationTime >= 0)
			{
				// Pulls any finished output before each new frame; false here means the encoder
				// has already handed over its end-of-stream buffer.
				if (!encoder.DrainEncoder())
				{
					Logger.Write("Error: invalid end of stream received from encoder");
				}
				encoder.BeginFrame();
				Renderer.BeginFrame();
				frames.PlayFrame();

				Renderer.Viewport = new Viewport(0, 150, videoWidth, videoHeight);

				if (description != null)
				{
					Renderer.SetOrthogonalProjection(0, 0, description.Width, description.Height);
					var renderChain = new RenderChain();
					description.AddToRenderChain(renderChain);
					renderChain.RenderAndClear();
				}

				Renderer.EndFrame();
				// Converts the recorded millisecond timestamp to the nanoseconds EGL presentation
				// time expects, so 40 ms becomes 40000000.
				encoder.EndFrame(presentationTime * 1000000000 / 1000);
				presentationTime = frames.ReadPresentationTime();

				if (description != null)
				{
					description.Update(0.016f);
				}

				// Frame count at which progress is next reported, about every tenth of the
				// recording: with 100 frames the target is 10 until numFrames reaches 10, which
				// reports 0.1 and yields.
				int percentagePerc = (numFrames * 10 / frames.FramesWritten + 1) * (int)frames.FramesWritten / 10;
				if (++numFrames >= percentagePerc)
				{
					float frac = numFrames / (float)(frames.FramesWritten);
					progressCallback(frac, false);
					yield return 0;
				}
			}
			encoder.Finish();

			// DrainEncoder returns true while output is still pending and false once the
			// end-of-stream buffer is written, so this yields until the muxer has every sample.
			while (encoder.DrainEncoder())
			{
				progressCallback(1f, false);
				yield return 0;
			}

			encoder.Cleanup();

			// The write left the frames at their end, so the preview enters its between-loops
			// state and rewinds after one second.
			nextPreviewFrameTime = -1;
			previewTime = 1;

			writingFile = false;
			// The path is published only after the encoder and muxer have been released.
			this.path = path;
			progressCallback(1f, true);
		}

		public override void GeneratePreview()
		{
			// Playing frames here would move the playback position and viewport that the write
			// task is using.
			if (writingFile)
			{
				throw new System.Exception("Can't call GeneratePreview while WriteFile is working!");
			}

			int renderWidth = size.X, renderHeight = size.Y;
			Toolbox.CapDimensions(256, ref renderWidth, ref renderHeight);
			preview = new RenderTexture(renderWidth, renderHeight);

			frames.Rewind(0);
			previewTime = 0;
			RenderNextFrameToPreview();
		}

		public override void UpdatePreview(float delta)
		{
			if (preview == null || writingFile)
			{
				return;  // not ready yet, still writing the .mp4 file
			}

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

			// previewTime is in seconds and frame times are in milliseconds: with the next frame
			// at 33 ms, an update that brings previewTime to 0.04 s (40 ms) draws it. At most one
			// frame is drawn per update.
			if ((long)(previewTime * 1000) >= nextPreviewFrameTime)
			{
				RenderNextFrameToPreview();
			}
		}

		void RenderNextFrameToPreview()
		{
			frames.OverrideDefaultViewport = new WindowRect(0, 0, preview.ImageSize.Width, preview.ImageSize.Height);
			// Makes Lime's context current before drawing into the texture.
			AndroidVideoRecordingToolbox.RestoreDefaultContext();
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
}
