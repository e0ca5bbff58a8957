/*
 * Defines two immutable records that pair a power-up with its highlight condition, one of them
 * also carrying a priority, plus an exception raised when a power-up has no configured priority.
 * The readonly fields of the records are set only in their constructors.
 */
using System;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen
	{
		private class PowerUpHighlightInfo
		{
			public readonly PowerUpType PowerUp;
			public readonly int Priority;
			public readonly PowerUpCondition Condition;

			public PowerUpHighlightInfo(PowerUpType powerUp, int priority, PowerUpCondition condition)
			{
				PowerUp = powerUp;
				Priority = priority;
				Condition = condition;
			}
		}

		private class NewPowerUpHighlightInfo
		{
			public readonly PowerUpType PowerUp;
			public readonly NewPowerUpCondition Condition;

			public NewPowerUpHighlightInfo(PowerUpType powerUp, NewPowerUpCondition condition)
			{
				PowerUp = powerUp;
				Condition = condition;
			}
		}

		private class NoHighlightPriorityProvided : Exception
		{
			public NoHighlightPriorityProvided(PowerUpType powerUp) : base($"No highlight priority is configured for {powerUp}") { }
		}
	}
}
