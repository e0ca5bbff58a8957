/*
 * Event types pushed onto the map's EventQueue. The Instanced ones are payload-free singletons,
 * while the BasicEvent<T> ones carry the tapped Spot or Monument, or the Vector2 position of a
 * click outside any spot.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class BackButtonPressed : BasicEventInstanced<BackButtonPressed> { }
	public class RunCheatScenarioPressed : BasicEventInstanced<RunCheatScenarioPressed> { }
	public class RunCheatDialogScenarioPressed : BasicEventInstanced<RunCheatDialogScenarioPressed> { }

	public class SpotTapDetected : BasicEvent<Spot> { }
	public class SpotLongTapDetected : BasicEvent<Spot> { }

	public class MonumentTapDetected : BasicEvent<Monument>, IMonumentTap { }
	public class MonumentLongTapDetected : BasicEvent<Monument>, IMonumentTap { }

	public class ClickOutsideSpot : BasicEvent<Vector2> { }
	public class ReleaseClickOnMap : BasicEventInstanced<ReleaseClickOnMap> { }
}
