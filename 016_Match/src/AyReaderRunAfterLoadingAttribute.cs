/*
 * Declares an argument-free marker attribute with no members of its own.
 */
using System;

namespace Match
{
	public class AyReaderRunAfterLoadingAttribute : Attribute
	{
		public AyReaderRunAfterLoadingAttribute()
		{
		}
	}
}
