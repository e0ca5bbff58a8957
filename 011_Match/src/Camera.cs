/*
 * Drives a 2D map view. Each frame it turns touch drags, pinches, wheel and key presses, fling
 * momentum, edge bounce and fly-to requests into a camera centre (ViewPos, in map units) and a
 * view scale, then writes both to the map widget as a Position and an inverse Scale. Update,
 * hooked to root.Updating, does the input and motion work. Updated, hooked to root.Updated, lets
 * an active CameraTargetComponent override the result, then saves ViewPos as a ratio of the map
 * size; the next Update reads that ratio back. Scroll bounds and scale limits come from
 * ICameraSettings when it is set, otherwise from the scroll mode and the map and world sizes.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Generic;
using TravelMatch.Types.Components;

namespace Match
{
    /// <summary>
    /// View scale here means map units shown per screen unit. A larger ViewScale shows more of the
    /// map, and the map widget is drawn at 1 / ViewScale.
    /// </summary>
    public class Camera
    {
        private Widget root;

        /// <summary>
        /// Selects the scroll bounds and scale limits when no CameraSettings is set. Disabled and
        /// Keyboard have no branch of their own in this class, so they fall into the default bounds
        /// branch.
        /// </summary>
        public enum ScrollMode
        {
            Free = 0,
            Horizontal = 1,
            HorizontalMixed = 2,
            Captured = 3,
            Disabled = 4,
            Keyboard = 5,
        }
        /// <summary>
        /// The default mode, so a new camera uses the inset Captured bounds.
        /// </summary>
        public ScrollMode ScrollingMode { get; set; } = ScrollMode.Captured;

        private bool dragging;
        public bool IsDraggingLocked { get; private set; }
        private Vector2 initialDragPoint;
        private Vector2 dragPoint;
        /// <summary>
        /// Number of recent drag frames averaged for fling velocity; index 0 is the newest.
        /// </summary>
        const int dragHistorySize = 3;
        /// <summary>
        /// Map-space movement applied in each recent drag frame, paired by index with
        /// dragTimeHistory, which holds each frame's delta.
        /// </summary>
        private Vector2[] dragHistory;
        private float[] dragTimeHistory;

        /// <summary>
        /// True during a two-finger pinch. Update sets it when a second touch lands during a drag
        /// and clears it when the pinch ends.
        /// </summary>
        public bool Zooming;
        /// <summary>
        /// Gap in screen units between the two touches on the previous pinch frame.
        /// </summary>
        private float zoomDistance;

        /// <summary>
        /// Fling and bounce velocity in map units per second; Update adds it to ViewPos and then
        /// decays it.
        /// </summary>
        public Vector2 ViewSpeed;
        public Vector2 ViewPos;

        /// <summary>
        /// When set, replaces ViewScale on reads only. Writes still reach actualViewScale, so the
        /// underlying scale keeps easing and shows again once this is cleared.
        /// </summary>
        public float? ForcedScale;
        public float? ForcedMaxScale;
        public float? ForcedMinScale;

        private float actualViewScale;
        public float ViewScale
        {
            get => ForcedScale ?? actualViewScale;
            set => actualViewScale = value;
        }
        /// <summary>
        /// Scale that ViewScale eases toward in Update whenever no pinch is active.
        /// </summary>
        public float TargetViewScale;
        /// <summary>
        /// Last unclamped scale passed to ZoomAndFlyTo, replayed by FocusOnCurrentTarget together
        /// with nonClampedViewTarget.
        /// </summary>
        private float nonClampedViewTargetScale;
        private bool flyingToViewTarget;
        public Vector2 ViewTarget;
        private Vector2 nonClampedViewTarget;
        private Widget mapWidget;
        /// <summary>
        /// Cuts the scale easing rate to 0.4 of normal. A pinch, a wheel zoom or a key zoom clears
        /// it.
        /// </summary>
        public bool IsScalingSlow = false;

        /// <summary>
        /// Distance to ViewTarget on the previous flying frame; a distance that does not change can
        /// end the flight.
        /// </summary>
        private float prevlength;
        public float ScaleSpeedMultiplier = 1;
        public float FlyingToViewTargetSpeed = 100;
        /// <summary>
        /// Seconds of fly-speed damping left; Update counts it down by delta. For example, 0.15 s
        /// out of the 0.3 s constant halves the fly speed.
        /// </summary>
        public float FlyingSpeedDampTime;
        public const float FlyingSpeedDampTimeConst = 0.3f;
        public bool IsFlyingToViewTarget => flyingToViewTarget;

        /// <summary>
        /// Subscribes both handlers to root, so the camera runs for as long as root updates.
        /// ViewScale starts at MapScaleMax before any CameraSettings can be assigned, so it comes
        /// from ForcedMapScaleMax or CalcMapScaleMax, and the view starts centred on the map.
        /// </summary>
        public Camera(Widget root, Widget map, float mapScaleMin)
        {
            defaultMapScaleMin = mapScaleMin;
            borderTexture = new SerializableTexture("Shell/UI/Tile");
            mapWidget = map;
            dragHistory = new Vector2[dragHistorySize];
            dragTimeHistory = new float[dragHistorySize];
            ViewScale = MapScaleMax;
            TargetViewScale = ViewScale;
            ViewPos = mapWidget.Size / 2;
            this.root = root;
            root.Updating += Update;
            root.Updated += (delta) => Updated();
            // Default recovery position is the map centre. This is a multicast delegate, so if
            // more handlers are added, the value returned by the last one is used.
            ViewPosValuesBroken += () => mapWidget.Size / 2;
            ScrollAreaToAdd = new Vector2(The.Config.MapAddScrollArea, The.Config.MapAddScrollArea);

            // Seeds the ratio that the first Update restores ViewPos from.
            UpdateSavedRatio();
        }

        /// <summary>
        /// Yields once per frame until the flight ends and ViewScale equals TargetViewScale. A
        /// nonzero float gap is always larger than double.Epsilon, so this waits for exact
        /// equality, which the easing reaches because it clamps onto the target.
        /// </summary>
        public IEnumerator<object> WaitForCameraFlyingToViewTarget()
        {
            while (IsFlyingToViewTarget || Mathf.Abs(ViewScale - TargetViewScale) > double.Epsilon)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Overshoot allowed past the scroll bounds, in map units. Without settings it is 0: once
        /// past an edge, outward drags stop at once, and the hard overshoot limit equals the
        /// bounds.
        /// </summary>
        public float MaxScrollOffset => CameraSettings?.MaxScrollOffset ?? 0;

        /// <summary>
        /// The conditional operator binds last, so this reads (dragging &amp;&amp; moved &gt; 30) ?
        /// true : Zooming. The 30-unit threshold is the same one that disables buttons.
        /// </summary>
        public bool IsChanging => dragging && (root.Input.MousePosition - initialDragPoint).Length > 30 ? true : Zooming;
        /// <summary>
        /// Any velocity, flight or drag counts, even a drag still under the 30-unit threshold.
        /// </summary>
        public bool IsMoving => ViewSpeed.SqrLength != 0 || flyingToViewTarget || dragging;
        /// <summary>
        /// Set when a flight arrives or stalls. Dragging clears it, and so does a target widget
        /// taking over.
        /// </summary>
        public bool IsReachedTarget { get; private set; }

        /// <summary>
        /// Visible rectangle in map units, written at the end of each Update and widened on notched
        /// devices; IsWidgetInsideView tests against it.
        /// </summary>
        public Vector2 ViewMins { get; private set; }
        public Vector2 ViewMaxs { get; private set; }

        /// <summary>
        /// While non-null, Updated pins the camera to this widget each frame and Update skips the
        /// edge bounce.
        /// </summary>
        public Widget CameraTargetWidget { get; set; }
        /// <summary>
        /// Marks that CameraTargetWidget came from the active component. Updated then clears the
        /// widget only in that case, leaving a widget set by a caller in place.
        /// </summary>
        public bool CapturedByComponent { get; private set; }

        /// <summary>
        /// Extra room above the Free-mode scroll bounds, in screen units, scaled by the view scale.
        /// </summary>
        private float HudSize => CameraSettings?.HudSize ?? 0;

        public Vector2 InitialViewTarget { get; private set; }

        /// <summary>
        /// Clamps ViewPos into the bounds at the end of Update; the Cutscene flag does the same for
        /// component-driven shots in Updated.
        /// </summary>
        public bool ForceKeepCameraInsideBounds = true;
        public bool ForceKeepCutsceneInsideBounds = true;

        /// <summary>
        /// Saved enabled state of the buttons switched off once a drag passes 30 units, restored
        /// when the drag ends; null while no such lock is active.
        /// </summary>
        private Dictionary<Button, bool> buttonsLockedByDrag = null;

        private ITexture borderTexture;
        private bool clampViewTarget;
        private bool clampWithRealRootSize;

        /// <summary>
        /// Blocks new drags, and the next Update ends a running drag as if the finger lifted,
        /// keeping its fling. It also blocks pinch, wheel and key zoom.
        /// </summary>
        public void LockDragging()
        {
            IsDraggingLocked = true;
        }

        public void UnlockDragging()
        {
            IsDraggingLocked = false;
        }

        /// <summary>
        /// Ends a drag on the spot with no fling. Buttons locked by the drag are restored on the
        /// next Update, because dragging is now false.
        /// </summary>
        public void ResetDragging()
        {
            dragging = false;
            ViewSpeed = Vector2.Zero;
            for (int i = 0; i < dragHistorySize; ++i)
            {
                dragHistory[i] = Vector2.Zero;
                dragTimeHistory[i] = 0;
            }
        }

        /// <summary>
        /// Resets the camera when any position, speed or scale is NaN. The fly target and the pinch
        /// gap are only tested while a flight or a pinch is in use.
        /// </summary>
        private void CheckViewForBrokenValues()
        {
            if (IsNaN(ViewPos.X)
                || IsNaN(ViewPos.Y)
                || IsNaN(ViewSpeed.X)
                || IsNaN(ViewSpeed.Y)
                || IsNaN(ViewScale)
                || IsNaN(TargetViewScale)
                || ((flyingToViewTarget && (IsNaN(ViewTarget.X) || IsNaN(ViewTarget.Y))) ||
                    ((Zooming) && IsNaN(zoomDistance))))
            {
                // The ratio must be refreshed here because Update restores ViewPos from it
                // straight after this check; otherwise the broken position would come back.
                ViewPos = ViewPosValuesBroken();
                UpdateSavedRatio();
                ViewSpeed = Vector2.Zero;
                // Current and target scale both become MapScaleMin, so no zoom easing follows the
                // recovery.
                ViewScale = MapScaleMin;
                TargetViewScale = MapScaleMin;
                dragging = false;
                dragPoint = Vector2.Zero;
                initialDragPoint = Vector2.Zero;
                for (int i = 0; i < dragHistorySize; ++i)
                {
                    dragHistory[i] = Vector2.Zero;
                    dragTimeHistory[i] = 0;
                }
                Zooming = false;
                zoomDistance = 0;

                Logger.Write("Recovered view settings from invalid values.");
            }
        }
		
		public delegate Vector2 ViewPosValuesBrokenDelegate();

        public ViewPosValuesBrokenDelegate ViewPosValuesBroken;

        private bool IsNaN(float value)
        {
            return Toolbox.IsNaN(value);
        }

#pragma warning disable RECS0165
        /// <summary>
        /// Order matters: input first, then scale, bounds, drag, flight, bounce, momentum and
        /// clamps, then the widget transform. Each later step reads the ViewPos and flags set by
        /// earlier ones.
        /// </summary>
        private void Update(float delta)
        {
            var mouse = root.Input.MousePosition;
            // Recovery runs before the ratio restore, which then rescales ViewPos to the current
            // map size. For example, ratio (0.5, 0.25) on a 2000 by 800 map gives (1000, 200).
            CheckViewForBrokenValues();

            // Restore ViewPos from ratio
            ViewPos = mapWidget.Size * previousFrameScreenRatio;

            // A new first touch restarts the drag from scratch, dropping any fling velocity and
            // history, unless dragging is locked or settings forbid it.
            if (root.Input.WasKeyPressed(Key.Touch0))
            {
                if (!IsDraggingLocked && (CameraSettings?.CanStartDragging ?? true))
                {
                    dragging = true;
                    dragPoint = mouse;
                    initialDragPoint = mouse;
                    for (int i = 0; i < dragHistorySize; ++i)
                    {
                        dragHistory[i] = Vector2.Zero;
                        dragTimeHistory[i] = 0;
                    }
                    ViewSpeed = Vector2.Zero;
                }
            }

            // Buttons are disabled only once the finger has moved more than 30 screen units, so a
            // short tap still reaches them.
            if (dragging && buttonsLockedByDrag == null)
            {
                if ((mouse - initialDragPoint).Length > 30)
                {
                    buttonsLockedByDrag = Toolbox.DisableAllButtonsExcept(mapWidget);
                }
            }

            // Restores exactly the states saved when the buttons were locked, whatever ended the
            // drag.
            if (!dragging && buttonsLockedByDrag != null)
            {
                Toolbox.SetEnabledStateBackForButtons(buttonsLockedByDrag);
                buttonsLockedByDrag = null;
            }

            // The release is read from the window's input rather than root's. A drag lock or a
            // settings stop request ends the drag the same way.
            if (The.Window.Input.WasKeyReleased(Key.Touch0) || IsDraggingLocked || CameraSettings != null && CameraSettings.NeedStopDragging)
            {
                if (dragging)
                {
                    dragging = false;

                    // Fling speed is total movement over total time for the last three frames. For
                    // example, three frames of 10 units at 0.016 s each give 30 / 0.048 = 625
                    // units per second. A time of 0.01 s or less, or a speed of 30 or less, leaves
                    // no fling.
                    Vector2 sum = Vector2.Zero;
                    float time = 0;
                    for (int i = 0; i < dragHistorySize; ++i)
                    {
                        sum = sum + dragHistory[i];
                        time = time + dragTimeHistory[i];
                    }

                    if (time > 0.01f)
                    {
                        Vector2 avg = sum * (1f / time);
                        if (avg.Length > 30)
                            ViewSpeed = avg;
                    }
                }
            }

            // A pinch starts when a second touch lands on the map during an unlocked drag with no
            // flight running; the finger gap is stored as the baseline.
            if (WasTouchKeyPressed(mapWidget, Key.Touch1) && dragging && !IsDraggingLocked && !flyingToViewTarget)
            {
                if (CameraSettings?.CanStartZooming ?? true)
                {
                    var p1 = GetTouchPosition(mapWidget, 1);

                    Zooming = true;
                    zoomDistance = (mouse - p1).Length;
                }
            }

            if (Zooming)
            {
                // The second touch's release is read from The.World's input. The pinch also ends
                // when the drag ends, but it is left running while a flight is active.
                if (WasTouchKeyReleased(The.World, Key.Touch1) || !dragging)
                {
                    if (!flyingToViewTarget)
                    {
                        Zooming = false;

                        // Snaps to one of three levels. bestTarget is the level nearest
                        // TargetViewScale, which pinching leaves alone; bestCurrent is the level
                        // nearest the pinched ViewScale. The new target is one step from
                        // bestTarget toward bestCurrent. With min 0.5 and max 1.5, a target of 1.0
                        // and a pinched scale of 0.6 give 0.5; if both picks are the same level,
                        // the target stays.
                        var iter = new List<float>() { MapScaleMin, mapScaleMiddle, MapScaleMax };
                        int bestTarget = 0;
                        int bestCurrent = 0;
                        for (int i = 0; i < iter.Count; ++i)
                        {
                            if (Mathf.Abs(TargetViewScale - iter[i]) < Mathf.Abs(TargetViewScale - iter[bestTarget]))
                            {
                                bestTarget = i;
                            }

                            if (Mathf.Abs(ViewScale - iter[i]) < Mathf.Abs(ViewScale - iter[bestCurrent]))
                            {
                                bestCurrent = i;
                            }
                        }

                        var target = bestTarget + Math.Sign(bestCurrent - bestTarget);

                        TargetViewScale = iter[target];
                    }
                }
            }

            if (Zooming)
            {
                IsScalingSlow = false;

                var p1 = GetTouchPosition(mapWidget, 1);

                var zoom = (mouse - p1).Length;
                // Each 250 screen units of finger spread moves ViewScale by 1, and spreading
                // lowers it, which zooms in: 50 units wider lowers it by 0.2. The upper clamp
                // applies only in the horizontal modes; the lower clamp always applies.
                var deltaZoom = (zoom - zoomDistance) / 250;
                zoomDistance = zoom;
                ViewScale -= deltaZoom;

                if ((ScrollingMode == ScrollMode.Horizontal) || (ScrollingMode == ScrollMode.HorizontalMixed))
                {
                    ViewScale = Mathf.Min(MapScaleMax, ViewScale);
                }

                ViewScale = Mathf.Max(MapScaleMin, ViewScale);
            }
            else
            {
                // Easing speed is 1 plus 8 per unit of gap, per second. For example, a gap of 0.5
                // gives 5 per second, so a 0.016 s frame moves 0.08; the Min and Max below stop
                // exactly at the target.
                float zoomVelocity = 1f + (TargetViewScale - ViewScale).Abs() * 8f;
                zoomVelocity *= ScaleSpeedMultiplier;
                if (IsScalingSlow)
                {
                    zoomVelocity *= 0.4f;
                }

                if (ViewScale < TargetViewScale)
                {
                    ViewScale = Mathf.Min(ViewScale + delta * zoomVelocity, TargetViewScale);
                }

                if (ViewScale > TargetViewScale)
                {
                    ViewScale = Mathf.Max(ViewScale - delta * zoomVelocity, TargetViewScale);
                }
            }

            // Drawing uses this adjusted copy, capped at the maximum and softened below the
            // minimum; ViewScale itself is left unchanged.
            float viewScale = AdjustViewScale(ViewScale);

            var viewSize = root.Size * viewScale;

            float viewMapInv = 1 / viewScale;


            Vector2 scrollMin;
            Vector2 scrollMax;
            CalcScrollMinMax(viewSize, out scrollMin, out scrollMax);

            // Free mode allows HudSize more room at the top. When the map is smaller than the view
            // on an axis, the inverted range collapses to a 1-unit range around its midpoint.
            if (ScrollingMode == ScrollMode.Free)
            {
                scrollMin.Y -= HudSize * viewScale;
                if (scrollMin.X > scrollMax.X)
                {
                    var avg = 0.5f * (scrollMax.X + scrollMin.X);
                    scrollMin.X = avg - 0.5f;
                    scrollMax.X = avg + 0.5f;
                }

                if (scrollMin.Y > scrollMax.Y)
                {
                    var avg = 0.5f * (scrollMax.Y + scrollMin.Y);
                    scrollMin.Y = avg - 0.5f;
                    scrollMax.Y = avg + 0.5f;
                }
            }

            if (dragging)
            {
                flyingToViewTarget = false;
                IsReachedTarget = false;
                // Screen movement since the last frame, converted to map units and reversed so the
                // map follows the finger.
                Vector2 add = (dragPoint - mouse) * viewScale;
                dragPoint = mouse;

                Vector2 mul = Vector2.One;
                // Moving further outward past an edge is scaled down linearly and reaches zero at
                // MaxScrollOffset beyond it. For example, 25 units past an edge with an offset of
                // 50 keeps half the movement; moving back inward is not damped.
                if (BounceCameraOnEdges)
                {
                    if (ViewPos.X < scrollMin.X && add.X < 0) mul.X = 1 - Mathf.Clamp((scrollMin.X - ViewPos.X) / MaxScrollOffset, 0, 1);
                    else if (ViewPos.X > scrollMax.X && add.X > 0)
                        mul.X = 1 - Mathf.Clamp((ViewPos.X - scrollMax.X) / MaxScrollOffset,
                            0, 1);

                    if (ViewPos.Y < scrollMin.Y && add.Y < 0) mul.Y = 1 - Mathf.Clamp((scrollMin.Y - ViewPos.Y) / MaxScrollOffset, 0, 1);
                    else if (ViewPos.Y > scrollMax.Y && add.Y > 0)
                        mul.Y = 1 - Mathf.Clamp((ViewPos.Y - scrollMax.Y) / MaxScrollOffset, 0, 1);
                }

                ViewPos += add * mul;

                // Shifts the history so index 0 holds this frame. The value stored is the damped
                // movement actually applied.
                for (int i = dragHistorySize - 1; i > 0; --i)
                {
                    dragHistory[i] = dragHistory[i - 1];
                    dragTimeHistory[i] = dragTimeHistory[i - 1];
                }
                dragHistory[0] = add * mul;
                dragTimeHistory[0] = delta;
            }

            // Position taken after the drag but before flight and momentum, used below to detect a
            // flight that the clamps hold in place.
            var prevViewPos = ViewPos;

            if (flyingToViewTarget)
            {
                var addPos = ViewTarget - ViewPos;

                var length = addPos.Length;

                // An unchanged distance ends the flight as reached. In Captured mode this happens
                // only when settings ask via NeedDropFlyingToViewTarget.
                if (Mathf.Abs(length - prevlength) < 0.001f
                    && (ScrollingMode != ScrollMode.Captured || (CameraSettings?.NeedDropFlyingToViewTarget ?? false)))
                {
                    flyingToViewTarget = false;
                    IsReachedTarget = true;
                    prevlength = 0;
                }
                else
                {
                    prevlength = length;

                    // Speed is the square root of the remaining distance times the damped base
                    // speed, plus 20. With base 100 and no damping, 100 units away gives 100 * 10
                    // + 20 = 1020 units per second. A step that would pass the target lands on it
                    // instead.
                    var speed = FlyingToViewTargetSpeed;
                    if (FlyingSpeedDampTime > 0)
                    {
                        speed = speed * (1 - Math.Min(FlyingSpeedDampTime / FlyingSpeedDampTimeConst, 1));
                    }

                    speed = Mathf.Sqrt(length) * speed + 20;
                    float stepLength = speed * delta;

                    if (stepLength >= length)
                    {
                        ViewPos = ViewTarget;
                        flyingToViewTarget = false;
                        IsReachedTarget = true;
                    }
                    else
                    {
                        addPos = addPos.Normalized;
                        ViewPos += addPos * stepLength;
                    }
                }
            }

            FlyingSpeedDampTime = Math.Max(FlyingSpeedDampTime - delta, 0);

            // Edge bounce acts only when the camera is free: not flying, not dragging and not
            // pinned to a target widget.
            if (!flyingToViewTarget && !dragging && CameraTargetWidget == null && BounceCameraOnEdges)
            {
                // A position below min and above max at once is only possible with inverted
                // bounds; the axis velocity is then just zeroed.
                if (ViewPos.X < scrollMin.X && ViewPos.X > scrollMax.X)
                    ViewSpeed.X = 0;
                else
                {
                    // Past an edge, outward velocity is damped by 30 times its size per second.
                    // Then an inward push of 2000 plus 50 per unit of overshoot, per second, is
                    // added; for example, 10 units past the edge adds 2500 * delta.
                    if (ViewPos.X < scrollMin.X)
                    {
                        if (ViewSpeed.X < 0)
                        {
                            ViewSpeed.X += Mathf.Abs(ViewSpeed.X) * 30 * delta;
                        }

                        float add = (scrollMin.X - ViewPos.X) * 50;
                        ViewSpeed.X += (2000 + add) * delta;
                    }
                    else if (ViewPos.X > scrollMax.X)
                    {
                        if (ViewSpeed.X > 0)
                        {
                            ViewSpeed.X -= Mathf.Abs(ViewSpeed.X) * 30 * delta;
                        }

                        float add = (scrollMax.X - ViewPos.X) * 50;
                        ViewSpeed.X += (-2000 + add) * delta;
                    }
                }

                if (ViewPos.Y < scrollMin.Y && ViewPos.Y > scrollMax.Y)
                    ViewSpeed.Y = 0;
                else
                {
                    if (ViewPos.Y < scrollMin.Y)
                    {
                        if (ViewSpeed.Y < 0)
                        {
                            ViewSpeed.Y += Mathf.Abs(ViewSpeed.Y) * 30 * delta;
                        }

                        float add = (scrollMin.Y - ViewPos.Y) * 50;
                        ViewSpeed.Y += (2000 + add) * delta;
                    }
                    else if (ViewPos.Y > scrollMax.Y)
                    {
                        if (ViewSpeed.Y > 0)
                        {
                            ViewSpeed.Y -= Mathf.Abs(ViewSpeed.Y) * 30 * delta;
                        }

                        float add = (scrollMax.Y - ViewPos.Y) * 50;
                        ViewSpeed.Y += (-2000 + add) * delta;
                    }
                }
            }

            ViewPos = ViewPos + ViewSpeed * delta;

            // Unless infinite scrolling is on, overshoot is hard-limited to MaxScrollOffset past
            // the bounds and that axis stops.
            if (!InfinityScroll)
            {
                if (scrollMin.X - ViewPos.X > MaxScrollOffset)
                {
                    ViewPos.X = scrollMin.X - MaxScrollOffset;
                    ViewSpeed.X = 0;
                }
                else if (ViewPos.X - scrollMax.X > MaxScrollOffset)
                {
                    ViewPos.X = scrollMax.X + MaxScrollOffset;
                    ViewSpeed.X = 0;
                }

                if (scrollMin.Y - ViewPos.Y > MaxScrollOffset)
                {
                    ViewPos.Y = scrollMin.Y - MaxScrollOffset;
                    ViewSpeed.Y = 0;
                }
                else if (ViewPos.Y - scrollMax.Y > MaxScrollOffset)
                {
                    ViewPos.Y = scrollMax.Y + MaxScrollOffset;
                    ViewSpeed.Y = 0;
                }
            }

            // When the full clamp is off, the horizontal modes still keep Y in bounds.
            if (ForceKeepCameraInsideBounds)
            {
                ViewPos.X = ViewPos.X.Clamp(scrollMin.X, scrollMax.X);
                ViewPos.Y = ViewPos.Y.Clamp(scrollMin.Y, scrollMax.Y);
            }            
            else if ((ScrollingMode == ScrollMode.Horizontal) || (ScrollingMode == ScrollMode.HorizontalMixed))
            {
                ViewPos.Y = ViewPos.Y.Clamp(scrollMin.Y, scrollMax.Y);
            }

            const float epsilon = float.Epsilon;
            // A flight that the clamps held still this frame ends as reached. This test compares
            // the lengths of the position vectors before and after the clamps.
            if (flyingToViewTarget && System.MathF.Abs(prevViewPos.Length - ViewPos.Length) < epsilon)
            {
                flyingToViewTarget = false;
                IsReachedTarget = true;
            }

            bool inside = ViewPos.X >= scrollMin.X && ViewPos.Y >= scrollMin.Y && ViewPos.X <= scrollMax.X && ViewPos.Y <= scrollMax.Y;

            // Momentum decays by 1000 plus three times the speed, per second, and twice as fast
            // outside the bounds. For example, 500 inside at 0.016 s drops to 500 - 2500 * 0.016 =
            // 460. With bounce off, velocity is zeroed every frame, so a fling moves the camera
            // only in the frame it starts.
            var speedLength = ViewSpeed.Length;
            var deaccel = 1000 + speedLength * 3;
            if (!inside)
            {
                deaccel = deaccel * 2;
            }

            speedLength -= deaccel * delta;
            if (!BounceCameraOnEdges || (speedLength < 10) & inside)
            {
                ViewSpeed = Vector2.Zero;
            }
            else
            {
                ViewSpeed = ViewSpeed.Normalized * speedLength;
            }

            // Scale is 1 / viewScale, and the position puts the view's top-left corner at root's
            // origin. For example, ViewPos (500, 400) with view size (1000, 800) at scale 1 gives
            // position (0, 0). ScaleUpdated receives the view scale, not the widget scale.
            mapWidget.Scale = new Vector2(viewMapInv, viewMapInv);
            ScaleUpdated?.Invoke(viewScale);
            mapWidget.Position = (ViewPos - viewSize / 2) * -1 * (1.0f / viewScale);

            ViewMins = ViewPos - viewSize / 2;
            ViewMaxs = ViewPos + viewSize / 2;

            // On the notched devices that Toolbox detects, the visible rectangle grows by the
            // notch offset at the top in portrait or at the left in landscape, and by 40 screen
            // units at the bottom, all converted to map units.
            if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
            {
                var vMin = ViewMins;
                var vMax = ViewMaxs;


                if (Application.Instance.IsPortraitOrientation)
                {
                    vMin.Y -= Toolbox.NotchOffset * viewScale;
                    //bottom offset is for extreme right resolution 
                    vMax.Y += 40 * viewScale;
                }
                else
                {
                    vMin.X -= Toolbox.NotchOffset * viewScale;
                    vMax.Y += 40 * viewScale;
                }


                ViewMins = vMin;
                ViewMaxs = vMax;
            }


            // Wheel and key zooms only set TargetViewScale, and the easing animates them over the
            // next frames. None of them works during a flight, while dragging is locked, or when
            // settings forbid zooming.
            if (!flyingToViewTarget && !IsDraggingLocked && (CameraSettings?.CanStartZooming ?? true))
            {
                // Only the equals key steps by 0.05; wheel up and keypad plus jump straight to
                // MapScaleMin, the closest zoom.
                if (root.Input.WasKeyPressed(Key.MouseWheelUp) || root.Input.WasKeyPressed(Key.EqualsSign) || root.Input.WasKeyPressed(Key.KeypadPlus))
                {
                    IsScalingSlow = false;
                    if (root.Input.WasKeyPressed(Key.EqualsSign))
                        TargetViewScale = Mathf.Clamp(TargetViewScale - 0.05f, MapScaleMin, MapScaleMax);
                    else
                        TargetViewScale = MapScaleMin;
                }

                // Only minus steps by 0.05; wheel down and keypad minus jump to MapScaleMax. If
                // zoom-in and zoom-out both fire in one frame, this later block wins.
                if (root.Input.WasKeyPressed(Key.MouseWheelDown) || root.Input.WasKeyPressed(Key.Minus) ||
                    root.Input.WasKeyPressed(Key.KeypadMinus))
                {
                    IsScalingSlow = false;
                    if (root.Input.WasKeyPressed(Key.Minus)) 
                        TargetViewScale = Mathf.Clamp(TargetViewScale + 0.05f, MapScaleMin, MapScaleMax);
                    else
                        TargetViewScale = MapScaleMax;
                }
            }
        }
#pragma warning restore RECS0165


        /// <summary>
        /// Returns the rectangle the camera would show when centred on position at the given scale,
        /// after clamping into the bounds for that scale. TargetViewScale is swapped in because
        /// ClampViewTarget reads it, then restored. The view size uses root.Size, while the clamp
        /// uses the world size.
        /// </summary>
        public void CalculateViewMinMax(float scale, Vector2 position, out Vector2 viewMin, out Vector2 viewMax)
        {
            var previousScale = TargetViewScale;
            TargetViewScale = scale;

            var viewScale = AdjustViewScale(scale);

            var viewSize = root.Size * viewScale;

            float viewMapInv = 1 / viewScale;

            viewMin = ClampViewTarget(position, true) - viewSize / 2;
            viewMax = ClampViewTarget(position, true) + viewSize / 2;
            TargetViewScale = previousScale;
        }



#pragma warning disable RECS0165
        /// <summary>
        /// When a camera target component is active, or CameraTargetWidget is set, this pins the
        /// camera to the widget's centre and mean scale, cancels drags and flights, and rewrites
        /// the map transform that Update already applied this frame. It then saves the position
        /// ratio that the next Update restores.
        /// </summary>
        public void Updated()
        {
            if (CameraTargetComponent.ActiveCameraTarget != null)
            {
                CameraTargetWidget = (Widget) CameraTargetComponent.ActiveCameraTarget.Owner;
                CapturedByComponent = true;
            }
            else if (CapturedByComponent)
            {
                CameraTargetWidget = null;
                CapturedByComponent = false;
            }

            if (CameraTargetWidget != null)
            {
                dragging = false;
                flyingToViewTarget = false;
                IsReachedTarget = false;
                // The centre is taken in the space of the map widget's child named Map, while
                // CalcViewPosForWidget uses the map widget itself.
                var pos = CameraTargetWidget.CalcTransitionToSpaceOf(mapWidget["Map"]) * (CameraTargetWidget.Size / 2);

                if (!IsNaN(pos.X) && !IsNaN(pos.Y))
                {
                    ViewPos = pos;
                }
                else
                    Logger.Write(LogLevel.RealWarning, "NaN camera position during animation sequence!");

                ViewSpeed = Vector2.Zero;

                // Mean of the widget's X and Y scale, clamped to the camera limits; for example,
                // (0.8, 1.2) gives 1.0.
                var scale = ((CameraTargetWidget.Scale.X + CameraTargetWidget.Scale.Y) / 2).Clamp(MapScaleMin, MapScaleMax);

                if (!IsNaN(scale))
                {
                    ViewScale = scale;
                    TargetViewScale = scale;
                }
                else
                    Logger.Write(LogLevel.RealWarning, "NaN camera scale during animation sequence!");


                // fix view pos to inside scroll area

                if (ForceKeepCutsceneInsideBounds)
                {
                    var viewSize = root.Size * ViewScale;
                    CalcScrollMinMax(viewSize, out Vector2 min, out Vector2 max);

                    ViewPos.X = ViewPos.X.Clamp(min.X, max.X);
                    ViewPos.Y = ViewPos.Y.Clamp(min.Y, max.Y);

                    float viewMapInv = 1 / ViewScale;
                    mapWidget.Scale = new Vector2(viewMapInv, viewMapInv);
                    ScaleUpdated?.Invoke(ViewScale);
                    mapWidget.Position = (ViewPos - viewSize / 2) * -1 * (1.0f / ViewScale);
                }
                else
                {
                    float viewMapInv = 1 / ViewScale;
                    mapWidget.Scale = new Vector2(viewMapInv, viewMapInv);
                    ScaleUpdated?.Invoke(ViewScale);

                    // Without the bounds clamp, the offset uses The.World's size rather than
                    // root's size for the view.
                    mapWidget.Position = (ViewPos - (The.World.Size * ViewScale) / 2) * -1 * (1.0f / ViewScale);
                }
            }


            UpdateSavedRatio();
        }
#pragma warning restore RECS0165

        /// <summary>
        /// Dividing by the map size lets ViewPos keep its relative place when the map is resized
        /// between frames.
        /// </summary>
        private void UpdateSavedRatio()
        {
            previousFrameScreenRatio = ViewPos / mapWidget.Size;
        }

        /// <summary>
        /// Receives the view scale each frame from Update, and again from Updated while a target
        /// widget is pinned.
        /// </summary>
        public Action<float> ScaleUpdated;
        public bool IsTakingSnapShot;

        private float defaultMapScaleMin;

        /// <summary>
        /// When set, this supplies the bounds, scale limits, HUD size, overshoot, and the drag,
        /// zoom and flight policies in place of the mode-based rules here.
        /// </summary>
        public ICameraSettings CameraSettings;

        /// <summary>
        /// Enables drag resistance at the edges, the spring back from past them, and momentum.
        /// </summary>
        public bool BounceCameraOnEdges = true;

        /// <summary>
        /// Replays the last requested target and scale, re-clamped to the current bounds. It jumps
        /// there at once unless a flight is running with its zoom still unfinished.
        /// </summary>
        public void FocusOnCurrentTarget()
        {
            var immediantly = !flyingToViewTarget || Mathf.Abs(ViewScale - TargetViewScale) <= double.Epsilon;
            ZoomAndFlyTo(nonClampedViewTarget, nonClampedViewTargetScale, false, immediantly);
        }

        /// <summary>
        /// Removes the hard overshoot limit in Update; the final clamp still applies when
        /// ForceKeepCameraInsideBounds is set.
        /// </summary>
        public bool InfinityScroll;

        /// <summary>
        /// Margin added on each side of the default-mode bounds, initialised from config.
        /// </summary>
        public Vector2 ScrollAreaToAdd;

        /// <summary>
        /// While true, ZoomAndFlyTo changes nothing and returns false.
        /// </summary>
        public bool IsViewTargetLocked;

        /// <summary>
        /// Centre of the widget in map-widget space, the same space ViewPos uses.
        /// </summary>
        public Vector2 CalcViewPosForWidget(Widget w)
        {
            return w.CalcTransitionToSpaceOf(mapWidget) * (w.Size / 2);
        }

        /// <summary>
        /// A non-positive scale keeps the current target scale. With immediately set, position and
        /// scale are applied at once, but the flight flag is still raised so the next Update marks
        /// the flight reached. The method returns false when locked, or when no flight was running
        /// and the camera already sits within 0.001 of the target. Speed is flySpeed if given,
        /// otherwise 15 for slow flights and 100 for normal ones.
        /// </summary>
        public bool ZoomAndFlyTo(Vector2 position, float scale, bool isScalingSlow = false, bool immediately = false, bool clamp = true, bool isFlyingSlow = false,
            bool useRealRootSize = true, float? flySpeed = null)
        {
            if (IsViewTargetLocked) return false;

            var rv = true;

            IsScalingSlow = isScalingSlow;
            clampWithRealRootSize = useRealRootSize;

            clampViewTarget = clamp;
            
            InitialViewTarget = position;
            ViewTarget = InitialViewTarget;

            if (scale > 0)
            {
                TargetViewScale = Mathf.Clamp(scale, MapScaleMin, MapScaleMax);
                nonClampedViewTargetScale = scale;

                if (immediately)
                    ViewScale = TargetViewScale;
            }

            // Clamped with the bounds for the TargetViewScale set just above, so the target fits
            // the zoom being flown to.
            if (clampViewTarget)            
                ViewTarget = ClampViewTarget(InitialViewTarget, useRealRootSize);            

            nonClampedViewTarget = InitialViewTarget;

            if (immediately)
            {
                ViewPos.X = ViewTarget.X;
                ViewPos.Y = ViewTarget.Y;
            }

            if (!flyingToViewTarget && Mathf.Abs(ViewPos.X - ViewTarget.X) < 0.001f && Mathf.Abs(ViewPos.Y - ViewTarget.Y) < 0.001f)
            {
                rv = false;
            }

            flyingToViewTarget = true;
            FlyingToViewTargetSpeed = flySpeed == null ? isFlyingSlow ? 15 : 100 : flySpeed.Value;

            return rv;
        }

        /// <summary>
        /// Always clamps. Here a slow flight means a speed of 40, not 15.
        /// </summary>
        public bool ZoomAndFlyTo(Widget w, float scale = -1, bool immediately = false, bool isFlyingSlow = false, bool useRealRootSize = true)
        {
            return ZoomAndFlyTo(CalcViewPosForWidget(w), scale, false, immediately, true, isFlyingSlow, useRealRootSize, isFlyingSlow ? 40 : (float?)null);
        }

        /// <summary>
        /// Uses TargetViewScale rather than the current scale, or ForcedScale when that is set.
        /// With useRealRootSize, the view size comes from The.World's size instead of root's.
        /// </summary>
        public Vector2 ClampViewTarget(Vector2 initialViewTarget, bool useRealRootSize)
        {
            var rootSize = root.Size;

            if (useRealRootSize)
            {
                rootSize = The.World.Size;
            }
            
            var viewSize = rootSize * (ForcedScale ?? TargetViewScale);
            CalcScrollMinMax(viewSize, out Vector2 min, out Vector2 max, TargetViewScale);

            Vector2 modifiedViewTarget;
            modifiedViewTarget.X = initialViewTarget.X.Clamp(min.X, max.X);
            modifiedViewTarget.Y = initialViewTarget.Y.Clamp(min.Y, max.Y);
            return modifiedViewTarget;
        }


        public float? ForcedMapScaleMax;

        private Vector2 previousFrameScreenRatio;

		/// <summary>
		/// Gives the range of allowed camera centres for a view size. Horizontal fixes Y at half
		/// the view height and runs X from half the view width to the map width minus that,
		/// collapsing to one point when the map is narrower. On notched devices both ends shift by
		/// the notch offset. HorizontalMixed bounds both axes, shifts only the minimum, and trims
		/// 40 screen units off the bottom.
		/// </summary>
		void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
        {
            if (CameraSettings != null)
            {
                CameraSettings.CalcScrollMinMax(viewSize, out min, out max, viewScale, addScrollArea);
                return;
            }

            if (ScrollingMode == ScrollMode.Horizontal)
            {
                var minx = viewSize.X / 2;
                var maxx = mapWidget.Width - minx;

                if (maxx < minx)
                    maxx = minx;

                var miny = viewSize.Y / 2;
                var maxy = miny;
                if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
                {
                    var offSet = Toolbox.NotchOffset * viewScale;

                    if (!The.Application.IsPortraitOrientation)
                    {
                        minx += offSet;
                        maxx += offSet;
                    }
                    else
                    {
                        miny += offSet;
                        maxy += offSet;
                    }
                }
                min = new Vector2(minx, miny);
                max = new Vector2(maxx, maxy);
            }
            else if (ScrollingMode == ScrollMode.HorizontalMixed)
            {
                var minx = viewSize.X / 2;
                var maxx = mapWidget.Width - minx;

                var miny = viewSize.Y / 2;
                var maxy = mapWidget.Height - miny;

                if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
                {
                    var offSet = Toolbox.NotchOffset * viewScale;
                    var bottomOffSet = 40 * viewScale;
                    if (!The.Application.IsPortraitOrientation)
                    {
                        minx += offSet;
                    }
                    else
                    {
                        miny += offSet;
                    }

                    maxy -= bottomOffSet;
                }

                if (maxx < minx)
                    maxx = minx;
                if (maxy < miny)
                    maxy = miny;
                min = new Vector2(minx, miny);
                max = new Vector2(maxx, maxy);
            }
            else if (ScrollingMode == ScrollMode.Captured)
            {
                min = viewSize / 2;
                max = mapWidget.Size - viewSize / 2;
                
                // Inset by MaxScrollOffset so that even the overshoot zone stays on the map. For
                // example, map width 1000, view width 600 and offset 50 give X from 350 to 650;
                // when the map is too small, the two ends are swapped.
                min.Y = 0 + viewSize.Y / 2 + MaxScrollOffset;
                min.X = 0 + viewSize.X / 2 + MaxScrollOffset;

                max.Y = mapWidget.Height - viewSize.Y / 2 - MaxScrollOffset;
                max.X = mapWidget.Width - viewSize.X / 2 - MaxScrollOffset;

                var oldMin = min;
                min = new Vector2(Mathf.Min(oldMin.X, max.X), Mathf.Min(oldMin.Y, max.Y));
                max = new Vector2(Mathf.Max(oldMin.X, max.X), Mathf.Max(oldMin.Y, max.Y));
            }
            else
            {
                // The remaining modes use half-view bounds, widened by ScrollAreaToAdd on each
                // side unless addScrollArea is false.
                min = viewSize / 2;
                max = mapWidget.Size - viewSize / 2;

                if (addScrollArea)
                {
                    min = min - AddScrollArea();
                    max = max + AddScrollArea();
                }
            }
        }

        protected Vector2 AddScrollArea()
        {
            return ScrollAreaToAdd;
        }

        bool WasTouchKeyPressed(Widget w, Key key)
        {
            return w.Input.WasKeyPressed(key);
        }

        bool WasTouchKeyReleased(Widget w, Key key)
        {
            return w.Input.WasKeyReleased(key);
        }

        Vector2 GetTouchPosition(Widget w, int i)
        {
            return w.Input.GetTouchPosition(i);
        }

        /// <summary>
        /// Soft-limit curve that is about 0 at 0 and grows logarithmically. For example, Slow(1) is
        /// about 0.32, so a scale 1 below the minimum is drawn only about 0.32 below it.
        /// </summary>
        static float Slow(double x)
        {
            return (float)(Math.Log10(x * 3 + 0.3) / Math.Log10(20) + 0.4) * 0.4f;
        }

        /// <summary>
        /// Scales above the maximum are capped outright; scales below the minimum are pulled back
        /// toward it through Slow.
        /// </summary>
        public float AdjustViewScale(float viewScale)
        {
            var result = viewScale;

            if (result > MapScaleMax)
            {
                return MapScaleMax;
            }

            if (result < MapScaleMin)
            {
                result = MapScaleMin - Slow((MapScaleMin) - result);
            }

            return result;
        }

        /// <summary>
        /// Middle snap level for the end of a pinch.
        /// </summary>
        float mapScaleMiddle => (MapScaleMin + MapScaleMax) * 0.5f;

        /// <summary>
        /// Smallest view scale, which is the closest zoom. Horizontal uses the scale at which the
        /// world height covers the map height; HorizontalMixed uses the config minimum, never above
        /// MapScaleMax.
        /// </summary>
        public float MapScaleMin
        {
            get
            {
                if (CameraSettings != null)
                    return CameraSettings.MapScaleMin;
                if (ScrollingMode == ScrollMode.Horizontal)
                {
                    return mapWidget.Height / The.World.Size.Y;
                }
                if (ScrollingMode == ScrollMode.HorizontalMixed)
                {
                    return Mathf.Min(MapScaleMax, The.Config.MapScaleMin);
                }
                return defaultMapScaleMin;
            }
        }

        /// <summary>
        /// Settings take priority, then ForcedMapScaleMax, then the size-based value.
        /// </summary>
        public float MapScaleMax => CameraSettings?.MapScaleMax ?? ForcedMapScaleMax ?? CalcMapScaleMax();

        /// <summary>
        /// Largest scale at which the world-sized view still fits inside the map on both axes. For
        /// example, a 2000 by 1500 map and a 1000 by 1000 world give min(2, 1.5) = 1.5.
        /// </summary>
        public float CalcMapScaleMax()
        {
            var worldColumnWidth = The.World.Size;

            float heightSizeDelta = mapWidget.Height / worldColumnWidth.Y;
            return Math.Min(mapWidget.Width / worldColumnWidth.X, heightSizeDelta);
        }

        /// <summary>
        /// Uses the current ViewScale for the notch offsets; settings get their own overload
        /// without a scale.
        /// </summary>
        private void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            if (CameraSettings != null)
            {
                CameraSettings.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
                return;
            }

            CalcScrollMinMax(viewSize, out min, out max, ViewScale, addScrollArea);
        }

        /// <summary>
        /// Checks that the widget's map-space bounding box lies fully inside the last frame's
        /// visible rectangle, shrunk by the padding on each side.
        /// </summary>
        public bool IsWidgetInsideView(Widget w, Thickness? padding = null)
        {
            padding = padding ?? Thickness.Zero;
            var aabb = w.CalcAABBInSpaceOf(mapWidget);
            return aabb.AX >= ViewMins.X + padding.Value.Left && aabb.AY >= ViewMins.Y + padding.Value.Top
                   && aabb.BX <= ViewMaxs.X - padding.Value.Right && aabb.BY <= ViewMaxs.Y - padding.Value.Bottom;
        }

    }
}
