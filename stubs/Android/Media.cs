// Stand-in for Mono.Android's media and EGL classes (Android.Media, Android.Opengl, Java.Nio) that the game's
// video recorder calls: there is no codec, muxer or EGL display here, so no codec is made, EGL calls fail
// (answer false or null) and the recorder reports the failure.
using System;
using Android.Views;

namespace Android.Media
{
	[Flags]
	public enum MediaCodecBufferFlags
	{
		CodecConfig = 2,
		EndOfStream = 4,
	}

	public enum MediaCodecConfigFlags
	{
		Encode = 1,
	}

	public enum MediaCodecCapabilities
	{
		Formatsurface = 0x7f000789,
	}

	public enum MediaCodecProfileType
	{
		Aacobjectlc = 2,
	}

	public enum MediaCodecInfoState
	{
		OutputBuffersChanged = -3,
		OutputFormatChanged = -2,
		TryAgainLater = -1,
	}

	public enum MuxerOutputType
	{
		Mpeg4,
	}

	public sealed class MediaFormat : Java.Lang.Object
	{
		public const string MimetypeVideoAvc = "video/avc";
		public const string MimetypeAudioAac = "audio/mp4a-latm";
		public const string KeyAacProfile = "aac-profile";
		public const string KeyBitRate = "bitrate";
		public const string KeyColorFormat = "color-format";
		public const string KeyFrameRate = "frame-rate";
		public const string KeyIFrameInterval = "i-frame-interval";
		public static MediaFormat CreateVideoFormat (string mime, int width, int height) => new MediaFormat ();
		public static MediaFormat CreateAudioFormat (string mime, int sampleRate, int channelCount) => new MediaFormat ();
		public void SetInteger (string name, int value) { }
	}

	// No encoder is found for any type: no codec is made.
	public sealed class MediaCodec : Java.Lang.Object
	{
		public const int InfoOutputBuffersChanged = -3;
		public const int InfoOutputFormatChanged = -2;
		public const int InfoTryAgainLater = -1;

		public sealed class BufferInfo : Java.Lang.Object
		{
			public MediaCodecBufferFlags Flags;
			public int Offset;
			public int Size;
		}

		MediaCodec () { }
		/// <summary>
		/// Always null here. Android's createEncoderByType never returns null: it throws an
		/// IOException when no codec can be made.
		/// </summary>
		public static MediaCodec CreateEncoderByType (string type) => null;
		public MediaFormat OutputFormat => null;
		public void Configure (MediaFormat format, Surface surface, MediaCrypto crypto, MediaCodecConfigFlags flags) { }
		public Surface CreateInputSurface () => null;
		public void Start () { }
		public void Stop () { }
		public void Release () { }
		public void SignalEndOfInputStream () { }
		public int DequeueInputBuffer (long timeoutUs) => InfoTryAgainLater;
		public int DequeueOutputBuffer (BufferInfo info, long timeoutUs) => InfoTryAgainLater;
		public Java.Nio.ByteBuffer GetInputBuffer (int index) => null;
		public Java.Nio.ByteBuffer GetOutputBuffer (int index) => null;
		public void QueueInputBuffer (int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags) { }
		public void ReleaseOutputBuffer (int index, bool render) { }
	}

	public sealed class MediaCrypto : Java.Lang.Object { }

	public sealed class MediaMuxer : Java.Lang.Object
	{
		public MediaMuxer (string path, MuxerOutputType format) { }
		/// <summary>
		/// Always -1. Android's addTrack returns an index of zero or more, or throws.
		/// </summary>
		public int AddTrack (MediaFormat format) => -1;
		public void Start () { }
		public void Stop () { }
		public void Release () { }
		public void WriteSampleData (int trackIndex, Java.Nio.ByteBuffer byteBuf, MediaCodec.BufferInfo bufferInfo) { }
	}
}

namespace Android.Opengl
{
	public class EGLConfig : Java.Lang.Object { }
	public class EGLContext : Java.Lang.Object { }
	public class EGLDisplay : Java.Lang.Object { }
	public class EGLSurface : Java.Lang.Object { }

	public static class EGL14
	{
		public const int EglAlphaSize = 0x3021;
		public const int EglBlueSize = 0x3022;
		public const int EglGreenSize = 0x3023;
		public const int EglRedSize = 0x3024;
		public const int EglNone = 0x3038;
		public const int EglRenderableType = 0x3040;
		public const int EglContextClientVersion = 0x3098;
		public const int EglOpenglEs2Bit = 4;
		public const int EglDefaultDisplay = 0;
		public static EGLContext EglNoContext => null;
		public static EGLDisplay EglNoDisplay => null;
		public static EGLSurface EglNoSurface => null;
		/// <summary>
		/// Answers 0, which is not EGL_SUCCESS (0x3000), the value the real eglGetError gives when
		/// no error is pending. A comparison with EGL_SUCCESS therefore fails.
		/// </summary>
		public static int EglGetError () => 0;
		public static EGLDisplay EglGetDisplay (int displayId) => null;
		public static EGLContext EglGetCurrentContext () => null;
		public static bool EglChooseConfig (EGLDisplay dpy, int[] attribList, int attribListOffset, EGLConfig[] configs, int configsOffset, int configSize, int[] numConfig, int numConfigOffset) => false;
		public static EGLSurface EglCreateWindowSurface (EGLDisplay dpy, EGLConfig config, Java.Lang.Object win, int[] attribList, int offset) => null;
		public static EGLContext EglCreateContext (EGLDisplay dpy, EGLConfig config, EGLContext shareContext, int[] attribList, int offset) => null;
		public static bool EglMakeCurrent (EGLDisplay dpy, EGLSurface draw, EGLSurface read, EGLContext ctx) => false;
		public static bool EglSwapBuffers (EGLDisplay dpy, EGLSurface surface) => false;
		public static bool EglDestroySurface (EGLDisplay dpy, EGLSurface surface) => false;
		public static bool EglDestroyContext (EGLDisplay dpy, EGLContext ctx) => false;
	}

	public static class EGLExt
	{
		public static bool EglPresentationTimeANDROID (EGLDisplay dpy, EGLSurface sur, long time) => false;
	}
}

namespace Java.Nio
{
	public abstract class Buffer : Java.Lang.Object
	{
		public int Capacity () => 0;
		public Buffer Clear () => this;
		public Buffer Limit (int newLimit) => this;
		public Buffer Position (int newPosition) => this;
	}

	public abstract class ByteBuffer : Buffer
	{
		public ByteBuffer Put (byte[] src) => this;
	}
}

namespace Android.Views
{
	public sealed class Surface : Java.Lang.Object
	{
		public void Release () { }
	}
}
