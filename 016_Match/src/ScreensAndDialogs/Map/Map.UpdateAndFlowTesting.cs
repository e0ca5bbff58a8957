/*
 * Runs the city map's per-frame logic. The core is the camera: drag with fling inertia, two-finger
 * pinch zoom that snaps to preset levels, rubber-band edges that pull the view back inside the
 * scroll bounds, and a fly-to-target motion, all sharing viewPos, viewSpeed, viewScale,
 * targetViewScale and the dragging, zooming and flying flags. Within Update the order matters: the
 * scale is settled first, then scroll bounds are computed from it, then drag, flight and spring
 * forces move the view, then hard limits and friction apply, and only then is the map widget's
 * Scale and Position written. After the camera come debug keys, HUD counters for lives, deals and
 * exchange offers, and timers. UpdateCamera lets an animated camera widget drive the same view
 * state during cutscenes, IsInsideView tests against the rectangle Update stores, and the
 * FlowTesting methods expose queries and zoom or focus controls to external callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Achievements;
using Match.ScreensAndDialogs.MapBullet;
using Match.Social;
using Match.Tournament;

namespace Match.ScreensAndDialogs.Map 
{
    public partial class Map : Dialog, IMapInternalsForTournament
    {
        /// <summary>
        /// Called once per frame with the elapsed time in seconds; delta scales every velocity,
        /// easing and timer below.
        /// </summary>
        protected virtual void Update(float delta)
        {
            UpdateTasksQueue();
            Vector2 mousepos = this.Root.Input.MousePosition;
            RefreshPassportIcon(false);

            // Left Ctrl held while J is pressed reloads the configuration; unlike the other debug
            // keys this check does not look at Globals.CheatsEnabled.
            if (Input.IsKeyPressed(Lime.Key.ControlLeft) && Input.WasKeyPressed(Lime.Key.J))
                The.Config.Reload(false, true);

            if (WasCheatsHotSpotClicked())
                ShowCheatsMenu();
            // Runs before any of the view values are read or integrated this frame.
            CheckViewForBrokenValues();
            // ---- Get input and move camera: start dragging and zooming
            if (map.Input.WasKeyPressed(Lime.Key.Mouse0) && !lockDragging)
            {
                // dragPoint follows the pointer frame by frame for incremental movement, while
                // initialDragPoint stays at the press position to tell a tap from a drag. The
                // fling history is cleared so displacements from an earlier gesture cannot leak
                // into this one's release velocity, and viewSpeed is zeroed so grabbing the map
                // stops any running inertia.
                dragging = true;
                dragPoint = mousepos;
                initialDragPoint = mousepos;
                for (int i = 0; i < 3; i++)
                {
                    dragHistory[i] = Vector2.Zero;
                    dragTimeHistory[i] = 0;
                }
                viewSpeed = Vector2.Zero;
            }
            if (dragging && buttonsLockedByDrag == null)
            {
                // Once the pointer has travelled more than 10 units from the press point, every
                // button under the map is disabled and the returned set is kept so the same
                // buttons can be re-enabled when the drag ends; while the Sydney flag is set no
                // buttons are locked.
                Vector2 d = mousepos - initialDragPoint;
                // WORKAROUND: Sydney arrival sequence relies on certain solitaire bullets to become blocked when dragging the map and we don't want to have this widgets appear in the Bullets/BulletGrid/Windmill widget folders
                if (d.Length > 10 && doNotLockBulletsOnDragWorkaroundForSydneyArrival == false)
                    buttonsLockedByDrag = Toolbox.DisableAllButtonsExcept(map, null);
            }
            if (!dragging && buttonsLockedByDrag != null)
            {
                // Restores exactly the set captured when locking, then clears it so the restore
                // happens once per drag.
                Toolbox.SetEnabledStateBackForButtons(buttonsLockedByDrag);
                buttonsLockedByDrag = null;
            }
            // A drag also ends when dragging becomes locked or the goals panel reports its own
            // drag, not only on release.
            if (Input.WasKeyReleased(Lime.Key.Mouse0) || lockDragging || goals != null && goals.IsDragging)
            {
                if (dragging)
                {
                    // Uses the same 10-unit threshold as button locking, so a press that never
                    // locked buttons is treated as a tap.
                    if (dragging == true && (mousepos - initialDragPoint).Length < 10)
                    {
                        OnMapClick();
                    }
                    // Fix cheaty swaying on mouse release.
                    dragging = false;
                    // Compute average velocity.
                    Vector2 velocity = Vector2.Zero;
                    // Release velocity is the sum of the last three frame displacements divided by
                    // the sum of their frame times. Example: displacements of 12, 10 and 8 units
                    // over 0.016 s each give 30 / 0.048 = 625 units per second. The time guard
                    // avoids dividing by almost nothing, and speeds of 30 or less leave viewSpeed
                    // at zero.
                    float time = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        velocity += dragHistory[i];
                        time += dragTimeHistory[i];
                    }
                    if (time > .01f)
                    {
                        Vector2 vel = velocity / time;
                        if (vel.Length > 30)
                            viewSpeed = vel;
                    }
                }
            }

            // Detect zoom start.
            if (WasTouchKeyPressed(map, Lime.Key.Mouse1) && dragging && !lockDragging && !flyingToViewTarget)
            {
                // A pinch can only begin while a drag is already running and no flight is in
                // progress; zoomDistance stores the finger spacing so later frames apply only the
                // change in spacing.
                Vector2 p2 = GetTouchPosition(map, 1);
                zooming = true;
                zoomDistance = (mousepos - p2).Length;
            }
            // Detect zoom end.
            if (zooming)
            {
                // While a flight is running the pinch is not ended here, so zooming stays true
                // until the flight finishes.
                if (WasTouchKeyReleased(The.World, Lime.Key.Mouse1) || !dragging)
                {
                    if (!flyingToViewTarget)
                    {
                        zooming = false;
                        // Snap zoom level.
                        var Levels = new List<float> {
                            this.MapScaleMin,
                            this.MapScaleMiddle,
                            this.MapScaleMax
                        };
                        // targetViewScale is not touched during a pinch, so closestSnap is the
                        // preset nearest the scale before the gesture and closestCurrent the
                        // preset nearest where the fingers left it. The result moves at most one
                        // preset step from the start towards the end. Example: presets 0.5, 1, 2,
                        // start near 2 (index 2), pinched to 0.6 (index 0) gives index 1, i.e. 1.
                        // On a tie the strict comparison keeps the lower index.
                        int closestSnap = 0;
                        int closestCurrent = 0;
                        for (int i = 0; i < Levels.Count; i++)
                        {
                            if (Math.Abs(this.targetViewScale - Levels[i]) < Math.Abs(this.targetViewScale - Levels[closestSnap]))
                                closestSnap = i;
                            if (Math.Abs(this.viewScale - Levels[i]) < Math.Abs(this.viewScale - Levels[closestCurrent]))
                                closestCurrent = i;
                        }
                        int closest = closestSnap;
                        if (Math.Sign(closestCurrent - closestSnap) != 0)
                            closest += Math.Sign(closestCurrent - closestSnap);
                        this.targetViewScale = Levels[closest];
                    }
                }
            }
            // Compute zoom.

            if (zooming)
            {
                // Spreading the fingers grows the spacing and lowers viewScale by 0.004 per unit.
                // Example: spacing grows by 50 units, so viewScale drops by 0.2. Only the upper
                // limit is enforced here, and only in the horizontal scroll modes.
                this.isScalingSlow = false;
                var p2 = this.GetTouchPosition(this.map, 1);

                var delta2 = (mousepos - p2).Length;
                var zoom = (delta2 - this.zoomDistance) * 0.004f;
                this.zoomDistance = delta2;
                this.viewScale -= zoom;
                if (this.ScrollingMode == ScrollMode.Horizontal || this.ScrollingMode == ScrollMode.HorizontalMixed)
                    this.viewScale = Mathf.Min(this.MapScaleMax, this.viewScale);
            }
            else
            {
                // Outside a pinch, viewScale eases towards targetViewScale at 1 + 8 × gap per
                // second, never overshooting. Example: a gap of 0.5 gives speed 5, so with delta
                // 0.016 it moves 0.08 this frame; slow scaling makes it ten times slower.
                float speed = 1 + (this.targetViewScale - this.viewScale).Abs() * 8;
                if (this.isScalingSlow)
                    speed *= 0.1f;
                if (this.viewScale < this.targetViewScale)
                    this.viewScale = Mathf.Min(this.viewScale + delta * speed, this.targetViewScale);
                if (this.viewScale > this.targetViewScale)
                    this.viewScale = Mathf.Max(this.viewScale - delta * speed, this.targetViewScale);
            }

            float s = AdjustViewScale(viewScale);
            // screenhalf holds the whole visible area in map units; the code halves it wherever a
            // half-extent is needed.
            Vector2 screenhalf = Root.Size * s;

            Vector2 mins, maxs;
            // mins and maxs bound the view centre. In vertical mode the lower Y bound is extended
            // by the HUD height, and an axis where the range is inverted collapses to a 1-unit
            // window around its midpoint so the later clamps still receive min ≤ max.
            CalcScrollMinMax(screenhalf, out mins, out maxs);
            if (this.ScrollingMode == ScrollMode.Vertical)
            {
                mins.Y -= HudSize * s;
                if (mins.X > maxs.X)
                {
                    float centerxcoord = (+maxs.X + mins.X) * 0.5f;
                    mins.X = centerxcoord - 0.5f;
                    maxs.X = centerxcoord + 0.5f;
                }
                if (mins.Y > maxs.Y)
                {
                    float centerycoord = (maxs.Y + mins.Y) * 0.5f;
                    mins.Y = centerycoord - 0.5f;
                    maxs.Y = centerycoord + 0.5f;
                }
            }
            if (dragging)
            {
                this.DebugDragging = true;
                this.flyingToViewTarget = false;
                this.reachedTarget = false;
                // Previous minus current pointer position, scaled to map units, so the map follows
                // the finger: moving the pointer right moves viewPos left.
                Vector2 delta2 = (this.dragPoint - mousepos) * s;
                this.dragPoint = mousepos;
                Vector2 weight = Vector2.One;
                // Past an edge and dragging further out, the movement is damped linearly down to
                // zero at MaxScrollOffset beyond the bound. Example: MaxScrollOffset 200 and 50
                // units past mins.X gives weight 1 − 0.25 = 0.75.
                if (this.bounceCameraOnEdges) {
                    if (this.viewPos.X < mins.X && delta2.X < 0) {
                        weight.X = 1 - Mathf.Clamp((mins.X - this.viewPos.X) / this.MaxScrollOffset, 0, 1);
                    }
                    else if (this.viewPos.X > maxs.X && delta2.X > 0) {
                        weight.X = 1 - Mathf.Clamp((this.viewPos.X - maxs.X) / this.MaxScrollOffset, 0, 1);
                    }
                    if (this.viewPos.Y < mins.Y && delta2.Y < 0) {
                        weight.Y = 1 - Mathf.Clamp((mins.Y - this.viewPos.Y) / this.MaxScrollOffset, 0, 1);
                    }
                    else if (this.viewPos.Y > maxs.Y && delta2.Y > 0) {
                        weight.Y = 1 - Mathf.Clamp((this.viewPos.Y - maxs.Y) / this.MaxScrollOffset, 0, 1);
                    }
                }
                this.viewPos += delta2 * weight;
                // Shifts the history so slot 0 is the newest frame and the oldest is dropped; the
                // weighted displacement is stored so a fling from past an edge is already damped.
                for (int i = 1; i < 3; i++) {
                    this.dragHistory[i] = this.dragHistory[i - 1];
                    this.dragTimeHistory[i] = this.dragTimeHistory[i - 1];
                }
                dragHistory [0] = delta2 * weight;
                dragTimeHistory [0] = delta;
            } else {
                this.DebugDragging = false;
            }
            if (flyingToViewTarget) {
                Vector2 dif = viewTarget - viewPos;
                float length = dif.Length;
                // In the horizontal modes a distance that changed by less than 0.001 since the
                // last frame ends the flight as reached, such as when the Y clamp below keeps the
                // view from getting closer to the target.
                if (Mathf.Abs(length - prevlength) < 0.001f && (this.ScrollingMode == ScrollMode.Horizontal || this.ScrollingMode == ScrollMode.HorizontalMixed)) {
                    this.flyingToViewTarget = false;
                    this.reachedTarget = true;
                    this.prevlength = 0;
                }
                else {
                    this.prevlength = length;
                    float speed = flyingToViewTargetSpeed;
                    if (flyingSpeedDampTime > 0) {
                        // While flyingSpeedDampTime counts down, the base speed is scaled by 1 −
                        // damp/FlyingSpeedDampTime, so the flight starts slow and ramps up to full
                        // speed.
                        speed = speed * (1.0f - Mathf.Min(flyingSpeedDampTime / FlyingSpeedDampTime, 1.0f));
                    }
                    // Speed grows with the square root of the distance plus a floor of 20 units
                    // per second. Example: 400 units away with base speed 10 gives 20 × 10 + 20 =
                    // 220 units per second, and the view snaps to the target once a frame's step
                    // reaches the remaining distance.
                    speed = Mathf.Sqrt(length) * speed + 20;
                    var deltaToMove = speed * delta;
                    if (deltaToMove >= length) {
                        viewPos = viewTarget;
                        flyingToViewTarget = false;
                        reachedTarget = true;
                    }
                    else {
                        dif = dif.Normalized;
                        viewPos += dif * deltaToMove;
                    }
                }
            }
            flyingSpeedDampTime = Math.Max(flyingSpeedDampTime - delta, 0);

            // Edge spring, active only when nothing else moves the view and no cutscene camera is
            // set. Outward velocity decays by 30 × |v| × delta, and a constant 2000 plus 50 per
            // unit of overshoot pushes inward. Example: 20 units below mins.X adds (2000 + 1000) ×
            // delta to viewSpeed.X.
            if (!this.flyingToViewTarget && !this.dragging && this.camera == null && this.bounceCameraOnEdges)
            {
                if (this.viewPos.X < mins.X)
                {
                    if (viewSpeed.X < 0)
                        viewSpeed.X += Mathf.Abs(viewSpeed.X) * 30 * delta;
                    var pullf = (mins.X - this.viewPos.X) * 50;
                    this.viewSpeed.X += (+2000 + pullf) * delta;
                }
                else if (this.viewPos.X > maxs.X)
                {
                    if (viewSpeed.X > 0)
                        viewSpeed.X -= Mathf.Abs(viewSpeed.X) * 30 * delta;
                    var pullf = (maxs.X - this.viewPos.X) * 50;
                    this.viewSpeed.X += (-2000 + pullf) * delta;
                }

                if (this.viewPos.Y < mins.Y)
                {
                    if (viewSpeed.Y < 0)
                        viewSpeed.Y += Mathf.Abs(viewSpeed.Y) * 30 * delta;
                    var pullf = (mins.Y - this.viewPos.Y) * 50;
                    this.viewSpeed.Y += (+2000 + pullf) * delta;
                }
                else if (this.viewPos.Y > maxs.Y)
                {
                    if (viewSpeed.Y > 0)
                        viewSpeed.Y -= Mathf.Abs(viewSpeed.Y) * 30 * delta;
                    var pullf = (maxs.Y - this.viewPos.Y) * 50;
                    this.viewSpeed.Y += (-2000 + pullf) * delta;
                }
            }

            // Inertia and spring velocity are applied after drag and flight, so both can move the
            // view in the same frame.
            viewPos += viewSpeed * delta;

            // Hard limit: the view can never sit more than MaxScrollOffset beyond a bound, and
            // velocity on a clamped axis is zeroed so it does not push again next frame; infinite
            // scroll skips these limits.
            if (!infinityScroll) {
                if (mins.X - viewPos.X > this.MaxScrollOffset) {
                    viewPos.X = mins.X - this.MaxScrollOffset;
                    viewSpeed.X = 0;
                }
                else if (viewPos.X - maxs.X > this.MaxScrollOffset) {
                    viewPos.X = maxs.X + this.MaxScrollOffset;
                    viewSpeed.X = 0;
                }
                if (mins.Y - viewPos.Y > this.MaxScrollOffset) {
                    viewPos.Y = mins.Y - this.MaxScrollOffset;
                    viewSpeed.Y = 0;
                }
                else if (viewPos.Y - maxs.Y > this.MaxScrollOffset) {
                    viewPos.Y = maxs.Y + this.MaxScrollOffset;
                    viewSpeed.Y = 0;
                }
            }
            // Forced mode clamps exactly to the bounds on both axes; without it, the horizontal
            // modes clamp only Y and leave X to the spring.
            if (this.ForceKeepCameraInsideBounds)
            {
                viewPos.X = viewPos.X.Clamp(mins.X, maxs.X);
                viewPos.Y = viewPos.Y.Clamp(mins.Y, maxs.Y);
            }
            else if (this.ScrollingMode == ScrollMode.Horizontal || this.ScrollingMode == ScrollMode.HorizontalMixed)
                this.viewPos.Y = viewPos.Y.Clamp(mins.Y, maxs.Y);
            // Friction removes 1000 + 3 × speed per second, doubled outside the bounds. Example:
            // 625 inside with delta 0.016 loses 46, leaving 579. Below 10 inside the bounds the
            // view stops, and with bouncing off all inertia is dropped every frame.
            bool inside = viewPos.X >= mins.X && viewPos.Y >= mins.Y && viewPos.X <= maxs.X && viewPos.Y <= maxs.Y;
            var spd = viewSpeed.Length;
            float deceleration = 1000 + spd * 3;
            if (!inside)
                deceleration *= 2;
            spd -= deceleration * delta;
            if ((!this.bounceCameraOnEdges) || (spd < 10 && inside))
                viewSpeed = Vector2.Zero;
            else {
                viewSpeed = viewSpeed.Normalized*spd;
            }
            // Scales the map by 1/s and shifts it so viewPos lands in the centre of the screen.
            map.Scale = new Vector2(1 / s, 1 / s);
            map.Position = (viewPos - screenhalf / 2) * -1 * (1 / s);
            if (plane != null)
            {
                // The plane keeps scale 1 up to s = 1 and then grows 0.55 per unit of s; for
                // example s = 2 gives 1.55.
                float planeScale = s < 1 ? 1 : (s - 1) * 0.55f + 1;
                plane.Scale = new Vector2(planeScale, planeScale);
                plane.Visible = The.ApplicationData.ShowBragPlane;
            }
            // Visible rectangle in map space that IsInsideView reads; on iPhone X it is widened by
            // fixed margins scaled by s.
            viewMins = this.viewPos - screenhalf / 2;
            viewMaxs = this.viewPos + screenhalf / 2;
            if (Toolbox.IsIPhoneX())
            {
                if (Application.Instance.IsPortraitOrientation)
                {
                    viewMins.Y -= 60 * s;
                    viewMaxs.Y += 40 * s;
                }
                else
                {
                    viewMins.X -= 60 * s;
                    viewMaxs.Y += 40 * s;
                }
            }
            // Re-aims the coin spline every frame, because the source and the collect group can
            // move with the camera. Spline points take positions divided by the spline size, the
            // translation is dropped so only the scale part of the transform applies to the coin
            // scale, and dividing by map.Scale cancels the map zoom. Coins Gold1 to Gold7 are
            // checked, and the first visible one whose alpha has reached 0 plays Collected and
            // refreshes gold once, guarded by playedCoinCollectedAnim.
            if (coinFlyEffect != null)
            {
                var sourceFX = coinFlyEffectSource.Parent as Widget;
                var collectListParent = GetCollectFXGroup(ResBuildingTypeToFlyResType(ResourceBuildingType.None));
                var transition = sourceFX.CalcTransitionToSpaceOf(coinFlyEffect);
                Vector2 from = transition * coinFlyEffectSource.Position;
                var coinSpline = coinFlyEffect["Spline"];
                coinSpline.Find<SplinePoint>("Start").Position = from / coinSpline.Size;
                coinSpline.Find<SplinePoint>("End").Position = collectListParent.CalcCenterInSpaceOf (coinFlyEffect) / coinSpline.Size;
                coinFlyEffect.Visible = true;
                transition.T = Vector2.Zero;
                Vector2 scale = transition * coinFlyEffectSource.Scale;
                scale /= map.Scale;
                for (int i = 1; i < 8; i++) {
                    var g1 = coinFlyEffect ["Gold" + i];
                    g1.Scale = scale;
                    if (!playedCoinCollectedAnim && g1.Visible && g1.Color.A == 0)
                    {
                        playedCoinCollectedAnim = true;
                        collectListParent.RunAnimation("Collected");
                        RefreshMoneyAndResources(false, RefreshFlags.Gold);
                    }
                }
            }


            if (The.Application.DebugInfoMode == DebugInfoMode.CityMap)
            {
                Matrix32 widgetToGlobalTransform = this.map.LocalToWorldTransform;
                // Bounds are converted to world space only when the city-map debug overlay is
                // active.
                this.DebugMinPos = mins * widgetToGlobalTransform;
                this.DebugMaxPos = maxs * widgetToGlobalTransform;
            }
            if (!flyingToViewTarget) {
                // Plus steps the target scale down by 0.05 within the limits; the wheel and keypad
                // plus jump straight to MapScaleMin, which gives the largest map scale since
                // map.Scale is 1/s. Minus works the same way towards MapScaleMax. All of these are
                // ignored while flying.
                if (Root.Input.WasKeyPressed(Lime.Key.MouseWheelUp) || Root.Input.WasKeyPressed(Lime.Key.Plus) || Root.Input.WasKeyPressed(Lime.Key.KeypadPlus)) {
                    isScalingSlow = false;
                    if (Root.Input.WasKeyPressed(Lime.Key.Plus)) {
                        targetViewScale = Mathf.Clamp(targetViewScale - 0.05f, MapScaleMin, MapScaleMax);
                    }
                    else {
                        targetViewScale = MapScaleMin;
                    }
                }
                if (Root.Input.WasKeyPressed(Lime.Key.MouseWheelDown) || Root.Input.WasKeyPressed(Lime.Key.Minus) || Root.Input.WasKeyPressed(Lime.Key.KeypadMinus)) {
                    isScalingSlow = false;
                    if (Root.Input.WasKeyPressed(Lime.Key.Minus)) {
                        targetViewScale = Mathf.Clamp(targetViewScale + 0.05f, MapScaleMin, MapScaleMax);
                    }
                    else {
                        targetViewScale = MapScaleMax;
                    }
                }
            }

            // Every debug key below is gated on Globals.CheatsEnabled, except G on the goals
            // panel.
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.B)) {
                cityData.ArtResources += 300000;
                cityData.TechResources += 300000;
                cityData.ScienceResources += 300000;
                RefreshMoneyAndResources(false, RefreshFlags.All);
            }

            // cheating money:
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.M)) {
                // M grants resources, gold and gems; holding right Shift subtracts smaller amounts
                // instead. Gems are never changed in Las Vegas.
                if (!Input.IsKeyPressed(Lime.Key.RShift))
                {
                    cityData.ArtResources += 20000;
                    cityData.ScienceResources += 20000;
                    cityData.TechResources += 20000;
                    The.Progress.Gold += 1000;
                    if (city != City.LasVegas)
                        The.Progress.GemsResources += 5;
                }
                else
                {
                    cityData.ArtResources -= 1000;
                    cityData.ScienceResources -= 1000;
                    cityData.TechResources -= 1000;
                    The.Progress.Gold -= 100;
                    if (city != City.LasVegas)
                        The.Progress.GemsResources -= 1;
                }
                RefreshMoneyAndResources(false, RefreshFlags.All);
            }
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.T))
                StartNextTownTransition();
            // Toggles the goals panel on any build, with no cheats check.
            if (Root.Input.WasKeyPressed(Lime.Key.G))
                goals.Opened = !goals.Opened;
            // lose city
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.R)) {
                cityData.ArtResources = 0;
                cityData.ScienceResources = 0;
                cityData.TechResources = 0;
                RefreshMoneyAndResources(false, RefreshFlags.All);
            }
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.F))
            {
                CreateConnectCTADialog();
            }
            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.H))
            {
                // Flies to whatever node is under the cursor; ZoomAndFlyTo is called with true as
                // its third argument here, unlike FlowTestingFocusOn.
                Node node = Lime.WidgetContext.Current.NodeUnderCursor;
                if (node != null)
                {
                    ZoomAndFlyTo(node.AsWidget, -1f, true, false);
                }
            }

            if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.Z)) {
                this.AdjustTierCheat(true);
            } else if (Globals.CheatsEnabled && Root.Input.WasKeyPressed(Lime.Key.X)) {
                this.AdjustTierCheat(false);
            }

            if (Globals.CheatsEnabled) 
            {
                // A long press raises the tier. The timer restarts on a new touch, when three
                // fingers are down, or when the finger drifts more than 3 units. After 1 s of
                // steady touch it fires and restarts, so holding repeats once per second.
                if (Input.WasTouchBegan(0)) 
                {
                    longTapPosition = Input.MousePosition;
                    longTapTimer = 0;
                }
                if (The.Window.Input.IsTouching(0) && The.Window.Input.IsTouching(1) && The.Window.Input.IsTouching(2))
                    longTapTimer = 0;
                else if (Input.IsTouching(0)) 
                {
                    longTapTimer += delta;
                    if ((Input.MousePosition - longTapPosition).Length > 3)
                    {
                        longTapPosition = Input.MousePosition;
                        longTapTimer = 0;
                    }
                    if (longTapTimer > 1)
                    {
                        longTapPosition = Input.MousePosition;
                        longTapTimer = 0;
                        AdjustTierCheat(true);
                    }
                }
            }
            
            if (Globals.CheatsEnabled && this.Root.Input.WasKeyPressed(Lime.Key.L)) {
                // Rejection sampling picks a random request type outside this list; the loop
                // relies on the enum having at least one such type.
                var socialRequestTypes = new[] { SocialRequestType.SendLife, SocialRequestType.AskForArt, SocialRequestType.AskForCoins, SocialRequestType.AskForLife, SocialRequestType.AskForScience, SocialRequestType.AskForTech };
                var allSocialRequestTypes = (SocialRequestType[])Enum.GetValues(typeof(SocialRequestType));
                SocialRequestType randomType;
                do
                {
                    randomType = allSocialRequestTypes[Lime.Mathf.RandomInt(allSocialRequestTypes.Length)];
                } while (socialRequestTypes.Contains(randomType));
                The.SocialDatabase.AccessToken = "TestToken";
                The.SocialDatabase.AddRequest(new SocialRequest() {
                    Id = "Test_" + Lime.Mathf.RandomInt(int.MaxValue), 
                    FriendId = "Test", 
                    Type = randomType.GetId(),
                    Message = randomType.GetMessage()
                });
            }

            #region refreshing counters
            // LivesChanged runs when the infinite-lives state differs from the stored icon state,
            // and also whenever GetLivesByTime returns more than zero without infinite lives,
            // which also plays the life-added effect.
            bool newInfiniteLivesIco = The.Progress.InfiniteLives();
            int livesByTime = The.ApplicationData.GetLivesByTime();

            if (infiniteLivesIco != newInfiniteLivesIco || (livesByTime > 0 && !newInfiniteLivesIco))
            {
                LivesChanged();
                if (livesByTime > 0 && !newInfiniteLivesIco)
                    Root["LifeAddFX"].RunAnimation("Start");
            }
            #endregion

            #region life appear timer
            int secondsuntilnext = The.Progress.GetSecondsUntilNextLife();
            // With infinite lives the countdown shows their remaining time, otherwise the seconds
            // until the next life. The CurrentAnimation check stops Full from restarting every
            // frame, and Las Vegas always shows Full.
            if (city != City.LasVegas && (secondsuntilnext >= 0 || newInfiniteLivesIco))
            {
                lifeAddTimer.RunAnimation("Time");
                lifeAddTimer["TimeLeftToGet"].Text = Toolbox.GetFormattedTime(newInfiniteLivesIco ? The.Progress.GetInfiniteLivesTimeLeft() : secondsuntilnext, true);
            }
            else if (lifeAddTimer.CurrentAnimation != "Full")
                lifeAddTimer.RunAnimation("Full");
            lifePlusSign.Visible = The.Progress.CanRestoreLives() && city != City.LasVegas && !newInfiniteLivesIco;

            #endregion
            #region deal tag flag
            bool showDealTag;
            {
                var purchasedSpecial = The.Progress.IsPurchased("AbilityLife");
                var purchasedResourceExchange = The.Progress.IsPurchased("AbilityResourceExchange") || The.Progress.IsResourceExchangeBuildingConstructed();
                // The infinite-lives promo icon shows when the promo is enabled and any item still
                // available offers a positive trial duration in the config.
                var newInfiniteLivesIcon = Toolbox.InfiniteLivesPromoEnabled() && ( // Showing specific icon which invites player to buy infinite lives
                        (purchasedSpecial == false && The.Config.InfiniteLivesDurationForLifeLifter > 0) // Lifelifter is not owned and not purchased yet, and individually available for infinite lives trial
                        || (purchasedResourceExchange == false && The.Config.InfiniteLivesDurationForResourceExchange > 0) // Resource Exchange is not owned and not purchased yet and individually available for infinite lives trial
                        || The.Config.InfiniteLivesDurationForVoucherPack1 > 0 // Any Voucher pack available and individually available for infinite lives trial
                        || The.Config.InfiniteLivesDurationForVoucherPack2 > 0
                        || The.Config.InfiniteLivesDurationForVoucherPack3 > 0
                        || The.Config.InfiniteLivesDurationForVoucherPack4 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack1 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack2 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack3 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack4 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack5 > 0
                        || The.Config.InfiniteLivesDurationForCoinPack6 > 0
                    );
                // purchasedSpecialBooster is set when any of the first three special booster packs
                // is unlocked at server time and its deal is active.
                var purchasedSpecialBooster = false;
                for (int i = 0; i < 3; i++) {
                    if (The.Config.GetSpecialBoosterPackUnlock(i).IsEffective(TimeServer.GetTime(), The.Progress)) {
                        if (The.Config.GetSpecialBoosterPackDeal(i).IsActive()) {
                            purchasedSpecialBooster = true;
                            break;
                        }
                    }
                }
                var dealsCoins = The.Config.CoinPackDeal1.IsActive () || The.Config.CoinPackDeal2.IsActive () || The.Config.CoinPackDeal3.IsActive () ||
                    The.Config.CoinPackDeal4.IsActive() || The.Config.CoinPackDeal5.IsActive () || The.Config.CoinPackDeal6.IsActive () || The.Config.KingPackAvailable();
                var dealsVouchers = The.Config.VoucherPackDeal1.IsActive () || The.Config.VoucherPackDeal2.IsActive () ||
                    The.Config.VoucherPackDeal3.IsActive () || The.Config.VoucherPackDeal4.IsActive ();
                showDealTag =    (!purchasedSpecial && The.Config.AbilityLifeDeal.IsActive())
                            || (!purchasedResourceExchange && The.Config.AbilityResourceExchangeDeal.IsActive())
                            || purchasedSpecialBooster || dealsVouchers || dealsCoins;
                // The store group is looked up once and cached for later frames.
                if (storeGroup == null)
                    storeGroup = Root["StoreGroup"];
                storeGroup["DealTag"].Visible = showDealTag;
                storeGroup["InfiniteLives"].Visible = newInfiniteLivesIcon;

                //setup page in the store:
                if (newInfiniteLivesIcon || dealsCoins)
                    storeSalePage = 0;
                else if (dealsVouchers)
                    storeSalePage = 3;
                else if (purchasedSpecialBooster)
                    storeSalePage = 1;
                else
                    storeSalePage = -1;
            }
            #endregion
            
            if (positionalSounds != null) {
                foreach (var ps in positionalSounds) {
                    // Positional sounds receive the current camera centre each frame.
                    ps.UpdatePosition(viewPos);
                }
            }

            if (city != City.LasVegas)
                UpdateDailyEvent();

            // Drops the reference once the child dialog has closed.
            if (childDialog != null && childDialog.IsClosed)
                childDialog = null;

            // Both timers count down towards zero and never go below it.
            highlightTimer = Mathf.Max(highlightTimer - delta, 0);

            gridTransitionFraction = Mathf.Max(gridTransitionFraction - delta, 0);

            #region adjusting the number of sell offers on Trade center button

            if (city != City.LasVegas && city.IsTradeCenterAllowed())
            {
                int requests = 0;
                if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
                {
                    // With the exchange available, the count starts at the configured max or min
                    // depending on the upgrade. Offers generated less than a day ago replace it
                    // with their actual count, or 0 when the list is null.
                    requests = The.Progress.UpgradeSellOffersCount ? The.Config.ExchangeSellOffersCountMax : The.Config.ExchangeSellOffersCountMin;
                    if (The.Progress.SellOffers != null)
                    {
                        if ((TimeServer.GetTime() - The.Progress.SellOffers.GeneratedTimeStamp).TotalDays < 1)
                            requests = The.Progress.SellOffers.Offers?.Count ?? 0;
                    }
                }

                // Widgets are rewritten only when the count changes; the store counter and the
                // NumExchangeRequests badge always show the same value.
                if (displayedRequestsOnExchangeButton != requests)
                {
                    Widget counterGroup = this.Root["StoreGroup/CounterGroup"];

                    displayedRequestsOnExchangeButton = requests;
                    if (requests >0) {
                        counterGroup.Visible = true;
                        counterGroup["Counter"].Text = requests.ToString();
                        Root["NumExchangeRequests"].Visible = true;
                        Root["NumExchangeRequests"]["Counter"].Text = requests.ToString();
                    } else
                    {
                        counterGroup.Visible = false;
                        Root["NumExchangeRequests"].Visible = false;
                    }
                }
            }
            #endregion

            // The shared popup flag is written only when it disagrees with CanShowPopups.
            if (RemoteStorage.CanShowPopups && !CanShowPopups())
                RemoteStorage.CanShowPopups = false;
            else if (!RemoteStorage.CanShowPopups && CanShowPopups())
                RemoteStorage.CanShowPopups = true;

            UpdateChestTime();
            UpdateUnlockCountdown();
        }

        // ###### CAMERA ########

        private void UpdateCamera()
        {
            // While an animated camera widget exists and bouncing is on, the animation owns the
            // view: dragging and flight are cancelled and inertia is zeroed every frame.
            if (camera != null && bounceCameraOnEdges)
            {
                this.dragging = false;
                this.flyingToViewTarget = false;
                this.reachedTarget = false;
                // Retrieve coordinates relative to camera (0, 0 is middle of screen)
                Vector2 localCoord = camera.CalcTransitionToSpaceOf(map["Map"]) * (camera.Size / 2);
                // A NaN position leaves viewPos at its previous value and logs an error, so one
                // bad animation frame does not corrupt the view.
                if (!IsNaN(localCoord.X) && !IsNaN(localCoord.Y)) {
                    viewPos = localCoord;
                }
                else {
                    Logger.Write(LogLevel.Error, "NaN camera position during animation sequence!");
                }
                viewSpeed = Vector2.Zero;

                // The average of the camera's X and Y scale, clamped to the map limits, is written
                // to both viewScale and targetViewScale so Update's easing has nothing to chase
                // afterwards.
                float scale = (camera.Scale.X + camera.Scale.Y) / 2;
                if (!IsNaN(scale)) {
                    viewScale = targetViewScale = Mathf.Clamp(scale, MapScaleMin, MapScaleMax);
                }
                else {
                    Logger.Write(LogLevel.Error, "NaN camera scale during animation sequence!");
                }

                // Unlike Update, the map transform here uses viewScale directly without
                // AdjustViewScale. The bounded branch sizes the view from Root.Size; the other
                // uses RealRootSize.
                if (ForceKeepCutsceneInsideBounds) {
                    Vector2 s = Root.Size * viewScale;
                    Vector2 mins, maxs;
                    CalcScrollMinMax(s, out mins, out maxs);
                    viewPos.X = viewPos.X.Clamp(mins.X, maxs.X);
                    viewPos.Y = viewPos.Y.Clamp(mins.Y, maxs.Y);
                    this.map.Scale = new Vector2(1 / this.viewScale, 1 / this.viewScale);
                    this.map.Position = (this.viewPos - s / 2) * -1 * (1 / this.viewScale);
                }
                else {
                    this.map.Scale = new Vector2(1 / this.viewScale, 1 / this.viewScale);
                    this.map.Position = (this.viewPos - this.RealRootSize() * this.viewScale / 2) * -1 * (1 / this.viewScale);
                }
            }
        }

        private bool IsInsideView(Widget w)
        {
            // The widget's bounding box is taken in map space, the same space as viewMins and
            // viewMaxs.
            Rectangle aabb = w.CalcAABBInSpaceOf(map);
            return IsInsideView(aabb.A, aabb.B);
        }

        private bool IsInsideView(Vector2 min, Vector2 max)
        {
            // Strict comparisons: a box touching or crossing an edge of the rectangle from the
            // last Update counts as outside.
            return min.X > viewMins.X && min.Y > viewMins.Y && max.X < viewMaxs.X && max.Y < viewMaxs.Y;
        }

        // ##### CHEATS #########

        private void WinTenLevelsAndGiveResourcesCheat()
        {
            // win 10 levels
            int endLevel = Math.Min(cityData.Levels.Count + 10, levels.Count) - 1;
            // Appends rated levels from the current progress up to endLevel inclusive, capped at
            // the level list. Example: 5 completed of 40 gives indices 5..14. Each adds tier 0
            // resources and 10 gold; with every level already done, nothing runs.
            for (int i = cityData.Levels.Count; i <= endLevel; i++) {
                cityData.Levels.Add(new LevelStats {
                    rating = 1
                });
                Resources sk = Toolbox.ResourcesFromStatistics(city, i, -1, 0, levels.tier[0][i]);
                cityData.ArtResources += sk.Art;
                cityData.TechResources += sk.Tech;
                cityData.ScienceResources += sk.Science;
                The.Progress.Gold += 10;
            }
        }

        /// <summary>
        /// Takes the first collectible in list order with levelIndex − BaseLevel &lt; 10. Of its 10
        /// levels, only completed ones are checked, and one counts as collected when any of the
        /// first three tiers is a key tier with rating − 1 ≥ that tier. Returns 10 minus that
        /// count, or −1 when no collectible matches.
        /// </summary>
        public int FlowTestingGetCollectiblesLeft(int levelIndex)
        {
            BasicCollectible c = null;
            foreach (var col in basicCollectibles)
            {
                if (levelIndex - col.BaseLevel < 10)
                {
                    c = col;
                    break;
                }
            }
            if (c != null)
            {
                int collected = 0;
                for (int i = c.BaseLevel; i < Math.Min(cityData.Levels.Count, c.BaseLevel + 10); i++)
                {
                    for (int tier = 0; tier < Math.Min(3, levels.tier.Length); tier++)
                    {
                        var currentTierStats = levels.tier[tier][i];
                        var currentLevelStats = cityData.Levels[i];
                        if (currentTierStats.isKeyTier == true && currentLevelStats.rating - 1 >= tier)
                        {
                            collected++;
                            break;
                        }
                    }
                }
                return 10 - collected;
            }
            else return -1;
        }

        /// <summary>
        /// Scans completed levels from the newest backwards for key tiers among the first three
        /// that the rating has not reached, and returns the matching 1-based level number after
        /// skipping skip matches. A level with several unreached key tiers counts once per tier.
        /// Returns −1 when there are not enough matches.
        /// </summary>
        public int FlowTestingGetLastAvailableLevelWithKeyTier(int skip = 0)
        {
            int lastIndex = 0;
            for (int levelIndex = Math.Min(levels.Count, cityData.Levels.Count) - 1; levelIndex >= 0; levelIndex--)
            {
                for (int i = 0; i < Math.Min(3, levels.tier.Length); i++)
                {
                    if (levels.tier[i][levelIndex].isKeyTier == true && cityData.Levels[levelIndex].rating <= i)
                    {
                        if (lastIndex < skip)
                            lastIndex++;
                        else
                            return levelIndex + 1;
                    }
                }
            }
            // not found
            return -1;
        }

        /// <summary>
        /// −1 reloads the config to restore the scale limits, clears forcedScale and re-enables
        /// bouncing. Any other value widens the config limits to 0..1000 and turns bouncing off.
        /// Setting zooming lets the next Update go through the zoom-end branch, which snaps
        /// targetViewScale to a preset when no drag or flight is active.
        /// </summary>
        public void FlowTestingForceSetZoom(float zoom)
        {
            // reset zoom
            if(zoom == -1)
            {
                The.Config.Reload(false, true);
                forcedScale = null;
                bounceCameraOnEdges = true;
            }
            else
            {
                The.Config.MapScaleMax = 1000f;
                The.Config.MapScaleMin = 0f;
                forcedScale = zoom;
                bounceCameraOnEdges = false;
            }
            zooming = true;
        }

        /// <summary>
        /// Uses the same −1 sentinel that FlowTestingForceSetZoom accepts for a reset.
        /// </summary>
        public float FlowTestingForceGetZoom()
        {
            if (forcedScale.HasValue)
                return forcedScale.Value;
            else
                return -1f;
        }

        public bool FlowTestingFocusOn(string nodeId)
        {
            // Only the first match is used; the method returns false when nothing is found or the
            // match is not a Widget.
            var widget = Toolbox.FindEx(this.Root, nodeId).FirstOrDefault() as Widget;
            if (widget != null)
            {
                this.ZoomAndFlyTo(widget, -1f, false, false);
                return true;
            }
            else
                return false;
        }

        public void FlowTestingAdjustTierUp(string id)
        {
            // Targets the child named "Bullet_" followed by the id, with the same tier-raising
            // routine as the Z key.
            AdjustTierCheat(this.Root["Bullet_" + id], true);
        }
    }
}
