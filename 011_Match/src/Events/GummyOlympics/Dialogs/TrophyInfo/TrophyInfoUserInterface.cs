/*
 * Builds the widgets of the trophy-info dialog. The exit button and the progress bar post their
 * clicks to this interface's EventQueue, which the controller drains. Initialize fills the current
 * and next trophy slots from the event's last earned cup and next cup. It then sets the progress
 * bar's goal to the next cup's medal threshold and advances the bar to the current progress.
 */
using System.Collections.Generic;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.ExitButton;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

namespace Match.Events.GummyOlympics.Dialogs.TrophyInfo
{
	public class TrophyInfoUserInterface : LockableUserInterface
	{
		private readonly GummyOlympicsEvent @event;
		
		public ExitButton ExitButton { get; private set; }
		public Trophy CurrentTrophy { get; private set; }
		public Trophy NextTrophy { get; private set; }
		public TrophyProgressBar ProgressBar { get; private set; }
		public CompetitionAnimation CompetitionAnimation { get; private set; }
		public override IEnumerable<ILockableUIElement> LockableUIElements { get; }
		public string Competition { get; }
		
		public TrophyInfoUserInterface(Lime.Widget root, GummyOlympicsEvent @event, string competition) : base(root)
		{
			Competition = competition;
			this.@event = @event;
			ExitButton = new ExitButton(root["ButtonExitGroup"], EventQueue);
			ProgressBar = new TrophyProgressBar(root["ProgressBar"], EventQueue, competition);

			CompetitionAnimation = new CompetitionAnimation(root);

			// Only these two elements react to locking; the progress bar itself is not in the
			// list.
			LockableUIElements = new List<ILockableUIElement>
									 {
										 ExitButton,
										 ProgressBar.CompetitionRewardInfoButton,
									 };
			
			// Initialize runs last because it needs root, Competition and ProgressBar, which are
			// set above.
			Initialize();
		}
		
		private void Initialize()
		{
			CurrentTrophy = new Trophy(root["TrophySlotCurrent"], Competition);
			var currentCup = @event.GetLastEarnedCup(Competition);
			CurrentTrophy.SetState(currentCup.Cup, currentCup.Stage);
			
			NextTrophy = new Trophy(root["TrophySlotNext"], Competition);
			var nextCup = @event.GetNextCup(Competition);
			NextTrophy.SetState(nextCup.Cup, nextCup.Stage);
			
			// The goal is the full medal threshold that the config gives for the next cup, not the
			// number of medals still missing.
			var nextCupMedals = @event.Config.CupsThresholds[nextCup.Cup];
			ProgressBar.SetGoalAmount(nextCupMedals);
			
			var progress = @event.GetCompetitionCupProgress(Competition, nextCup.Cup);
			// The event computes the progress toward the next cup, and the bar's progress
			// animation is moved to that value.
			ProgressBar.ProgressAnimation.AdvanceProgressTo(progress);
			
			// The tier shown on the bar uses the same next cup and stage as NextTrophy, so the
			// slot and the bar match.
			ProgressBar.TrophyTierAnimation.SetState(nextCup.Cup, nextCup.Stage);
		}
	}
}
