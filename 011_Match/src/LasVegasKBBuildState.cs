namespace Match
{
	/// <summary>Build states of the Las Vegas casinos as LasVegasConfig.KBBuildStates holds them.</summary>
	public static class LasVegasKBBuildState
	{
		public const int Available = 4;
	}
}
