using TravelMatch.Types;

namespace Match
{
	/// <summary>Switches read from the config: seasonal skins, promos and marble replacements, each on while its range is effective.</summary>
	public static partial class Toolbox
	{
		public static bool IsSkinEnabled(Skins skin) => The.Config.SkinsConfig.IsSkinEnabled(skin, TimeServer.GetTime());

		public static bool CarnivalSkin() => IsSkinEnabled(Skins.Carnival);

		public static bool ChristmasSkin() => IsSkinEnabled(Skins.Christmas);

		public static bool HalloweenSkin() => IsSkinEnabled(Skins.Halloween);

		public static bool HalloweenMuertosSkin() => IsSkinEnabled(Skins.HalloweenMuertos);

		public static bool StPatrickSkin() => IsSkinEnabled(Skins.StPatrick);

		public static bool EasterSkin() => IsSkinEnabled(Skins.Easter);

		public static bool InfiniteLivesPromoEnabled() =>
			The.Config.InfiniteLivesPromoEnabled != 0 && The.Config.InfiniteLivesPromoTimeRange.IsEffective(TimeServer.GetTime());

		/// <summary>The free-spin promo needs a valid wheel config and is hidden during the infinite-lives promo unless the config allows both.</summary>
		public static bool ShouldShowFreeSpin() =>
			The.Config.IsFreeSpinPromoValid && (!InfiniteLivesPromoEnabled() || The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0);

		public static bool SnowflakeReplacementEnabled() => The.Config.SnowflakeReplacementUnlockRange.IsEffective(TimeServer.GetTime());

		public static bool PinkFlowerReplacementEnabled() => The.Config.PinkFlowerReplacementUnlockRange.IsEffective(TimeServer.GetTime());

		public static bool SandCastleMarbleReplacementEnabled() => The.Config.SandCastleMarbleReplacementUnlockRange.IsEffective(TimeServer.GetTime());

		public static bool TokyoReplacedWithShanghai() => The.Config.ShanghaiPromoUnlock.IsEffective(TimeServer.GetTime(), The.Progress);

		public static bool IsBFGGiftingEnabled() => The.Config.BFGGiftingEnabledGoogle != 0;
	}
}
