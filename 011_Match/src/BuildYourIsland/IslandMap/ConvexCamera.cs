/*
 * Implements a pan-and-zoom camera over a scrollable widget. A late task on the view widget runs
 * once per frame and reads drag gestures, the mouse wheel and two-finger pinches. It updates a
 * private position, speed and scale state and writes it back as the scroll widget's position and
 * inverse scale. Scroll limits are convex polygons built from rectangles shrunk by half the
 * visible extent, plus a wider overflow polygon that dragging may enter. Outside the inner polygon
 * a spring force pulls back, and at the overflow edge the speed bounces. Fly-to targets, widget
 * following and event hooks let callers reshape the deltas, the areas and the state before it is
 * applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// Registers its update loop on the view widget in the constructor, so one instance drives the
	/// view for as long as that widget runs its late tasks.
	/// </summary>
	public class ConvexCamera
	{
		public delegate void SetupScrollAreaDelegate(SetupScrollAreaEventArgs eventArgs);
		public delegate void ApplyingDragDeltaDelegate(ApplyingDragDeltaEventArgs eventArgs);
		public delegate void ApplyingStateDelegate(ApplyingStateEventArgs eventArgs);
		public delegate void AppliedStateDelegate();
		public delegate void OnBrokenStateDelegate();

		/// <summary>
		/// Handlers may replace either polygon, and GetScrollArea returns whatever the fields hold
		/// after the event.
		/// </summary>
		public class SetupScrollAreaEventArgs
		{
			public ConvexPolygon Area;
			public ConvexPolygon OverflowArea;
		}

		/// <summary>
		/// Delta is last point minus current point, so a finger moving right yields a negative X
		/// and the camera moves left; handlers may rewrite Delta before it is used.
		/// </summary>
		public class ApplyingDragDeltaEventArgs
		{
			public Vector2 LastDragPoint;
			public Vector2 CurrentDragPoint;
			public Vector2 Delta;
		}

		/// <summary>
		/// Handlers may adjust these values, and ApplyViewState copies them back into the state
		/// before touching the widget.
		/// </summary>
		public class ApplyingStateEventArgs
		{
			public Vector2 Position;
			internal float Scale;
			internal float TargetScale;
		}

		/// <summary>
		/// These argument objects are reused for every raise, so a handler that keeps a reference
		/// will see its values overwritten on later calls.
		/// </summary>
		private readonly SetupScrollAreaEventArgs setupScrollAreaEventArgs = new SetupScrollAreaEventArgs();
		private readonly ApplyingDragDeltaEventArgs applyingDragDeltaEventArgs = new ApplyingDragDeltaEventArgs();
		private readonly ApplyingStateEventArgs applyingStateEventArgs = new ApplyingStateEventArgs();

		public DragGesture DragGesture { get; private set; }

		/// <summary>
		/// On release, the three history samples must span more than this many seconds for inertia
		/// to start.
		/// </summary>
		public float InertiaTimeThreshold { get; set; } = 0.01f;
		/// <summary>
		/// The averaged release velocity must also be longer than this for it to become the camera
		/// speed.
		/// </summary>
		public float InertiaLengthThreshold { get; set; } = 30;

		public Widget ViewWidget { get; }
		public Widget ScrollWidget { get; }
		public Widget TransformSpaceWidget { get; }

		public Vector2 Speed => state.Speed;
		public Vector2 Position => state.Position;
		public float Scale => state.Scale;
		public float TargetScale => targetState.Scale;
		public bool IsDragging => drag.IsDraggingNow;

		public bool IsDragLocking { get; private set; }
		/// <summary>
		/// True while flying to a target or following a widget.
		/// </summary>
		public bool HasAJob => isFlyingToTarget || targetWidget != null;

		public event SetupScrollAreaDelegate SetupScrollArea;
		public event ApplyingDragDeltaDelegate ApplyingDragDelta;
		public event ApplyingStateDelegate ApplyingState;
		public event AppliedStateDelegate AppliedState;
		public event OnBrokenStateDelegate OnBrokenState;

		public DragDirection DragDirection { get; private set; }
		public bool IsOverflowingScrollArea { get; private set; }

		/// <summary>
		/// Converts the remaining fly distance and the frame delta into a per-frame step.
		/// </summary>
		public MovementCalculator FlyMovementCalculator { get; private set; } = new MovementCalculator {
			Function = new QuadraticFunction(2516, -12697, 16002)
		};
		/// <summary>
		/// Does the same for the remaining scale difference during eased zooming.
		/// </summary>
		public MovementCalculator ZoomMovementCalculator { get; private set; } = new MovementCalculator {
			Function = new ExponentialFunction(3.3324f, -10.2931f, -0.0519f)
		};

		private bool isFlyingToTarget;
		public bool IgnoreScaleRestrictions;
		private Widget targetWidget;
		private bool ignoreScrollArea;

		/// <summary>
		/// These values are used when RecoverBrokenState resets after NaN values appear.
		/// </summary>
		private static readonly (Vector2 Position, Vector2 Speed, float Scale) defaultState = (Vector2.Zero, Vector2.Zero, 1);
		private static readonly (Vector2 Position, float Scale) defaultTargetState = (Vector2.Zero, 1);

		private (Vector2 Position, Vector2 Speed, float Scale) state = defaultState;
		private (Vector2 Position, float Scale) targetState = defaultTargetState;
		/// <summary>
		/// The last three drag samples as (delta, frame time), newest at index 0, used to compute
		/// release inertia.
		/// </summary>
		private (Vector2 Position, float Time)[] dragHistory = new (Vector2, float)[3];

		/// <summary>
		/// When this is null or returns nothing, the scroll area falls back to the bounds of
		/// ScrollWidget.
		/// </summary>
		public Func<Rectangle[]> GetScrollRectangles;
		public Func<Rectangle[]> GetOverflowScrollRectangles;

		/// <summary>
		/// IsDraggingEnabled is set when a gesture begins, and IsDraggingNow once the gesture is
		/// recognized; LastPressingPoint is the reference point for the next delta.
		/// </summary>
		private (bool IsDraggingEnabled, bool IsDraggingNow, Vector2 PressingPoint, Vector2 LastPressingPoint) drag;

		public ConvexCamera(Widget viewWidget, Widget scrollWidget, Widget transformSpaceWidget)
		{
			ViewWidget = viewWidget;
			ScrollWidget = scrollWidget;
			TransformSpaceWidget = transformSpaceWidget;
			// Creates and attaches the initial gesture using the property's default direction.
			SetDragDirection(DragDirection);
			viewWidget.LateTasks.Add(UpdateTask);
		}

		public void SetDragDirection(DragDirection direction)
		{
			// Removes the previous gesture so only one drag gesture stays attached.
			if (DragGesture != null) {
				ScrollWidget.Gestures.Remove(DragGesture);
			}
			DragDirection = direction;
			DragGesture = new DragGesture(0, DragDirection, true);
			ScrollWidget.Gestures.Add(DragGesture);
		}

		public void SetDragLock(bool value)
		{
			IsDragLocking = value;
		}

		public void SetViewImmediately(Vector2 position)
		{
			SetView(position, null, true, true);
		}

		/// <summary>
		/// With clamping and an explicit scale, the area for that scale is used; otherwise the
		/// current scale is used. Without immediate, the widget only changes on the next
		/// ApplyViewState.
		/// </summary>
		public void SetView(Vector2 position, float? scale = null, bool requiredToStopFlyingToTarget = false, bool immediate = false, bool clampByScrollArea = false)
		{
			if (clampByScrollArea) {
                if (scale != null)
                    ClampByPolygon(ref position, GetScrollArea(scale).Area);
                else 
					ClampByScrollArea(ref position);
			}

			state.Position = position;
			if (scale != null) {
				state.Scale = scale.Value;
			}

			// Aligns the target with the new view so the update loop does not animate back toward
			// an old target.
			if (requiredToStopFlyingToTarget) {
				isFlyingToTarget = false;
				targetState.Position = position;
				targetState.Scale = state.Scale;
			}
			if (immediate) {
				SetMapPosition(state.Position, state.Scale);
			}
		}

		private void SetMapPosition(Vector2 viewPos, float viewScale)
		{
			// Centres viewPos in the view. Example: view 800x600, scale 2, viewPos (1000,500)
			// gives ((800-1000)/2, (600-500)/2) = (-100,50). With ScrollWidget.Scale 0.5, viewPos
			// maps to (-100+500, 50+250) = (400,300), the view centre.
			ScrollWidget.Position = (ViewWidget.Size * viewScale * 0.5f - viewPos) / viewScale;
		}

		public Vector2 CalcViewPositionToWidget(Widget w)
		{
			// The view position is the widget's pivot point expressed in transform space.
			return w.CalcTransitionToSpaceOf(TransformSpaceWidget) * (w.Size * w.Pivot);
		}

		public float CalcViewScaleToWidget(Widget w)
		{
			// Takes the smaller of the two axis ratios between the AABB and the view size.
			// Example: a 400x300 box in an 800x600 view gives 0.5.
			var aabb = w.CalcAABBInSpaceOf(TransformSpaceWidget);
			var size = aabb.Size / ViewWidget.Size;
			return size.X.Min(size.Y);
		}

		public bool ZoomAndFlyTo(Widget w)
		{
			return ZoomAndFlyTo(w, null);
		}

		public bool ZoomAndFlyTo(Widget w, float? scale)
		{
			return ZoomAndFlyTo(CalcViewPositionToWidget(w), scale);
		}

		public bool ZoomAndFlyTo(Vector2 targetPosition)
		{
			return ZoomAndFlyTo(targetPosition, null);
		}

		public bool ZoomAndFlyTo(Vector2 targetPosition, float? scale)
		{
			// Fly requests are refused while a widget is being followed.
			if (targetWidget != null) {
				return false;
			}
			// A null scale keeps the current target scale.
			if (scale != null) {
				targetState.Scale = scale.Value;
			}
			var (scrollArea, _) = GetScrollArea(scale);
			targetState.Position = targetPosition;
			ClampByPolygon(ref targetState.Position, scrollArea);

			// Returns true when already flying or when the clamped target differs by at least
			// 0.001 in position or scale; flying is switched on either way.
			var result = isFlyingToTarget ||
				Mathf.Abs(state.Position.X - targetState.Position.X) >= 0.001f ||
				Mathf.Abs(state.Position.Y - targetState.Position.Y) >= 0.001f ||
				Mathf.Abs(state.Scale - targetState.Scale) >= 0.001f;

			isFlyingToTarget = true;

			return result;
		}

		public void FollowWidget(Widget widget)
		{
			targetWidget = widget;
		}

		public void ResetIgnoreScrollArea()
		{
			ignoreScrollArea = false;
		}

		/// <summary>
		/// Each frame, moves the camera Y toward the target only when the camera lies below it,
		/// because velocity is clamped at 0. Velocity grows by 1.5 per frame when the offset
		/// exceeds a quarter of the window height, else by 0.3, and may grow only while the offset
		/// increases. Example: offset 200 against a limit of 150 and old velocity 10 gives min(200,
		/// 11.5) = 11.5.
		/// </summary>
		public IEnumerator<object> FollowWidgetTask(Widget target, System.Func<bool> condition, bool ignoreScrollArea = false, bool keepIgnoringScrollArea = false)
		{
			// The previous flag is restored on exit unless keepIgnoringScrollArea is set;
			// ResetIgnoreScrollArea clears it later.
			bool savedIgnoreScrollArea = this.ignoreScrollArea;
			this.ignoreScrollArea = ignoreScrollArea;
			float maxPositionOffset = The.Window.ClientSize.Y / 4f;
			float oldPositionOffset = 0;
			float oldVelocity = 0;
			while (condition.Invoke()) {
				var positionOffset = state.Position.Y - target.CalcPositionInSpaceOf(TransformSpaceWidget).Y;
				var positionOffsetIncreasing = positionOffset > oldPositionOffset;
				var velocityMod = positionOffset > maxPositionOffset ? 1.5f : 0.3f;
				var velocity = Mathf.Clamp(positionOffset, 0, positionOffsetIncreasing ? oldVelocity + velocityMod : oldVelocity);
				state.Position.Y -= velocity;
				oldVelocity = velocity;
				oldPositionOffset = positionOffset;
				yield return null;
			}
			if (!keepIgnoringScrollArea) {
				this.ignoreScrollArea = savedIgnoreScrollArea;
			}
			// Zeroing the speed prevents leftover inertia after following ends.
			state.Speed = Vector2.Zero;
		}

		public (ConvexPolygon Area, ConvexPolygon OverflowArea) GetScrollArea(float? scale = null)
		{
			var viewHalfSize = ViewWidget.Size * (scale ?? this.state.Scale) * 0.5f;

			var area = (GetScrollRectangles?.Invoke())
				?.Select(r => {
					// Shrinks each rectangle by half the visible extent, capped at half the
					// rectangle, so a rectangle narrower than the view collapses to its centre
					// line. Example: (0,0)-(1000,400) at half extent (400,300) becomes x 400..600,
					// y 200..200.
					var fixedVertical = new Vector2(r.Size.X / 2 < viewHalfSize.X ? r.Size.X / 2 : viewHalfSize.X, r.Size.Y / 2 < viewHalfSize.Y ? r.Size.Y / 2 : viewHalfSize.Y);
					return new Rectangle(r.A + fixedVertical, r.B - fixedVertical);
				});

			var scrollArea = default(ConvexPolygon);
			if (area!= null && area.Any()) {
				// The corners of every shrunk rectangle are passed together into one polygon.
				scrollArea = new ConvexPolygon(area.SelectMany(r => new[] { r.A, r.B, new Vector2(r.AX, r.BY), new Vector2(r.BX, r.AY) }).ToList());
			} else {
				var scrollAreaRect = new Rectangle(viewHalfSize, ScrollWidget.Size - viewHalfSize);
				scrollArea = new ConvexPolygon(new List<Vector2>() { scrollAreaRect.A, scrollAreaRect.B, new Vector2(scrollAreaRect.AX, scrollAreaRect.BY), new Vector2(scrollAreaRect.BX, scrollAreaRect.AY) });
			}

			var overflowArea = (GetOverflowScrollRectangles?.Invoke())
				?.Select(r => {
					var fixedVertical = new Vector2(r.Size.X / 2 < viewHalfSize.X ? r.Size.X / 2 : viewHalfSize.X, r.Size.Y / 2 < viewHalfSize.Y ? r.Size.Y / 2 : viewHalfSize.Y);
					return new Rectangle(r.A + fixedVertical, r.B - fixedVertical);
				});
			
			var overflowScrollArea = default(ConvexPolygon);
			if (overflowArea != null && overflowArea.Any()) {
				overflowScrollArea = new ConvexPolygon(overflowArea.SelectMany(r => new[] { r.A, r.B, new Vector2(r.AX, r.BY), new Vector2(r.BX, r.AY) }).ToList());
			} else {
				// Without overflow rectangles, overflow is limited to the normal scroll area.
				overflowScrollArea = scrollArea;
			}

			setupScrollAreaEventArgs.Area = scrollArea;
			setupScrollAreaEventArgs.OverflowArea = overflowScrollArea;

			SetupScrollArea?.Invoke(setupScrollAreaEventArgs);

			return (setupScrollAreaEventArgs.Area, setupScrollAreaEventArgs.OverflowArea);
		}

		IEnumerator<object> UpdateTask()
		{
			var zoom = (IsZooming: false, LastZoomLevel: 0f, IsNative: false);

			while (true) {
				// Runs first so no step below works on NaN values.
				RecoverBrokenState(ref zoom);

				var (scrollArea, overflowScrollArea) = GetScrollArea();

				// On release or lock, inertia equals the summed deltas divided by the summed
				// times. Example: three deltas of about 10 units over 0.016 s each give 30/0.048 =
				// 625 units/s.
				if (DragGesture.WasEnded() || IsDragLocking) {
					drag.IsDraggingEnabled = false;
					if (drag.IsDraggingNow) {
						drag.IsDraggingNow = false;
						(Vector2 ChangesSum, float TimeSum) summary = default;
						for (int i = 0; i < dragHistory.Length; i++) {
							summary.ChangesSum += dragHistory[i].Position;
							summary.TimeSum += dragHistory[i].Time;
						}
                        if (summary.TimeSum > InertiaTimeThreshold) {
                            var apx = summary.ChangesSum /= summary.TimeSum;
                            if (apx.Length > InertiaLengthThreshold) {
                                state.Speed = apx;
                            }
                        }
					}
				}

				// A new drag cannot start while a widget is being followed.
				if (!drag.IsDraggingEnabled && DragGesture.WasBegan() && !IsDragLocking && targetWidget == null) {
					ResetDragHistory(ref zoom);
					drag.IsDraggingEnabled = true;
					drag.LastPressingPoint = drag.PressingPoint = DragGesture.MousePressPosition;
				}

				// On recognition, the move from the press point is applied at once and clamped
				// into the overflow area.
				if (drag.IsDraggingEnabled && DragGesture.WasRecognized()) {
					drag.LastPressingPoint = drag.PressingPoint;
					var oldPosition = state.Position;
					state.Position += ApplyDragDelta(ref zoom) * state.Scale;
					state.Position = overflowScrollArea.GetClosestPointInside(state.Position);
					ApplyViewState(ref zoom);
					AddToDragHistory(state.Position - oldPosition, ref zoom);
					drag.IsDraggingNow = true;
				}

				// Wheel up maps to -30 and wheel down to 30; zero means no wheel input this frame.
				int zoomChange = ScrollWidget.Input.WasKeyPressed(Key.MouseWheelUp) ? -30 : (ScrollWidget.Input.WasKeyPressed(Key.MouseWheelDown) ? 30 : 0);

				// Zooming starts with a second touch during a drag or with any wheel step, but
				// never while flying or locked.
				if (!zoom.IsZooming && ((ScrollWidget.Input.WasKeyPressed(Key.Touch1) && (drag.IsDraggingNow || drag.IsDraggingEnabled)) || zoomChange != 0)) {
					if (!isFlyingToTarget && !IsDragLocking) {
						zoom.IsZooming = true;
						zoom.IsNative = zoomChange != 0;
						if (zoom.IsNative) {
							zoom.LastZoomLevel = zoomChange;
						} else {
							// The pinch baseline is the distance between the first and second
							// touch.
							zoom.LastZoomLevel = (DragGesture.MousePosition - ScrollWidget.Input.GetTouchPosition(1)).Length;
						}
					}
				}

				if (zoom.IsZooming && ((!zoom.IsNative && (ScrollWidget.Input.WasKeyReleased(Key.Touch1) || (!drag.IsDraggingNow && !drag.IsDraggingEnabled))) || (zoom.IsNative && zoomChange == 0))) {
					if (!isFlyingToTarget) {
						zoom.IsZooming = false;
						// Syncing the target scale stops easing from pulling the scale back after
						// a manual zoom.
						targetState.Scale = state.Scale;
					}
				}

				var oldScale = state.Scale;

				if (zoom.IsZooming) {
					var oldZoomLevel = zoom.LastZoomLevel;
					if (zoom.IsNative) {
						// With the wheel, the level flips sign. Example: wheel up starts at -30
						// and becomes 30, so scale drops by 60/250 = 0.24, which zooms in. The
						// next frame has no wheel input, so zooming ends.
						zoom.LastZoomLevel = -zoomChange; 
					} else {
						zoom.LastZoomLevel = (DragGesture.MousePosition - ScrollWidget.Input.GetTouchPosition(1)).Length;
					}

					// For a pinch, spreading the fingers from 200 to 250 lowers scale by 50/250 =
					// 0.2, which enlarges the map.
					state.Scale -= (zoom.LastZoomLevel - oldZoomLevel) / 250;
				} else if (state.Scale != targetState.Scale) {
					ZoomMovementCalculator.CalculateMotion((targetState.Scale - state.Scale).Abs(), Task.Current.Delta, out var speed, out _);

					if (state.Scale < targetState.Scale) {
						state.Scale += speed;
					}
					if (state.Scale > targetState.Scale) {
						state.Scale -= speed;
					}
					// Snaps to the target once within 0.001 so the easing ends.
					if ((state.Scale - targetState.Scale).Abs() < 0.001f) {
						state.Scale = targetState.Scale;
					}
				}

				// The scroll areas depend on scale, so they are rebuilt after any scale change.
				if (oldScale != state.Scale) {
					(scrollArea, overflowScrollArea) = GetScrollArea();
				}

				if (drag.IsDraggingEnabled || drag.IsDraggingNow) {
					Vector2 vectorDelta = ApplyDragDelta(ref zoom) * state.Scale;

					drag.LastPressingPoint = DragGesture.MousePosition;

					// Rubber-band effect: movement on each axis fades linearly with the distance
					// outside the overflow area and stops at 300. Example: 150 outside in X gives
					// a multiplier of 0.5.
					var overflowCorrectionMultiplier = Vector2.One;
					if (!overflowScrollArea.IsInside(state.Position)) {
						var vector = overflowScrollArea.GetClosestPointInside(state.Position) - state.Position;
						overflowCorrectionMultiplier.X = 1 - Mathf.Clamp(Mathf.Abs(vector.X) / 300, 0, 1);
						overflowCorrectionMultiplier.Y = 1 - Mathf.Clamp(Mathf.Abs(vector.Y) / 300, 0, 1);
					}
					vectorDelta *= overflowCorrectionMultiplier;

					if (drag.IsDraggingNow) {
						state.Position += vectorDelta;
						isFlyingToTarget = false;
					}

					// Recorded every frame while a drag is enabled, so release inertia reflects
					// only the latest samples.
					AddToDragHistory(vectorDelta, ref zoom);
				}

				if (isFlyingToTarget) {
					var tempArea = GetScrollArea(targetState.Scale).Area;
					if (!tempArea.IsAlmostInside(targetState.Position)) {
						ClampByPolygon(ref targetState.Position, tempArea);
					}
					var line = targetState.Position - state.Position;
					var lineLength = line.Length;
					var lineDirection = line.Normalized;
					// Moves along a straight line; the step is capped at the remaining length so
					// it cannot overshoot. Scale is eased separately above.
					FlyMovementCalculator.CalculateMotion(lineLength, Task.Current.Delta, out var speed, out _);
					speed = speed.Min(lineLength);
					state.Position = state.Position + lineDirection * speed;
					if (state.Scale == targetState.Scale && state.Position == targetState.Position) {
						isFlyingToTarget = false;
					}
					ClampByPolygon(ref state.Position, scrollArea);
				}

				if (!drag.IsDraggingNow && targetWidget == null && !ignoreScrollArea && !scrollArea.IsInside(state.Position)) {
					var line = scrollArea.GetClosestPointInside(state.Position) - state.Position;
					// Spring pull back into the scroll area. Example: 10 units outside adds (2000
					// + 500) units/s² toward the area.
					state.Speed = state.Speed + line.Normalized * (2000 + line.Length * 50) * Task.Current.Delta;
				}

				IsOverflowingScrollArea = drag.IsDraggingNow ? !scrollArea.IsInside(state.Position) : false;

				var onScreenPosition = state.Position + state.Speed * Task.Current.Delta;

				if (!drag.IsDraggingNow && targetWidget == null && !ignoreScrollArea && !isFlyingToTarget) {
					var lastPoint = state.Position;
					// Bounce loop: while the predicted point lies outside, it finds the crossed
					// edge and mirrors the overshoot across the edge normal. Energy is scaled by
					// 0.7 times the sine of the incidence angle, so head-on hits stop and grazing
					// hits keep up to 70%. A 0-by-0 angle yields NaN, which is treated as 0.
					while (!overflowScrollArea.IsInside(onScreenPosition)) {
						var line = new ConvexPolygon.Line { From = lastPoint, To = onScreenPosition };
						var hasIntersection = false;
						foreach (var pline in overflowScrollArea.Edges) {
							if (pline.TryGetIntersectionPoint(line, out var intersectPoint)) {
								var polarVector = new Vector2 { X = pline.To.Y - pline.From.Y, Y = pline.From.X - pline.To.X }.Normalized;
								var projection = Vector2.DotProduct(line.To - intersectPoint, polarVector) * polarVector;
								var reflectPoint = line.To - projection * 2;
								
								var reflectAngle = Mathf.Sin((float)Math.Atan((line.To - projection - intersectPoint).Length / projection.Length));
								var reflectMultiplier = 0.7f * (float.IsNaN(reflectAngle) ? 0 : reflectAngle);

								state.Speed = (reflectPoint - intersectPoint).Normalized * state.Speed.Length * reflectMultiplier;
								onScreenPosition = intersectPoint + (reflectPoint - intersectPoint) * reflectMultiplier;

								// Nudging 0.1 units along the reflection keeps the next segment
								// from hitting the same edge at its start.
								lastPoint = intersectPoint + (reflectPoint - intersectPoint).Normalized * 0.1f;
								hasIntersection = true;
								break;
							}
						}
						// Stops when no edge crossing is found, which avoids looping forever.
						if (!hasIntersection) {
							break;
						}
					}
				}

				state.Position = onScreenPosition;

				// Following overrides the other motion: the camera centres on the widget's middle,
				// and the scale is forced to 1, clamped to config limits unless
				// IgnoreScaleRestrictions is set.
				if (targetWidget != null) {
					drag.IsDraggingNow = false;
					isFlyingToTarget = false;
					var followPosition = targetWidget.CalcTransitionToSpaceOf(TransformSpaceWidget) * (targetWidget.Size * 0.5f);
					if (!Toolbox.IsNaN(followPosition.X) && !Toolbox.IsNaN(followPosition.Y)) {
						state.Position = followPosition;
					} else {
						Logger.Info("NAN camera position during animation sequence!");
					}
					state.Speed = Vector2.Zero;
					var scale = 1f;
					if (!IgnoreScaleRestrictions) {
						scale = scale.Clamp(The.Config.MapScaleMin, The.Config.MapScaleMax);
					}
					if (!Toolbox.IsNaN(scale)) {
						state.Scale = targetState.Scale = scale;
					} else {
						Logger.Info("NAN camera scale during animation sequence!");
					}
				}

				float speedLength = state.Speed.Length;
				float tempSpeedX = state.Speed.X;
				float tempSpeedY = state.Speed.Y;

				if (speedLength > 0) {
					var scrollAreaInside = scrollArea.IsInside(state.Position);
					// Friction is 1000 plus three times the speed, doubled outside the scroll
					// area. The camera stops below 10 units/s only when inside the area.
					var deceleration = -(1000.0f + speedLength * 3) * ((scrollAreaInside) ? 1 : 2);
					speedLength += deceleration * Task.Current.Delta;
					state.Speed = speedLength < 10f && scrollAreaInside ? Vector2.Zero : state.Speed.Normalized * speedLength;

					// If the new speed goes negative after normalizing, the axes flip sign; those
					// axes are zeroed instead of reversed.
					if (tempSpeedX.Sign() != state.Speed.X.Sign()) {
						state.Speed.X = 0;
					}
					if (tempSpeedY.Sign() != state.Speed.Y.Sign()) {
						state.Speed.Y = 0;
					}
				}

				// Keeps the scale positive, since ApplyViewState divides by it.
				state.Scale = state.Scale.Max(0.001f);

				ClampByPolygon(ref state.Position, overflowScrollArea);

				ApplyViewState(ref zoom);

				yield return null;
			}
		}

		private void RecoverBrokenState(ref (bool IsZooming, float LastZoomLevel, bool IsNative) zoom)
		{
			// Returns early when every value in use is a number. Otherwise it resets all camera,
			// target, drag, zoom and history state and raises OnBrokenState.
			if (
				!Toolbox.IsNaN(Position.X) &&
				!Toolbox.IsNaN(Position.Y) &&
				!Toolbox.IsNaN(state.Speed.X) &&
				!Toolbox.IsNaN(state.Speed.Y) &&
				!Toolbox.IsNaN(state.Scale) &&
				!Toolbox.IsNaN(targetState.Scale) &&
				(!isFlyingToTarget || (!Toolbox.IsNaN(targetState.Position.X) && !Toolbox.IsNaN(targetState.Position.Y))) &&
				(!zoom.IsZooming || !Toolbox.IsNaN(zoom.LastZoomLevel))) {
					return;
			}
			state = defaultState;
			targetState = defaultTargetState;
			isFlyingToTarget = false;
			drag = default;
			zoom = default;
			ResetDragHistory(ref zoom);
			OnBrokenState?.Invoke();
			Logger.Info("Recovered view settings from invalid values.");
		}

		void AddToDragHistory(Vector2 dragDelta, ref (bool IsZooming, float LastZoomLevel, bool IsNative) zoom)
		{
			// Shifts older samples toward the end and drops the oldest.
			for (var i = dragHistory.Length - 1; i > 0; i--) {
				dragHistory[i] = dragHistory[i-1];
			}
			dragHistory[0] = (dragDelta, Task.Current.Delta);
		}

		void ResetDragHistory(ref (bool IsZooming, float LastZoomLevel, bool IsNative) zoom)
		{
			for (var i = 0; i < dragHistory.Length; i++) {
				dragHistory[i] = default;
			}
			// Also clears inertia, so a new drag starts from rest.
			state.Speed = Vector2.Zero;
		}

		/// <summary>
		/// Lets ApplyingDragDelta handlers rewrite the raw screen delta before the caller
		/// multiplies it by scale.
		/// </summary>
		Vector2 ApplyDragDelta(ref (bool IsZooming, float LastZoomLevel, bool IsNative) zoom)
		{
			applyingDragDeltaEventArgs.LastDragPoint = drag.LastPressingPoint;
			applyingDragDeltaEventArgs.CurrentDragPoint = DragGesture.MousePosition;
			applyingDragDeltaEventArgs.Delta = drag.LastPressingPoint - DragGesture.MousePosition;
			ApplyingDragDelta?.Invoke(applyingDragDeltaEventArgs);
			return applyingDragDeltaEventArgs.Delta;
		}

		/// <summary>
		/// Handlers run before the widget is updated, and AppliedState fires after ScrollWidget has
		/// its new scale and position.
		/// </summary>
		void ApplyViewState(ref (bool IsZooming, float LastZoomLevel, bool IsNative) zoom)
		{
			applyingStateEventArgs.Position = state.Position;
			applyingStateEventArgs.Scale = state.Scale;
			applyingStateEventArgs.TargetScale = targetState.Scale;
			ApplyingState?.Invoke(applyingStateEventArgs);
			state.Position = applyingStateEventArgs.Position;
			state.Scale = applyingStateEventArgs.Scale;
			targetState.Scale = applyingStateEventArgs.TargetScale;

			ScrollWidget.Scale = Vector2.One / state.Scale;
			SetMapPosition(state.Position, state.Scale);

			AppliedState?.Invoke();
		}

		static void ClampByPolygon(ref Vector2 position, ConvexPolygon polygon)
		{
			// Replaces the position with the nearest point inside the polygon.
			position = polygon.GetClosestPointInside(position);
		}

		private void ClampByScrollArea(ref Vector2 position)
		{
			ClampByPolygon(ref position, GetScrollArea().Area);
		}
	}
}
