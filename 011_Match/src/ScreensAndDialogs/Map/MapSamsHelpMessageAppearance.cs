namespace Match.ScreensAndDialogs.Map
{
	/// <summary>How long Sam's help message stays on the map before it hides.</summary>
	public static class MapSamsHelpMessageAppearance
	{
		public static float CalculateMessageDelay() => 3f;
	}
}
