/*
 * A map flow event that points the player to the passport button once. ShouldShow requires the
 * passport to be available and the tutorial not yet shown. With old puzzle collections it also
 * needs a completed puzzle; with new ones, an unfinished puzzle whose arrival was shown or Tokyo
 * level 1 completed is also enough. PlayEventTask marks the tutorial shown before the scene
 * appears, so ShouldShow turns false however the scene ends. It then circles the button and limits
 * input to it until the scene disappears.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Sam;
using Match.Tutorial;

namespace Match.PuzzleEvent
{
    public class PuzzleCollectionsPassportTutorial<T> : MapFlowEvent<T>
        where T : IMapInternals
	{
		private const int MinLevelCompletedForNewTutorial = 2;

        public override IEnumerator<object> PlayEventTask(T map)
		{
			string tutorialText = The.Config.UseNewPuzzleCollections ?
				"[31855]Here comes the Collections of Puzzles! Open the passport to learn more." : // new
				"[22700]PuzzleEvent globe tutorial"; // old
			// Pending cascade event scores are applied silently first.
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(map);
			TutorialType.PuzzleEventCompletedGlobeTutorial.SetAsShown();
			var dialog = map as Dialog;
			Widget passportBtn = dialog.Root["PassportGroup/BtnPassport"];
			var tutorialInfo = new TutorialInfo {
				Text = tutorialText,
				CalcTargetPoints = () => new[] {
					passportBtn.CalcCenterInSpaceOf(The.World)
				},
				CloseMode = TutorialCloseMode.ClickThrough,
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 150 / 2,
				UpdateHighlightEveryFrame = true,
				ForceInputSource = passportBtn,
			};
			var scene = dialog.ShowTutorialScene(tutorialInfo);
			// The input restriction is disposed only after the tutorial scene has disappeared.
			using (passportBtn.RestrictInputScope())
				yield return scene.WaitForDisappear();
		}

		public override bool ShouldShow(T map)
		{
			if (!Toolbox.IsPassportAvailable() || TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown()) {
				return false;
			}
			if (!The.Config.UseNewPuzzleCollections) { // old
				return PuzzleEventCollectionsConfig.AnyPuzzleCompleted(The.Progress);
			}
			// new
			return PuzzleEventCollectionsConfig.AnyPuzzleCompleted(The.Progress) ||
				   HasAnyUnfinishedPuzzles() ||
				   The.Progress.GetCityData(City.Tokyo).IsLevelCompleted(1);
		}

		/// <summary>
		/// Returns true at the first puzzle that is over and unclaimed (see
		/// IsUnfinishedNonActivePuzzle) and whose arrival was shown.
		/// </summary>
		private bool HasAnyUnfinishedPuzzles()
		{
			var puzzles = PuzzleEventCollectionsConfig.GetPuzzles(The.Progress);
			foreach (var puzzle in puzzles)
				if (puzzle.IsUnfinishedNonActivePuzzle() && puzzle.CityData.ArrivalShown)
					return true;
			return false;
		}
	}
}
