/*
 * Exception with a fixed level-hash-mismatch message.
 */
namespace Match.Statistics
{
	using System;

	public class LevelHashFailException : Exception
	{
		public LevelHashFailException()
			: base("Level hash mismatch")
		{
		}
	}
}
