/*
 * Builds the widgets of the trophy-upgrade dialog. It creates the progress bar, which posts its
 * clicks to the shared EventQueue, plus helpers for the competition, upgrade and tap-hint
 * animations, and the cup text. Initialize shows the last earned cup in the single trophy slot. It
 * then sets up the progress bar toward the next cup, using that cup's medal threshold and the
 * current progress. Only the reward-info button is lockable.
 */
using System.Collections.Generic;
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventDialog;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

namespace Match.Events.GummyOlympics.Dialogs.TrophyUpgrade
{
	public class TrophyUpgradeUserInterface : LockableUserInterface
	{
		private readonly GummyOlympicsEvent @event;

		public Trophy TrophySlot { get; private set; }
		public TrophyProgressBar ProgressBar { get; private set; }
		/// <summary>
		/// The "as" cast leaves this null if the "CupText" node does not implement IText.
		/// </summary>
		public IText NewTrophyTierText { get; private set; }
		public CompetitionAnimation CompetitionAnimation { get; private set; }
		public UpgradeTrophyAnimation UpgradeTrophyAnimation { get; private set; }
		public TapToSpeedUpAnimation TapToSpeedUpAnimation { get; }

		public override IEnumerable<ILockableUIElement> LockableUIElements { get; }
		public string Competition { get; }
		
		public TrophyUpgradeUserInterface(Widget root, GummyOlympicsEvent @event, string competition) : base(root)
		{
			Competition = competition;
			this.@event = @event;
			
			ProgressBar = new TrophyProgressBar(root["ProgressBar"], EventQueue, competition);

			CompetitionAnimation = new CompetitionAnimation(root);
			UpgradeTrophyAnimation = new UpgradeTrophyAnimation(root);

			TapToSpeedUpAnimation = new TapToSpeedUpAnimation(root);
			
			NewTrophyTierText = root["CupText"] as IText;

			// This interface has no exit button, so the reward-info button is the only element
			// that locking affects.
			LockableUIElements = new List<ILockableUIElement>
									 {
										 ProgressBar.CompetitionRewardInfoButton,
									 };
			
			// Initialize runs last because it needs root, Competition and ProgressBar, which are
			// set above.
			Initialize();
		}
		
		private void Initialize()
		{
			TrophySlot = new Trophy(root["TrophySlot"], Competition);
			var currentCup = @event.GetLastEarnedCup(Competition);
			TrophySlot.SetState(currentCup.Cup, currentCup.Stage);
			
			var nextCup = @event.GetNextCup(Competition);
			
			// The goal is the full medal threshold that the config gives for the next cup.
			var nextCupMedals = @event.Config.CupsThresholds[nextCup.Cup];
			ProgressBar.SetGoalAmount(nextCupMedals);
			
			var progress = @event.GetCompetitionCupProgress(Competition, nextCup.Cup);
			ProgressBar.ProgressAnimation.AdvanceProgressTo(progress);
			
			// The bar's tier animation shows the next cup and stage, while the trophy slot keeps
			// the last earned cup.
			ProgressBar.TrophyTierAnimation.SetState(nextCup.Cup, nextCup.Stage);
		}
	}
}
