/*
 * Builds a 64-bit XxHash64 digest step by step from typed values: each Add overload turns its
 * value into bytes and appends them, and IHashable types feed their fields in through AddHash.
 * Nullable and reference inputs first append a bool presence flag, so null and a present value
 * hash differently. GetHash reads the current digest without clearing it, so later Add calls keep
 * extending the same stream until Reset is called.
 */
using System;
using System.IO.Hashing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Lime;

namespace Match
{
	public interface IHashable
	{
		void AddHash(HashCalculator calculator);
	}

	public class HashCalculator
	{
		private readonly XxHash64 algorithm = new XxHash64();

		public void Add(int value)
		{
			Span<byte> bytes = stackalloc byte[sizeof(int)];
			// TryWriteBytes fills the stack buffer in the machine's native byte order; the buffer
			// has exactly the value's size, so the write always fits.
			BitConverter.TryWriteBytes(bytes, value);
			algorithm.Append(bytes);
		}

		public void Add(long value)
		{
			Span<byte> bytes = stackalloc byte[sizeof(long)];
			BitConverter.TryWriteBytes(bytes, value);
			algorithm.Append(bytes);
		}

		public void Add(float value)
		{
			Span<byte> bytes = stackalloc byte[sizeof(float)];
			BitConverter.TryWriteBytes(bytes, value);
			algorithm.Append(bytes);
		}

		public void Add(double value)
		{
			Span<byte> bytes = stackalloc byte[sizeof(double)];
			BitConverter.TryWriteBytes(bytes, value);
			algorithm.Append(bytes);
		}

		public void Add(bool value)
		{
			Span<byte> bytes = stackalloc byte[sizeof(bool)];
			BitConverter.TryWriteBytes(bytes, value);
			algorithm.Append(bytes);
		}

		public void Add(string value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);

			// Appends the raw UTF-16 code units, two bytes per char, reinterpreted without
			// copying; for example "ab" adds the flag byte and then four bytes.
			var bytes = MemoryMarshal.Cast<char, byte>(value.AsSpan());
			algorithm.Append(bytes);
		}

		public void Add(DateTime value)
		{
			Add(value.Ticks);
		}

		public void Add(TimeSpan value)
		{
			Add(value.Ticks);
		}

		public void Add<TEnum>(TEnum value) where TEnum : struct, Enum
		{
			// Reads the enum's storage directly as an int instead of boxing or converting it.
			Add(Unsafe.As<TEnum, int>(ref value));
		}

		public void Add(int? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			// A present value costs one flag byte plus its own bytes: 5 appends a true byte, then
			// the four bytes of 5.
			Add(true);
			Add((int)value);
		}

		public void Add(long? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((long)value);
		}

		public void Add(float? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((float)value);
		}

		public void Add(double? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((double)value);
		}

		public void Add(bool? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((bool)value);
		}

		public void Add(DateTime? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((DateTime)value);
		}

		public void Add(ProtoDateTime value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add(value.DateTime);
		}

		public void Add(TimeSpan? value)
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((TimeSpan)value);
		}

		public void Add<TEnum>(TEnum? value) where TEnum : struct, Enum
		{
			if (value == null) {
				Add(false);
				return;
			}

			Add(true);
			Add((TEnum)value);
		}

		public void Reset() => algorithm.Reset();

		public ulong GetHash() => algorithm.GetCurrentHashAsUInt64();

		public static ulong GetHash(IHashable value)
		{
			var calc = new HashCalculator();
			value.AddHash(calc);
			return calc.GetHash();
		}
	}
}
