namespace Match.ScreensAndDialogs.GameScreen
{
	/// <summary>
	/// Thresholds and priorities of the older power-up highlights (a lower priority is offered first).
	/// </summary>
	public class PowerUpHighlightConfig
	{
		public int ColorBombPriority = 0, FrozenTimePriority = 1, WaterfallPriority = 2, BombFreezePriority = 3, WindPriority = 4,
			SunshinePriority = 5, EarthquakePriority = 6, CloudPriority = 7, ShovelPriority = 8;
		public int ShovelMovesLeft = 5, EarthquakeMovesLeft = 5, EarthquakeTilesLeft = 5, WindMovesLeft = 5, WaterfallMovesLeft = 5,
			ColorBombMovesLeft = 5, SunshineMovesLeft = 5, CloudDesertTilesLeft = 5, BombFreezeTicksLeft = 3, FrozenTimeSecondsLeft = 10;
	}

	/// <summary>
	/// Moves left at or below which a power-up that would finish the level is highlighted.
	/// </summary>
	public class NewPowerUpHighlightConfig
	{
		public readonly int ShovelMovesLeft = The.Config.NewHighlightsShovelMovesLeft, EarthquakeMovesLeft = The.Config.NewHighlightsEarthquakeMovesLeft,
			WindMovesLeft = The.Config.NewHighlightsWindMovesLeft, WaterfallMovesLeft = The.Config.NewHighlightsWaterfallMovesLeft,
			ColorBombMovesLeft = The.Config.NewHighlightsColorBombMovesLeft, CloudDesertMovesLeft = The.Config.NewHighlightsCloudDesertMovesLeft,
			SunshineMovesLeft = The.Config.NewHighlightsSunshineMovesLeft, SonicWaveMovesLeft = The.Config.NewHighlightsSonicWaveMovesLeft,
			StripesMovesLeft = The.Config.NewHighlightsStripesMovesLeft, CloudDesertTilesLeft = 5;
	}

	/// <summary>
	/// Move ranges and bomb ticks at which a power-up that eases the board is highlighted.
	/// </summary>
	public class SimplifyingPowerUpHighlightConfig
	{
		public readonly int StripesMovesLeftMin = The.Config.NewHighlightsSimplifyingStripesMovesLeftMin, StripesMovesLeftMax = The.Config.NewHighlightsSimplifyingStripesMovesLeftMax,
			ShuffleMovesLeftMin = The.Config.NewHighlightsShuffleMovesLeftMin, ShuffleMovesLeftMax = The.Config.NewHighlightsShuffleMovesLeftMax,
			OasisMovesLeftMin = The.Config.NewHighlightsOasisMovesLeftMin, OasisMovesLeftMax = The.Config.NewHighlightsOasisMovesLeftMax,
			ShovelBombTicksLeft = The.Config.NewHighlightsShovelBombTicksLeft, EarthquakeBombTicksLeft = The.Config.NewHighlightsEarthquakeBombTicksLeft,
			BombFreezeBombTicksLeft = The.Config.NewHighlightsBombFreezeBombTicksLeft, WaterfallBombTicksLeft = The.Config.NewHighlightsWaterfallBombTicksLeft,
			SonicWaveBombTicksLeft = The.Config.NewHighlightsSonicWaveBombTicksLeft, ColorBombBombTicksLeft = The.Config.NewHighlightsColorBombBombTicksLeft,
			WindBombTicksLeft = The.Config.NewHighlightsWindBombTicksLeft;
	}
}
