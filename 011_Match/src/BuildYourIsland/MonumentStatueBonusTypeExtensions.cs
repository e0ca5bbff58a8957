/*
 * Sorts monument statue bonus types into reward kinds and builds the number shown in their
 * localized description. ExchangeOfferCountIncrease and LivesCooldownDecrease are passive, and
 * every other type is a periodical, Active reward. The description argument is the summed
 * periodical reward amount, the passive amount, or a percentage reduction derived from the passive
 * multiplier.
 */
using System;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland
{
	public static class MonumentStatueBonusTypeExtensions
	{
		public static bool IsPeriodicalReward(this MonumentStatueBonusType type)
		{
			switch (type) {
				case MonumentStatueBonusType.ExchangeOfferCountIncrease:
				case MonumentStatueBonusType.LivesCooldownDecrease: return false;
				default: return true;
			}
		}

		public static bool IsPassiveAmount(this MonumentStatueBonusType type)
		{
			switch (type) {
				case MonumentStatueBonusType.ExchangeOfferCountIncrease: return true;
				default: return false;
			}
		}

		public static MonumentStatueActivationType ToActivationType(this MonumentStatueBonusType type)
		{
			if (IsPeriodicalReward(type)) {
				return MonumentStatueActivationType.Active;
			}

			return MonumentStatueActivationType.Passive;
		}

		public static MonumentStatueChargeState GetChargeState(this EconomyManager.MonumentStatueModel statue, EconomyManager economyManager, DateTime checkTime)
		{
			if (economyManager.IsMonumentStatueCharged(statue, checkTime)) {
				return MonumentStatueChargeState.Charged;
			}

			return MonumentStatueChargeState.Discharged;
		}

		public static void SetupBonusDescription(this EconomyManager.MonumentStatueModel statue, EconomyManager economyManager, Widget bonusGroup)
		{
			// The effect config is chosen using the current server time.
			SetupBonusDescription(statue.BonusType, economyManager.GetMonumentStatueEffectConfig(statue, TimeServer.GetTime()), bonusGroup);
		}

		public static void SetupBonusDescription(this MonumentStatueBonusType bonusType, MonumentStatueEffectConfig config, Widget bonusGroup)
		{
			((IText)bonusGroup["BonusDescription"]).SetLocalizeArguments(GetLocalizeArgument(bonusType, config));
		}

		public static string GetLocalizeArgument(this MonumentStatueBonusType bonusType, MonumentStatueEffectConfig config)
		{
			if (IsPeriodicalReward(bonusType)) {
				// Adds up the amount of the bonus generated from each periodical reward entry.
				return config.PeriodicalReward.Select(r => r.TryGenerateBonus(false).Amount).Sum().ToString();
			}

			if (IsPassiveAmount(bonusType)) {
				return config.PassiveAmount.ToString();
			}

			// A multiplier of 0.75 gives (1 - 0.75) * 100, shown as "25".
			return (((1f - config.PassiveMultiplier) * 100f).Round()).ToString();
		}
	}
}
