/*
 * A plain holder of two boolean switches, with no logic.
 */
namespace Match
{
	public class CityLevelHelperConfig
	{
		public bool DefaultHelperForOptionalLevelsEnabled;
		public bool MasterTierLevelHelperEnabled;
	}
}
