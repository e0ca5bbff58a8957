/*
 * Aims the 3D globe camera at city pins and animates that aiming, runs the checkmark-and-rotate
 * transition from one city to the next, keeps the daily event badge in step with progress data,
 * and registers debug key cheats. A look is either an immediate yaw/pitch write or a
 * CameraRotationTask coroutine. While that coroutine runs it holds manualRotationLocked and
 * pinchZoomLocked and is recorded in currentLookTask and lookTarget, which LookAtCity clears when
 * it stops the task early. A transition needs PreTransit first, which locks input and hides the
 * interface, then Transit, whose coroutine releases those locks and shows the interface again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.Source.Utility;

namespace Match
{
    public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
    {
        /// <summary>
        /// Registers the debug shortcuts on top of the base list. Each entry pairs key conditions
        /// with an action: IsKeyPressed tests that a key is held and WasKeyPressed that it went
        /// down this frame. A pair such as Control with J therefore uses Control as a held modifier
        /// and J as the triggering press.
        /// </summary>
        protected sealed override void FillKeyBoundCheatsList()
        {
            base.FillKeyBoundCheatsList();
            KeyBoundCheat item = new KeyBoundCheatBuilder("Reload config")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.IsKeyPressed(key);
                }, Key.Control, addKeyToDescription: true)
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.J, addKeyToDescription: true)
                .Build(delegate
                {
                    CfgManager.LoadConfigAsync(Toolbox.GetRaveID(), The.Progress);
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Create fake badge and add it to badge list")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.L, addKeyToDescription: true)
                .Build(delegate
                {
                    // The badge scene is loaded fresh on every press, so repeated presses stack
                    // several badges, each with the Id FakeBadge that the hide cheat looks for.
                    Widget badgeWidget = Node.Load<Widget>("Shell/Events/LiveOpsLite/EventBadge");
                    // MinMaxSize pins both the minimum and maximum size to the loaded size, so the
                    // container's layout cannot resize the badge.
                    badgeWidget.MinMaxSize = badgeWidget.Size;
                    badgeWidget.Visible = true;
                    badgeWidget.TryRunAnimation("Show");
                    badgeWidget.Id = "FakeBadge";
                    (Root["ControlPanel"] as Widget).Nodes.First().AddNode(badgeWidget);
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Introduce badge")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.A, addKeyToDescription: true)
                .Build(delegate
                {
                    // Takes the first TrialLifeLifter badge the manager holds and runs its intro
                    // as a root task.
                    TrialLifeLifter.TrialLifeLifter.Badge badge = badgeManager.GetFirstBadgeOfType<TrialLifeLifter.TrialLifeLifter.Badge>();
                    Root.Tasks.Add(badge.IntroduceTask(badgeManager));
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Use new material")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.S, addKeyToDescription: true)
                .Build(delegate
                {
                    // UseNewMaterial is static, so the toggle is shared rather than tied to this
                    // map's badgeManager instance.
                    BadgeManager.UseNewMaterial = !BadgeManager.UseNewMaterial;
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Hide last visible badge")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.P, addKeyToDescription: true)
                .Build(delegate
                {
                    // Fake badges are removed first, taking the last one in descendant order. Only
                    // when none remain does the cheat fall back to hiding a real widget.
                    Widget badgeWidget = (Root["ControlPanel"] as Widget).DescendantsOf<Widget>("FakeBadge").LastOrDefault();
                    if (badgeWidget != null)
                    {
                        badgeWidget.UnlinkAndDispose();
                        return;
                    }
                    // This is the first child of ControlPanel, the same node the fake-badge cheat
                    // adds to. Nodes that are not widgets count as not visible.
                    badgeWidget = (Root["ControlPanel"] as Widget).Nodes.First().Nodes.LastOrDefault((Node n) => n.AsWidget?.Visible ?? false)?.AsWidget;
                    if (badgeWidget != null)
                    {
                        badgeWidget.Visible = false;
                    }
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Save Application Data Dump")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.IsKeyPressed(key);
                }, Key.Control, addKeyToDescription: true)
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.S, addKeyToDescription: true)
                .Build(delegate
                {
                    DumpManager.SaveApplicationDataDumpLocally();
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Apply Application Data Dump")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.IsKeyPressed(key);
                }, Key.Control, addKeyToDescription: true)
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.R, addKeyToDescription: true)
                .Build(delegate
                {
                    DumpManager.ApplyLocalApplicationDataDump();
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Rotate camera to (0, 0)")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.Number0, addKeyToDescription: true)
                .Build(delegate
                {
                    RotateCamera(0f, 0f);
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Create debug compact tutorial at mouse position")
                .AddKeyCondition(delegate (Key key)
                {
                    // The first condition wants T held and the second a Mouse0 press this frame,
                    // so the tutorial is placed by clicking while holding T.
                    return Input.IsKeyPressed(key);
                }, Key.T, addKeyToDescription: true)
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.Mouse0, addKeyToDescription: true)
                .Build(delegate
                {
                    // The tag check keeps a second debug tutorial from starting while one is still
                    // open. ShowDebugCompactTutorial keeps the tag busy until its tutorial closes.
                    if (!Root.Tasks.AnyTagged("CompactTutorialTag"))
                    {
                        Root.Tasks.Add(ShowDebugCompactTutorial, "CompactTutorialTag");
                    }
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Select first city")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.F, addKeyToDescription: true)
                .Build(delegate
                {
                    // The first city is read by index 0 and the last through LINQ Last, so both
                    // cheats need a non-empty chain.
                    SelectCity(cityInfoChain[0]);
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Select last city")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.L, addKeyToDescription: true)
                .Build(delegate
                {
                    SelectCity(cityInfoChain.Last());
                });
            KeyBoundCheats.Add(item);
            item = new KeyBoundCheatBuilder("Select current city")
                .AddKeyCondition(delegate (Key key)
                {
                    return Input.WasKeyPressed(key);
                }, Key.C, addKeyToDescription: true)
                .Build(delegate
                {
                    SelectCity(GetCurrentCityInfo());
                });
            KeyBoundCheats.Add(item);
        }

        /// <summary>
        /// Attaches a compact tutorial to whatever widget is under the mouse when the task starts;
        /// if that node is not a widget, the task ends at once and frees its tag. CalcTargetPoint
        /// is a function capturing the widget rather than a fixed point, so with
        /// UpdateHighlightEveryFrame set the target can follow it. The coroutine then polls once
        /// per frame until the tutorial reports Closed.
        /// </summary>
        private IEnumerator<object> ShowDebugCompactTutorial()
        {
            Widget w = WidgetContext.Current.NodeUnderMouse as Widget;
            if (w != null)
            {
                TutorialInfo tutorialInfo = new TutorialInfo
                {
                    Text = "Some compact tutorial text.",
                    CalcTargetPoint = () => w.CalcPositionInSpaceOf(The.World),
                    Accent = TutorialAccent.Circle,
                    CloseMode = TutorialCloseMode.TapAnywhere,
                    UpdateHighlightEveryFrame = true,
                    ForcePlacement = TutorialPlacement.Auto,
                    PositionMode = PositionMode.AutomaticPreferHorizontal
                };
                TutorialScene tutorial = ShowTutorialScene(tutorialInfo);
                while (!tutorial.Closed)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Builds a rotation whose rows are an orthonormal right, up and forward basis aimed along
        /// direction. right is cameraUpVector crossed with forward. up is then recomputed as
        /// forward crossed with right, so all three axes are exactly perpendicular even when
        /// cameraUpVector is not; it needs no normalizing because it is the cross of two
        /// perpendicular unit vectors. direction must be non-zero and not parallel to
        /// cameraUpVector, otherwise the first cross product has no length to normalize.
        /// </summary>
        private static Matrix44 CreateLookAtRotationMatrix(Vector3 direction, Vector3 cameraUpVector)
        {
            Vector3 forward = direction.Normalized;
            Vector3 right = Vector3.CrossProduct(cameraUpVector, forward).Normalized;
            Vector3 up = Vector3.CrossProduct(forward, right);
            return new Matrix44(right.X, right.Y, right.Z, 0f, up.X, up.Y, up.Z, 0f, forward.X, forward.Y, forward.Z, 0f, 0f, 0f, 0f, 1f);
        }

        /// <summary>
        /// Returns the camera rotation that faces the given pin from the globe position, as a (yaw,
        /// pitch) pair. Both positions are turned by the same quarter-turn pitch before their
        /// difference is taken, and the look-at basis uses (0, 0, 1) as up. The Euler Y angle
        /// becomes Item1 and X becomes Item2, the order in which LookAtCity writes them to Yaw and
        /// Pitch.
        /// </summary>
        public Tuple<float, float> GetCameraRotationToPin(Node3D pin)
        {
            Quaternion quaternion = Quaternion.CreateFromYawPitchRoll(0f, -(float)Math.PI / 2f, 0f);
            Vector3 pinPosition = quaternion.TransformVector(pin.Position);
            Vector3 globePosition = quaternion.TransformVector(globeRoot.Position);
            Vector3 angles = CreateLookAtRotationMatrix(pinPosition - globePosition, new Vector3(0f, 0f, 1f)).Rotation.ToEulerAngles();
            return new Tuple<float, float>(angles.Y, angles.X);
        }

        /// <summary>
        /// Pins are looked up among globeRoot's direct children by the Id "Pin" plus the city id
        /// and must be Mesh3D. When no child matches, null is passed on to the Node3D overload.
        /// </summary>
        public Tuple<float, float> GetCameraRotationToPin(string cityId)
        {
            return GetCameraRotationToPin(globeRoot.Nodes.FirstOrDefault((Node node) => node.Id == "Pin" + cityId && node is Mesh3D) as Mesh3D);
        }

        /// <summary>
        /// The lookup is keyed on SafeId, not Id.
        /// </summary>
        public Tuple<float, float> GetCameraRotationToPin(CityInfo city)
        {
            return GetCameraRotationToPin(city.SafeId);
        }

        /// <summary>
        /// With immediate set, camera yaw and pitch are written at once and the saved globe scale
        /// is reapplied with clamping. Otherwise a CameraRotationTask is started toward the pin,
        /// returning to the saved GlobeScale when autoZoom triggers a zoom. A non-immediate request
        /// for the city already being approached is ignored so the running animation is not
        /// restarted; any other request first stops an unfinished look task. A speed of zero lets
        /// the task derive its own speed from the angle.
        /// </summary>
        public void LookAtCity(CityInfo city, bool immediate = true, float speed = 0f, bool autoZoom = false, bool backward = false, Func<float, float> progressExtrapolation = null)
        {
            if (currentLookTask != null)
            {
                if (!immediate && lookTarget == city)
                {
                    return;
                }
                if (!currentLookTask.Completed)
                {
                    Root.Tasks.Stop((Task t) => t == currentLookTask);
                    // Stopping the task skips its cleanup, so the locks and look state are released here.
                    manualRotationLocked = false;
                    pinchZoomLocked = false;
                    lookTarget = null;
                    currentLookTask = null;
                }
            }
            Tuple<float, float> cameraRotationToPin = GetCameraRotationToPin(city);
            if (immediate)
            {
                camera.Yaw = cameraRotationToPin.Item1;
                camera.Pitch = cameraRotationToPin.Item2;
                SetScale(The.Progress.GlobeScale, applyToProgress: false, clampScale: true);
            }
            else
            {
                lookTarget = city;
                // The task is tagged with rotationTaskTag and kept in currentLookTask so that a
                // later call can find and stop it.
                currentLookTask = Root.Tasks.Add(CameraRotationTask(camera.Yaw, camera.Pitch, cameraRotationToPin.Item1, cameraRotationToPin.Item2, speed, autoZoom, The.Progress.GlobeScale, backward, progressExtrapolation), rotationTaskTag);
            }
        }

        /// <summary>
        /// Eases the globe scale from `from` to `to` along a quarter sine, fast at the start and
        /// slow at the end, over 1/speed seconds of task time. The scale is applied before progress
        /// advances, so the last pass runs with progress 1, where the sine is 1 and Lerp yields
        /// `to`. The loop then ends when the scale equals `to` or progress reaches 1. Scale changes
        /// are not written to progress.
        /// </summary>
        private IEnumerator<object> ZoomTask(float from, float to, float speed = 1f, bool clampScale = true)
        {
            float value = from;
            float progress = 0f;
            while (true)
            {
                value = Mathf.Lerp(Mathf.Sin(progress * ((float)Math.PI / 2f)), from, to);
                SetScale(value, applyToProgress: false, clampScale);
                if (value != to && progress != 1f)
                {
                    progress = Mathf.Clamp(progress + Task.Current.Delta * speed, 0f, 1f);
                    yield return null;
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Moves the camera from the initial to the target yaw and pitch and, for large turns, dips
        /// the zoom out and back in. Manual rotation and pinch zoom stay locked for the whole run.
        /// They are released, together with lookTarget and currentLookTask, one frame after the
        /// camera is snapped to the exact target. Progress is timeVal, the sum of frame delta times
        /// speed, passed through progressExtrapolation when given and clamped to 0..1; yaw and
        /// pitch follow a quarter-sine ease of it.
        /// </summary>
        private IEnumerator<object> CameraRotationTask(float initYaw, float initPitch, float targetYaw, float targetPitch, float speed, bool autoZoom = false, float? targetZoom = null, bool backward = false, Func<float, float> progressExtrapolation = null)
        {
            manualRotationLocked = true;
            pinchZoomLocked = true;
            // AngleDifference rewrites targetYaw by a full turn when needed, so the interpolation
            // below goes the short way round, or the long way when backward is set. The returned
            // distance also drives speed and the zoom decision.
            float angleDiff = AngleDifference(initYaw, initPitch, ref targetYaw, ref targetPitch, !backward);
            // Zoom applies only to turns of at least π/4 (45 degrees) in combined yaw and pitch
            // distance.
            bool zoomRequired = autoZoom && angleDiff >= (float)Math.PI / 4f;
            if (speed == 0f)
            {
                // With no speed given and no extrapolation, the turn lasts angleDiff/(π/2)
                // seconds, capped at one second. A π/4 turn gives speed 2 and takes 0.5 s, while
                // anything from π/2 up gives speed 1. A zero angle divides by zero and yields
                // infinite speed, so with a positive frame delta the loop finishes after its first
                // frame.
                speed = 1f / Mathf.Clamp(angleDiff, 0f, (float)Math.PI / 2f) * ((float)Math.PI / 2f);
            }
            float initScale = scale;
            // The zoom-out floor is 0.2 below the starting scale, kept within 0.7..1.25; for a
            // start of 1.0 it is 0.8.
            float minScale = Mathf.Clamp(initScale - 0.2f, 0.7f, 1.25f);
            // Without a targetZoom, the zoom returns to the starting scale.
            float targetInScale = targetZoom ?? initScale;
            float currentScale = initScale;
            float yaw = initYaw;
            float pitch = initPitch;
            float progress = 0f;
            float timeVal = 0f;
            while (progress < 1f)
            {
                float sin = Mathf.Sin(progress * ((float)Math.PI / 2f));
                yaw = Mathf.Lerp(sin, initYaw, targetYaw);
                pitch = Mathf.Lerp(sin, initPitch, targetPitch);
                RotateCamera(yaw, pitch);
                if (zoomRequired)
                {
                    // In the first quarter the scale eases from initScale down to minScale. At
                    // progress 0.125 the sine of π/4 is about 0.707, so a start of 1.0 gives 1.0 −
                    // 0.707 × 0.2 ≈ 0.859. Between 0.25 and 0.75 currentScale keeps its last
                    // value.
                    if (progress <= 0.25f)
                    {
                        float value = Mathf.Clamp(progress * 4f, 0f, 1f);
                        currentScale = initScale - Mathf.Sin((float)Math.PI / 2f * value) * (initScale - minScale);
                    }
                    else if (progress >= 0.75f)
                    {
                        // In the last quarter value2 runs 0..1, so the sine of π/2·(1+value2)
                        // falls from 1 to 0 and the scale climbs from minScale to targetInScale.
                        float value2 = Mathf.Clamp((progress - 0.75f) / (1f - 0.75f), 0f, 1f);
                        currentScale = targetInScale - Mathf.Sin((float)Math.PI / 2f * (1f + value2)) * (targetInScale - minScale);
                    }
                    SetScale(currentScale, applyToProgress: false, clampScale: true);
                }
                timeVal += Task.Current.Delta * speed;
                // The loop ends only once the clamped result of progressExtrapolation reaches 1.
                float arg = progressExtrapolation?.Invoke(timeVal) ?? timeVal;
                progress = Mathf.Clamp(arg, 0f, 1f);
                yield return null;
            }
            // The last loop pass applied the progress from before it reached 1, so the exact
            // target rotation and zoom are set here.
            RotateCamera(targetYaw, targetPitch);
            if (zoomRequired)
            {
                SetScale(targetInScale, applyToProgress: false, clampScale: true);
            }
            yield return null;
            lookTarget = null;
            currentLookTask = null;
            manualRotationLocked = false;
            pinchZoomLocked = false;
        }

        /// <summary>
        /// Distance between the camera rotations that face two cities' pins, with yaw measured the
        /// shortest way round.
        /// </summary>
        private float AngleDifference(CityInfo city0, CityInfo city1)
        {
            Tuple<float, float> rotation0 = GetCameraRotationToPin(city0);
            Tuple<float, float> rotation1 = GetCameraRotationToPin(city1);
            return AngleDifference(rotation0.Item1, rotation0.Item2, rotation1.Item1, rotation1.Item2);
        }

        /// <summary>
        /// Returns the absolute yaw gap after moving yaw1 by one full turn when going round the
        /// other side is shorter. For yaw0 = 3.0 and yaw1 = −3.0, 2π − 3.0 − 3.0 ≈ 0.283 is less
        /// than 6.0. yaw1 then becomes about 3.283 and the result is about 0.283 rather than 6.0.
        /// Only one turn is added or removed.
        /// </summary>
        private float AngleDifference(float yaw0, float yaw1)
        {
            if ((float)Math.PI * 2f - yaw0 + yaw1 < yaw0 - yaw1)
            {
                yaw1 += (float)Math.PI * 2f;
            }
            else if ((float)Math.PI * 2f - yaw1 + yaw0 < yaw1 - yaw0)
            {
                yaw1 -= (float)Math.PI * 2f;
            }
            return Mathf.Abs(yaw1 - yaw0);
        }

        /// <summary>
        /// Uses the same yaw unwrapping as the two-angle overload, but writes the adjusted yaw back
        /// through yaw1 so the caller can interpolate toward it. Returns the straight-line length
        /// of the (yaw, pitch) difference. When shortest is false, yaw1 moves one more full turn
        /// away: yaw0 = 0 and yaw1 = 1 become yaw1 ≈ −5.283, giving a distance of about 5.283
        /// instead of 1. pitch1 is passed by reference but never changed.
        /// </summary>
        private float AngleDifference(float yaw0, float pitch0, ref float yaw1, ref float pitch1, bool shortest = true)
        {
            if ((float)Math.PI * 2f - yaw0 + yaw1 < yaw0 - yaw1)
            {
                yaw1 += (float)Math.PI * 2f;
            }
            else if ((float)Math.PI * 2f - yaw1 + yaw0 < yaw1 - yaw0)
            {
                yaw1 -= (float)Math.PI * 2f;
            }
            if (!shortest)
            {
                yaw1 = ((!(yaw1 > yaw0)) ? (yaw1 + (float)Math.PI * 2f) : (yaw1 - (float)Math.PI * 2f));
            }
            return (new Vector2(yaw1, pitch1) - new Vector2(yaw0, pitch0)).Length;
        }

        /// <summary>
        /// The caller's yaw1 and pitch1 stay untouched, because only these parameter copies are
        /// passed on by reference.
        /// </summary>
        private float AngleDifference(float yaw0, float pitch0, float yaw1, float pitch1, bool shortest = true)
        {
            return AngleDifference(yaw0, pitch0, ref yaw1, ref pitch1, shortest);
        }

        /// <summary>
        /// Starts the two daily-event coroutines on the root; both loops stop once closing is set.
        /// </summary>
        private void SetupDailyEventMark()
        {
            Root.Tasks.Add(RefreshDailyEventTask());
            Root.Tasks.Add(UpdateDailyEventInterfaceTask());
        }

        /// <summary>
        /// Returns the first city in chain order that passes every filter, or null. The coming-soon
        /// entry is always excluded and IsUnlockedByPromo must hold. Each skip flag drops one kind
        /// of city, and ensureEventCity keeps only event cities, so setting it together with
        /// skipEventCity matches nothing.
        /// </summary>
        private CityInfo GetPromoCity(bool skipEverest = false, bool skipReef = false, bool skipReskinnableCity = false, bool skipEventCity = false, bool ensureEventCity = false)
        {
            foreach (CityInfo city in cityInfoChain)
            {
                if (city != comingSoonCityInfo && (!skipEverest || !city.City.IsEverest()) && (!skipReef || !city.City.IsReef()) && (!skipReskinnableCity || !city.IsReskinnable()) && (!skipEventCity || !city.IsEventCity()) && (!ensureEventCity || city.IsEventCity()) && IsUnlockedByPromo(city))
                {
                    return city;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the same filters as GetPromoCity but collects every match in chain order; an
        /// empty list means no city qualifies.
        /// </summary>
        private List<CityInfo> GetPromoCities(bool skipEverest = false, bool skipReef = false, bool skipReskinnableCity = false, bool skipEventCity = false, bool ensureEventCity = false)
        {
            List<CityInfo> list = new List<CityInfo>();
            foreach (CityInfo city in cityInfoChain)
            {
                if (city != comingSoonCityInfo && (!skipEverest || !city.City.IsEverest()) && (!skipReef || !city.City.IsReef()) && (!skipReskinnableCity || !city.IsReskinnable()) && (!skipEventCity || !city.IsEventCity()) && (!ensureEventCity || city.IsEventCity()) && IsUnlockedByPromo(city))
                {
                    list.Add(city);
                }
            }
            return list;
        }

        /// <summary>
        /// Every 60 seconds until closing, asks progress to refresh daily events and saves
        /// application data only when that call returns true. The first refresh happens
        /// immediately.
        /// </summary>
        private IEnumerator<object> RefreshDailyEventTask()
        {
            while (!closing)
            {
                if (The.Progress.RefreshDailyEvents())
                {
                    The.ApplicationData.Save();
                }
                yield return 60f;
            }
        }

        /// <summary>
        /// Tracks one daily-event city at a time, checking each frame for the first available city
        /// with an active event. While that event stays active, the badge is refreshed every frame
        /// with the city and a click handler that selects or flashes the city and plays a click
        /// sound. ForceShowImmediately follows whether the map is not shown. When the event ends,
        /// the task waits out any reinitialization and rebuilds the slot events. It also refreshes
        /// the open play group if the popup belongs to that city, then searches again.
        /// </summary>
        private IEnumerator<object> UpdateDailyEventInterfaceTask()
        {
            while (!closing)
            {
                yield return null;
                CityInfo cityInfo = TryFindCityWithDailyEvent();
                if (!(cityInfo == null))
                {
                    SetupCitySlotEvents(cityInfo);
                    while (CityHasDailyEvent(cityInfo.City))
                    {
                        DailyEventBadge badge = badgeManager.GetFirstBadgeOfType<DailyEventBadge>();
                        badge?.UpdateInfo(cityInfo.City, delegate
                        {
                            SelectCityOrFlash(cityInfo);
                            The.SoundManager.PlaySound("ButtonClick");
                        });
                        // Badge may be absent, so it is checked before use, as the line above does.
                        if (badge != null)
                        {
                            badge.ForceShowImmediately = !IsShown;
                        }
                        yield return null;
                    }
                    yield return Task.WaitWhile(IsReinitializationInProgress);
                    SetupCitySlotEvents(cityInfo);
                    if (cityInfoPopupShown && GetSelectedCity() == cityInfo)
                    {
                        SetupCitySlotEventsWithoutImages(cityInfo, Root["CityPlayGroup"] as Widget);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a City to its chain entry and forwards it. Does nothing when the map is closed
        /// or closing, the city is not in the chain, or its entry is a DummyCityInfo.
        /// </summary>
        private void SelectCityOrFlash(City city)
        {
            if (!IsClosed && !closing && cityInfoChain.Contains(city))
            {
                CityInfo cityInfo = cityInfoChain[city];
                if (!(cityInfo is DummyCityInfo))
                {
                    SelectCityOrFlash(cityInfo);
                }
            }
        }

        /// <summary>
        /// When the popup is already open and centred on this very city, plays the
        /// AlreadySelectedFX Start animation instead of reselecting. It does not restart that
        /// animation while it is still running. Any other case selects the city.
        /// </summary>
        private void SelectCityOrFlash(CityInfo cityInfo)
        {
            if (IsClosed || closing)
            {
                return;
            }
            if (cityInfoPopupShown && selectedCityCentered && selectedCityInfo == cityInfo)
            {
                Widget widget = Root["CityPlayGroup"]["AlreadySelectedFX"] as Widget;
                if (!widget.DefaultAnimation.IsRunning)
                {
                    widget.RunAnimation("Start");
                }
            }
            else
            {
                SelectCity(cityInfo);
            }
        }

        /// <summary>
        /// Scans in the order EnumerateAvailableCitiesFromChain yields and returns the first city
        /// with an active daily event, or null.
        /// </summary>
        private CityInfo TryFindCityWithDailyEvent()
        {
            foreach (City item in EnumerateAvailableCitiesFromChain())
            {
                if (CityHasDailyEvent(item))
                {
                    return cityInfoChain[item];
                }
            }
            return null;
        }

        /// <summary>
        /// BuildYourIsland is rejected before its city data is read. Otherwise the city must be
        /// unlocked and have a daily event that needs no switch, has not expired and is not
        /// completed. The marble event must also not be blocking events.
        /// </summary>
        private bool CityHasDailyEvent(City city)
        {
            if (city == City.BuildYourIsland)
            {
                return false;
            }
            DailyEvent dailyEvent = The.Progress.GetCityData(city).DailyEvent;
            return IsCityUnlocked(cityInfoChain[city]) && dailyEvent != null && !dailyEvent.MustBeSwitched() && !dailyEvent.IsExpired() && !dailyEvent.IsCompleted() && !The.EventManager.MarbleEvent.IsBlockingEvents();
        }

        public void Animate(string markerId)
        {
            (Root["Map"] as Widget).RunAnimation(markerId);
        }

        public bool IsCityExist(City city)
        {
            return cityInfoChain.Contains(city);
        }

        public void PreTransit(City fromCity)
        {
            PreTransit(GetCityInfo(fromCity));
        }

        /// <summary>
        /// Prepares the map for Transit. Sets every Spot image under SpotAni to the departing
        /// city's transition sprite, sized to that sprite, then closes the slide controller and
        /// locks rotation, pins and buttons. The camera is snapped to the departing city at scale
        /// 1.25, automatic scale restore and back-button handling are turned off, and the interface
        /// is hidden. TransitionTask releases the rotation, pin and button locks, Animating and the
        /// back-button flag, so the two calls form a pair.
        /// </summary>
        public void PreTransit(CityInfo fromCity)
        {
            SerializableSprite sprite = new SerializableSprite(CityExtensions.GetTransitionSpotPath(fromCity.City));
            foreach (Image item in from n in (Root["Map"]["SpotAni"] as Widget).Nodes
                where n.Id == "Spot"
                select n as Image)
            {
                item.Size = new Vector2(sprite.Size.X, sprite.Size.Y);
                item.Sprite = sprite;
            }
            slideController.Close();
            manualRotationLocked = true;
            pinsLocked = true;
            LockButtons(1);
            // LookAtCity is immediate by default, so it also stops any running look animation
            // before pointing at the city.
            LookAtCity(fromCity);
            SetScale(1.25f, applyToProgress: false, clampScale: true);
            Animating = true;
            autoRestoreScale = false;
            DisableBackButtonHandling = true;
            AddCcsButton();
            OnBeforeTransition();
        }

        public void Transit(City city)
        {
            Transit(GetCityInfo(city));
        }

        public void Transit(CityInfo fromCity)
        {
            Root.Tasks.Add(TransitionTask(fromCity));
        }

        /// <summary>
        /// Runs action after timeout seconds by way of a root task; a null action is skipped.
        /// </summary>
        private void RunWithTimeout(float timeout, Action action)
        {
            Root.Tasks.Add(RunWithTimeoutTask(timeout, action));
        }

        private IEnumerator<object> RunWithTimeoutTask(float timeout, Action action)
        {
            yield return timeout;
            action?.Invoke();
        }

        /// <summary>
        /// Plays the transition from fromCity to the next city in the chain. A checkmark effect is
        /// placed over the departing pin and the map's Transition animation plays. At its
        /// Transition_OnCheck marker the camera starts turning toward the next city, and the
        /// coroutine waits for that marker. A zoom dip then runs for the same transitionTime the
        /// rotation uses, after which the effect plays at the next pin, that city is selected and
        /// the PreTransit locks are released.
        /// </summary>
        private IEnumerator<object> TransitionTask(CityInfo fromCity)
        {
            using LockingFrame lockingFrame = new LockingFrame(The.World);
            SetScale(1.25f, applyToProgress: false, clampScale: true);
            bool checkMarkDone = false;
            CityInfo nextCity = cityInfoChain.Next(fromCity);
            float transitionTime = 1f;
            if (nextCity != null)
            {
                float angle = AngleDifference(fromCity, nextCity);
                // Longer hops take longer: the time is the angle over π/5 (36 degrees), kept
                // between 1 and 2 seconds, so an angle of 0.3π gives 1.5 s. Without a next city it
                // stays at 1 s.
                transitionTime = Mathf.Clamp(angle / ((float)Math.PI / 5f), 1f, 2f);
            }
            Widget fxWidget = Root["Map"]["CheckmarkFX"] as Widget;
            Vector2 originalFxPos = fxWidget.Position;
            // The effect's original position is saved so it can be restored once the checkmark has
            // played over the departing pin.
            fxWidget.Position = GetPinScreenPosition(fromCity, fxWidget.Parent.AsWidget);
            (Root["Map"] as Widget).RunAnimation("Transition");
            (Root["Map"] as Widget).DefaultAnimation.Markers["Transition_OnCheck"].CustomAction = delegate
            {
                // The camera turns unless the departing city is the coming-soon entry and that
                // entry is a DummyCityInfo. Speed 1/transitionTime makes the turn last
                // transitionTime seconds, and BackwardTransition chooses the long way round.
                if (fromCity.Id != comingSoonCityInfo.Id || !(comingSoonCityInfo is DummyCityInfo))
                {
                    if (nextCity != null)
                    {
                        LookAtCity(nextCity, immediate: false, 1f / transitionTime, autoZoom: false, fromCity.City.BackwardTransition());
                    }
                }
                fxWidget.Position = originalFxPos;
                checkMarkDone = true;
            };
            while (!checkMarkDone)
            {
                yield return null;
            }
            float initialScale = scale;
            // The dip deepens with duration: 0.2 × transitionTime/2 below the starting scale,
            // within 0.7..1.25. From 1.25 with 1.5 s, that is 1.25 − 0.15 = 1.1.
            float minScale = Mathf.Clamp(initialScale - 0.2f * (transitionTime / 2f), 0.7f, 1.25f);
            float progress = 0f;
            float speed = 1f / transitionTime;
            while (progress < 1f)
            {
                progress = Mathf.Clamp(progress + Task.Current.Delta * speed, 0f, 1f);
                // sin(progress·π) rises from 0 to 1 at the halfway point and falls back to 0, so
                // the scale reaches minScale mid-turn and ends back at initialScale.
                float val = Mathf.Sin(progress * (float)Math.PI);
                SetScale(initialScale - (initialScale - minScale) * val, applyToProgress: false, clampScale: true);
                yield return null;
            }
            // The marker action has already restored the effect's position, so that restored
            // position is saved again before the second move.
            originalFxPos = fxWidget.Position;
            fxWidget.Position = GetPinScreenPosition(nextCity, fxWidget.Parent.AsWidget);
            fxWidget.RunAnimation("FX");
            yield return fxWidget;
            fxWidget.Position = originalFxPos;
            // Uses the same coming-soon check as the marker action, so no city is selected when
            // the camera did not turn.
            if (!(fromCity.Id == comingSoonCityInfo.Id) || !(comingSoonCityInfo is DummyCityInfo))
            {
                SelectCity(cityInfoChain.Next(fromCity));
            }
            // Undoes the locks and flags set in PreTransit.
            UnlockButtons(1);
            manualRotationLocked = false;
            pinsLocked = false;
            Animating = false;
            DisableBackButtonHandling = false;
            OnAfterTransition();
        }

        /// <summary>
        /// Hides the control panel group, the Ui widget and the side panel; OnAfterTransition shows
        /// them again.
        /// </summary>
        public void OnBeforeTransition()
        {
            (Root["ControlPanelGroup"] as Widget).SwitchAnimation("Hidden", "Show/Hide");
            (Root["Ui"] as Widget).SwitchAnimation("Hidden");
            sidePanel.SwitchAnimation("Hidden");
        }

        /// <summary>
        /// Shows the interface again unless a completed puzzle should open the passport right away,
        /// and raises TransitionFinished in both cases.
        /// </summary>
        public void OnAfterTransition()
        {
            if (!ShouldImmedeatelyOpenPassportForCompletedPuzzle())
            {
                (Root["ControlPanelGroup"] as Widget).SwitchAnimation("Show", "Show/Hide");
                (Root["Ui"] as Widget).SwitchAnimation("Show");
                sidePanel.SwitchAnimation("Show");
            }
            this.TransitionFinished?.Invoke();
        }

        private void OnBtnExitClick()
        {
            if (!closing)
            {
                Application.ConfirmAndCloseApplication();
            }
        }

        /// <summary>
        /// Always reports the back button as handled. While a transition has back handling
        /// disabled, the press is swallowed; otherwise it goes to the exit confirmation unless the
        /// map is closing.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            if (!DisableBackButtonHandling)
            {
                OnBtnExitClick();
            }
            return true;
        }

        /// <summary>
        /// Calls city.GetBundle and discards its result, then creates a NeedDownload dialog with
        /// the city's localized name, its bundle size as text, and onOk.
        /// </summary>
        private void ShowNeedDownload(City city, Action onOk)
        {
            city.GetBundle();
            new NeedDownload(city.GetLocalizationName(), city.GetBundleSize().ToString(), onOk);
        }

        /// <summary>
        /// Returns true when the network is available; otherwise creates a
        /// NoInternetConnectionDialog and returns false.
        /// </summary>
        private bool CheckNetwork()
        {
            if (Toolbox.IsNetworkAvailable())
            {
                return true;
            }
            new NoInternetConnectionDialog();
            return false;
        }

        /// <summary>
        /// For each city, clones the CityPlayGroup widget and hooks its CityName text so the
        /// ${count} and ${allCount} placeholders become the localized name followed by ": part
        /// ${index}". It then hides the arrows, adds the clone to the Ui widget and runs
        /// PlayGroupControlTask on it in intro mode with the given offset. The returned tasks let a
        /// caller wait for the intros; the task for the city whose SafeId is Sydney still runs but
        /// is left out of the list.
        /// </summary>
        private List<Task> ShowCityNamesIntro(List<CityInfo> cityInfos, Vector2 offset = default(Vector2))
        {
            Widget cityPlayGroupImpl = Root["CityPlayGroup"] as Widget;
            List<Task> list = new List<Task>();
            foreach (CityInfo cityInfo in cityInfos)
            {
                Widget cityPlayGroup = cityPlayGroupImpl.DeepCloneFast().AsWidget;
                ((IText)cityPlayGroup["CityName"]).OverflowMode = TextOverflowMode.Minify;
                ((IText)cityPlayGroup["CityName"]).TextProcessor += delegate (ref string s, Widget w)
                {
                    string value = cityInfo.GetLocalizedName() + ": part ${index}";
                    string value2 = cityInfo.GetLocalizedName() + ": part ${index}";
                    s = s.Replace("${count}", value).Replace("${allCount}", value2);
                };
                cityPlayGroup["CityPlay"].RunAnimation("CityName");
                cityPlayGroup["ArrowsGroup"].Visible = false;
                cityPlayGroup.AddToNode(Root["Ui"] as Widget);
                Task task = Root.Tasks.Add(PlayGroupControlTask(cityPlayGroup, cityInfo, intro: true, offset));
                if (cityInfo.SafeId != "Sydney")
                {
                    list.Add(task);
                }
            }
            return list;
        }

        /// <summary>
        /// Runs the bundle check for the city and passes UseTravel as its callback.
        /// </summary>
        private void GotoTravelClicked(CityInfo cityInfo)
        {
            SpendVouchersDialog.CheckBundleBeforeUnlockingTheCity(cityInfo.City, delegate
            {
                UseTravel(cityInfo);
            });
        }

        /// <summary>
        /// Unlocks the city for seven days from the server's current time, resets
        /// UnlockTimeoutHandled for the new period, and reports the trip to progress. Pins and the
        /// city slot are rebuilt before the popup is shown as just unlocked. One universal ticket
        /// is then taken and application data is saved.
        /// </summary>
        private void UseTravel(CityInfo cityInfo)
        {
            CityData cityData = cityInfo.City.Data(The.Progress);
            cityData.UnlockedUntil = TimeServer.GetTime().AddDays(7.0);
            cityData.UnlockTimeoutHandled = false;
            The.Progress.OnTravel(cityInfo.City);
            SetupPins();
            SetupCitySlot(cityInfo);
            Root.Tasks.Add(ShowCityInfoPopup(cityInfo, unlockedJustNow: true));
            The.Progress.UniversalTicketCount--;
            The.ApplicationData.Save();
        }
    }
}
