/*
 * Shows one competition's current trophy and its progress toward the next one. The constructor
 * stores its arguments and starts loading. InitializeTask then subscribes to the social manager's
 * progress reload, picks a show/hide animation and builds the user interface. It then starts the
 * controller as a root task, and that task handles input until the dialog closes. Close works only
 * once: it unsubscribes, disposes the controller task, plays the hide animation and only then
 * calls the base close. A progress reload closes the dialog once it is the top dialog.
 */
using Match.BuildYourIsland.Animations;
using System.Collections.Generic;
using InstanceEvent =
	Match.BuildYourIsland.BasicEventInstanced<Match.Events.GummyOlympics.Dialogs.Common.BackButtonPressed>;

namespace Match.Events.GummyOlympics.Dialogs.TrophyInfo
{
	public class GummyOlympicsTrophyInfoDialog : AsyncDialog
	{
		private readonly string competition;
		private readonly bool showHideSlow;
		
		private Lime.Task mainTask;
		private bool isClosed;
		
		public GummyOlympicsEvent Event { get; }		
		public TrophyInfoUserInterface UserInterface { get; private set; }
		public ShowHide ShowHideAnimation { get; private set; }

		public GummyOlympicsTrophyInfoDialog(GummyOlympicsEvent @event, string competition, bool showHideSlow = false) : 
			base($"{@event.GetFolderPath()}/TrophyInfo", "Show", 
				  Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			this.Event = @event;
			this.competition = competition;
			this.showHideSlow = showHideSlow;
			
			StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			The.SocialManager.ProgressLoaded += OnProgressChanged;
			
			var animationTag = "ShowHide";
			// The slow variant is used only when the scene defines a "ShowHideSlow" animation. For
			// example, showHideSlow true with no such animation falls back to "ShowHide".
			if (showHideSlow)
			{
				animationTag += "Slow";
				if (!Root.Animations.TryFind(animationTag, out _))
				{
					animationTag = "ShowHide";
				}
			}
			
			// If even the chosen tag is missing, the root's default animation drives show and
			// hide.
			ShowHideAnimation = new ShowHide(Root.Animations.TryFind(animationTag, out var animation)
						? animation
						: Root.DefaultAnimation);
			
			UserInterface = new TrophyInfoUserInterface(Root["UserInterface"], Event, competition);
			UserInterface.CompetitionAnimation.SetState(competition);
            
			// The controller starts only after UserInterface is assigned, because the controller
			// reads it through the dialog.
			mainTask = Root.Tasks.Add(MainTask);
			
			ShowHideAnimation.Show(false);
			UserInterface.ProgressBar.ShowHide.Show();

			yield break;
		}

		private IEnumerator<object> MainTask()
		{
			yield return new TrophyInfoUserInterfaceController(this, Event).Run();
		}

		private void OnProgressChanged(bool value)
		{
			// Advance(0) steps the new task at once. The inner Run waits until this dialog is on
			// top before closing, so no dialog stacked above it is closed by mistake.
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
			// This guard makes Close idempotent, for example when a progress reload and the exit
			// button both ask to close.
			if (isClosed) {
				return;
			}

			isClosed = true;
			The.SocialManager.ProgressLoaded -= OnProgressChanged;
			
			// Disposing the controller task stops its input loop, so no clicks are handled while
			// the hide animation plays.
			mainTask.Dispose();
			mainTask = null;
			
			Root.Tasks.Add(CloseTask());
		}
		
		private IEnumerator<object> CloseTask()
		{
			yield return ShowHideAnimation.Hide(false);
			// Passes a null animation to the base close, because the hide animation has already
			// finished.
			base.Close(null);
		}
		
		protected override bool HandleAndroidBackButton()
		{
			// While the interface is locked the press is ignored. The method still returns true in
			// both cases, so the back button is always reported as handled.
			if (!UserInterface.IsLocked)
			{
				UserInterface.EventQueue.Enqueue(InstanceEvent.Instance);
			}
			
			return true;
		}

		
	}
}
