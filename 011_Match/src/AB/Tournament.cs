namespace Match.AB
{
	public static class Tournament
	{
		/// <summary>Values of TournamentAppData.CurrentConfig: the default config (0, as FTUETournament resets it) or a test config.</summary>
		public static class ConfigTypes
		{
			public const int Default = 0;
			public const int A = 1;
			public const int B = 2;
			public const int C = 3;
		}
	}
}
