using System;
using Lime;
using Yuzu;
using ProtoBuf;

namespace Match
{
	/// <summary>
	/// This class add some simple obfuscation for the data, so it is not easy will be for hackers to find and change the
	/// data in memory
	/// </summary>
	public class CryptedInt
	{
		int maskedValue;
		int mask;

		public int Value
		{
			get
			{
				// XOR with the same mask restores the stored integer.
				return maskedValue ^ mask;
			}
			set
			{
				// A new random mask is drawn on every assignment, so the stored pattern changes
				// even when the value stays the same.
				mask = Mathf.RandomGenerator.Next(Int32.MinValue, Int32.MaxValue);
				maskedValue = value ^ mask;
			}
		}

		public CryptedInt()
		{
			Value = 0;
		}
	}

}
