/*
 * Captures the audio the game plays by hooking PlatformAudioSystem.OnFillBuffer and copying each
 * decoded buffer, with its stopwatch time, into a locked queue. A background task drains the queue
 * and mixes each item into a WaveFile, keeping an end time per source so that one source's buffers
 * follow one another. Start must come first; Finish unhooks the callback and yields until the task
 * has emptied the queue, after which Result holds the mix.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Threading;

using OpenTK.Audio.OpenAL;

using Lime;

namespace Match
{
	class OpenALRecorder
	{
		WaveFile waveFile;
		/// <summary>
		/// End time in seconds of the audio already mixed for each source id; ids must stay below 8
		/// for stereo and below 16 for mono, or indexing throws.
		/// </summary>
		double[] stereoTimestamps;
		double[] monoTimestamps;
		Stopwatch stopwatch;
		bool stopRequested;
		bool processing;
		Queue<QueueItem> queue;
		public WaveFile Result { get { return waveFile;} }

		public void Start(Stopwatch stopwatch)
		{
			queue = new Queue<QueueItem>();
			this.stopwatch = stopwatch;
			waveFile = new WaveFile();
			stereoTimestamps = new double[8];
			monoTimestamps = new double[16];

			PlatformAudioSystem.OnFillBuffer += AudioChannel_OnFillBuffer;

			stopRequested = false;
			processing = true;

			// Polls once a millisecond and stops only when a stop has been requested and the queue
			// is empty.
			System.Threading.Tasks.Task.Run(() => {
				while (true)
				{
					if (queue.Count == 0 && stopRequested)
					{
						// nothing more to pull
						processing = false;
						return;
					}
					QueueItem item = null;
					lock (queue)
					{
						if (queue.Count > 0)
							item = queue.Dequeue();
					}
					if (item != null)
						Process(item);
					System.Threading.Thread.Sleep(1);
				}
			});
		}

		public IEnumerator<object> Finish()
		{
			PlatformAudioSystem.OnFillBuffer -= AudioChannel_OnFillBuffer;

			// indicate no more data coming in
			stopRequested = true;
			// wait until the queue is empty
			while (processing)
			{
				yield return 0;
			}
		}

		void AudioChannel_OnFillBuffer(int id, int buffer, OpenTK.Audio.OpenAL.ALFormat format, IntPtr decodedData, int dataSize, int freq, int sampleCount, int sampleSize, float volume, float pitch, float pan)
		{
			bool isMono = format == ALFormat.Mono16;
			double timestamp = stopwatch.Elapsed.TotalSeconds;

			// Copies the samples into a managed array so that the queue item owns them.
			short[] data = new short[dataSize / sizeof(short)];
			Marshal.Copy(decodedData, data, 0, dataSize / sizeof(short));

			lock (queue)
			queue.Enqueue(new QueueItem
			{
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

		void Process(QueueItem item)
		{
			var tss = item.IsMono ? monoTimestamps : stereoTimestamps;
			var prevTime = tss[item.Id];
			var currTime = item.Timestamp;
			// Buffers from one source are placed back to back: if a buffer arrives at 2.0 s but
			// the previous one on that id ends at 2.05 s, it is placed at 2.05 s, and the stored
			// end becomes that time plus the length AddFromArray returns.
			if (prevTime > currTime)
				currTime = prevTime;

			var added = waveFile.AddFromArray(
				item.Data, item.IsMono, item.Freq, currTime, item.Volume, item.Pitch, item.Pan);
			tss[item.Id] = currTime + added;
		}

		class QueueItem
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
	}
}
