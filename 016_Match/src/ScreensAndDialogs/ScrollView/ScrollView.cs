/*
 * Implements touch-style vertical scrolling of a Content widget inside a Frame, driven by
 * coroutines on a CoolWorkflow that is updated through the frame's Updating event. MainTask waits
 * for a press on the frame, stops any inertial motion, follows the drag, then starts inertial
 * scrolling from the speed measured at release. Inside the range inertia slows at a constant rate;
 * past either bound the content is pushed back harder and then eased onto the bound.
 */
using System.Collections.Generic;
using Lime;


namespace Match.ScreensAndDialogs.ScrollView
{
	public class ScrollView
	{
		private const float Damping = 1500;

		public readonly Lime.Frame Frame;
		public readonly Widget Content;
		public bool CanScroll { get; set; }

		private float speed;

		protected CoolWorkflow Tasks;

		public bool Dragging { get; internal set; }

		public float ContentHeight
		{
			get { return Content.Height; }
			set
			{
				Content.Height = value;
			}
		}

		public float ScrollPosition
		{
			get
			{
				// Scrolling moves Content up, so the position is the negated Content.Y and 0 shows
				// the top.
				return -Content.Y;
			}
			
			set
			{
				Content.Y = -value;
			}
		}

		public float MinScrollPosition
		{
			get
			{
				return 0;
			}
		}

		
		public float MaxScrollPosition
		{
			get
			{
				// Zero when the content is shorter than the frame, so such content always springs
				// back to the top.
				return Mathf.Max(0, Content.Height - Frame.Height);
			}
		}

		protected static Lime.Input Input { get { return The.Window.Input; } }

		public ScrollView(Lime.Frame frame, float contentHeight, bool clipping = true)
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

		private CoolWorkflow.Task interialScrollingTask;

		private void StartIntertialScrolling()
		{
			interialScrollingTask = Tasks.Add(IntertialScrollingTask());
		}

		IEnumerator<object> IntertialScrollingTask()
		{
			while (true)
			{
				if (ScrollPosition < MinScrollPosition)
				{
					yield return ApplyDamperTask(1, MinScrollPosition);
				}
				else if (ScrollPosition > MaxScrollPosition)
				{
					yield return ApplyDamperTask(-1, MaxScrollPosition);
				}
				else // normal slowing down
				{
					ApplyDamping();
					AdvancePosition();
				}
				yield return 0;
			}
		}

		IEnumerator<object> ApplyDamperTask(float direction, float damperPosition)
		{
			// Loops while the content still moves away from the bound, decelerating ten times
			// harder than normal damping (15000 units/s²); for example, a speed of -600 reverses
			// in 0.04 s. An overshoot of more than a third of the frame height ends the loop
			// early.
			while (speed * direction < 0)
			{
				speed += direction * Damping * 10 * CoolWorkflow.Current.Delta;
				AdvancePosition();

				if (direction * ScrollPosition < direction * damperPosition - Frame.Height / 3)
				{
					break;
				}
				
				yield return 0;
			}

			// Any remaining speed is dropped and the content eases back onto the bound over 0.3
			// seconds.
			speed = 0;
			
			foreach (var pos in CoolWorkflow.SinMotion(0.3f, ScrollPosition, damperPosition))
			{
				ScrollPosition = pos;
				yield return 0;
			}
		}
		
		private IEnumerator<object> MainTask()
		{
			for (;;)
			{
				while (!(Frame.Input.WasMousePressed() && Frame.HitTest(Input.MousePosition)))
					yield return 0;		

				Tasks.StopTask(interialScrollingTask);
				
				yield return HandleDragTask();
				
				StartIntertialScrolling();
			}
		}

		private void ApplyDamping()
		{
			// Cuts the speed's magnitude by 1500 units/s each second and snaps it to zero on a
			// sign change: speed 100 with delta 0.1 would become -50, so it becomes 0.
			var delta = Damping * speed.Sign();
			var oldSpeed = speed;
			speed -= delta * CoolWorkflow.Current.Delta;
			if (oldSpeed.Sign() != speed.Sign())
			{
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
			var speedMeter = new SpeedMeter();
			var mouseY = Frame.Input.MousePosition.Y;
			while (Frame.Input.IsMousePressed())
			{
				if (CanScroll)
				{
					// Moving the pointer up raises the scroll position; mouseY is updated even
					// when CanScroll is false, so re-enabling scrolling does not cause a jump.
					ScrollPosition += (mouseY - Frame.Input.MousePosition.Y) * CalcDragRelaxationKoeff();
				}
				mouseY = Frame.Input.MousePosition.Y;
				speedMeter.AddSample(ScrollPosition);

				yield return 0;
			}
			// A final sample at release gives the meter the latest position before the speed is
			// computed.
			speedMeter.AddSample(ScrollPosition);

			speed = speedMeter.CalcSpeed();
			Dragging = false;
		}

		float CalcDragRelaxationKoeff()
		{
			var relaxationKoeff = 0f;
			
			// The factor is 0 inside the range and grows by 1 for each third of the frame height
			// that the content lies past a bound; it then goes through Mathf.Lerp with 1 and 0.
			if (ScrollPosition < MinScrollPosition)
			{
				relaxationKoeff = (MinScrollPosition - ScrollPosition) / (Frame.Height / 3);
			}

			if (ScrollPosition > MaxScrollPosition)
			{
				relaxationKoeff = (ScrollPosition - MaxScrollPosition) / (Frame.Height / 3);
			}
			
			return Mathf.Lerp(relaxationKoeff, 1.0f, 0);
		}
	}
}
