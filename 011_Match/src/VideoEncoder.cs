/*
 * Encodes rendered frames and a recorded sound mix into an MP4 file at a temporary path. The
 * constructor writes the WaveFile as raw PCM into memory. Start sets up an H.264 surface encoder,
 * an EGL window surface on its input and a context shared with the current one, then the muxer.
 * Each frame needs BeginFrame, which drains finished output and makes the recording surface
 * current, then drawing, then EndFrame, which stamps and submits the frame. When the encoder first
 * reports its output format, the video track is added and the whole audio track is encoded before
 * the muxer starts. Finish ends the stream, drains it over several yields and releases everything.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.Media;
using Android.Views;
using Android.Opengl;
using Lime;
using Android.OS;
using Java.Nio;
using Android.Runtime;

namespace Match
{
	class VideoEncoder
	{
		/// <summary>
		/// The EGL_RECORDABLE_ANDROID attribute, requested in the config so its surfaces can feed
		/// the video encoder.
		/// </summary>
		const int EglRecordableAndroid = 0x3142;

		int width;
		int height;
		int frameRate = 30;
		MediaCodec encoder;
		MediaFormat format;
		Surface inputSurface;
		EGLDisplay display;
		EGLSurface windowSurface;
		EGLContext context;
		MediaMuxer muxer;
		MediaCodec.BufferInfo bufferInfo;
		int trackIndex;
		bool sentEndOfStream;
		Stream pcmData;
		string path;
		public string Path { get { return path; } }

		public VideoEncoder(int videoWidth, int videoHeight, WaveFile waveFile)
		{
			var ms = new MemoryBlockStream(65536);
			waveFile.SavePCM(ms);
			ms.Seek(0, SeekOrigin.Begin);
			path = System.IO.Path.ChangeExtension (System.IO.Path.GetTempFileName (), "mp4");
			width = videoWidth;
			height = videoHeight;
			pcmData = ms;
		}

		public bool Start()
		{
			// This is a tenth of a bit per pixel per frame: 720×1280 at 30 fps gives 2,764,800
			// bits per second. The long cast keeps the product from overflowing int.
			var bitRate = (int)((long)width * height * frameRate / 10);
			var mimeType = MediaFormat.MimetypeVideoAvc;

			format = MediaFormat.CreateVideoFormat (mimeType, width, height);
			format.SetInteger (MediaFormat.KeyColorFormat,
				(int)MediaCodecCapabilities.Formatsurface);
			format.SetInteger (MediaFormat.KeyBitRate, bitRate);
			format.SetInteger (MediaFormat.KeyFrameRate, frameRate);
			format.SetInteger (MediaFormat.KeyIFrameInterval, 10);

			encoder = MediaCodec.CreateEncoderByType (mimeType);
			encoder.Configure (format, null, null, MediaCodecConfigFlags.Encode);
			inputSurface = encoder.CreateInputSurface ();

			display = EGL14.EglGetDisplay (EGL14.EglDefaultDisplay);
			if (display == null || display == EGL14.EglNoDisplay)
			{
				Debug.Write ("EglGetDisplay failed with error {0}", EGL14.EglGetError ());
				return false;
			}

			var attribs = new [] {
				EGL14.EglRedSize, 8,
				EGL14.EglGreenSize, 8,
				EGL14.EglBlueSize, 8,
				EGL14.EglAlphaSize, 8,
				EGL14.EglRenderableType, EGL14.EglOpenglEs2Bit,
				EglRecordableAndroid, 1,
				EGL14.EglNone
			};
			var configs = new EGLConfig[1];
			var numConfigs = new int[1];
			if (!EGL14.EglChooseConfig (display, attribs, 0, configs, 0, configs.Length, numConfigs, 0))
			{
				Debug.Write ("EglChooseConfig failed with error {0}", EGL14.EglGetError ());
				return false;
			}
			var config = configs [0];
			windowSurface = EGL14.EglCreateWindowSurface(display, config, inputSurface, new int[]{EGL14.EglNone}, 0);
			if (windowSurface == null || windowSurface == EGL14.EglNoSurface)
			{
				Debug.Write ("EglCreateWindowSurface failed with error {0}", EGL14.EglGetError ());
				return false;
			}
			// The new context shares objects with the context current on this thread, so Start
			// must be called where the game's context is current.
			var sharedContext = EGL14.EglGetCurrentContext ();
			if (sharedContext == null || sharedContext == EGL14.EglNoContext)
			{
				Debug.Write ("EglGetCurrentContext failed with error {0}", EGL14.EglGetError ());
				return false;
			}
			attribs = new [] { EGL14.EglContextClientVersion, 2, EGL14.EglNone };
			context = EGL14.EglCreateContext (display, config, sharedContext, attribs, 0);
			if (context == null || context == EGL14.EglNoContext)
			{
				Debug.Write ("EglCreateContext failed with error {0}", EGL14.EglGetError ());
				return false;
			}
			encoder.Start ();
			muxer = new MediaMuxer(path, MuxerOutputType.Mpeg4);
			bufferInfo = new MediaCodec.BufferInfo ();
			// trackIndex stays -1 until the encoder reports its output format.
			trackIndex = -1;
			return true;
		}

		public IEnumerable<float> Finish()
		{
			if (!sentEndOfStream)
			{
				encoder.SignalEndOfInputStream ();
				sentEndOfStream = true;
			}
			while (DrainEncoder ())
			{
				yield return 1;
			}
			Cleanup ();
		}

		/// <summary>
		/// Returns true when no output is ready within the timeout and false once the end-of-stream
		/// buffer has been written; every output buffer in between goes to the muxer.
		/// </summary>
		bool DrainEncoder (long timeoutUs = 1000)
		{
			while (true) {
				int encoderStatus = encoder.DequeueOutputBuffer(bufferInfo, timeoutUs);
				if (encoderStatus == (int)MediaCodec.InfoTryAgainLater) {
					// no output available yet
					return true;
				} else if (encoderStatus == (int)MediaCodec.InfoOutputBuffersChanged) {
					// not expected for an encoder
					Debug.Write("Encoder status is OutputBuffersChanged (should not happen)");
				} else if (encoderStatus == (int)MediaCodec.InfoOutputFormatChanged) {
					// should happen before receiving buffers, and should only happen once
					format = encoder.OutputFormat;
					// The muxer needs all its tracks before it starts, so the audio track is
					// encoded here in full, and AddAudioTrack starts the muxer.
					trackIndex = muxer.AddTrack(format);
					if (pcmData != null)
					{
						AddAudioTrack ();
					}
					else
					{
						muxer.Start();
					}
				} else if (encoderStatus < 0) {
					Debug.Write("Unexpected encoder status: {0}", encoderStatus);
				} else { // encoderStatus >= 0
					var encodedData = encoder.GetOutputBuffer(encoderStatus);
					if ((bufferInfo.Flags & MediaCodecBufferFlags.CodecConfig) != 0) {
						// The codec config data was pulled out and fed to the muxer when we got
						// the INFO_OUTPUT_FORMAT_CHANGED status.  Ignore it.
						bufferInfo.Size = 0;
					}

					// Buffers that arrive before the track exists are dropped, since trackIndex is
					// still -1.
					if (bufferInfo.Size != 0 && trackIndex >= 0) {
						encodedData.Position (bufferInfo.Offset);
						encodedData.Limit (bufferInfo.Offset + bufferInfo.Size);
						muxer.WriteSampleData (trackIndex, encodedData, bufferInfo);
					}

					encoder.ReleaseOutputBuffer (encoderStatus, false);

					if ((bufferInfo.Flags & MediaCodecBufferFlags.EndOfStream) != 0) {
						break; // out of while
					}
				}
			}
			return false;
		}

		public void BeginFrame()
		{
			// A false result means end of stream came back while frames are still being sent.
			if (!DrainEncoder ())
				Debug.Write ("Error: invalid end of stream received from encoder");
			// Drawing done after this goes to the encoder's input surface.
			if (!EGL14.EglMakeCurrent (display, windowSurface, windowSurface, context))
				throw new System.Exception (string.Format ("EglMakeCurrent failed with error {0}", EGL14.EglGetError ()));
		}

		static string PathInMediaFolder(string file)
		{
			return Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryMovies) + "/" + file;
		}

		public IEnumerator<object> EndFrame(long presentationTime, Action onFail)
		{
			// Frame times arrive in milliseconds and EGL wants nanoseconds: 33 ms becomes
			// 33,000,000 ns.
			presentationTime = presentationTime * 1000000000 / 1000;
			if (!EGLExt.EglPresentationTimeANDROID (display, windowSurface, presentationTime))
			{
				Debug.Write ("Warning: EglPresentationTimeANDROID failed");
				onFail();
			}
			// Swapping buffers hands the drawn frame to the encoder; a failure only calls onFail,
			// leaving the caller to stop the loop.
			if (!EGL14.EglSwapBuffers (display, windowSurface))
			{
				Debug.Write ("EglSwapBuffers failed with error {0}", EGL14.EglGetError ());
				onFail();
			}
			AndroidVideoRecordingToolbox.RestoreDefaultContext ();
			yield return 0;
		}

		/// <summary>
		/// EGL is unbound before its surface and context are destroyed, and the muxer is stopped
		/// last, after the video encoder is released.
		/// </summary>
		void Cleanup()
		{
			encoder.Stop ();
			encoder.Release ();
			EGL14.EglMakeCurrent (display, EGL14.EglNoSurface, EGL14.EglNoSurface, EGL14.EglNoContext);
			EGL14.EglDestroySurface (display, windowSurface);
			EGL14.EglDestroyContext (display, context);
			inputSurface.Release ();
			muxer.Stop ();
			muxer.Release ();
			AndroidVideoRecordingToolbox.RestoreDefaultContext ();
		}

		/// <summary>
		/// The PCM is read as 44.1 kHz 16-bit stereo, so at 176,400 bytes per second a stream
		/// position of 352,800 bytes gives a presentation time of 2,000,000 µs. Input is fed in
		/// chunks up to each buffer's capacity, with end of stream on the last chunk. Output is
		/// drained in the same loop until the end-of-stream buffer arrives.
		/// </summary>
		void AddAudioTrack()
		{
			int audioTrackIndex = -1;
			var sampleRate = 44100;
			var inputChannelCount = 2;
			const long timeoutUs = 1000;
			const string mime = "audio/mp4a-latm";
			var encodeFormat = MediaFormat.CreateAudioFormat(mime, sampleRate, inputChannelCount);
			encodeFormat.SetInteger(MediaFormat.KeyAacProfile, (int)MediaCodecProfileType.Aacobjectlc);
			// 64 × 2048 gives 131,072 bits per second.
			encodeFormat.SetInteger(MediaFormat.KeyBitRate, 64 * 2048);
			var encoder = MediaCodec.CreateEncoderByType(mime);
			encoder.Configure(encodeFormat, null, null, MediaCodecConfigFlags.Encode);
			encoder.Start();

			while (true) {
				if (pcmData.Position < pcmData.Length) {
					var inputBufferIndex = encoder.DequeueInputBuffer(timeoutUs);
					if (inputBufferIndex >= 0) {
						// presentationTimeUs should be monotonic
						// otherwise muxer fail to write
						var bytesPerSecond = sampleRate * inputChannelCount * 2;
						var presentationTime = pcmData.Position * 1000000 / bytesPerSecond;
						var inputBuffer = encoder.GetInputBuffer(inputBufferIndex);
						inputBuffer.Clear();
						var size = Math.Min(inputBuffer.Capacity(), (int)(pcmData.Length - pcmData.Position));
						var buffer = new byte [size];
						pcmData.Read (buffer, 0, size);
						inputBuffer.Put (buffer);
						MediaCodecBufferFlags flags = 0;
						if (pcmData.Position >= pcmData.Length) {
							flags |= MediaCodecBufferFlags.EndOfStream;
						}
						encoder.QueueInputBuffer(inputBufferIndex, 0, size, presentationTime, flags);
					}
				}

				var encodeInfo = new MediaCodec.BufferInfo ();
				var outputBufferIndex = encoder.DequeueOutputBuffer(encodeInfo, timeoutUs);
				if (outputBufferIndex != (int)MediaCodec.InfoTryAgainLater) {
					if (outputBufferIndex == (int)MediaCodec.InfoOutputFormatChanged) {
						encodeFormat = encoder.OutputFormat;
					} else if (outputBufferIndex < 0) {
						Logger.Write ("Unexpected audio encoder status: {0}", outputBufferIndex);
					} else {
						// The first real output buffer adds the audio track and starts the muxer,
						// which already holds the video track. The track uses the format taken
						// from the earlier format-changed status.
						if (audioTrackIndex < 0) {
							audioTrackIndex = muxer.AddTrack (encodeFormat);
							muxer.Start ();
						}
						var encoderOutputBuffer = encoder.GetOutputBuffer (outputBufferIndex);
						if (encodeInfo.Size != 0) {
							muxer.WriteSampleData (audioTrackIndex, encoderOutputBuffer, encodeInfo);
						}
						encoder.ReleaseOutputBuffer (outputBufferIndex, false);
						if ((encodeInfo.Flags & MediaCodecBufferFlags.EndOfStream) != 0) {
							break;
						}
					}
				}
			}

			encoder.Stop();
			encoder.Release();
		}

		public static void Shutdown()
		{
		}
	}
}
