/*
 * Plays a competition's trophy upgrade. Its lifecycle matches the trophy-info dialog.
 * InitializeTask subscribes to progress reload, builds the interface, starts the controller task
 * and shows the dialog. Close works only once: it unsubscribes, disposes the controller and hides
 * the dialog before the base close. A tap-to-speed-up mode is added on top: SetSpeedUp starts a
 * task that watches mouse presses. The first press shows a hint, and the next press hides the hint
 * and triples the root's animation speed. ResetSpeedUp undoes all of this, and the Android back
 * button is swallowed.
 */
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using System.Collections.Generic;

namespace Match.Events.GummyOlympics.Dialogs.TrophyUpgrade
{
	public class GummyOlympicsTrophyUpgradeDialog : AsyncDialog
	{
		private readonly string competition;
		
		private Lime.Task mainTask;
		private bool isClosed;

		/// <summary>
		/// This handle to the running TapToSkipTask is kept so ResetSpeedUp can remove the task.
		/// </summary>
		private Lime.Task tapToSkipTask;
		/// <summary>
		/// Records that the acceleration engine was applied, so ResetSpeedUp resets the node only
		/// when it was changed.
		/// </summary>
		private bool isAccelerated;
		
		public GummyOlympicsEvent Event { get; }		
		public TrophyUpgradeUserInterface UserInterface { get; private set; }
		public ShowHide ShowHideAnimation { get; private set; }
		public bool IsSkipButtonShown { get; private set; }

		public GummyOlympicsTrophyUpgradeDialog(GummyOlympicsEvent @event, string competition) : 
			base($"{@event.GetFolderPath()}/TrophyUpgrade", "Show", 
				  Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			this.Event = @event;
			this.competition = competition;
			
			StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			The.SocialManager.ProgressLoaded += OnProgressChanged;

			// Unlike the trophy-info dialog, the show/hide animation here always comes from the
			// root's default animation.
			ShowHideAnimation = new ShowHide(Root);
			UserInterface = new TrophyUpgradeUserInterface(Root["UserInterface"], Event, competition);
			
			UserInterface.CompetitionAnimation.SetState(competition);
			
			mainTask = Root.Tasks.Add(MainTask);
			
			ShowHideAnimation.Show(false);
			UserInterface.ProgressBar.ShowHide.Show();

			yield break;
		}

		private IEnumerator<object> MainTask()
		{
			yield return new TrophyUpgradeUserInterfaceController(this, Event).Run();
		}

		private void OnProgressChanged(bool value)
		{
			Root.Tasks.Add(() => Run()).Advance(0);
			return;

			IEnumerator<object> Run()
			{
				yield return Lime.Task.WaitWhile(() => Dialog.Top != this);
				Close();
			}
		}
        
		public override void Close(string animation)
		{
			if (isClosed) {
				return;
			}

			isClosed = true;
			The.SocialManager.ProgressLoaded -= OnProgressChanged;
			
			mainTask.Dispose();
			mainTask = null;
			
			Root.Tasks.Add(CloseTask());
		}
		
		private IEnumerator<object> CloseTask()
		{
			yield return ShowHideAnimation.Hide(false);
			base.Close(null);
		}
		
		protected override bool HandleAndroidBackButton()
		{
			// Returns true without doing anything, so the back button can neither close nor skip
			// the upgrade.
			return true;
		}
		
		private IEnumerator<object> TapToSkipTask()
		{
			var shouldHandle = true;
			// Two presses are needed. For example, the first tap shows the hint; a second tap
			// while the hint is visible sets speed 3 and ends the loop.
			while (shouldHandle)
			{
				if (The.Window.Input.WasMousePressed())
				{
					if (IsSkipButtonShown)
					{
						shouldHandle = false;
						UserInterface.TapToSpeedUpAnimation.Hide();
						// The root's speed is raised to 3, and the acceleration engine is also
						// applied to the root node.
						Root.AnimationSpeed = 3;
						IsSkipButtonShown = false;
						isAccelerated = true;
						Common.AccelerationAnimationEngine.ApplyToNode(Root);
					}
					else
					{
						UserInterface.TapToSpeedUpAnimation.Show();
						IsSkipButtonShown = true;
					}
				}
				
				// Input is checked once per frame.
				yield return null;
			}
		}

		public void SetSpeedUp()
		{
			// Calling this again first resets the earlier state, so two tap tasks never run
			// together and the speed starts again at 1.
			if (tapToSkipTask != null)
			{
				ResetSpeedUp();
			}
			
			tapToSkipTask = Root.Tasks.Add(TapToSkipTask());
		}

		public void ResetSpeedUp()
		{
			if (IsSkipButtonShown)
			{
				UserInterface.TapToSpeedUpAnimation.Hide();
			}
			if (isAccelerated)
			{
				Common.AccelerationAnimationEngine.ResetOnNode(Root);
				isAccelerated = false;
			}
			// The speed is reset to 1 every time, even when acceleration never happened.
			Root.AnimationSpeed = 1;
			IsSkipButtonShown = false;
			// The tap task is removed whether or not it has already finished.
			Root.Tasks.Remove(tapToSkipTask);
		}
	}
}
