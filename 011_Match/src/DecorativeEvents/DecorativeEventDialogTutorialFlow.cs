/*
 * Runs tutorial steps of the decorative event dialog as coroutines: one points at the badge
 * resource value, one at the redecorate button, and one shows the completion promo dialog between
 * UI hide and show. It also builds the TutorialInfo descriptions those steps pass to
 * dialog.ShowTutorialScene. The coroutines share IsRunningTutorial, dragging locks and widget
 * layers. Each sets this state first, waits for the tutorial dialog to disappear, then restores
 * it.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match.DecorativeEvents
{
	public partial class DecorativeEvent : Event, IClaimRewardsEvent
	{
		public partial class DecorativeEventDialogTutorialFlow
		{
			/// <summary>
			/// Spot selection, buttons and IsRunningTutorial are restored only by the final lines,
			/// so they stay changed until the enumerator runs to its end.
			/// </summary>
			private IEnumerator<object> ResourceTutorialTask()
			{
				dialog.AllowSpotSelection = false;
				IsRunningTutorial = true;
				ui.DisableButtons();
				yield return 1f;
				camera.LockDragging();
				// At stage 0 the dialog first moves to the stage for the current progress and
				// shows the UI, with camera dragging locked meanwhile.
				if (dialog.GetDialogStage() == 0)
				{
					yield return dialog.MoveToStage(dialog.Event.GetStage(dialog.Progress));
					yield return ui.Show(false);
				}
				camera.UnlockDragging();
				// lockingFrame may be null here, hence the null-conditional dispose.
				lockingFrame?.Dispose();
				// Waits until the "Stage2Done" marker passes on SpotButtonsContainer before
				// starting the tutorial scene.
				yield return Toolbox.WaitMarkerPass(dialog.SpotButtonsContainer, "Stage2Done");
				var info = GetResourceTutorialInfo();
				dialog.ResetDragging();
				var tutorial = dialog.ShowTutorialScene(info, skin: dialog.Event.GetSamSkin(progress.EventName));
				var badgeButton = Root["Badge"].Find<Button>("BtnEvent");
				// The badge button ignores hits during the tutorial.
				badgeButton.HitTestTarget = false;
				var savedLayer = Root["Badge"].Layer;
				// Places the badge one layer above the tutorial root and the arrow one above the
				// badge: a RootLayer of 10 gives 11 and 12, so both draw over the dim.
				Root["Badge"].Layer = tutorial.Dialog.RootLayer + 1;
				((Widget)tutorial.Dialog.Root)["Arrow"].Layer = Root["Badge"].Layer + 1;
				yield return tutorial.Dialog.WaitForDisappear();
				ui.EnableButtons();
				badgeButton.HitTestTarget = true;
				// The saved layer comes back, and the tutorial is marked shown, only after the
				// tutorial dialog disappears.
				Root["Badge"].Layer = savedLayer;
				TutorialType.DecorativeEventResource.SetAsShown();
				dialog.AllowSpotSelection = true;
				IsRunningTutorial = false;
			}

			/// <summary>
			/// Target and offset are lambdas and UpdateHighlightEveryFrame is set, so the arrow
			/// follows the target. The offset lifts it by a quarter of the target height, e.g.
			/// height 80 gives -20.
			/// </summary>
			private TutorialInfo GetFirstDecorationTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetFirstDecorationTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CalcTargetRect = () => target.CalcAABBInSpaceOf(World.Instance),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
					ForceInputSource = Root,
					ForcePlacement = TutorialPlacement.Bottom,
					CalcHighlightScale = () => Vector2.One * target.ParentWidget.Scale * Spot.AspectRatio,
					CalcHighlightOffset = () => new Vector2(0, -target.CalcAABBInSpaceOf(World.Instance).Height / 4),
					DimMode = TutorialBackgroundDim.Dark,
					UpdateHighlightEveryFrame = true
				};
			}

			private TutorialInfo GetChoosingTutorialInfo()
			{
				return new TutorialInfo
				{
					Text = @event.GetChoosingTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CalcTargetPoints = ui.ChoiceButtons.GetButtonPositionsForTutorial,
					CalcHighlightScale = () => new Vector2(0.6f, 0.6f),
					CalcHighlightOffset = () => Vector2.Up * 40f,
					ForcePlacement = TutorialPlacement.Top,
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.None,
					DimMode = TutorialBackgroundDim.Dark
				};
			}

			TutorialInfo GetResourceTutorialInfo()
			{
				// Circle radius is the larger side divided by 1.5, e.g. a 120x60 target gives 80.
				var target = Root["Badge/ValueGroup"];
				return new TutorialInfo
				{
					Text = @event.GetResourceTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CalcTargetPoint = () =>
						target.CalcPositionInSpaceOf(World.Instance),
					CloseMode = TutorialCloseMode.TapAnywhere,
					ForcePlacement = TutorialPlacement.Bottom,
					Accent = TutorialAccent.Fade,
					CalcCircleAccentRadius = () => Mathf.Max(target.Size.X / 1.5f, target.Size.Y / 1.5f),
					CalcHighlightScale = () => new Vector2(0.6f, 0.6f),
					CalcHighlightRotationAngle = () => 90.0f,
					CalcHighlightOffset = () => Vector2.Right * 10.0f,
					DimMode = TutorialBackgroundDim.ExtraDark
				};
			}

			private IEnumerator<object> ShowPictureDialog()
			{
				// Dragging and UI are undone in reverse order after the promo dialog closes.
				dialog.LockDragging();
				yield return ui.Hide(true);
				var promoDialog = new DecorativeEventCompletePromoDialog();
				yield return promoDialog.WaitForDisappear();
				yield return ui.Show(false);
				dialog.UnlockDragging();
			}

			private IEnumerator<object> RedecorationTutorialTask()
			{
				IsRunningTutorial = true;
				var redecorateButton = dialog.Root["BtnRedecorate"];
				// Input is restricted to the redecorate button until the tutorial dialog
				// disappears.
				redecorateButton.Input.RestrictScope();
				// The locking frame covers only the 1.5f wait; the camera drag lock set inside it
				// is not released in this method.
				using (var frame = new LockingFrame(Root, "RedecorateTutorialTask"))
				{
					yield return 1.5f;
					camera.LockDragging();
				}

				var tutorialInfo = GetRedecorateButtonTutorialInfo(redecorateButton);
				int savedLayer = redecorateButton.Layer;
				dialog.ResetDragging();
				TutorialScene tutorial = dialog.ShowTutorialScene(tutorialInfo,
					skin: @event.GetSamSkin(progress.EventName));
				redecorateButton.Layer = tutorial.Dialog.RootLayer + 1;
				// A click on the button closes the scene, and the handler is removed afterwards so
				// later clicks do not call Close again.
				Action closeTutorial = () => { tutorial.Close(); };
				redecorateButton.Clicked += closeTutorial;
				yield return tutorial.Dialog.WaitForDisappear();
				redecorateButton.Clicked -= closeTutorial;
				redecorateButton.Layer = savedLayer;
				redecorateButton.Input.DerestrictScope();

				// IsRunningTutorial is cleared only after the spot-selection step finishes.
				yield return SelectSpotToRedecorateTutorialTask(true);
				IsRunningTutorial = false;
			}
		}
	}
}
