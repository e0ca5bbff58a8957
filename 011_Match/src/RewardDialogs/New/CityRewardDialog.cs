/*
 * Builds a reward dialog themed for a city: the city picks the gift box scene and the background
 * through CityRewardExtension. The dialog keeps the city and that city's Sam skin for later use.
 */
using Match.AnimationAcceleration;
using Match.Avatars;
using Match.DecorativeEventsLite;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match.RewardDialogs.New
{
	public class CityRewardDialog : UniversalRewardDialog
	{
		public const string DefaultProgressionGiftBoxPath = "Shell/UiScenes/RandomRewardGiftBoxes/CityGiftBox";
		public const string DefaultTimeGateGiftBoxPath = "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRedShortJingle";
		public const string DefaultTimeGateBackgroundPath = "Shell/UiScenes/CoolShadeLessTimegate";
		public City City { get; private set; }

		/// <summary>
		/// The box tier defaults to Tier0 and becomes part of the gift box scene path.
		/// </summary>
		public CityRewardDialog(City city, System.Collections.Generic.IEnumerable<ChestBonus> rewards, GiftBoxType boxType = GiftBoxType.Tier0, bool loadOnConstruct = true)
			: base(CityRewardExtension.GetGiftBoxPath(city, boxType), CityRewardExtension.GetBackgroundPath(city), rewards, loadOnConstruct)
		{
			City = city;
			SamSkin = city.GetSamSkin();
		}
	}
}
