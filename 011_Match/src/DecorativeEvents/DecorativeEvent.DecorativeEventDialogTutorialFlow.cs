/*
 * Runs the first-time tutorial for the decorative event dialog as one coroutine. It locks camera
 * dragging and hides the first spot button, plays an intro, then waits for the completion promo
 * dialog before revealing the button. Input is then limited to that button, which is raised above
 * a tutorial scene; clicking it closes the scene. Next it waits for the choice OK button and shows
 * a second tutorial scene. IsRunningTutorial stays true for the whole run, and the orientation
 * handler keeps the camera on the first spot until the first scene closes.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public partial class DecorativeEventDialogTutorialFlow
    {
        public IEnumerator<object> RunTask()
        {
            IsRunningTutorial = true;

            camera.LockDragging();
            var spotButtonAlphaTask = dialog.Spots[0][0].Button["SpotBtn"];
            var spotButton = dialog.Spots[0][0].Button;

            // Centers the camera on the first spot now; FlyToFirstWidget repeats this after each
            // orientation change until it is unsubscribed once the first tutorial scene closes.
            camera.ZoomAndFlyTo(spotButton["SpotBtn"], -1);
            void FlyToFirstWidget()
            {
                camera.ZoomAndFlyTo(spotButton["SpotBtn"], -1);
            }
            The.Application.OrientationChanged += FlyToFirstWidget;
            // Kept hidden through the intro and the promo dialog so that it can appear later with
            // its Show animation.
            spotButton.Visible = false;

            // The locking frame is disposed when this block ends, so it covers only the UI hide
            // and the one-second pause.
            using (new LockingFrame(Root, "TutorialsTask", 252))
            {
                yield return ui.Hide(true);

                yield return Root;
                yield return 1f;
            }

            // Marked as shown before the promo dialog opens, so it is recorded even if the later
            // steps never finish.
            TutorialType.DecorativeEventPictureDialog.SetAsShown();

            var completePromo = new DecorativeEventCompletePromoDialog();
            yield return completePromo.WaitForDisappear();

            using (new LockingFrame(Root, "TutorialsTask", 260))
            {
                yield return 0.2f;

                spotButton.Visible = true;
                spotButtonAlphaTask.Visible = true;
                spotButton.RunAnimation("Show");
                yield return spotButton;
                yield return 1f;
            }

            // With input limited to this button, clicking it is the only way to close the tutorial
            // scene, through HideCurrentTutorial.
            spotButtonAlphaTask.Input.RestrictScope();
            var tutorialInfo = GetFirstDecorationTutorialInfo(spotButtonAlphaTask);
            dialog.ResetDragging();

            var tutorial = dialog.ShowTutorialScene(tutorialInfo, null, dialog.Event.GetSamSkin(progress.EventName));

            var firstLayer = spotButtonAlphaTask.Layer;
            // Puts the button one layer above the tutorial dialog's root layer so it draws over
            // the scene and can be clicked; the saved layer is restored after the scene closes.
            spotButtonAlphaTask.Layer = tutorial.Dialog.RootLayer + 1;

            void HideCurrentTutorial()
            {
                tutorial.Dialog.Close();
            }
            spotButtonAlphaTask.Clicked += HideCurrentTutorial;
            yield return tutorial.Dialog.WaitForDisappear();

            The.Application.OrientationChanged -= FlyToFirstWidget;
            spotButtonAlphaTask.Layer = firstLayer;
            spotButtonAlphaTask.Input.DerestrictScope();

            ui.ChoiceButtons.DisableCloseButton();

            void FocusOnChoosingTutorial()
            {
                // Clearing OkBtnClicked here is what ends the WaitWhile below, and it also stops
                // the handler from running a second time.
                ui.ChoiceButtons.OkBtnClicked = null;
                camera.ZoomAndFlyTo(ui.ChoiceButtons.ChoosingContinueButton);
            }
            ui.ChoiceButtons.OkBtnClicked += FocusOnChoosingTutorial;
            yield return Task.WaitWhile(() => ui.ChoiceButtons.OkBtnClicked != null);

            var choosingTutorialInfo = GetChoosingTutorialInfo();
            dialog.ResetDragging();

            choosingTutorial = dialog.ShowTutorialScene(choosingTutorialInfo, null, dialog.Event.GetSamSkin(progress.EventName));

            yield return choosingTutorial.Dialog.WaitForDisappear();

            // Cleared only after the choosing tutorial has closed, just before the main tutorial
            // is recorded as shown.
            IsRunningTutorial = false;

            TutorialType.DecorativeEventMainTutorial.SetAsShown();
        }
    }
}
