/*
 * Drives vertical touch scrolling of a Content widget inside a clipped Frame through coroutines
 * updated from Frame.Updating. MainTask waits for a press inside the frame, cancels inertia, runs
 * the drag, then starts inertial scrolling with the speed measured by SpeedMeter. Inertia
 * decelerates the speed and, if content is past either bound, pushes it back and eases it onto
 * that bound.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.ScrollView
{
	public class ScrollView
	{
		private const float Damping = 1500;

		public readonly Frame Frame;

		public readonly Widget Content;

		public bool CanScroll { get; set; }

		public bool Dragging { get; internal set; }

		private float speed;

		protected CoolWorkflow Tasks;

		private CoolWorkflow.Task interialScrollingTask;

		public float ContentHeight {
			get { return Content.Height; }
			set { Content.Height = value; }
		}

		/// <summary>
		/// Scrolling down moves the content up, so the position is the negated Content.Y.
		/// </summary>
		public float ScrollPosition {
			get { return -Content.Y; }
			set { Content.Y = -value; }
		}
		
		public float MinScrollPosition => 0;
		
		/// <summary>
		/// Zero when the content is shorter than the frame, so short content cannot scroll past its
		/// top.
		/// </summary>
		public float MaxScrollPosition => Mathf.Max(0f, Content.Height - Frame.Height);

		protected static WindowInput Input => The.Window.Input;

		public ScrollView(Frame frame, float contentHeight, bool clipping = true)
		{
			Frame = frame;
			Frame.ClipChildren = clipping ? ClipMethod.ScissorTest : ClipMethod.None;
			CanScroll = true;
			Content = new Widget();
			Content.PushToNode(Frame);
			ContentHeight = contentHeight;
			InitializeTasks();
		}

		private void InitializeTasks()
		{
			Tasks = new CoolWorkflow();
			Frame.Updating += Tasks.Update;
			Tasks.Add(MainTask());
		}

		private void StartIntertialScrolling()
		{
			interialScrollingTask = Tasks.Add(IntertialScrollingTask());
		}

		private IEnumerator<object> IntertialScrollingTask()
		{
			while (true) {
				if (ScrollPosition < MinScrollPosition) {
					// Overscrolled above the top: the damper pulls the speed positive and settles
					// on MinScrollPosition.
					yield return ApplyDamperTask(1, MinScrollPosition);
				} else if (ScrollPosition > MaxScrollPosition) {
					yield return ApplyDamperTask(-1, MaxScrollPosition);
				} else {
					ApplyDamping();
					AdvancePosition();
				}
				yield return 0;
			}
		}

		private IEnumerator<object> ApplyDamperTask(float direction, float damperPosition)
		{
			// Runs only while the speed points away from the bound; it brakes ten times harder
			// than normal damping and stops early once the overscroll exceeds a third of the frame
			// height.
			while (speed * direction < 0) {
				speed += direction * Damping * 10 * CoolWorkflow.Current.Delta;
				AdvancePosition();
				if (direction * ScrollPosition < direction * damperPosition - Frame.Height / 3) {
					break;
				}
				yield return 0;
			}
			speed = 0;
			foreach (var pos in CoolWorkflow.SinMotion(0.3f, ScrollPosition, damperPosition)) {
				ScrollPosition = pos;
				yield return 0;
			}
		}

		private IEnumerator<object> MainTask()
		{
			while (true) {
				if (!Frame.Input.WasMousePressed() || !Frame.HitTest(Input.MousePosition)) {
					yield return 0;
					continue;
				}
				// A new touch cancels any ongoing fling so the two do not fight over
				// ScrollPosition.
				Tasks.StopTask(interialScrollingTask);
				yield return HandleDragTask();
				StartIntertialScrolling();
			}
		}

		private void ApplyDamping()
		{
			float d = Damping * speed.Sign();
			var originalSpeed = speed;
			speed -= d * CoolWorkflow.Current.Delta;
			// Damping never reverses direction: speed 100 with Delta 0.1 would become -50, so it
			// is set to 0.
			if (originalSpeed.Sign() != speed.Sign()) {
				speed = 0;
			}
		}

		private void AdvancePosition()
		{
			ScrollPosition += speed * CoolWorkflow.Current.Delta;
		}

		private IEnumerator<object> HandleDragTask()
		{
			Dragging = true;
			SpeedMeter speedMeter = new SpeedMeter();
			float mouseY = Frame.Input.MousePosition.Y;
			while (Frame.Input.IsMousePressed()) {
				if (CanScroll) {
					// Finger movement scales by the relaxation factor, which changes only once
					// content is dragged past a bound.
					ScrollPosition += (mouseY - Frame.Input.MousePosition.Y) * CalcDragRelaxationKoeff();
				}
				mouseY = Frame.Input.MousePosition.Y;
				speedMeter.AddSample(ScrollPosition);
				yield return 0;
			}
			// A final sample at release lets the measured speed reflect the very end of the drag.
			speedMeter.AddSample(ScrollPosition);
			speed = speedMeter.CalcSpeed();
			Dragging = false;
		}

		private float CalcDragRelaxationKoeff()
		{
			float k = 0;
			if (ScrollPosition < MinScrollPosition) {
				// k is the overscroll as a fraction of a third of the frame: Frame.Height 300 and
				// ScrollPosition -50 give k = 50/100 = 0.5.
				k = (MinScrollPosition - ScrollPosition) / (Frame.Height / 3);
			}
			if (ScrollPosition > MaxScrollPosition) {
				k = (ScrollPosition - MaxScrollPosition) / (Frame.Height / 3);
			}
			return Mathf.Lerp(k, 1, 0);
		}
	}
}
