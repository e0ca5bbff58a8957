/*
 * Opens and closes the side panel through its "SidePanel" animation, either by running the
 * Open/Opened/Close/Closed markers or by following a horizontal drag on "SidePanelContent". The
 * drag gesture posts a new DragStarted when recognised, and DragEnded when a recognised drag
 * finishes. ProcessOpenDragTask and ProcessCloseDragTask scrub the animation to follow the finger
 * and read the event queue until DragEnded. They then let the animation run to the end or back and
 * record the resulting open state. isOpen stays null until Open, Close or a drag task sets it.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class OpenClose : BasicAnimation
	{
		private readonly EventQueue eventQueue;

		private readonly DragGesture dragGesture;

		private readonly Marker openMarker;

		private readonly Marker openedMarker;

		private readonly Marker closeMarker;

		private readonly Marker closedMarker;

		/// <summary>
		/// IsOpen throws while this is still null.
		/// </summary>
		private bool? isOpen;

		public bool IsOpen => isOpen.Value;

		public OpenClose(Widget root, EventQueue eventQueue)
			: base(root.Animations.Find("SidePanel"))
		{
			this.eventQueue = eventQueue;
			openMarker = animation.Markers["Open"];
			openedMarker = animation.Markers["Opened"];
			closeMarker = animation.Markers["Close"];
			closedMarker = animation.Markers["Closed"];
			dragGesture = new DragGesture(0, DragDirection.Horizontal, true, 5f, new DragGesture.DampingMotionStrategy(0.01f, 0.01f, 120f));
			root["SidePanelContent"].Gestures.Add(dragGesture);
			// Hit-testing by contents and accepting mouse input beyond the widget and through
			// descendants lets drags that start over child slots still reach the gesture.
			dragGesture.Owner.AsWidget.HitTestTarget = true;
			dragGesture.Owner.AsWidget.HitTestMethod = HitTestMethod.Contents;
			dragGesture.Owner.AsWidget.Input.AcceptMouseBeyondWidget = true;
			dragGesture.Owner.AsWidget.Input.AcceptMouseThroughDescendants = true;
			// Shared by both handlers, so DragEnded is queued only for gestures that were
			// recognised, not for presses that end without becoming a drag.
			bool gestureRecognizeFlag = false;
			dragGesture.Recognized += delegate
			{
				eventQueue.Enqueue(new DragStarted());
				gestureRecognizeFlag = true;
			};
			dragGesture.Ended += delegate
			{
				if (gestureRecognizeFlag)
				{
					eventQueue.Enqueue(BasicEventInstanced<DragEnded>.Instance);
					gestureRecognizeFlag = false;
				}
			};
		}

		private IEnumerator<object> ProcessGenericDragTask(Marker startMarker, Marker endMarker, float autoCompleteThresholdProportion, TaskResult<bool> runningToEndMarker)
		{
			if (startMarker.Owner != endMarker.Owner)
			{
				throw new System.InvalidOperationException("Markers belong to different animations " + startMarker.Owner.Id + ", " + endMarker.Owner.Id);
			}
			Animation animation = startMarker.Owner;
			// The marker at the current frame is where the panel returns if the drag falls short.
			// First throws unless the animation rests exactly on a marker when the drag begins.
			Marker currentMarker = animation.Markers.First((Marker m) => m.Frame == animation.Frame);
			float markersTimeDelta = (float)(endMarker.Time - startMarker.Time);
			Animator<Vector2> draggingGesturePositionAnimator = GetDraggingGesturePositionAnimator();
			// The gesture owner's Position animator, sampled at both markers, gives the on-screen
			// length of the whole transition. The sign of its X sets the direction, for example
			// -300 for a leftward move.
			Vector2 totalDistance = draggingGesturePositionAnimator.CalcValue(endMarker.Time) - draggingGesturePositionAnimator.CalcValue(startMarker.Time);
			bool draggingLeft = totalDistance.X < 0f;
			float accumulatedMovement = 0f;
			float desiredTotalDistance = GetDesiredTotalDistance();
			while (true)
			{
				// Following speed is capped at 1600 units per second, so at 60 fps the panel moves
				// at most about 26.7 units per frame towards the finger.
				float maxMovement = 1600f * Task.Current.Delta;
				float movementSinceLastFrame = (desiredTotalDistance - accumulatedMovement).Clamp(-maxMovement, maxMovement);
				UpdateAnimationForProgress(accumulatedMovement + movementSinceLastFrame);
				accumulatedMovement += movementSinceLastFrame;
				// The queue is read only once the panel has caught up with the finger. Until then
				// the task just yields each frame.
				if (accumulatedMovement != desiredTotalDistance)
				{
					yield return null;
					continue;
				}
				bool dragEnded = false;
				while (eventQueue.TryDequeue(out var queuedEvent))
				{
					if (queuedEvent is DragEnded)
					{
						dragEnded = true;
						break;
					}
					// Any other event that arrives mid-drag is consumed and dropped with a
					// warning.
					Logger.Warn($"Unhandled event {queuedEvent} while processing side panel drag!");
				}
				if (dragEnded)
				{
					break;
				}
				yield return null;
				desiredTotalDistance = GetDesiredTotalDistance();
			}
			// With the 0.2 threshold, a drag covering under 20% of the marker span (for example
			// under 0.1 s of 0.5 s) snaps back to currentMarker. The snap blends over the time
			// already dragged, or jumps when that is under one 30 fps frame. Otherwise the
			// animation resumes toward the end marker.
			if (animation.Time < startMarker.Time + markersTimeDelta * autoCompleteThresholdProportion)
			{
				float duration = (float)(animation.Time - startMarker.Time);
				if (duration >= 1.0 / 30.0)
				{
					animation.OwnerNode.RunBlendedAnimation(currentMarker.Id, duration, animation.Id, true);
				}
				else
				{
					animation.Run(currentMarker.Id);
				}
				runningToEndMarker.Value = false;
			}
			else
			{
				animation.IsRunning = true;
				runningToEndMarker.Value = true;
			}
			// The task waits on the animation before finishing, so the callers update isOpen only
			// after the panel has settled.
			yield return animation;
			float GetDesiredTotalDistance()
			{
				// The raw drag is clamped between zero and the full transition distance in the
				// drag direction. With totalDistance.X of -300, the range is -300 to 0.
				return dragGesture.TotalDragDistance.X.Clamp(draggingLeft ? totalDistance.X : 0f, draggingLeft ? 0f : totalDistance.X);
			}
			void UpdateAnimationForProgress(float delta)
			{
				// Converts distance to animation time proportionally. With -300 units over 0.5 s,
				// a -150 drag lands 0.25 s after the start marker.
				float progressionTimeDelta = delta / totalDistance.X * markersTimeDelta;
				double num = (startMarker.Time + progressionTimeDelta).Clamp(startMarker.Time, endMarker.Time);
				if (num != animation.Time)
				{
					animation.Time = num;
					// Animators are applied by hand because the animation is not running while it
					// is being scrubbed.
					animation.AnimationEngine.ApplyAnimatorsAndExecuteTriggers(animation, animation.Time, animation.Time, true);
				}
			}
		}

		private Animator<Vector2> GetDraggingGesturePositionAnimator()
		{
			// Throws if the gesture owner has no Position animator belonging to this animation.
			return (Animator<Vector2>)dragGesture.Owner.Animators.First((IAnimator a) => a.AnimationId == animation.Id && a.TargetPropertyPath == "Position");
		}

		public Vector2 GetCurrentShift()
		{
			Animator<Vector2> draggingGesturePositionAnimator = GetDraggingGesturePositionAnimator();
			// Offset of the panel from its closed position at the current animation time.
			return draggingGesturePositionAnimator.CalcValue(animation.Time) - draggingGesturePositionAnimator.CalcValue(closedMarker.Time);
		}

		public IEnumerator<object> ProcessCloseDragTask(TaskResult<bool> wasClosed)
		{
			yield return ProcessGenericDragTask(closeMarker, closedMarker, 0.2f, wasClosed);
			// wasClosed is false when the drag snapped back, and in that case the panel counts as
			// still open.
			isOpen = !wasClosed.Value;
		}

		public IEnumerator<object> ProcessOpenDragTask(TaskResult<bool> wasOpened)
		{
			yield return ProcessGenericDragTask(openMarker, openedMarker, 0.2f, wasOpened);
			isOpen = wasOpened.Value;
		}

		public WaitPredicate Open(bool instant = false)
		{
			// The animation runs only when the state actually changes, but a wait predicate is
			// returned either way.
			if (isOpen != true)
			{
				isOpen = true;
				animation.Run((instant ? openedMarker : openMarker).Id);
			}
			if (!instant)
			{
				return Task.WaitForAnimation(animation);
			}
			return TaskExtensions.CompletedPredicate;
		}

		public WaitPredicate Close(bool instant = false)
		{
			if (isOpen != false)
			{
				isOpen = false;
				animation.Run((instant ? closedMarker : closeMarker).Id);
			}
			if (!instant)
			{
				return Task.WaitForAnimation(animation);
			}
			return TaskExtensions.CompletedPredicate;
		}
	}
}
