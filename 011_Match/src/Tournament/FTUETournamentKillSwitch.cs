namespace Match.Tournament
{
	/// <summary>Values of Config.FTUETournamentKillSwitch; a set bit 0 switches the tournament off.</summary>
	public enum FTUETournamentKillSwitch
	{
		SwitchedOn = 0,
		SwitchedOff = 1
	}
}
