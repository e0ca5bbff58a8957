/*
 * Shows a finished puzzle stamp. A newly earned stamp plays "NewStamp" while a LockingFrame blocks
 * the world, and the frame is released when the animation stops; otherwise the "Complete" type is
 * shown. A click stops the music, opens the completion dialog and, when it closes, plays again the
 * track recorded at construction.
 */
using System.Linq;
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport.Slots
{
	public class CompletedPuzzleSlot : PuzzleStampSlot
	{
		private readonly string previousMusic;
		
		public CompletedPuzzleSlot(Widget root, PassportController passport, PuzzleInfo puzzle, bool isNewStamp) : base(root, passport, puzzle)
		{
			if (isNewStamp)
			{
				var lockingFrame = new LockingFrame(The.World);
				var newStampAnimation = EventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");
				newStampAnimation.Run("Start");
				newStampAnimation.Stopped = () =>
				{
					// The handler removes itself, so the locking frame is disposed only once.
					newStampAnimation.Stopped = null;
					lockingFrame.Dispose();
				};
			}
			else
			{
				EventGroup.TryRunAnimation("Complete", "StampType");
			}
			previousMusic = The.SoundManager.Music;
		}

		protected override void OnClickedWithReadyBundle()
		{
			The.SoundManager.StopMusic(0.5f);
			new PuzzleEventCompletedDialog(Puzzle.EventName, () => { The.SoundManager.PlayMusic(previousMusic, true, 1.0f, 0.5f); });
			base.OnClickedWithReadyBundle();
		}
	}
}
