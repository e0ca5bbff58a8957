/*
 * Produces count null yields for a task to wait through; zero or negative count yields nothing.
 */
using Lime;
using System.Collections;
using System.Collections.Generic;

namespace Match.Source.Utility
{
	public static class TaskEx
	{
		public static IEnumerator<object> WaitForFrames(int count)
		{
			for (var i = 0; i < count; i++)
			{
				yield return null;
			}
		}
	}
}
