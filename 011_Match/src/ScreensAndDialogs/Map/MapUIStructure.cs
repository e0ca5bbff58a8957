namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Paths of the nodes that every map UI scene holds.</summary>
	public static class MapUIStructure
	{
		public const string WidgetPathToTemplates = "Templates";
	}
}
