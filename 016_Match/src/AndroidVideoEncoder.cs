/*
 * Encodes frames drawn with OpenGL ES into H.264 and writes them, with an optional AAC track made
 * from 16-bit stereo 44100 Hz PCM, into an mp4 through MediaMuxer. The constructor sets up the
 * codec, an EGL window surface over its input surface and a context shared with the current one,
 * but leaves the muxer unstarted. Callers wrap each frame's drawing in BeginFrame and EndFrame and
 * call DrainEncoder between frames. When the codec first reports its output format, DrainEncoder
 * adds the video track, encodes all of the audio and starts the muxer. Finish, a drain until it
 * returns false, and Cleanup complete the file.
 */
using System;

using Lime;

using Android.Media;
using Android.Views;
using Android.Opengl;

namespace Match
{
	class AndroidVideoEncoder
	{
		int width;
		int height;

		MediaCodec encoder;
		MediaFormat format;
		Surface inputSurface;

		EGLDisplay display;
		EGLSurface windowSurface;
		EGLContext context;

		MediaMuxer muxer;
		MediaCodec.BufferInfo bufferInfo;
		int trackIndex;

		System.IO.Stream pcmData;
		bool sentEndOfStream = false;

		public AndroidVideoEncoder(string path, int width, int height, int frameRate, System.IO.Stream pcmData)
		{
			this.width = width;
			this.height = height;
			this.pcmData = pcmData;

			// Bits per second at a tenth of a bit per pixel per frame; the long cast keeps the
			// product from overflowing, so 1024 x 726 at 30 fps gives 2230272.
			int bitRate = (int)((long)width * height * frameRate / 10);

			format = MediaFormat.CreateVideoFormat("video/avc", width, height);
			// Surface color format means the input comes from the surface created below, not from
			// byte buffers.
			format.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
			format.SetInteger(MediaFormat.KeyBitRate, bitRate);
			format.SetInteger(MediaFormat.KeyFrameRate, frameRate);
			// Asks for a key frame every 10 seconds.
			format.SetInteger(MediaFormat.KeyIFrameInterval, 10);

			encoder = MediaCodec.CreateEncoderByType("video/avc");
			encoder.Configure(format, null, null, MediaCodecConfigFlags.Encode);
			// Must be created after Configure and before Start.
			inputSurface = encoder.CreateInputSurface();

			// initialize EGL

			display = EGL14.EglGetDisplay(EGL14.EglDefaultDisplay);
			if (display == null || display == EGL14.EglNoDisplay)
			{
				throw new System.Exception(string.Format("EglGetDisplay failed with error {0}", EGL14.EglGetError()));
			}

			EGLConfig[] configs = new EGLConfig[1];
			int[] numConfigs = new int[1];
			// Requests an RGBA8888 OpenGL ES 2 config flagged as recordable, so that its surface
			// can feed the video encoder.
			int[] attributeList = new int[] {
				EGL14.EglRedSize, 8,
				EGL14.EglGreenSize, 8,
				EGL14.EglBlueSize, 8,
				EGL14.EglAlphaSize, 8,
				EGL14.EglRenderableType, EGL14.EglOpenglEs2Bit,
				0x3142, 1, // EGL_RECORDABLE_ANDROID
				EGL14.EglNone
			};

			if (!EGL14.EglChooseConfig(display, attributeList, 0, configs, 0, configs.Length, numConfigs, 0))
			{
				throw new System.Exception(string.Format("EglChooseConfig failed with error {0}", EGL14.EglGetError()));
			}

			windowSurface = EGL14.EglCreateWindowSurface(display, configs[0], inputSurface, new int[] { EGL14.EglNone }, 0);
			if (windowSurface == null || windowSurface == EGL14.EglNoSurface)
			{
				throw new System.Exception(string.Format("EglCreateWindowSurface failed with error {0}", EGL14.EglGetError()));
			}

			// The new context shares objects with the context current on this thread, so textures
			// made by the normal renderer stay usable while drawing to the encoder surface;
			// construction therefore needs a current context.
			EGLContext current = EGL14.EglGetCurrentContext();
			if (current == null || current == EGL14.EglNoContext)
			{
				throw new System.Exception(string.Format("EglGetCurrentContext failed with error {0}", EGL14.EglGetError()));
			}
			int[] ctxAttrib = {
				0x3098, 2, // EGL_CONTEXT_CLIENT_VERSION
				EGL14.EglNone
			};
			context = EGL14.EglCreateContext(display, configs[0], current, ctxAttrib, 0);
			if (context == null || context == EGL14.EglNoContext)
			{
				throw new System.Exception(string.Format("EglCreateContext failed with error {0}", EGL14.EglGetError()));
			}

			encoder.Start();

			// The muxer is not started here because tracks can only be added before Start; that
			// happens once the encoder reports its output format.
			muxer = new MediaMuxer(path, MuxerOutputType.Mpeg4);
			bufferInfo = new MediaCodec.BufferInfo();
			// Stays -1 until the format arrives; encoded data seen before that is released without
			// being written.
			trackIndex = -1;
		}

		public void Finish()
		{
			if (!sentEndOfStream)
			{
				encoder.SignalEndOfInputStream();
				sentEndOfStream = true;
			}
		}

		/// <summary>
		/// Loops until no output arrives within the timeout, returning true, or until the
		/// end-of-stream buffer is handed over, returning false; each buffer in between is either
		/// written or dropped, and then released.
		/// </summary>
		public bool DrainEncoder(long timeoutUs = 1000)
		{
			while (true)
			{
				int outputIdx = encoder.DequeueOutputBuffer(bufferInfo, timeoutUs);

				if (outputIdx == (int)MediaCodecInfoState.TryAgainLater)
				{
					// No output available
					return true;
				}
				else if (outputIdx == (int)MediaCodecInfoState.OutputBuffersChanged)
				{
					// should not happen
					Logger.Write("Encoder status is OutputBuffersChanged (should not happen)");
				}
				else if (outputIdx == (int)MediaCodecInfoState.OutputFormatChanged)
				{
					// Subsequent data will conform to the new format.
					format = encoder.OutputFormat;

					// now that we have the Magic Goodies, start the muxer
					trackIndex = muxer.AddTrack(format);

					// The audio is encoded in full here, before the muxer starts, because every
					// track must be added before Start.
					if (pcmData != null)
					{
						AddAudioTrack();
					}
					else
					{
						muxer.Start();
					}
				}
				else if (outputIdx < 0)
				{
					Logger.Write("Unexpected encoder status: {0}", outputIdx);
				}
				else
				{
					// pass encoded data to the MediaMuxer

					var outputData = encoder.GetOutputBuffer(outputIdx);

					if (((int)bufferInfo.Flags & (int)MediaCodecBufferFlags.CodecConfig) != 0)
					{
						// Codec config info.  Only expected on first packet.
						bufferInfo.Size = 0;
					}

					// Zeroing the size above keeps codec config data out of the samples, since the
					// muxer takes it from the track format; position and limit then select exactly
					// this sample's bytes.
					if (bufferInfo.Size != 0 && trackIndex != -1)
					{
						outputData.Position(bufferInfo.Offset);
						outputData.Limit(bufferInfo.Offset + bufferInfo.Size);
						muxer.WriteSampleData(trackIndex, outputData, bufferInfo);
					}

					// Every dequeued buffer goes back to the codec, whether or not it was written.
					encoder.ReleaseOutputBuffer(outputIdx, false);

					if (((int)bufferInfo.Flags & (int)MediaCodecBufferFlags.EndOfStream) != 0)
					{
						break;
					}
				}
			}
			return false;
		}

		public void BeginFrame()
		{
			// Makes the encoder surface current, so everything drawn until EndFrame becomes the
			// next video frame.
			if (!EGL14.EglMakeCurrent(display, windowSurface, windowSurface, context))
			{
				throw new System.Exception(string.Format("EglMakeCurrent failed with error {0}", EGL14.EglGetError()));
			}
		}

		public void EndFrame(long presentationTime)
		{
			// A failed timestamp is only logged; the frame is still submitted.
			if (!EGLExt.EglPresentationTimeANDROID(display, windowSurface, presentationTime))
			{
				Logger.Write("Warning: EglPresentationTimeANDROID failed");
			}
			// The swap hands the drawn frame to the encoder.
			if (!EGL14.EglSwapBuffers(display, windowSurface))
			{
				throw new System.Exception(string.Format("EglSwapBuffers failed with error {0}", EGL14.EglGetError()));
			}

			// restore Lime's OpenGL context
			AndroidVideoRecordingToolbox.RestoreDefaultContext();
		}

		/// <summary>
		/// Stops and releases the codec, detaches and destroys the EGL surface and context,
		/// releases the input surface, then stops the muxer, which completes the mp4; call it after
		/// the last DrainEncoder.
		/// </summary>
		public void Cleanup()
		{
			encoder.Stop();
			encoder.Release();

			EGL14.EglMakeCurrent(display, EGL14.EglNoSurface, EGL14.EglNoSurface, EGL14.EglNoContext);
			EGL14.EglDestroySurface(display, windowSurface);
			EGL14.EglDestroyContext(display, context);

			inputSurface.Release();

			muxer.Stop();
			muxer.Release();

			// restore Lime's OpenGL context
			AndroidVideoRecordingToolbox.RestoreDefaultContext();
		}

		/// <summary>
		/// Encodes the whole remaining PCM stream to AAC in one blocking loop, filling input
		/// buffers while data remains and writing every output buffer to its own track. The audio
		/// track is added and the muxer started on the first output buffer, using the latest format
		/// seen, so all audio samples are in the file before any video sample.
		/// </summary>
		void AddAudioTrack()
		{
			int audioTrackIndex = -1;

			if (pcmData.Position >= pcmData.Length)
			{
				muxer.Start();
				return;
			}

			// The widely supported 44KHz sampling rate at 16 bit precision has 1411200 bits per second (44100[Hz] * 16[bits] * 2[audio channels]).

			var audioFormat = MediaFormat.CreateAudioFormat(MediaFormat.MimetypeAudioAac, 44100, 2);  // 176400 bytes per second
			audioFormat.SetInteger(MediaFormat.KeyBitRate, 128 * 1024);
			audioFormat.SetInteger(MediaFormat.KeyAacProfile, (int)MediaCodecProfileType.Aacobjectlc);

			var audioEncoder = MediaCodec.CreateEncoderByType(MediaFormat.MimetypeAudioAac);
			audioEncoder.Configure(audioFormat, null, null, MediaCodecConfigFlags.Encode);
			audioEncoder.Start();

			while (true)
			{
				if (pcmData.Position < pcmData.Length)
				{
					int inputBufferIndex = audioEncoder.DequeueInputBuffer(1000);

					if (inputBufferIndex >= 0)
					{
						long bytesPerSecond = 44100 * 16 * 2 / 8;
						// Timestamp from the byte position at 176400 bytes per second: position
						// 352800 gives 2000000 microseconds.
						long currentTimeUs = pcmData.Position * 1000000 / bytesPerSecond;

						var buffer = audioEncoder.GetInputBuffer(inputBufferIndex);
						buffer.Clear();

						// Fills at most one codec buffer; the last chunk is whatever data remains.
						int size = Math.Min(buffer.Capacity(), (int)(pcmData.Length - pcmData.Position));
						byte[] data = new byte[size];
						pcmData.Read(data, 0, size);
						buffer.Put(data);

						MediaCodecBufferFlags flags = 0;
						// End of stream is flagged on the last data chunk itself, so no empty
						// final buffer is queued. An empty stream starts the muxer without an
						// audio track and never enters this loop.
						if (pcmData.Position >= pcmData.Length)
						{
							flags = MediaCodecBufferFlags.EndOfStream;
						}
						audioEncoder.QueueInputBuffer(inputBufferIndex, 0, size, currentTimeUs, flags);
					}
				}

				var bufferInfo = new MediaCodec.BufferInfo();

				var outputBufferIndex = audioEncoder.DequeueOutputBuffer(bufferInfo, 1000);

				if (outputBufferIndex == (int)MediaCodecInfoState.TryAgainLater)
				{
					// No output available yet
				}
				else if (outputBufferIndex == (int)MediaCodecInfoState.OutputFormatChanged)
				{
					audioFormat = audioEncoder.OutputFormat;
				}
				else if (outputBufferIndex < 0)
				{
					Logger.Write("Unexpected audio encoder status: {0}", outputBufferIndex);
				}
				else
				{
					if (audioTrackIndex < 0)
					{
						audioTrackIndex = muxer.AddTrack(audioFormat);
						muxer.Start();
					}

					// pass encoded data to the MediaMuxer
					var outputData = audioEncoder.GetOutputBuffer(outputBufferIndex);
					if (bufferInfo.Size != 0)
					{
						muxer.WriteSampleData(audioTrackIndex, outputData, bufferInfo);
					}
					audioEncoder.ReleaseOutputBuffer(outputBufferIndex, false);

					// The loop ends once the chunk flagged as end of stream comes back out of the
					// encoder.
					if (((int)bufferInfo.Flags & (int)MediaCodecBufferFlags.EndOfStream) != 0)
					{
						break;
					}
				}
			}

			audioEncoder.Stop();
			audioEncoder.Release();
		}

		/// <summary>
		/// Joins the file name onto the Movies directory of public external storage.
		/// </summary>
		public static string PathInMediaFolder(string file)
		{
			return Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryMovies).ToString() + "/" + file;
		}
	}
}
