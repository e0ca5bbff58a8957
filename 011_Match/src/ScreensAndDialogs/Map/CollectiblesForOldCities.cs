/*
 * Pairs a base level with a delegate that counts collected items; ItemsLeft calls the delegate on
 * every read and subtracts from ten.
 */
using System;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class CollectiblesForOldCities
	{
		public int ItemsLeft => 10 - CalcCollectedItems();

		public readonly int BaseLevel;

		public readonly Func<int> CalcCollectedItems;

		public CollectiblesForOldCities(int baseLevel, Func<int> calcCollectedItems)
		{
			BaseLevel = baseLevel;
			CalcCollectedItems = calcCollectedItems;
		}
	}
}
