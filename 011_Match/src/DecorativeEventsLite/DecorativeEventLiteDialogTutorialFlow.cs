/*
 * Builds the tutorial popups for the decorative event dialog and plays them as coroutines.
 * TutorialsTask locks dragging, runs the welcome, UI and first-spot steps, each only while its
 * TutorialType is not yet shown, then unlocks dragging and marks the main tutorial shown. Each
 * step sets IsRunningTutorial for its duration, builds a TutorialInfo with a Get...TutorialInfo
 * helper, shows it through dialog.ShowTutorialScene with the event's skin, and waits until the
 * scene disappears. The shared lockingFrame field keeps input blocked between the welcome and UI
 * popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;


namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		public partial class DecorativeEventLiteDialogTutorialFlow
		{
			/// <summary>
			/// Target point, offset and rotation are lambdas, so button position and orientation
			/// are read when the tutorial asks for them. On iPhone X in landscape the arrow is
			/// rotated 90 degrees and shifted 13 units right instead of 13 up.
			/// </summary>
			private TutorialInfo GetNewRedecorationTypeTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = "[21243]Now it's even easier to redecorate! Tap here and make some changes! HALLOWEEN 2020 PLACEHOLDER",
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => Vector2.One * 0.8f,
					CalcHighlightOffset = () => (Toolbox.IsIPhoneX() && !dialog.IsPortrait) ? Vector2.Right * 13f : Vector2.Up * 13f,
					CalcHighlightRotationAngle = () => (Toolbox.IsIPhoneX() && !dialog.IsPortrait) ? 90 : 0
				};
			}

			/// <summary>
			/// The highlight scale follows the spot button's parent scale times Spot.AspectRatio.
			/// In portrait the arrow is offset by a quarter of the button's world height on
			/// negative Y; in landscape it has no offset and is rotated 90 degrees.
			/// </summary>
			private TutorialInfo GetRedecorateSpotTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = @event.GetRedecorateSelectSpotTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => (Vector2.One * button.ParentWidget.Scale) * Spot.AspectRatio,
					CalcHighlightOffset = () => (!dialog.IsPortrait) ? Vector2.Zero : new Vector2(0, -button.CalcAABBInSpaceOf(The.World).Height / 4),
					CalcHighlightRotationAngle = () => (!dialog.IsPortrait) ? 90 : 0
				};
			}

			/// <summary>
			/// Dragging stays locked for the whole sequence so the camera does not move away from
			/// the widgets the popups point at.
			/// </summary>
			private IEnumerator<object> TutorialsTask()
			{
				dialog.LockDragging();

				if (!TutorialType.DecorativeEventLiteWelcome.IsShown())
				{
					yield return WelcomeTutorialTask();
				}

				if (!TutorialType.DecorativeEventLiteUi.IsShown())
				{
					yield return UiTutorialTask();

				}

				// Drops the frame left by the welcome step when the UI step did not run; the
				// null-conditional also covers a skipped welcome. It must go before the first-spot
				// step, which sets up its own input restriction.
				lockingFrame?.Dispose();
				lockingFrame = null;

				if (!TutorialType.DecorativeEventLiteFirstSpot.IsShown())
				{
					yield return FirstSpotTutorialTask();
				}

				dialog.UnlockDragging();

				// Set even when every step was skipped because its flag was already shown.
				TutorialType.DecorativeEventLiteMainTutorial.SetAsShown();
			}

			private IEnumerator<object> WelcomeTutorialTask()
			{
				IsRunningTutorial = true;
				// The first spot's button is hidden during the welcome and shown again in the
				// first-spot step.
				yield return dialog.Spots[0].TryHideButton();
				var tutorInfo = GetWelcomeTutorialInfo();
				var tutorial = dialog.ShowTutorialScene(tutorInfo, 
					skin: dialog.Event.GetSamSkin(progress.EventName));
				yield return tutorial.Dialog.WaitForDisappear();

				// Created only after the welcome popup is gone, so taps are blocked while ui.Show
				// runs; the UI step or TutorialsTask disposes it.
				lockingFrame = new LockingFrame(Root);
				TutorialType.DecorativeEventLiteWelcome.SetAsShown(save:false);
				IsRunningTutorial = false;

				yield return ui.Show(true, false);
			}

			private IEnumerator<object> UiTutorialTask()
			{
				IsRunningTutorial = true;
				var tutorInfo = GetUiTutorialInfo();

				// The progress bar is raised to layer 26 so it draws above the tutorial dim, and
				// its saved layer is restored once the popup has disappeared.
				int savedLayer = Root["ProgressBar"].Layer;
				Root["ProgressBar"].Layer = 26;

				var tutorial = dialog.ShowTutorialScene(tutorInfo, 
					skin:dialog.Event.GetSamSkin(progress.EventName));
				// Once the UI popup is on screen it takes the input, so the held frame is released
				// here.
				lockingFrame?.Dispose();
				lockingFrame = null;
				TutorialSceneDialog tutorDialog = tutorial.Dialog;
				yield return tutorDialog.WaitTillClosed();
				// A fresh frame blocks taps between the close and the end of the disappear
				// animation.
				using (new LockingFrame(Root))
				{
					yield return tutorDialog.WaitForDisappear();
				}

				Root["ProgressBar"].Layer = savedLayer;

				TutorialType.DecorativeEventLiteUi.SetAsShown(save: false);
				IsRunningTutorial = false;
			}

			private IEnumerator<object> FirstSpotTutorialTask()
			{
				IsRunningTutorial = true;
				var spot = dialog.Spots[0];
				var tutorInfo = GetFirstSpotTutorialInfo(spot);
				// Declared before the local function so CloseTutorial can capture it; it is
				// assigned before the spot button's input is opened, so a click cannot reach a
				// null tutorial.
				TutorialScene tutorial = null;
			
				void CloseTutorial()
				{
					tutorial.Close(false);
				}

				using (new LockingFrame(Root))
				{
					yield return dialog.FocusOnSpot(spot, false, 70);
					yield return spot.TryShowButton();
					tutorial = dialog.ShowTutorialScene(tutorInfo,
						skin: dialog.Event.GetSamSkin(progress.EventName));
				}
				// Input is limited to the spot button, and its click closes the tutorial; both are
				// undone after the popup disappears.
				spot.Button.Input.RestrictScope();
				spot.SpotButtonClicked += CloseTutorial;
				yield return tutorial.Dialog.WaitForDisappear();
				spot.Button.Input.DerestrictScope();
				spot.SpotButtonClicked -= CloseTutorial;

				// Waits until an infographics dialog is on top, then for it to close, pauses 0.3
				// seconds and resets the camera zoom before the step is marked shown.
				yield return Task.WaitWhile(()=> Dialog.Top is DecorativeEventLiteInfographicsDialog == false);
				yield return Dialog.Top.WaitForDisappear();
				yield return 0.3f;
				yield return dialog.ResetCameraForcedZoom(100, false);
				TutorialType.DecorativeEventLiteFirstSpot.SetAsShown(save: false);
				IsRunningTutorial = false;
			}

			public IEnumerator<object> CloseEventDialogTutorialTask()
			{
				IsRunningTutorial = true;
				var tutorInfo = GetCloseDialogTutorialInfo();
				// Kept in the shared choosingTutorial field, which ChoosingTutorialTask also
				// assigns.
				choosingTutorial = dialog.ShowTutorialScene(tutorInfo,
					skin: dialog.Event.GetSamSkin(progress.EventName));
				yield return choosingTutorial.Dialog.WaitForDisappear();
				yield return ui.Show(true, false);
				IsRunningTutorial = false;
			}

			public IEnumerator<object> ChoosingTutorialTask()
			{
				IsRunningTutorial = true;
				// The close button stays disabled until the first OK click, whose handler
				// re-enables it after a delay.
				ui.ChoiceButtons.DisableCloseButton();
				ui.ChoiceButtons.OkBtnClicked += EnableCloseButtonWithShining;
				// Waits until the choice buttons are shown and no animation runs, so the positions
				// the arrow targets are final.
				yield return Task.WaitWhile(() => ui.IsRunningAnimation || !ui.IsChoiceButtonsShown);
				var tutorInfo = GetChoosingTutorialInfo();
				dialog.ResetDragging();
				choosingTutorial = dialog.ShowTutorialScene(tutorInfo,
					skin:dialog.Event.GetSamSkin(progress.EventName));
				yield return choosingTutorial.Dialog.WaitForDisappear();

				IsRunningTutorial = false;
			}

			private TutorialInfo GetWelcomeTutorialInfo()
			{
				return new TutorialInfo
				{
					Text = @event.GetWelcomeTutorialMessage(),
					CloseMode = TutorialCloseMode.TapAnywhere,
					ForcePlacement = TutorialPlacement.Bottom,
				};
			}

			private TutorialInfo GetUiTutorialInfo()
			{
				// True when the active orientation markers include the listed marker; it picks the
				// big tutorial size.
				bool isPortraitSizeOption = System.Linq.Enumerable.Any(System.Linq.Enumerable.Intersect(The.Application.ActiveOrientationMarkers, new string[2]
				{
					"@iPhoneXPortrait",
					"@iPhoneXPortrait"
				}));
				Widget target = Root["ProgressBar/Value1Group"];
				return new TutorialInfo
				{
					Text = @event.GetUiTutorialMessage().Localize(dialog.Spots.Count),
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					ForceSize = (isPortraitSizeOption ? TutorialSize.Big : TutorialSize.Small),
					ForceCompact = true,
					CalcTargetPoints = () =>
					{
						Vector2 vector = target.CalcPositionInSpaceOf(The.World);
						// The pointed spot sits 45 units below the group's world position on Y.
						vector.Y -= 45f;
						return new Vector2[1]
						{
						vector
						};
					},
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark
				};
			}

			private TutorialInfo GetFirstSpotTutorialInfo(Spot spot)
			{
				Widget target = spot.Button;
				return new TutorialInfo
				{
					Text = @event.GetFirstSpotTutorialMessage(),
					ForcePlacement = TutorialPlacement.Auto,
					ForceSize = TutorialSize.Small,
					CalcTargetPoints = delegate
					{
						return new Vector2[]
						{
							target.CalcPositionInSpaceOf(The.World)
						};
					},
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					Accent = TutorialAccent.Circle,
					DimMode = TutorialBackgroundDim.ExtraDark
				};
			}

			private TutorialInfo GetFirstDecorationTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetFirstDecorationTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CalcTargetRect = () => target.CalcAABBInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
					ForceInputSource = Root,
					ForcePlacement = TutorialPlacement.Bottom,
					CalcHighlightScale = () => (Vector2.One * target.ParentWidget.Scale) * Spot.AspectRatio,
					CalcHighlightOffset = () => new Vector2(0f, (0f - target.CalcAABBInSpaceOf(The.World).Height) / 4f),
					DimMode = TutorialBackgroundDim.Dark,
					UpdateHighlightEveryFrame = true
				};
			}

			private TutorialInfo GetCloseDialogTutorialInfo()
			{
				return new TutorialInfo
				{
					Text = @event.GetCloseDialogTutorialMessage(),
					ForcePlacement = TutorialPlacement.Top,
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.None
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

			private TutorialInfo GetResourceTutorialInfo()
			{
				var target = Root["Badge/ValueGroup"];
				return new TutorialInfo
				{
					Text = @event.GetResourceTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.TapAnywhere,
					ForcePlacement = TutorialPlacement.Bottom,
					Accent = TutorialAccent.Fade,
					CalcCircleAccentRadius = () => Mathf.Max(target.Size.X / 1.5f, target.Size.Y / 1.5f),
					CalcHighlightScale = () => new Vector2(0.6f, 0.6f),
					CalcHighlightRotationAngle = () => 90f,
					CalcHighlightOffset = () => Vector2.Right * 10f,
					DimMode = TutorialBackgroundDim.ExtraDark
				};
			}
			private void EnableCloseButtonWithShining()
			{
				// Unsubscribes itself so only the first OK click schedules the re-enable.
				ui.ChoiceButtons.OkBtnClicked -= EnableCloseButtonWithShining;
				dialog.Root.Tasks.Add(EnableCloseButtonWithShiningTask);
			}

			private IEnumerator<object> EnableCloseButtonWithShiningTask()
			{
				// Waits half a second before the close button becomes usable again.
				yield return 0.5f;
				ui.ChoiceButtons.EnableCloseButton();
			}

		}
	}
}
