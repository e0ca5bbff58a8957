/*
 * Debug info modes; Off is the zero default, FPS_Only is 1, the rest follow in order.
 */
using System;

namespace Match
{
	public enum DebugInfoMode
	{
		Off,
		FPS_Only,
		Testing,
		Full,
		Perfomance,
		Memory,
		GlobalMap,
		CityMap,
		LevelTuning,
		Deeplink,
		BuildingRush,
		Transactions,
		LevelHelperBonus,
		MutableCity,
		VideoAds,
		Tournament
	}
}
