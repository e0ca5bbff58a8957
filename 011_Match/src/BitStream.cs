/*
 * Packs booleans and small integers into a bit array with one cursor shared by reads and writes,
 * so values must be read back in the order and widths they were written. Integers go least
 * significant bit first, and the dimension, 0-1-2 and flexible codes spend fewer bits on small
 * values.
 */
using System;
using System.Collections;

namespace Match
{
	public class BitStream
	{
		BitArray bits;
		int offset;
			
		public BitStream(int initialCapacity)
		{
			bits = new BitArray(initialCapacity);
		}
		
		public BitStream(byte[] bytes)
		{
			bits = new BitArray(bytes);
		}
		
		public byte[] GetBytes()
		{
			// Truncates to the bits written and rounds up to whole bytes; 10 written bits give 2
			// bytes.
			bits.Length = offset;
			var bytes = new byte[(bits.Length + 7) / 8];
			bits.CopyTo(bytes, 0);
			return bytes;
		}
		
		public bool ReadBool()
		{
			return bits[offset++];
		}
		
		public void WriteBool(bool value)
		{
			if (offset >= bits.Length) {
				// Grows to twice the needed length, so writing bit 8 into 8 bits gives 18.
				bits.Length = (offset + 1) * 2;
			}
			bits[offset++] = value;
		}
		
		public int ReadInt(int numBits)
		{
			var value = 0;
			for (int i = 0; i < numBits; ++i) {
				if (ReadBool()) {
					value |= 1 << i;
				}
			}
			return value;
		}
		
		public void WriteInt(int value, int numBits)
		{
			for (int i = 0; i < numBits; ++i) {
				WriteBool((value & (1 << i)) != 0);
			}
		}
		
		/// <summary>
		/// 0 and 1 take 2 bits; 2 to 8 take 4 bits storing value-2; from 9 up, marker 7 in 3 bits,
		/// then 8 bits of value-9, so 264 is the largest that reads back. For 20 it writes true, 7,
		/// 11.
		/// </summary>
		public void WriteDimension(int value)
		{
			if (value == 0 || value == 1) {
				WriteBool(false);
				WriteBool(value == 1);
				return;
			}
			WriteBool(true);
			if (value < 9) {
				WriteInt(value - 2, 3);
				return;
			}
			WriteInt(7, 3);
			WriteInt(value - 9, 8);
		}
		
		public int ReadDimension()
		{
			if (!ReadBool()) {
				return ReadBool() ? 1 : 0;
			}
			var value = ReadInt(3);
			if (value < 7) {
				return value + 2;
			}
			return ReadInt(8) + 9;
		}
		
		/// <summary>
		/// 0 is one false bit, 1 is true then false, and 2 is true then true.
		/// </summary>
		public void Write012(int value)
		{
			if (value == 0) {
				WriteBool(false);
				return;
			}
			WriteBool(true);
			WriteBool(value == 2);
		}
		
		public int Read012()
		{
			if (!ReadBool()) {
				return 0;
			}
			if (!ReadBool()) {
				return 1;
			}
			return 2;
		}
		
		/// <summary>
		/// Writes 2-bit groups in which 3 means at least 3 and continue with max lowered by 3.
		/// Value 7 with max 10 writes 3, then 3, then 1 under max 4, and ReadFlexible(10) sums
		/// these back to 7. When max drops to 1 or 2, the last part shrinks to one bit or a 012
		/// code.
		/// </summary>
		public void WriteFlexible(int value, int max)
		{
			while (max > 0) {
				if (max == 1) {
					WriteBool(value == 1);
					break;
				}
				if (max == 2) {
					Write012(value);
					break;
				}
				if (max == 3 || value < 3) {
					WriteInt(value, 2);
					break;
				}
				WriteInt(3, 2);
				value -= 3;
				max -= 3;
			}
		}
		
		public int ReadFlexible(int max)
		{
			var result = 0;
			while (max > 0) {
				if (max == 1) {
					result += ReadBool() ? 1 : 0;
					break;
				}
				if (max == 2) {
					result += Read012();
					break;
				}
				var val = ReadInt(2);
				if (max == 3 || val < 3) {
					result += val;
					break;
				}
				result += 3;
				max -= 3;
			}
			return result;
		}
	}
}
