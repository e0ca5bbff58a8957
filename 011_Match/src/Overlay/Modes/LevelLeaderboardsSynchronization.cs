/*
 * Lets the level leaderboard synchronizer write its own debug lines into this page each frame
 * through AddInfoString.
 */
namespace Match.Overlay.Modes
{
	public class LevelLeaderboardsSynchronization : OverlayMode
	{
		public LevelLeaderboardsSynchronization() : base("LevelLeaderboardsSynchronization")
		{
		}

		public override void Update(float delta)
		{
			The.LevelLeaderboardSynchronizer.WriteDebugOverlay((x) => AddInfoString(x));
		}
	}
}
