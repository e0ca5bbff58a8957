/*
 * Adds a "Level leaderboard" debug menu section that edits the DebugData leaderboard settings and
 * saves them after each change. A switch cycles the source type, several items set the extra
 * loading delay, and one item prompts for a score to add to the simulated source. LevelLeaderboard
 * reads these settings when it is constructed, so changes apply to leaderboards created
 * afterwards.
 */
using System.Text.RegularExpressions;
using RainbowDash;
using Match.Testing;
using Match.LevelLeaderboards.Sources;

namespace Match.LevelLeaderboards
{
	public static class LevelLeaderboardCheats
	{
		public static void AddCheatSection(Menu menu)
		{
			var section = menu.Section("Level leaderboard");

			section.Switch(
				"Leaderboard source",
				() => DebugData.TryGetInstance(out var data) ? data.LevelLeaderboardSource : LevelLeaderboardSource.BrainCloud,
				v => v.ToString(),
				v => {
					if (DebugData.TryGetInstance(out var data)) {
						// Moves to the next enum value by its integer, wrapping the last one back
						// to 0, which treats the values as 0 to N-1.
						data.LevelLeaderboardSource = (LevelLeaderboardSource)(((int)v + 1) % Toolbox.GetEnumValues<LevelLeaderboardSource>().Length);
						data.Save();
					}
				},
				Toolbox.GetEnumValues<LevelLeaderboardSource>().Length
			);

			// Does nothing when no DebugData instance exists, so the delay items are then inert.
			void SetLeaderboardDelay(float delay)
			{
				if (DebugData.TryGetInstance(out var data)) {
					data.LevelLeaderboardAdditionalDelay = delay;
					data.Save();
				}
			}

			section.Item(
				"Disable delay",
				() => SetLeaderboardDelay(0)
			);

			section.Item(
				"Delay leaderboard loading for 1 sec",
				() => SetLeaderboardDelay(1)
			);

			section.Item(
				"Delay leaderboard loading for 2 sec",
				() => SetLeaderboardDelay(2)
			);

			section.Item(
				"Delay leaderboard loading for 3 sec",
				() => SetLeaderboardDelay(3)
			);

			section.Item(
				"Delay leaderboard loading for 10 sec",
				() => SetLeaderboardDelay(10)
			);

			section.Item(
				"Add to Simulated preset",
				() => {
					// The pattern asks for digits, and the Closed handler below parses the entered
					// text as an int.
					var prompt = new TextInputDialog("Enter scores", new Regex("\\d+"), "");

					prompt.Closed += (result) => {
						SimulatedLevelLeaderboardSource.AddNewItemInList(int.Parse(result));
					};
				}
			);
		}
	}
}
