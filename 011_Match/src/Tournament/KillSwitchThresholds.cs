namespace Match.Tournament
{
	/// <summary>
	/// Kill switch values of a tournament config: Off leaves the tournament running, On stops it.
	/// </summary>
	public static class KillSwitchThresholds
	{
		public const int Off = 0;
		public const int On = 1;
	}
}
