namespace Match
{
	/// <summary>Marker names that scenes share.</summary>
	public static class PredefinedAnimationNames
	{
		public const string Shown = "Shown";
		public const string End = "End";
	}
}
