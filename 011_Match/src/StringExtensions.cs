/*
 * Returns true for null, empty or all-whitespace strings, checking each character with
 * Char.IsWhiteSpace.
 */
using System;
namespace Match
{
	public static class StringExtensions
	{
		public static bool IsNullOrWhiteSpace(this string value)
		{
			if (value != null)
			{
				for (int i = 0; i < value.Length; i++)
				{
					if (!Char.IsWhiteSpace(value[i]))
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
