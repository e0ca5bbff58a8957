/*
 * Maps a city to the scene paths of its gift box and its background shade, falling back to shared
 * shell scenes when a city has no themed one.
 */
namespace Match.RewardDialogs.New
{
	using Lime;
	using Match;
	using Logger = Match.Logger;

	public static class CityRewardExtension
	{
		public static string GetGiftBoxPath(this City city, GiftBoxType boxType)
		{
			// Puzzle event cities are checked before the switch, and their path is returned
			// without checking that the scene exists.
			if (city.IsPuzzleEventCity())
			{
				return $"Game/Levels/{city.Id()}/GiftBox{boxType}";
			}

			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
					// Both Everest variants share one folder, e.g. HardEverest with Tier0 gives
					// Game/Levels/Everest/GiftBoxTier0.
					return $"Game/Levels/Everest/GiftBox{boxType}";
				case City.BigBarrierReef:
				case City.Yucatan:
					return $"Game/Levels/{city}/GiftBox{boxType}";
				case City.MutableCity:
					var path = $"Game/Levels/{The.Config.MutableEventCityId}/GiftBox{boxType}";
					// The mutable city's themed box is used only if its scene resolves; otherwise
					// control falls through to the generic fallbacks below.
					if (Node.ResolveScenePath(path) != null)
					{
						return path;
					}

					Logger.Warn($"Can't find custom giftbox '{boxType}' for mutable '{The.Config.MutableEventCityId}', using default");
					break;
				case City.WeekendGetawayCity:
					return $"Game/Levels/{The.Config.WeekendGetawayCityId}/GiftBox{boxType}";
			}

			// Fallback for some special totallydifferent event cities
			if (city.IsTimeGateCity())
			{
				return "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRedShortJingle";
			}

			if (city.IsMutableCity())
			{
				return "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed";
			}

			// Return the default, not event-themed, gift box
			return "Shell/UiScenes/RandomRewardGiftBoxes/CityGiftBox";
		}

		public static string GetBackgroundPath(this City city)
		{
			// Unlike the gift box lookup, the switch comes first here, and puzzle cities get their
			// own shade only if that scene resolves.
			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
					return "Game/Levels/Everest/Shade";
				case City.BigBarrierReef:
				case City.Yucatan:
					return $"Game/Levels/{city}/Shade";
				case City.MutableCity:
					var path = $"Game/Levels/{The.Config.MutableEventCityId}/Shade";
					if (Node.ResolveScenePath(path) != null)
					{
						return path;
					}

					Logger.Warn($"Can't find custom shade for mutable '{The.Config.MutableEventCityId}', using default");
					break;
				case City.WeekendGetawayCity:
					return "Shell/UiScenes/CoolShadeLessTimegate";
			}

			if (city.IsPuzzleEventCity())
			{
				var shadePath = $"Game/Levels/{city.Id()}/Shade";
				if (Node.ResolveScenePath(shadePath) != null)
				{
					return shadePath;
				}

				Logger.Warn($"Can't find custom shade for puzzle '{city.Id()}', using default");
			}

			if (city.IsTimeGateCity())
			{
				return "Shell/UiScenes/CoolShadeLessTimegate";
			}

			return "Shell/UiScenes/CoolShadeLess";
		}
	}
}
