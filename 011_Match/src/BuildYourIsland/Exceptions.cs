/*
 * Defines three exceptions: one for reading an uninitialized model, and two that carry a message
 * for a failed reward apply or island operation.
 */
using System;

namespace Match.BuildYourIsland
{
	public class UninitializedModelAccessException : Exception
	{
		public UninitializedModelAccessException()
		{
		}
	}

	public class IslandRewardApplyException : Exception
	{
		public IslandRewardApplyException(string msg)
			: base(msg)
		{
		}
	}

	public class IslandOperationException : Exception
	{
		public IslandOperationException(string msg)
			: base(msg) 
		{
		}
	}
}
