namespace Match.ScreensAndDialogs
{
	/// <summary>Where Sam's helper messages appear on a city's map.</summary>
	public static class MapHelperMessageAppearancePositioner
	{
		/// <summary>The helper message scenes carry their own placement for every city, so nothing is moved.</summary>
		public static void ApplyMessageAppearancePosition(City city)
		{
		}
	}
}
