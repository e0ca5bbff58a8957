/*
 * Loads the level list named in config from the asset bundle on first use and caches it, then
 * returns the first level whose power-up matches the requested type, or null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;

namespace Match
{
	public static class PowerUpLevels
	{
		private static List<LevelInfo> levels;

		private static List<LevelInfo> GetLevels()
		{
			// Loaded once; later calls reuse the cached list and do not reopen the file.
			if (levels == null)
			{
				using (Stream stream = AssetBundle.Current.OpenFile($"Levels/{The.Config.PowerUpTutorsFileName}.txt", FileMode.Open))
				{
					levels = LevelInfo.LoadLevels(stream).ToList();
				}
			}
			return levels;
		}

		public static LevelInfo GetLevelFor(PowerUpType powerUp)
		{
			foreach (LevelInfo level in GetLevels())
			{
				PowerUpType? powerUpType = level.GetPowerUp();
				PowerUpType powerUpTypeValue = powerUp;
				if (powerUpType == powerUpTypeValue)
				{
					return level;
				}
			}
			return null;
		}
	}
}
