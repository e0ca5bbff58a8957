/*
 * Shows the trophy room for one event: it loads the event's TrophyRoom scene, builds the user
 * interface on its UserInterface widget and runs a controller coroutine as the dialog's main task.
 * Player input reaches that controller through the interface's event queue, which the Android back
 * button also feeds. When progress finishes loading, the dialog closes as soon as it is on top.
 * Close removes that handler and disposes the main task. The room tutorial lives here so the
 * controller can run it.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using Match.Events.GummyOlympics.Dialogs.TrophyInfo;
using Match.Tutorial;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom
{
    public class GummyOlympicsTrophyRoomDialog : AsyncDialog
    {
        private Task mainTask;
        public GummyOlympicsEvent Event { get; }
        public TrophyRoomUserInterface UserInterface { get; private set; }

        public GummyOlympicsTrophyRoomDialog(GummyOlympicsEvent @event) :
            base($"{@event.GetFolderPath()}/TrophyRoom", "Show", Layer.Dialog)
        {
            Event = @event;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            // Subscribed here and removed in Close; without the removal, a closed dialog would
            // stay subscribed and could try to close again.
            The.SocialManager.ProgressLoaded += OnProgressChanged;
            UserInterface = new TrophyRoomUserInterface(Root["UserInterface"], Event);
            // The handle is kept so Close can dispose the controller loop, which otherwise ends
            // only on exit or back.
            mainTask = Root.Tasks.Add(MainTask);
            yield break;
        }

        private IEnumerator<object> MainTask()
        {
            yield return new TrophyRoomUserInterfaceController(this).Run();
        }

        private void OnProgressChanged(bool value)
        {
            // Advance runs the first step at once, and the wait holds the close until no other
            // dialog is above this one.
            Root.Tasks.Add(Task).Advance();

            IEnumerator<object> Task()
            {
                yield return Lime.Task.WaitWhile(() => Dialog.Top != this);
                Close();
            }
        }
        
        public override void Close(string animation)
        {
            The.SocialManager.ProgressLoaded -= OnProgressChanged;
            // mainTask is set in InitializeTask and cleared here, so it may already be null.
            mainTask?.Dispose();
            mainTask = null;
            base.Close(animation);
        }

        protected override bool HandleAndroidBackButton()
        {
            // While the interface is locked the press is dropped, but true is still returned, so
            // the press counts as handled.
            if (!UserInterface.IsLocked)
            {
                UserInterface.EventQueue.Enqueue(BasicEventInstanced<BackButtonPressed>.Instance);
            }

            return true;
        }

        public InfographicsDialog CreateInfographicsDialog()
        {
            return new InfographicsDialog($"{Event.GetFolderPath()}/TrophyRoomInfographics");
        }

        public IEnumerator<object> ShowTutorialTask()
        {
            Widget infographicsButton = UserInterface.HudGroup.InfographicsButton.Root;
            // Bounds are taken once, in the dialog root's space, and the radius is the larger
            // side: a 120 by 80 button gives 120.
            Rectangle bounds = infographicsButton.CalcAABBInSpaceOf(Root);

            InfographicsDialog infographicsDialog = null;
            
            TutorialInfo infographicsTutorial = new TutorialInfo
            {
                Text = "[30926]Welcome to the Trophy room! Let’s see how it works!",
                Accent = TutorialAccent.Circle,
                CalcCircleAccentRadius = () => Mathf.Max(bounds.Size.X, bounds.Size.Y),
                CalcTargetPoints = () => new[] { infographicsButton.CalcPositionInWorldSpace() },
                CloseMode = TutorialCloseMode.ClickThrough,
                ForceInputSource = infographicsButton,
                Highlight = TutorialHighlight.FingerTap,
                UpdateHighlightEveryFrame = true,
                AccentAreaHitCallback = (TutorialScene scene) =>
                {
                    // Hitting the accent closes the tutorial scene and opens infographics; the
                    // dialog is kept so the task can wait for it below.
                    scene?.Close(false);
                    infographicsDialog = CreateInfographicsDialog();
                }
            };

            TutorialScene infographicsTutorialDialog = ShowTutorialScene(infographicsTutorial, City.GummyOlympics);

            yield return infographicsTutorialDialog.Dialog.WaitTillShown();

            // Until the tutorial scene disappears, input is limited to the infographics button.
            using (infographicsButton.RestrictInputScope())
            {
                yield return infographicsTutorialDialog.WaitForDisappear();
            }

            yield return infographicsDialog?.WaitForDisappear();

            // The tutorial is marked shown only after both dialogs are gone, so the controller
            // keeps offering it until then.
            TutorialType.GummyOlympicsTrophyRoomTutorial.SetAsShown();

            The.ApplicationData.SaveOnNextFrame();
        }
    }
}
