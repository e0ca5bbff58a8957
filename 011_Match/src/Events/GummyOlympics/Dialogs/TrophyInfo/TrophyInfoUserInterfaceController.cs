/*
 * Drives the trophy-info dialog as a coroutine. After the intro, each pass drains the interface's
 * event queue. A reward-info click opens a reward window and waits until that window disappears.
 * Exit or back closes the dialog and ends the loop, and any other event goes to the shared
 * unknown-event handler. The loop yields a frame only after a pass that dequeued nothing.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.ExitButton;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using CompetitionRewardInfoButtonClicked = Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy.CompetitionRewardInfoButtonClicked;

namespace Match.Events.GummyOlympics.Dialogs.TrophyInfo
{
	public class TrophyInfoUserInterfaceController
	{
		private readonly GummyOlympicsTrophyInfoDialog dialog;
		
		/// <summary>
		/// The interface is read through the dialog on every access, because the dialog assigns
		/// UserInterface during its InitializeTask.
		/// </summary>
		private TrophyInfoUserInterface userInterface => dialog.UserInterface;
  
		public TrophyInfoUserInterfaceController(GummyOlympicsTrophyInfoDialog dialog, GummyOlympicsEvent @event)
		{
			this.dialog = dialog;
		}
        
		public IEnumerator<object> Run()
		{
			yield return Intro();

			while (true)
			{
				// This flag records whether anything was dequeued. After a busy pass the queue is
				// checked again at once, and only an empty pass waits for the next frame.
				var handlingEvent = false;
				while (userInterface.EventQueue.TryDequeue(out var input))
				{
					handlingEvent = true;
					switch (input)
					{
						case CompetitionRewardInfoButtonClicked ev and {Competition: var competitionName}:
							// If the next cup has no rewards configured, the click is dropped and
							// the loop goes on draining the queue.
							if (!dialog.Event.TryGetRewardsForCompetitionCup(competitionName, dialog.Event.GetNextCup(competitionName).Cup,
									out var chestBonuses))
							{
								continue;
							}
							var neededMedals = dialog.Event.GetRemainsCompetitionMedalsToThreshold(competitionName);
							var infoWindow = new GummyOlympicsCompetitionRewardInfo(chestBonuses, competitionName, neededMedals,
								true);
							// Waiting here blocks further input until the window disappears.
							// Events queued in the meantime are handled afterwards.
							yield return infoWindow.WaitForDisappear();
							break;
						case ExitButtonClicked:
						case BackButtonPressed:
							// Closing disposes the task that runs this coroutine, and yield break
							// ends the coroutine here as well.
							dialog.Close();
							yield break;
						default:
							EventQueue.HandleUnknownEvent(input, this);
							continue;
					}
				}

				if (!handlingEvent)
				{
					yield return null;
				}
			}
		}
        
		private IEnumerator<object> Intro()
		{
			yield return userInterface.ExitButton.ShowHideAni.Show();
			yield return dialog.Root;
		}
	}
}
