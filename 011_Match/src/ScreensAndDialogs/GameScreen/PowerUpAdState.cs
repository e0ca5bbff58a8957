namespace Match.ScreensAndDialogs.GameScreen
{
	/// <summary>
	/// The in-level rewarded power-up offer: which power-up the ad grants, whether the offer is on the screen, the
	/// ad playing, and the granted power-up in use.
	/// </summary>
	public class PowerUpAdState
	{
		public PowerUpType PowerUpType;
		public bool HasAdOnGameScreen;
		public bool IsAdShowing;
		public bool IsPowerUpInUsing;
	}
}
