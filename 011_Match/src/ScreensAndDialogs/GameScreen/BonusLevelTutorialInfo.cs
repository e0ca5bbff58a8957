using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	/// <summary>
	/// One tutorial message of a bonus level's free power-up; a hard one restricts input to the power-up button.
	/// </summary>
	public class BonusLevelTutorialInfo
	{
		public string Text;
		public bool IsHard;

		public static Dictionary<PowerUpType, BonusLevelTutorialInfo> MakeTutorialInfosFromStrings(Dictionary<PowerUpType, string> texts, bool isHard) =>
			texts.ToDictionary(kv => kv.Key, kv => new BonusLevelTutorialInfo { Text = kv.Value.Localize(), IsHard = isHard });
	}
}
