/*
 * Shows the Ticket Mania promo dialog. The constructor marks the activation tutorial as shown,
 * stores the starting state and can start loading at once. InitializeTask connects the close and
 * OK buttons and the hide-reminder checkbox, which writes the popup omission date. It also sets
 * the ticket counter, starts the countdown task and switches to the requested state. It can also
 * load a tutorial scene that points at OK once the dialog is shown. Callers read IsCTAClicked to
 * learn whether OK closed it.
 */
using Lime;
using System;
using System.Collections.Generic;
using TravelMatch.Types.Components;
using Match.BuildYourIsland.Animations;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.BuildYourIsland 
{
	public class TicketManiaPromoDialog : AsyncDialog
	{
		public enum State { Map, Globe, Island, Promo }
		public SimpleStateAnimation<State> StateAni { get; private set; }
		private Match.BuildYourIsland.TicketMania.TicketMania @event;
		private IText timer;
		private Widget check;
		private bool isChecked;
		public bool IsCTAClicked { get; private set; }
		private bool showTutorial;
		private State constructingState;

		public TicketManiaPromoDialog(Match.BuildYourIsland.TicketMania.TicketMania @event, State state, bool loadOnCreate = true, bool showTutorial = false)
			: base(@event.GetFolderPath() + "/PromoDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			// The tutorial is marked as shown on construction, even when loadOnCreate is false and
			// the dialog never loads.
			TutorialTypeExtensions.SetAsShown(TutorialType.TicketManiaActivation);
			this.@event = @event;
			constructingState = state;
			this.showTutorial = showTutorial;
			if (loadOnCreate) {
				StartLoading();
			}
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// The checkbox starts from whether the popup is currently omitted.
			isChecked = @event.IsPopupOmitted();
			timer = (IText)Root["TimerText"];
			check = Root["HideReminderCheckGroup/Check"];
			var btnOk = Root["BtnOk"];
			Root["BtnClose"].Clicked = Close;
			btnOk.Clicked = () => {
				IsCTAClicked = true;
				Close();
			};
			// Checking stores the current server time as OmissionDate, and unchecking resets it to
			// DateTime.MinValue. The flag flips only after that write, and then the animation
			// follows.
			Root["BtnCheck"].Clicked = () => {
				if (isChecked) {
					@event.Progress.PopupProgress.OmissionDate = DateTime.MinValue;
				} else {
					@event.Progress.PopupProgress.OmissionDate = TimeServer.GetTime();
				}
				isChecked = !isChecked;
				ApplyCheck();
			};

			//portrait counter animation fix
			int portraitDigitsCount = 9;
			var counterComponent = Root["TicketCounterContent"].Components.Get<CounterComponent>();
			Root.Components.Get<TravelMatch.Types.Components.OrientationComponent>().OrientationApplied += () => {
				counterComponent.SetCustomText(counterComponent.CounterTextWidget.GetNode(counterComponent.Owner).Text,
					digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null);
			};
			counterComponent.SetCount(@event.IslandEvent.EconomyManager.Tickets, 
				digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null);
			
			StateAni = new SimpleStateAnimation<State>(Root);
			Root.Tasks.Add(TimerUpdateTask);
			// Instant mode plays the "Checked" or "Unchecked" animations; otherwise "Check" or
			// "Uncheck" is played.
			ApplyCheck(instant: true);
			StateAni.SwitchState(constructingState);

			if (showTutorial) {
				Lime.Frame scene;
				AssetLoader<Lime.Frame>.AssetResult sceneResult;
				// The scene is loaded before OnAfterShow is hooked, so the tutorial can appear as
				// soon as the dialog has been shown. It is disposed once the tutorial has
				// disappeared.
				yield return new NodeAssetLoader<Lime.Frame>(@event.IslandEvent.TutorialSilentScenePath, out sceneResult).LoadAsync();
				scene = sceneResult.Asset;

				TutorialInfo tutorialInfo = new TutorialInfo() {
					ForcePlacement = TutorialPlacement.Top,
					ForceSize = TutorialSize.Big,
					DimMode = TutorialBackgroundDim.ExtraDark,
					Highlight = TutorialHighlight.FingerTap,
					CloseMode = TutorialCloseMode.ClickThrough,
					CalcTargetPoint = () => btnOk.GlobalCenter,
					UpdateHighlightEveryFrame = true
				};

				OnAfterShow += () => {
					var tutor = ShowTutorialScene(tutorialInfo, customScene: scene);
					IEnumerator<object> WaitTutorialTask()
					{
						yield return tutor.WaitClickThrough();
						yield return tutor.WaitForDisappear();
						scene.Dispose();
					}
					Root.Tasks.Add(WaitTutorialTask);
				};
			}
		}

		private void ApplyCheck(bool instant = false)
		{
			if (isChecked) {
				check.RunAnimation(instant ? "Checked" : "Check");
			} else {
				check.RunAnimation(instant ? "Unchecked" : "Uncheck");
			}
		}

		/// <summary>
		/// Refreshes the countdown text every frame. It still formats a zero time and stops once
		/// the time left becomes negative, leaving the last text in place.
		/// </summary>
		private IEnumerator<object> TimerUpdateTask()
		{
			while (true) {
				var timeSpan = @event.GetTimeLeft();
				if (timeSpan.TotalSeconds >= 0) {
					timer.SetLocalizeArguments(Toolbox.GetFormattedTime(timeSpan, true, false, false));
				} else {
					yield break;
				}
				yield return null;
			}
		}
		
		/// <summary>
		/// Closes the dialog and returns true.
		/// </summary>
		protected override bool HandleAndroidBackButton() {
			Close();
			return true;
		}
	}
}
