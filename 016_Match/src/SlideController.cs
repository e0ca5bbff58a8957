using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	// A widget which can be shifted a distance from its initial position [MaxShift] along
	// some a direction [ShiftDirection] when it is pressed and hold by the mouse.
	//
	//		X---------------------> 
	//		Initial position      Vector to the right position (ShiftDirection)
	//		when the widget is closed
	//
	// 		| | | | |<------------> 
	//      Distance between position(coordinates) of the widget when 
	//		it is closed and when it is opened.
	//			This is the [MaxShift] property
	//           	Screen
	//      <WidgetOpenPosition>       <WidgetInitialPosition>
	public class SlideController
	{
		// The minimum speed (px/sec.) with which widget would be slid to other shift value
		// if you release the mouse (press the widget and quickly draw the mouse in the same direction).
		public float QuickSwipeSpeedThreshold = 100;
		// An amount of pixels you need to move mouse till it will be considered as not accidental.
		// This prevent widget from moving if you just click it or press and release immediately.
		public float AccidentialMouseMoveThreshold = 30;
		// Percentage value, lets say 0.6. In this case if widget slid 60% of MaxShift value
		// then widget will be moved to ShiftedPosition. Otherwise to HomePosition.
		public float OpeningCompletionThreshold = 0.6f;

		// If you want to use a button (not a whole widget) to hide/show slid widget 
		public Widget ToggleButton { get; set; }

		/// <summary>
		/// Every event starts with an empty handler, so it always has at least one handler
		/// attached.
		/// </summary>
		public Action ToggleButtonClick = delegate { };
		public Action Opening = delegate { };
		public Action Opened = delegate { };
		public Action Dragging = delegate { };
		public Action Hidden = delegate { };
		readonly TaskList tasks = new TaskList();
		public Widget ActiveAreaWidget { get; private set; }
		public Widget ShiftingWidget { get; private set; }
		public bool HandleSwipes { get; set; } = true;

		public float Shift {
			get => GetShift();
			set => SetShift(value);
		}

		public float MaxShift { get; set; }
		public Vector2 ShiftDirection { get; set; }
		public Vector2 DragDirection { get; set; }

		public bool IsOpened => Shift >= MaxShift;
		public bool IsClosed => Shift <= 0;

		public SlideController(Widget activeAreaWidget, float maxShift, Vector2 shiftDirection, Widget shiftingWidget)
		{
			ActiveAreaWidget = activeAreaWidget;
			ShiftingWidget = shiftingWidget;
			// Shift is measured from this point, so the widget must sit at its closed position
			// when the controller is created.
			initialWidgetPosition = ShiftingWidget.Position;
			// Normalized so that Shift and MaxShift are in pixels along the direction.
			ShiftDirection = shiftDirection.Normalized;
			DragDirection = ShiftDirection;
			MaxShift = maxShift;

			// The tasks only advance while the active area widget receives Updating.
			activeAreaWidget.Updating += tasks.Update;
			tasks.Add(MainTask());
			tasks.Add(HandleToggleButtonTask());
		}

		public void Toggle()
		{
			// Below half opens, otherwise closes. With MaxShift 400, a shift of 150 opens and 200
			// closes.
			if (Shift < MaxShift / 2) {
				Open();
			} else {
				Close();
			}
		}

		public void Open()
		{
			ToggleDraw(MaxShift);
		}

		public void Close()
		{
			ToggleDraw(0);
		}

		/// <summary>Jumps to fully open, with no animation and no callbacks.</summary>
		public void OpenImmediately() => Shift = MaxShift;

		public void Dispose()
		{
			ActiveAreaWidget.Updating -= tasks.Update;
			tasks.Stop();
		}

		void ToggleDraw(float value)
		{
			Dragging.SafeInvoke();
			tasks.Add(DrawTask(value, false));
		}

		void SetShift(float value)
		{
			// The widget is only ever placed at whole-pixel shifts.
			value = value.Round();
			ShiftingWidget.Position = value * ShiftDirection + initialWidgetPosition;
		}

		float GetShift()
		{
			// The dot product keeps only the part of the offset along ShiftDirection, so sideways
			// offset does not count.
			return Vector2.DotProduct(ShiftingWidget.Position - initialWidgetPosition, ShiftDirection);
		}

		Vector2 initialWidgetPosition;

		IEnumerator<object> MainTask()
		{
			while (true) {
				// A press on the toggle button is left to HandleToggleButtonTask, so it does not
				// also start a drag.
				if (WasWidgetPressed() && !WasToggleButtonPressed()) {
					Dragging.SafeInvoke();
					ActiveAreaWidget.Input.CaptureMouse();
					if (Shift >= 0 && HandleSwipes) {
						yield return HandleWidgetDragTask(false);
					}
					ActiveAreaWidget.Input.ReleaseMouse();
				}
				yield return 0;
			}
		}

		bool WasWidgetPressed()
		{
			return ActiveAreaWidget.Input.WasMousePressed() && ActiveAreaWidget.IsMouseOver();
		}

		IEnumerator<object> HandleWidgetDragTask(bool allowAccidentialSwipes)
		{
			var dragMeasure = new MouseDragMeter(DragDirection);
			var initialShift = Shift;
			var startTime = DateTime.Now;
			// Waits until the drag passes the accidental threshold or the mouse is released.
			while (ActiveAreaWidget.Input.IsMousePressed()) {
				if (dragMeasure.ProjectedDistance > AccidentialMouseMoveThreshold) {
					break;
				}
				yield return 0;
			}
			// Stops if another widget has taken the mouse capture.
			if (!ActiveAreaWidget.Input.IsAcceptingMouse()) {
				yield break;
			}
			if (!allowAccidentialSwipes && IsAccidentialSwipe(dragMeasure)) {
				yield break;
			}
			// Blends from the start shift to the finger over 0.15 s, so the widget does not jump
			// by the distance already dragged.
			foreach (var c in Task.LinearMotion(0.15f, 0, 1)) {
				var v2 = initialShift + dragMeasure.ProjectedDelta;
				Shift = ClampShift(Mathf.Lerp(c, initialShift, v2));
				if (!ActiveAreaWidget.Input.IsMousePressed()) {
					break;
				}
				yield return 0;
			}
			while (ActiveAreaWidget.Input.IsMousePressed()) {
				Shift = ClampShift(initialShift + dragMeasure.ProjectedDelta);
				yield return 0;
			}
			var time = (float)(DateTime.Now - startTime).TotalSeconds;
			// The swipe counts as quick when its average speed beats the threshold. Over 0.5 s at
			// 100 px/sec it must exceed 50 px.
			var isQuickSwipe = dragMeasure.ProjectedDistance > time * QuickSwipeSpeedThreshold;
			if (isQuickSwipe) {
				if (dragMeasure.ProjectedDelta > 0) {
					yield return DrawTask(MaxShift, true);
				} else {
					yield return DrawTask(0, true);
				}
			} else {
				// With MaxShift 400 and threshold 0.6, the widget snaps open only beyond 240.
				if (Shift > MaxShift * OpeningCompletionThreshold) {
					yield return DrawTask(MaxShift, true);
				} else {
					yield return DrawTask(0, true);
				}
			}
		}

		float ClampShift(float value)
		{
			return Mathf.Clamp(value, 0, MaxShift);
		}

		bool IsAccidentialSwipe(MouseDragMeter dragMeasure)
		{
			if (dragMeasure.ProjectedDistance < AccidentialMouseMoveThreshold) {
				return true;
			}
			var angle = Vector2.AngleDeg(dragMeasure.Delta, DragDirection);
			// A drag more than 45° away from both the drag direction and its opposite is sideways,
			// so it is ignored.
			if (angle.Abs() > 45 && 180 - angle.Abs() > 45) {
				return true;
			}
			// A drag toward closing when already closed has nothing to move.
			if (dragMeasure.ProjectedDelta < 0 && Shift <= 0) {
				return true;
			}
			return false;
		}

		IEnumerator<object> DrawTask(float value, bool interruptIfWidgetWasPressed)
		{
			bool opening = false;
			// Sounds and Opening happen only for targets of exactly 0 or MaxShift. Any other
			// target ends with Hidden.
			if (value == 0) {
				The.SoundManager.PlaySound("GoalMenuOut", "GoalMenuOut", 0f, 50, 1f, 0.5f, 1f, false);
			} else if (value == MaxShift) {
				The.SoundManager.PlaySound("GoalMenuIn", "GoalMenuIn", 0f, 50, 1f, 0.5f, 1f, false);
				Opening.SafeInvoke();
				opening = true;
			}
			var startSlide = Shift;
			foreach (var p in Task.SinMotion(0.25f, 0, 1)) {
				Shift = Mathf.Lerp(p, startSlide, value);
				if (interruptIfWidgetWasPressed) {
					if (ActiveAreaWidget.Input.WasMousePressed() && ActiveAreaWidget.IsMouseOver()) {
						// A new press hands over to a fresh drag. Neither Opened nor Hidden fires
						// for this interrupted slide.
						tasks.Add(HandleWidgetDragTask(true));
						yield break;
					}
				}
				yield return 0;
			}
			if (opening)
				Opened.SafeInvoke();
			else
				Hidden.SafeInvoke();
		}

		IEnumerator<object> HandleToggleButtonTask()
		{
			while (true) {
				if (WasToggleButtonPressed()) {
					Toggle();
					ToggleButtonClick.SafeInvoke();
				}
				yield return 0;
			}
		}

		bool WasToggleButtonPressed()
		{
			return ToggleButton != null && ToggleButton.WasClicked() && ToggleButton.IsMouseOver();
		}

		/// Call this method when the device rotates etc.
		public void OrientationChanged()
		{
			var newInitialWidgetPosition = ShiftingWidget.Position;
			// Uses the old origin to subtract the current shift, so the widget keeps its open or
			// partly open state around the new origin.
			if (!IsClosed) {
				newInitialWidgetPosition -= ShiftDirection * Shift;
			}
			initialWidgetPosition = newInitialWidgetPosition;
		}
	}
}
