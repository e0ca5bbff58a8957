namespace Match.BuildYourIsland
{
	/// <summary>Sydney levels to complete before the island and the features tied to it unlock (the island config default).</summary>
	public static class BuildYourIslandUnlockManager
	{
		public const int TravelPassEventUnlockLevel = 80;
	}
}
