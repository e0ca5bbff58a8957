namespace Match
{
	/// <summary>Formatting shared by every screen.</summary>
	public static class Universal
	{
		/// <summary>The level's number as players see it: the 0-based index plus one.</summary>
		public static string LevelIndexToString(int index) => (index + 1).ToString();
	}
}
