/*
 * Four priority levels for CitySam skins, declared from SingleCityForced through GlobalForced.
 */
namespace Match
{
	public enum CitySamSkinPriority
	{
		SingleCityForced,
		SingleCity,
		Global,
		GlobalForced
	}
}
