/*
 * Maps each wheel-of-fortune reward to the widget names, animation names and config object used
 * for it. Three rewards have explicit cases, and ColdFusion maps to TimeBomb names. Any other
 * value falls back to its enum name, or to null for the config.
 */
using Lime;

namespace Match;

public static class WheelOfFortuneRewardExtensions
{
	public static string GetRewardWidgetName(this WheelOfFortuneReward reward)
	{
		switch (reward)
		{
		case WheelOfFortuneReward.ExtraMoves:
			return "Moves";
		case WheelOfFortuneReward.ColdFusion:
			return "TimeBomb";
		case WheelOfFortuneReward.ExtraTime:
			return "ExtraTime";
		default:
			return reward.ToString();
		}
	}

	public static string GetOddsSlotWidgetName(this WheelOfFortuneReward reward)
	{
		switch (reward)
		{
		case WheelOfFortuneReward.ExtraMoves:
			return "SlotPrototypeWoFMoves";
		case WheelOfFortuneReward.ColdFusion:
			return "SlotPrototypeWoFTimeBomb";
		case WheelOfFortuneReward.ExtraTime:
			return "SlotPrototypeWoFExtraTime";
		default:
			return reward.ToString();
		}
	}

	public static string GetCountAnimation(this WheelOfFortuneReward reward, int count)
	{
		switch (reward)
		{
		case WheelOfFortuneReward.ExtraMoves:
			return $"ExtraMoves{count}";
		case WheelOfFortuneReward.ColdFusion:
			return $"TimeBomb{count}";
		case WheelOfFortuneReward.ExtraTime:
			// An extra-time count equal to the configured eternal-freeze amount gets its own
			// animation; otherwise a count of 30 gives ExtraTime30.
			if (count != The.Config.EternalFreezeExtraTime)
			{
				return $"ExtraTime{count}";
			}
			return "EternalFreeze";
		default:
			return $"{reward}{count}";
		}
	}

	public static IWheelOfFortuneRewardConfig GetConfig(this WheelOfFortuneReward reward)
	{
		switch (reward)
		{
		case WheelOfFortuneReward.ExtraMoves:
			return MovesWheelOfFortuneRewardConfig.Instance;
		case WheelOfFortuneReward.ColdFusion:
			return TimeBombWheelOfFortuneRewardConfig.Instance;
		case WheelOfFortuneReward.ExtraTime:
			return TimeWheelOfFortuneRewardConfig.Instance;
		default:
			// Callers must handle null for rewards that have no config class here.
			return null;
		}
	}
}
