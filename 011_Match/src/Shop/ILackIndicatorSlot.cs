/*
 * Lack-indicator slots play a not-enough animation as a WaitPredicate and list the resource types
 * that are lacking.
 */
using Match.BuildYourIsland;
using Match.Components;
using Lime;
using System.Collections.Generic;

namespace Match.Shop
{
	public interface ILackIndicatorSlot : IScrollViewSlot
	{
		WaitPredicate RunNotEnoughAni();

		IEnumerable<ResourceType> GetLackResourceTypes();
	}
}
