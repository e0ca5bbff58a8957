using System.Collections.Generic;
using Lime;

/// <summary>
/// Loaded into the start by the tap test (DOTNET_STARTUP_HOOKS): once the intro level shows its goals, taps the middle
/// of the screen a second later through the engine's input simulator, as a player's finger would.
/// </summary>
internal class StartupHook
{
	public static void Initialize() => Match.Logger.OnWrite += (level, format, args) => {
		if (format.Contains("Finish loading dialog LevelGoals")) {
			Lime.Application.InvokeOnNextUpdate(() => Match.The.World.Tasks.Add(Tap()));
		}
	};

	static IEnumerator<object> Tap()
	{
		yield return 1f;
		var simulator = Lime.Application.Input.Simulator;
		simulator.SetDesktopMousePosition(Match.The.World.Size / 2);
		simulator.SetKeyState(Key.Mouse0, true);
		yield return null;
		simulator.SetKeyState(Key.Mouse0, false);
	}
}
