using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Lime;
using static Lime.Mathf;

namespace Match
{
	/// <summary>
	/// Mixes clips into one interleaved 16-bit stereo track at 44100 Hz; samples are stored left,
	/// right, left, right in a growing list.
	/// </summary>
	public class WaveFile
	{
		/// <summary>
		/// Scratch buffers are static and shared by every instance, so two mixes running at once
		/// would overwrite each other's samples.
		/// </summary>
		private static short[] buffer = new short[44100];
		private static short[] processingBuffer = new short[44100];
		private WaveHeader header;
		private WaveFormatChunk format;
		private WaveDataChunk data;

		/// <summary>
		/// Длительность в секундах
		/// </summary>
		public double Duration => (double)data.ChunkData.Count / (format.SamplesPerSec * format.Channels);

		/// <summary>
		/// Data chunk size in bytes: 1000 samples at 16 bits give 2000.
		/// </summary>
		private uint chunkSize => (uint)(data.ChunkData.Count * (format.BitsPerSample / 8));

		/// <summary>
		/// Создать буфер и заполнить его нулями, если размер буфера меньше size
		/// </summary>
		/// <returns>Созданный буфер</returns>
		private static short[] CreateBuffer(int size)
		{
			// Grows only; a larger buffer from an earlier clip is reused, so its tail past size
			// still holds old samples.
			if (buffer.Length < size) {
				buffer = new short[size];
			}
			return buffer;
		}

		private static short[] CreateProcessingBuffer(int size)
		{
			if (processingBuffer.Length < size) {
				processingBuffer = new short[size];
			}
			return processingBuffer;
		}

		/// <summary>
		/// After a step writes its output into the processing buffer, the swap makes that output
		/// the current buffer for the next step.
		/// </summary>
		private static void SwapBuffers()
		{
			var t = processingBuffer;
			processingBuffer = buffer;
			buffer = t;
		}

		public WaveFile()
		{
			header = new WaveHeader();
			format = new WaveFormatChunk();
			data = new WaveDataChunk();
		}

		/// <summary>
		/// Заполняет структуру до указанного момента времени нулями
		/// </summary>
		public void FillWithEmpty(double toTimestamp)
		{
			// Pads with silence so the track reaches the timestamp's frame; 0.5 s at 44100 Hz stereo
			// needs 44100 samples. Nothing is removed when the track is already longer.
			long samples = (long)(format.SamplesPerSec * toTimestamp) * format.Channels - data.ChunkData.Count;
			if (samples > 0) {
				short[] emptySamples = new short[samples];
				AddSamples(emptySamples);
			}
		}

		/// <summary>
		/// Добавляет сэмплы в конец
		/// </summary>
		public void AddSamples(short[] samples)
		{
			data.ChunkData.AddRange(samples);
		}

		/// <summary>
		/// Суммирование двух звуков
		/// </summary>
		/// <param name="length">Длина фрагмента в буфере в сэмплах</param>
		/// <param name="timestamp">Временная метка фрагмента в секундах</param>
		/// <returns>Длина фрагмента в секундах</returns>
		private double AddSamples(int length, double timestamp)
		{
			// Mixes the first length samples of the current buffer into the track from the
			// timestamp's frame on, adding where the track already has data and appending the rest.
			long startPosition = (long)(format.SamplesPerSec * timestamp) * format.Channels;
			int size = data.ChunkData.Count;
			for (int i = 0; i < length; i++) {
				if (startPosition + i >= size) {
					short[] array = new short[length - i];
					int bsize = sizeof(short);
					System.Buffer.BlockCopy(buffer, i * bsize, array, 0, (length - i) * bsize);
					AddSamples(array);
					break;
				} else {
					int mix = data.ChunkData[(int)(startPosition + i)] + buffer[i];
					// Clamping keeps loud overlaps at full scale instead of letting them wrap
					// around to the opposite sign.
					mix = Mathf.Clamp(mix, short.MinValue, short.MaxValue);
					data.ChunkData[(int)(startPosition + i)] = (short)((mix));
				}
			}
			// Returns the length as seconds of stereo output: 88200 samples give 1.0.
			return (double)length / (format.SamplesPerSec * format.Channels);
		}

		/// <summary>
		///  Наибольший общий делитель (алгоритм А. Штейна)
		/// </summary>
		private static uint BinaryGCD(uint u, uint v)
		{
			// Both zero gives 0; callers dividing by the result must not pass two zero rates.
			int shift;
			if (u == 0) return v;
			if (v == 0) return u;
			for (shift = 0; ((u | v) & 1) == 0; ++shift) {
				u >>= 1;
				v >>= 1;
			}
			while ((u & 1) == 0) u >>= 1;
			do {
				while ((v & 1) == 0) v >>= 1;
				if (u > v) {
					uint t = v;
					v = u;
					u = t;
				}
				v = v - u;
			} while (v != 0);
			// The common factors of two removed at the start are restored here.
			return u << shift;
		}

		public double AddFromArray(short[] data, bool mono, int freq, double timestamp, float volume, float pitch, float pan)
		{
			// The samples are copied into the scratch buffer, so the caller's array stays as it was.
			CreateBuffer(data.Length);
			Array.Copy(data, buffer, data.Length);
			return ProcessBuffer(data.Length, mono, freq, timestamp, volume, pitch, pan);
		}

		/// <summary>
		/// Добавить звук в файл
		/// </summary>
		/// <param name="dataPointer">Указатель на начало данных</param>
		/// <param name="length">Длина фрагмента в сэмплах</param> 
		/// <param name="mono">Моно файл?</param>
		/// <param name="freq">Частота</param>
		/// <param name="timestamp">Временная метка в секундах</param>
		/// <param name="volume">Громкость</param>
		/// <param name="pitch">Высота</param>
		/// <param name="pan">Сдвиг влево-вправо</param>
		/// <returns>Длина фрагмента в секундах</returns>
		public double AddFromMemory(IntPtr dataPointer, int length, bool mono, int freq, double timestamp, float volume, float pitch, float pan)
		{
			CreateBuffer(length);
			Marshal.Copy(dataPointer, buffer, 0, length);
			return ProcessBuffer(length, mono, freq, timestamp, volume, pitch, pan);
		}

		/// <summary>
		/// Обработка семпла
		/// </summary>
		/// <param name="length">Длина фрагмента в сэмплах</param> 
		/// <param name="mono">Моно файл?</param>
		/// <param name="freq">Частота</param>
		/// <param name="timestamp">Временная метка в секундах</param>
		/// <param name="volume">Громкость</param>
		/// <param name="pitch">Высота</param>
		/// <param name="pan">Сдвиг влево-вправо</param>
		/// <returns>Длина фрагмента в секундах</returns>
		private double ProcessBuffer(int length, bool mono, int freq, double timestamp, float volume, float pitch, float pan)
		{
			// Silence is padded first so the mix start index is never past the end of the track.
			FillWithEmpty(timestamp);
			// Order matters: volume and pitch work on source samples, resampling then changes the
			// count, and stereo doubling comes last, when every sample is final.
			if (Abs(volume - 1.0f) > 0.001) {
				length = Volume(length, volume);
			}
			if (Abs(pitch - 1.0f) > 0.001) {
				length = Scratch(length, pitch, mono ? 1 : 2);
			}
			if (freq != format.SamplesPerSec) {
				length = Resample(length, freq, mono ? 1 : 2);
			}
			if (mono) {
				length = ConvertToStereo(length);
			}
			return AddSamples(length, timestamp);
		}

		/// <summary>
		/// Применить к фрагменту громкость
		/// </summary>
		/// <param name="length">Длина фрагмента в сэмплах</param>
		/// <param name="volume">Громкость</param>
		/// <returns>Длина фрагмента в сэмплах</returns>
		private int Volume(int length, float volume)
		{
			for (int i = 0; i < length; i++) {
				buffer[i] = (short)(buffer[i] * volume);
			}
			return length;
		}

		/// <summary>
		/// Высота звука
		/// </summary>
		/// <param name="length">Длина фрагмента в сэмплах</param>
		/// <param name="pitch">Высота</param>
		/// <param name="channels">Channels interleaved in each frame</param>
		/// <returns>Длина фрагмента в сэмплах</returns>
		private int Scratch(int length, float pitch, int channels)
		{
			// Pitch 0.5 writes twice the frames it reads. A double start adds the float pitch
			// without rounding, so the count stays within frames / pitch + 1.
			short[] processingBuffer = CreateProcessingBuffer(((int)(length / channels / pitch) + 1) * channels);
			int index = 0;
			double start;
			// Steps through the source frames by pitch with linear interpolation between
			// neighbouring frames, channel by channel; pitch 2 reads every second frame.
			for (start = 0; start < length / channels - 1; start += pitch) {
				int istart = (int)start;
				double fraction = start - istart;
				for (int c = istart * channels; c < (istart + 1) * channels; c++) {
					processingBuffer[index++] = (short)(buffer[c] + (buffer[c + channels] - buffer[c]) * (fraction));
				}
			}
			SwapBuffers();
			return index;
		}

		/// <summary>
		/// Изменение частоты
		/// </summary>
		/// <param name="length">Длина фрагмента в сэмплах</param> 
		/// <param name="freq">Частота</param>
		/// <param name="channels">Channels interleaved in each frame</param>
		/// <returns>Длина фрагмента в сэмплах</returns>
		private int Resample(int length, int freq, int channels)
		{
			// Upsamples by target/gcd and then keeps every (source/gcd)-th sample: 22050 to 44100
			// gives gcd 22050, interm 2 and reduced 1.
			uint gcd = BinaryGCD((uint)freq, format.SamplesPerSec);
			uint interm = format.SamplesPerSec / gcd; // intermediate sampling rate
			long reduced = freq / gcd; // reduced source rate
			short[] processingBuffer = CreateProcessingBuffer((int)(length * interm));
			// Works on whole frames: a sample's neighbour is the same channel's sample in the
			// next frame, channels slots on.
			for (int pos = 0; pos < length - channels; pos++) {
				int intermPos = (int)(interm * (pos - pos % channels)) + pos % channels;
				processingBuffer[intermPos] = buffer[pos];
				//Linear interpolation 
				for (int k = 1; k < interm; k++) {
					double fraction = (double)k / interm;
					processingBuffer[intermPos + k * channels] = (short)((1 - fraction) * buffer[pos] + fraction * buffer[pos + channels]);
				}
			}
			// The last frame has no neighbour to interpolate toward, so it is copied directly
			// into each of its interm slots.
			for (int k = 0; k < interm * channels; k++) {
				processingBuffer[(int)((length - channels) * interm) + k] = buffer[length - channels + k % channels];
			}
			// Example: 1000 samples from 22050 Hz give 2000 at 44100 Hz; whole frames are kept.
			int resampledLength = (int)(length / channels * interm / reduced) * channels;
			buffer = CreateBuffer(resampledLength);
			for (int i = 0; i < resampledLength; i++) {
				buffer[i] = processingBuffer[(i - i % channels) * reduced + i % channels];
			}
			return resampledLength;
		}

		/// <summary>
		/// Преобразовать моно в стерео
		/// </summary>
		/// <param name="length">Длина фрагмента в сэмплах</param> 
		/// <returns>Длина фрагмента в сэмплах</returns>
		private int ConvertToStereo(int length)
		{
			int newLength = length * 2;
			short[] processingBuffer = CreateProcessingBuffer(newLength);
			for (int i = 0; i < length; i++) {
				// The mono sample is copied to both the left and the right slot of each frame.
				processingBuffer[2 * i] = processingBuffer[2 * i + 1] = buffer[i];
			}
			SwapBuffers();
			return newLength;
		}

		/// <summary>
		/// Сохранить в WAV файл
		/// </summary>
		public void Save(string filePath)
		{
			using (FileStream stream = new FileStream(filePath, FileMode.Create)) {
				Save(stream);
			}
		}

		/// <summary>
		/// Сохранить в поток
		/// </summary>
		public void Save(Stream stream)
		{
			using (BinaryWriter writer = new BinaryWriter(stream)) {
				writer.Write(header.GroupID.ToCharArray());
				writer.Write(header.FileLength);
				writer.Write(header.RiffType.ToCharArray());
				//header end
				writer.Write(format.ChunkID.ToCharArray());
				writer.Write(format.ChunkSize);
				writer.Write(format.FormatTag);
				writer.Write(format.Channels);
				writer.Write(format.SamplesPerSec);
				writer.Write(format.AvgBytesPerSec);
				writer.Write(format.BlockAlign);
				writer.Write(format.BitsPerSample);
				// format end
				writer.Write(data.ChunkID.ToCharArray());
				writer.Write(chunkSize);
				foreach (var item in data.ChunkData) {
					writer.Write(item);
				}
				// The RIFF size field at offset 4 is patched once the real stream length is known:
				// total length minus the 8-byte RIFF header.
				writer.Seek(4, SeekOrigin.Begin);
				uint fileSize = (uint)writer.BaseStream.Length;
				writer.Write(fileSize - 8);
			}
		}

		public void SavePCM(Stream stream)
		{
			// Writes only the raw sample bytes with no header, and leaves the caller's stream
			// open.
			using (var writer = new BinaryWriterLeavesStreamOpen(stream, Encoding.UTF8)) {
				foreach (var item in data.ChunkData) {
					writer.Write(item);
				}
			}
		}

		public short[] SavePCM()
		{
			return data.ChunkData.ToArray();
		}

		class WaveHeader
		{
			public string GroupID;
			public uint FileLength;
			public string RiffType;

			public WaveHeader()
			{
				FileLength = 0;
				GroupID = "RIFF";
				RiffType = "WAVE";
			}
		}

		class WaveFormatChunk
		{
			public string ChunkID;
			public uint ChunkSize;
			public ushort FormatTag;
			public ushort Channels;
			public uint SamplesPerSec;
			public uint AvgBytesPerSec;
			public ushort BlockAlign;
			public ushort BitsPerSample;

			public WaveFormatChunk()
			{
				ChunkID = "fmt ";
				ChunkSize = 16;
				FormatTag = 1;
				Channels = 2;
				SamplesPerSec = 44100;
				BitsPerSample = 16;
				BlockAlign = (ushort)((Channels * (BitsPerSample / 8)));
				AvgBytesPerSec = SamplesPerSec * BlockAlign;
			}
		}

		class WaveDataChunk
		{
			public string ChunkID;
			public uint ChunkSize;
			public List<short> ChunkData;

			public WaveDataChunk()
			{
				ChunkData = new List<short>();
				ChunkSize = 0;
				ChunkID = "data";
			}

		}
	}
}
