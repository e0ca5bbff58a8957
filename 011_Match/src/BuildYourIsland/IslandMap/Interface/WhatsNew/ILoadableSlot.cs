/*
 * A slot whose initialization runs as an IEnumerator<object> task.
 */
using System.Collections.Generic;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public interface ILoadableSlot
	{
		IEnumerator<object> InitializeTask();
	}
}
