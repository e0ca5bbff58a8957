/*
 * Reports the city difficulty from the event manager's actual bingo progress as one of four info
 * lines; the difficulty is blank when no progress exists.
 */
using System;
using static Match.ScreensAndDialogs.Map.ReefCityMap;

namespace Match.Overlay.Modes
{
    public class BingoGift : OverlayMode
    {
        public ReefBranch? CurrentReefBranch = null;

        public BingoGift() : base("BingoGift")
        {
        }

        public override void Update(float delta)
        {
            var bingoPogress = The.EventManager.ActualBingo.Progress;
            var currentCity = "null";
            var currentLevel = 0;
            var levelsCooldown = -1;
            var cityDifficulty = "";
            if (bingoPogress != null)
            {
	            cityDifficulty = bingoPogress.CityDifficulty.ToString();
            }

            AddInfoString($"CurrentCity: {currentCity}");
            AddInfoString($"Difficulty: {cityDifficulty}");
            // The level is printed one-based, so a stored 0 shows as 1.
            AddInfoString($"CurrentLevel: {currentLevel + 1}");
            
            AddInfoString($"LevelsCooldown: {levelsCooldown}");
        }
    }
}
