using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class RecordedVideo
	{
		FrameRecorder frames;
		WaveFile audio;
		IntVector2 size;
		bool writingFile;
		double previewTime;
		long nextPreviewFrameTime;
		protected string path;
		protected ITexture preview;
		double duration;

		public string Path { get { return path; } }
		public double Duration { get { return duration; } }
		public ITexture Preview { get { return preview; } }

		/// <summary>
		/// Empty until something assigns it.
		/// </summary>
		public Rectangle PreviewArea = Rectangle.Empty;

		public RecordedVideo(double duration, FrameRecorder frames, WaveFile audio, IntVector2 size)
		{
			this.duration = duration;
			this.frames = frames;
			this.audio = audio;
			this.size = size;
		}

		/// <summary>A texture of the video's size, on which UpdatePreview plays the frames from the start.</summary>
		public virtual void GeneratePreview()
		{
			preview = new RenderTexture(size.X, size.Y);
			RewindPreview();
		}

		/// <summary>Plays the frames due by the preview's time (in milliseconds), and starts over after the last.</summary>
		public virtual void UpdatePreview(float delta)
		{
			previewTime += delta * 1000;
			while (nextPreviewFrameTime >= 0 && nextPreviewFrameTime <= previewTime) {
				frames.PlayFrame();
				nextPreviewFrameTime = frames.ReadPresentationTime();
			}
			if (nextPreviewFrameTime < 0) {
				RewindPreview();
			}
		}

		void RewindPreview()
		{
			previewTime = 0;
			frames.Rewind(0);
			nextPreviewFrameTime = frames.ReadPresentationTime();
		}

		/// <summary>Encodes the frames with the sound into an mp4 file, whose path Path then gives; nothing while a write runs.</summary>
		public IEnumerator<object> WriteFile(string description)
		{
			if (writingFile)
				yield break;
			writingFile = true;
			var encoder = new VideoEncoder(size.X, size.Y, audio);
			var failed = !encoder.Start();
			if (!failed) {
				frames.Rewind(0);
				for (var time = frames.ReadPresentationTime(); time >= 0 && !failed; time = frames.ReadPresentationTime()) {
					encoder.BeginFrame();
					frames.PlayFrame();
					yield return encoder.EndFrame(time, () => failed = true);
				}
				foreach (var _ in encoder.Finish())
					yield return null;
			}
			path = failed ? null : encoder.Path;
			writingFile = false;
		}
	}
}
