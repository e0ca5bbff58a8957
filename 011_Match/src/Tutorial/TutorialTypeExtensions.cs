/*
 * Extension methods on TutorialType that classify tutorials and track which ones the player has
 * seen. IsShown decides from The.Progress.ShownTutorials and the settings, and stores the last
 * type it found unshown in a static field. SetAsShown and Reset change a given progress's
 * ShownTutorials and save only when that progress is The.Progress.
 */
namespace Match.Tutorial
{
	public static class TutorialTypeExtensions
	{
		public static TutorialType LastCheckedTutorialType;

		public static bool IsNecessary(this TutorialType type)
		{
			switch (type)
			{
				case TutorialType.FirstBoosterAtLevelStart:
				case TutorialType.WheelBonus:
				case TutorialType.LightningBonus:
				case TutorialType.KiteBonus:
				case TutorialType.Passport:
				case TutorialType.PassportRewardClaiming:
				case TutorialType.GlobalMapPinchZoom:
				case TutorialType.GlobalMapRotation:
				case TutorialType.GlobalMapPinPick:
				case TutorialType.GlobalMapSidePanel:
				case TutorialType.GlobalMapSidePanelPage:
				case TutorialType.GlobalMapCitySlot:
				case TutorialType.GlobalMapPlayButton:
				case TutorialType.Collectible:
					return true;
				default:
					return false;
			}
		}

		public static bool IsIntroTutorial(this TutorialType type)
		{
			switch (type)
			{
				case TutorialType.ReachScore:
				case TutorialType.CoveredTiles:
				case TutorialType.Stickers:
				case TutorialType.Drop:
				case TutorialType.GameScreenGoals:
				case TutorialType.GameScreenMoves:
				case TutorialType.IntroMakeMatches:
				case TutorialType.IntroFourMarblesBonus:
				case TutorialType.IntroFiveMarblesBonus:
				case TutorialType.IntroTwoLines:
				case TutorialType.IntroTwoBombs:
				case TutorialType.IntroLineAndBomb:
				case TutorialType.IntroLightning:
				case TutorialType.IntroOneLine:
				case TutorialType.IntroBonuses:
				case TutorialType.IntroLineBomb:
				case TutorialType.IntroAreaBombLShape:
				case TutorialType.IntroAreaBombTShape:
				case TutorialType.IntroResourceMarble:
				case TutorialType.IntroLightningAndBomb:
					return true;
				default:
					return false;
			}
		}

		public static bool IsShown(this TutorialType tutorialType)
		{
			// A tutorial counts as shown if it is recorded, or if tutorials are turned off and
			// IsNecessary doesn't list it. For example, WheelBonus still appears with tutorials
			// off. The ShowTutorialsEveryTime flag forces the result to false.
			bool result = The.Progress.ShownTutorials.Contains((int)tutorialType) || (!The.ApplicationData.ShowTutorials && !IsNecessary(tutorialType));
			if (The.Application.CommandLineFlags[CommandLineFlag.ShowTutorialsEveryTime])
			{
				result = false;
			}

			if (!result)
			{
				// Only types that are about to be shown are stored, so this holds the last
				// tutorial that was due.
				LastCheckedTutorialType = tutorialType;
			}
			return result;
		}

		public static void SetAsShown(this TutorialType tutorialType, GameProgress progress = null, bool save = true)
		{
			if (progress == null)
			{
				progress = The.Progress;
			}
			if (!progress.ShownTutorials.Contains((int)tutorialType))
			{
				progress.ShownTutorials.AddOnce((int)tutorialType);
				// The non-short-circuit & still needs both sides true, so other progress objects
				// are changed only in memory and never saved here.
				if (progress == The.Progress & save)
				{
					The.ApplicationData.Save();
				}
			}
		}

		public static void Reset(this TutorialType tutorialType, GameProgress progress = null, bool save = true)
		{
			if (progress == null)
			{
				progress = The.Progress;
			}
			// Resetting a type that was never recorded changes nothing and doesn't save.
			if (progress.ShownTutorials.Contains((int)tutorialType))
			{
				progress.ShownTutorials.Remove((int)tutorialType);
				if (progress == The.Progress & save)
				{
					The.ApplicationData.Save();
				}
			}
		}
	}
}
