/*
 * Contains parts of the decorative event UI. A coroutine highlights the OK button after three
 * seconds of continuous idle on it. A three-way choice control wires its numbered buttons, OK and
 * close to callbacks. A progress bar animates from its current value to a new one after a spline
 * effect reaches a marker. Two interfaces describe a spot validation result and an event's
 * configuration.
 */
using System;
using Lime;
using static Match.DataTracking;
using Yuzu;
using System.Collections.Generic;

namespace Match.DecorativeEventsLite;

partial class DecorativeEventLite
{
	public partial class UI
	{
		public enum UIType
		{
			Full,
			Completed,
			Redecoration
		}

		/// <summary>
		/// This is a shared tag object; while any task on the root carries it, the OK-button
		/// highlight timer keeps resetting.
		/// </summary>
		static readonly object showInfographicsTaskTag = new object();

		public Rectangle[] GetOkButtonTutorialRectange()
		{
			return new Rectangle[] { this.okButton.CalcGlobalBoundingRect() };
		}

		/// <summary>
		/// The timer grows only on frames where every condition holds, and any failing frame resets
		/// it to zero. The button therefore needs three uninterrupted seconds of being idle,
		/// enabled, visible and in the top dialog before the Attention animation runs.
		/// </summary>
		IEnumerator<object> HighlightOkButtonTask()
		{
			var timer = 0f;
			while (timer < 3f) {
				if (!IsRunningAnimation && !dialog.IsRunningTutorial && !IsChoiceButtonsShown 
					&& !this.Root.Tasks.AnyTagged(showInfographicsTaskTag)
					&& okButton.Enabled && okButton.GloballyVisible && dialog.IsLoaded && dialog.IsTopDialog()) {
					timer += Task.Current.Delta;
				} else {
					timer = 0f;
				}
				// Yielding null waits one frame, so Task.Current.Delta is that frame's time.
				yield return null;
			}
			UIWidget["OutputGroup"].RunAnimation("Start", "Attention");
		}
	}

	public class UIChoiceButtons
	{
		public delegate void ChoiceButtonClickedDelegate(int index);

		/// <summary>
		/// Scene buttons are found by two-digit names, "01" to "03", matching indexes 0 to 2.
		/// </summary>
		const int buttonsCount = 3;

		readonly Button[] buttons = new Button[buttonsCount];
		readonly string pathPrefix;

		Button closeButton;
		Button okButton;

		public ChoiceButtonClickedDelegate ChoiceButtonClicked;
		public Action OkBtnClicked;
		public Action CloseBtnClicked;

		public UIChoiceButtons(Widget buttonsWidget, string pathPrefix)
		{
			this.pathPrefix = pathPrefix;
			for (var i = 0; i < buttonsCount; i++) {
				// Each handler gets its own copy of the loop index, so clicking button "02"
				// reports index 1.
				var savedIndex = i;
				var btn = buttonsWidget.Find<Button>($"{i + 1:00}");
				btn.Clicked += () => ChoiceButtonClickedInternal(savedIndex);
				buttons[i] = btn;
			}
			okButton = buttonsWidget.Find<Button>("BtnOk");
			okButton.Clicked += () => OkBtnClicked?.Invoke();

			closeButton = buttonsWidget.Find<Button>("BtnRedX");
			closeButton.Clicked += () => CloseBtnClicked?.Invoke();
		}
		
		private void ChoiceButtonClickedInternal(int index)
		{
			// The selection is shown before callers are notified, so a handler sees the new state
			// on screen.
			SelectChoiceButton(index);

			ChoiceButtonClicked?.Invoke(index);
		}

		public void SelectChoiceButton(int index)
		{
			for (var i = 0; i < buttonsCount; i++) {
				if (i == index) {
					buttons[i].SwitchAnimation("Show", "Select");
				} else {
					buttons[i].SwitchAnimation("Hide", "Select");
				}
			}
		}

		/// <summary>
		/// The sprite path uses the choice number and the spot number, both one-based and
		/// two-digit; choice index 0 for spot Num 4 loads ".../Preview/01/05".
		/// </summary>
		public void UpdateButtonsStyle(Spot spot)
		{
			for (var i = 0; i < buttonsCount; i++) {
				(buttons[i]["Icon/DecIcon"] as Image).Sprite = new SerializableSprite($"{pathPrefix}/Assets/Preview/{i + 1:00}/{spot.Num + 1:00}");
			}
		}

		public void EnableCloseButton()
		{
			closeButton.Enabled = true;
		}

		public void DisableCloseButton()
		{
			closeButton.Enabled = false;
		}

		public void EnableOkButton()
		{
			okButton.Enabled = true;
		}

		public void DisableOkButton()
		{
			okButton.Enabled = false;
		}

		public Vector2[] GetButtonPositionsForTutorial()
		{
			var positions = new Vector2[buttonsCount];
			for (var i = 0; i < buttonsCount; i++) {
				positions[i] = buttons[i].CalcPositionInSpaceOf(The.World);
			}
			return positions;
		}
	}

	public class UIProgressBar
	{
		readonly Widget progressBar;
		readonly Widget splineGroup;

		float value;
		float maxValue;

		void SetupProgressBar()
		{
			// value and maxValue are floats, so 12 of 30 gives 0.4 and the label reads "12/30".
			var progress = value / maxValue;
			Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", progress);
			progressBar.Find<SimpleText>("Value1").Text = $"{value}/{maxValue}";
			progressBar["StickerGreenGroup"].RunAnimation("Start");
			progressBar["Gift"].RunAnimation("Def");
		}

		Widget SetupSplineEffect(Widget from, float progressLimit)
		{
			var spline = splineGroup["Spline"];
			var splineEndPointWidget = progressBar["Blink3"];
			var splineEndPoint = splineEndPointWidget.Position;
			// The end point is moved right by one step of the bar, its width divided by
			// progressLimit, so the spline lands one unit past the current fill.
			splineEndPoint.X += progressBar["FillBG"].Size.X / progressLimit;

			var transform = splineEndPointWidget.ParentWidget.CalcTransitionToSpaceOf(spline);

			splineGroup.Visible = true;
			spline.Find<SplinePoint>("Start").Position = from.CalcPositionInSpaceOf(spline) / spline.Size;

			spline.Find<SplinePoint>("End").Position = transform.TransformVector(splineEndPoint) / spline.Size;

			// Orientation changes move the bar, so the end point is recalculated until the spline
			// animation stops.
			Action updateEndPoint = () => {
				splineEndPoint = splineEndPointWidget.Position;
				splineEndPoint.X += progressBar["FillBG"].Size.X / progressLimit;
				spline.Find<SplinePoint>("End").Position = transform.TransformVector(splineEndPoint) / spline.Size;
			};

			The.Application.OrientationChanged += updateEndPoint;
			splineGroup.RunAnimation("Start");

			splineGroup.AnimationStopped += () => {
				The.Application.OrientationChanged -= updateEndPoint;
			};

			return splineGroup;
		}

		/// <summary>
		/// The bar starts moving only after the spline animation passes its "UpdateProgressHere"
		/// marker.
		/// </summary>
		public IEnumerator<object> UpdateProgress(int progressTo, Widget splineStart)
		{
			SetupSplineEffect(splineStart, maxValue);
			yield return Toolbox.WaitMarkerPass(splineGroup, "UpdateProgressHere");

			var currentAnimationTime = 0f;
			var delta = progressTo - value;
			// The time scales with the share of the bar being filled, taking three seconds for a
			// full bar. From 10 to 16 of 30, delta is 6 and the duration is 0.6 seconds. A delta
			// of zero or less skips the loop.
			var animationDuration = 3f * delta / maxValue;
			var curValue = value + delta * currentAnimationTime / animationDuration;
			while (currentAnimationTime < animationDuration) {
				curValue = value + delta * currentAnimationTime / animationDuration;
				Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", curValue / maxValue);
				yield return null;
				currentAnimationTime += Task.Current.Delta;
			}
			// The bar is set to the exact target after the loop, since the last frame's
			// interpolation can stop short of it. Dividing by the float maxValue keeps the ratio
			// fractional.
			Toolbox.SetProgressBar(progressBar, "CapacityMin", "CapacityMax", progressTo / maxValue);
			progressBar.Find<SimpleText>("Value1").Text = $"{progressTo}/{maxValue}";
			value = progressTo;
		}

		public UIProgressBar(Widget progressBar, Widget splineGroup, float value, float maxValue)
		{
			this.progressBar = progressBar;
			this.splineGroup = splineGroup;
			this.value = value;
			this.maxValue = maxValue;

			SetupProgressBar();
		}
	}

	/// <summary>
	/// Pairs a validity flag with a message for a spot check.
	/// </summary>
	private interface IDecorativeEventLiteSpotValidationResult
	{
		bool IsValid { get; }
		string Message { get; }
	}

	/// <summary>
	/// Lists the per-event settings: event name, unlock ranges, multiplier and trial settings,
	/// minimum levels, thresholds, attention spots and rewards.
	/// </summary>
	public interface IDecorativeEventLiteConfig
	{
		bool Enabled { get; }
		string EventName { get; }
		UnlockRange UnlockRange { get; }
		bool MultiplierEnabled { get; }
		UnlockRange MultiplierFreeUnlockRange { get; }
		UnlockRange MultiplierPaidUnlockRange { get; }
		int MultiplierPaidIncreaseTimerFor { get; }
		bool TrialMultiplierEnabled { get; }
		int TrialMultiplierActiveTime { get; }
		int MultiplierValue { get; }
		int MinLevelsCompleted { get; }
		int[] Thresholds { get; }
		int[] AttentionSpots { get;}
		List<ChestBonusConfig> Rewards { get; }
	}
}
