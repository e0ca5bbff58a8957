/*
 * Captures every audio buffer the platform audio system fills between Start and Finish, and mixes
 * them into a WaveFile. The fill callback copies each buffer's 16-bit samples and a stopwatch
 * timestamp into a locked queue. A background task drains that queue and adds each item to the
 * WaveFile at its timestamp. Finish unsubscribes, then its coroutine yields until the task has
 * emptied the queue, after which Result holds the mix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using OpenTK.Audio.OpenAL;
using Lime;

namespace Match
{
	/// <summary>
	/// This thing records audio from ALAudioChannel, using callback.
	/// </summary>
	public class AudioRecorder
	{
		private class QueueItem
		{
			public bool IsMono;
			public double Timestamp;
			public int Id;
			public int Buffer;
			public short[] Data;
			public int Freq;
			public float Volume;
			public float Pitch;
			public float Pan;
		}

		private WaveFile waveFile;
		/// <summary>
		/// Where the last buffer on each channel ended, indexed by channel id, so ids must stay
		/// below 8 for stereo and below 16 for mono.
		/// </summary>
		private double[] stereoTimestamps;
		private double[] monoTimestamps;
		private Stopwatch stopwatch;
		private Queue<QueueItem> queue;
		private bool stopRequested;
		private bool processing;

		public WaveFile Result { get { return waveFile; } }

		public void Start (Stopwatch stopwatch)
		{
			queue = new Queue<QueueItem> ();
			this.stopwatch = stopwatch;
			waveFile = new WaveFile ();
			stereoTimestamps = new double[8];
			monoTimestamps = new double[16];
			PlatformAudioSystem.OnFillBuffer += AudioChannel_OnFillBuffer;
			stopRequested = false;
			processing = true;
			// The queue is a plain Queue shared between the callback thread and this worker, and
			// is locked on every access.
			Task.Run (() => {
				try {
					while (true) {
						QueueItem item = null;
						lock (queue) {
							if (queue.Count > 0)
								item = queue.Dequeue ();
						}
						// The task stops only once the queue is empty after a stop request, so
						// buffers queued before Finish unsubscribed are still mixed.
						if (item == null && stopRequested) {
							processing = false;
							return;
						}
						if (item != null) {
							Process (item);
						}
						Thread.Sleep (1);
					}
				} catch (System.Exception e) {
					Lime.Debug.Write ("Audio recorder error: {0}", e);
					processing = false;
				}
			});
		}

		public IEnumerator<object> Finish ()
		{
			PlatformAudioSystem.OnFillBuffer -= AudioChannel_OnFillBuffer;
			stopRequested = true;
			while (processing)
				yield return 0;
		}

		void AudioChannel_OnFillBuffer (int id, int buffer, ALFormat format, IntPtr decodedData, int dataSize, int freq, int sampleCount, int sampleSize, float volume, float pitch, float pan)
		{
			var isMono = format == ALFormat.Mono16;
			var timestamp = stopwatch.Elapsed.TotalSeconds;
			// dataSize is in bytes and each sample takes two, so 4096 bytes become 2048 shorts.
			var data = new short[dataSize / 2];
			Marshal.Copy (decodedData, data, 0, dataSize / 2);
			lock (queue)
			queue.Enqueue (new QueueItem {
				IsMono = isMono,
				Timestamp = timestamp,
				Buffer = buffer,
				Id = id,
				Data = data,
				Freq = freq,
				Volume = volume,
				Pitch = pitch,
				Pan = pan,
			});
		}

		void Process (QueueItem item)
		{
			var timestamps = item.IsMono ? monoTimestamps : stereoTimestamps;
			var prevTimestamp = timestamps [item.Id];
			var timestamp = item.Timestamp;
			// A buffer never starts before the point where the previous one on the same channel
			// ended, which is stored below as that buffer's start plus what AddFromArray returned;
			// the later of the two times is used.
			if (prevTimestamp > timestamp)
				timestamp = prevTimestamp;
			var samplesAdded = waveFile.AddFromArray (item.Data, item.IsMono, item.Freq, timestamp, item.Volume, item.Pitch, item.Pan);
			timestamps [item.Id] = timestamp + samplesAdded;
		}
	}
}
