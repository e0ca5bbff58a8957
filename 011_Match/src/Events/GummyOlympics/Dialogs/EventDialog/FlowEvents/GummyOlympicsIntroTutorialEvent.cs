/*
 * Runs the one-time introductory tutorial in the event dialog. The first step circles the
 * infographics button, limits input to it and, when the accent is tapped, closes the scene and
 * opens the infographics dialog; the coroutine then waits for both to go away. The second step
 * points at the first play group's play button. A click handler stores the play task so that,
 * after the tutorial is marked shown and saved, the coroutine awaits that play flow.
 * HandlingFlowEvent stays true for the whole run and is cleared only at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.GummyOlympics.Dialogs;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents
{
	public class GummyOlympicsIntroTutorialEvent : MapFlowEvent<GummyOlympicsDialog>
	{
		private readonly GummyOlympicsEvent @event;
		
		public GummyOlympicsIntroTutorialEvent()
		{
			@event = The.EventManager.GummyOlympics;
		}
		
		public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog gummyOlympicsDialog)
		{
			gummyOlympicsDialog.HandlingFlowEvent = true;
			
			var infographicsButton = gummyOlympicsDialog.UserInterface.InfographicsButton.Root;
			// Bounds are measured once, before the tutorial opens; the circle radius takes the
			// larger side, so a 120x80 button gives 120.
			var bounds = infographicsButton.CalcAABBInSpaceOf(gummyOlympicsDialog.Root);
			InfographicsDialog infographicsDialog = null;
			TutorialInfo info = new TutorialInfo {
				Text = "[30920]Welcome to the Gummy Olympics! Tap here to see how it works!",
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => Mathf.Max(bounds.Size.X, bounds.Size.Y),
				CalcTargetPoints = () => new [] { infographicsButton.CalcPositionInWorldSpace() },
				CloseMode = TutorialCloseMode.ClickThrough,
				ForceInputSource = infographicsButton,
				Highlight = TutorialHighlight.FingerTap,
				AccentAreaHitCallback = scene =>
				{
					scene?.Close(false);
					infographicsDialog = GummyOlympicsDialog.CreateInfographicsDialog(gummyOlympicsDialog);
				}
			};
			TutorialScene scene = gummyOlympicsDialog.ShowTutorialScene(info, gummyOlympicsDialog.City);
			var infographicsRestrictor = infographicsButton.RestrictInputScope();
			// The finally block releases the input restriction even if the coroutine is stopped
			// while it waits.
			try {
				yield return scene.WaitForDisappear();
			} finally {
				infographicsRestrictor.Dispose();
			}
			// infographicsDialog stays null if the accent callback never ran.
			yield return infographicsDialog?.WaitForDisappear();
			
			var playButton = gummyOlympicsDialog.UserInterface.PlayGroups.First().PlayButton;
			IEnumerator<object> playTask = null;
			TutorialInfo info2 = new TutorialInfo {
				Text = "[30921]It’s time for new achievements! Play levels to earn a medal!",
				CalcTargetPoints = () => new [] { playButton.Root.CalcPositionInWorldSpace() },
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				ForceInputSource = playButton.Root
			};
			// The handler is subscribed before the scene is shown, so any click while the tutorial
			// is up sets playTask.
			playButton.Root.Clicked += OnPlayButtonClicked;
			playButton.FingerTapAnimation.Show();
			TutorialScene scene2 = gummyOlympicsDialog.ShowTutorialScene(info2, gummyOlympicsDialog.City);
			yield return scene2.Dialog.WaitTillShown();
			var playButtonRestrictor = playButton.Root.RestrictInputScope();
			try {
				yield return Task.WaitForInput();
				scene2?.Close();
				yield return scene2.WaitForDisappear();
			} finally {
				playButtonRestrictor.Dispose();
			}
			TutorialTypeExtensions.SetAsShown(TutorialType.GummyOlympicsIntroTutorial);
			The.ApplicationData.SaveOnNextFrame();
			// If play was not pressed during the tutorial, a dialog task keeps the finger
			// animation visible until the dialog starts handling an event; otherwise it is hidden
			// right away.
			if (playTask == null) {
				gummyOlympicsDialog.Root.Tasks.Add(PlayButtonEvent);
			} else {
				playButton.FingerTapAnimation.Hide();
			}
			yield return playTask;
			
			gummyOlympicsDialog.HandlingFlowEvent = false;
				
			void OnPlayButtonClicked()
			{
				// The handler unsubscribes itself, so only the first click creates a play task.
				playButton.Root.Clicked -= OnPlayButtonClicked;
				playTask = GummyOlympicsDialog.PlayButtonClicked(gummyOlympicsDialog, @event.Progress.Data.CityData.Levels.Count);
			}

			IEnumerator<object> PlayButtonEvent()
			{
				yield return Task.WaitWhile(() => !gummyOlympicsDialog.HandlingEvent);
				playButton.FingerTapAnimation.Hide();
			}
		}
		
		/// <summary>
		/// The intro tutorial is marked shown before the coroutine finishes, so this check stops it
		/// from running again.
		/// </summary>
		public override bool ShouldShow(GummyOlympicsDialog gummyOlympicsDialog) => @event.IsActive() && !TutorialType.GummyOlympicsIntroTutorial.IsShown();
	}
}
