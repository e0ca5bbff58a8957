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
		string path;
		ITexture preview;
		double duration;

		public string Path { get { return path; } }
		public double Duration { get { return duration; } }
		public ITexture Preview { get { return preview; } }

		/// <summary>
		/// Empty until something assigns it.
		/// </summary>
		public Rectangle PreviewArea = Rectangle.Empty;
	}
}
