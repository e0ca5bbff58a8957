/*
 * Plain bag of per-level values handed to icons for their ShouldBeShown and InitializeInternal
 * decisions.
 */
namespace Match.ScreensAndDialogs.GameScreen
{
	public class GameScreenPayload
	{
		public bool EoCTournamentLevel;
		public int SoIndex;
		public int BuildingRushMultiplier;
		public int Tier;
		public LevelInfo LevelInfo;
		public bool RewardVideoWatched;
		public LevelIdentity LevelIdentity;
	}
}
