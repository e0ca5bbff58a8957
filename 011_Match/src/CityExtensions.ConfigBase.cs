namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Base name of the city's config and level files: the config's ConfigFileBaseNameFor&lt;City&gt;
		/// entry, or the city's own name when there is none or when asked for the default.
		/// </summary>
		public static string GetConfigBase(this City city, bool useDefault = false)
		{
			string name = null;
			if (!useDefault && The.Config != null)
				The.Config.CityConfigBaseNames.TryGetValue(city, out name);
			return name ?? city.ToString();
		}
	}
}
