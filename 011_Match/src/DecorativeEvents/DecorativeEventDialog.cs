/*
 * Holds the spot logic of the decorative event dialog. `SetupSpots` builds one list of `Spot`
 * objects per stage threshold. `TraverseScreenTask` reveals a stage's spot buttons while panning
 * the camera across them. Selecting a spot checks its cost, focuses the camera, hides the other
 * buttons and opens the choice buttons; deselecting undoes this. `selectedSpot` is the shared
 * state: `SelectSpot` sets it, `ResetSelectionParameters` clears it, and the reveal loop, the
 * click animations and orientation handling all check it. Tagged tasks on `Root.Tasks` keep at
 * most one select, spot-click animation or move-to-spot task running at a time. `redecorating`
 * switches the handling from the current stage's buttons to the built spots' buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch;
using Match.Tutorial;

namespace Match.DecorativeEvents
{
    public partial class DecorativeEvent : Event
    {
        public partial class DecorativeEventDialog : AsyncDialog
        {
            /// <summary>
            /// Tags used to find running tasks of each kind on Root.Tasks, so a second one is not
            /// started while one is running.
            /// </summary>
            private static readonly object MoveToSpotTaskTag = new object();
            public static readonly object SelectSpotTaskTag = new object();
            protected static readonly object spotClickAnimationTaskTag = new object();
            private static readonly object purchaseCascadeTaskTag = new object();

            /// <summary>
            /// Checks only one axis: X in portrait and Y in landscape, the axis the stage reveal
            /// pans along. Padding shrinks the view inward on that axis.
            /// </summary>
            private bool IsWidgetInsideView(Widget w, bool isPortrait, Thickness? padding = null)
            {
                var viewPadding = padding ?? Thickness.Zero;
                var aabb = w.CalcAABBInSpaceOf(Root["Main"]);
                if (isPortrait)
                {
                    return aabb.AX >= Camera.ViewMins.X + viewPadding.Left && aabb.BX <= Camera.ViewMaxs.X - viewPadding.Right;
                }
                return aabb.AY >= Camera.ViewMins.Y + viewPadding.Top && aabb.BY <= Camera.ViewMaxs.Y - viewPadding.Bottom;
            }
            
            /// <summary>
            /// Reveals the spots of a stage one at a time as the camera pans across them. It stops
            /// early if a spot gets selected mid-reveal.
            /// </summary>
            public IEnumerator<object> TraverseScreenTask(int stage)
            {
                bool isPortrait = The.Application.IsPortraitOrientation;
                // With 4 thresholds, stages run 0 to 3 and only stage 3 counts as last, which
                // picks the "LastShow" animation and the final zoom below.
                bool isLastStage = stage == Event.GetThresholds(Progress).Count - 1;
                // These values are percentages of the camera view;
                // GetInitialCameraPositionForStageAnimation turns them into view units.
                Thickness hardcodePadding = new Thickness(10, 10, 10, 10);
                // Orientation stays locked for the whole reveal and is unlocked both at the end
                // and on the early-exit path.
                Toolbox.LockOrientation();
                // Sorting along the pan axis puts the first spots the camera reaches at the front,
                // which the in-view loop below relies on.
                var spots = Spots[stage]
                    .OrderBy(b =>
                    {
                        return isPortrait ? b.Button.Position.X : b.Button.Position.Y;
                    })
                    .ToList();
                var (initialCameraPos, padding) = GetInitialCameraPositionForStageAnimation(spots, isPortrait, hardcodePadding);
                Camera.ZoomAndFlyTo(initialCameraPos, Camera.MapScaleMax, true, false, true, false, true, 50);
                yield return Camera.WaitForCameraFlyingToViewTarget();

                // Waits half a second at the start position before the reveal begins.
                yield return 0.5f;

                var lastSpot = spots.Last();
                var targetCameraPos = lastSpot.Button.CalcPositionInSpaceOf(Root["Main"]);
                // On the last stage the camera zooms onto the last spot's focus target.
                if(isLastStage)
                {
                    var t = lastSpot.GetFocusTarget();
                    var scaleFactor = CalcScaleFactor(t);
                    var cameraPosition = Camera.CalcViewPosForWidget(t);
                    Camera.ZoomAndFlyTo(cameraPosition, scaleFactor, true, false, true, false, true, 50);
                }

                bool finished = false;
                float progress = 0;
                // A speed of 0.5 means progress reaches 1 after about 2 seconds of movement;
                // reveals are spaced 0.5 seconds apart.
                float speed = 0.5f;
                float delayBetweenAnimations = 0.5f;
                float delayTimer = 0f;
                bool firstSpot = true;
                bool disableMove = false;
                List<Widget> buttonsToShow = new List<Widget>();

                // The loop runs until the pan has finished and every queued button has been
                // revealed.
                while (!finished || buttonsToShow.Any())
                {
                    // If the player selects a spot mid-reveal, the stage buttons are hidden and
                    // the reveal is abandoned. Orientation is unlocked on this path, because
                    // UnlockOrientation at the end is never reached.
                    if (selectedSpot != null)
                    {
                        Toolbox.UnlockOrientation();
                        Root.Tasks.Add(HideSpotButtonsForStage());
                        yield return Task.WaitWhile(() => selectedSpot != null);
                        yield break;
                    }

                    delayTimer -= Task.Current.Delta;
                    // Moves every spot now in view into the reveal queue. Because the list is
                    // sorted, it stops at the first spot still outside the view.
                    while (spots.Any() && IsWidgetInsideView(spots.First().Button, isPortrait, padding))
                    {
                        buttonsToShow.Add(spots.First().Button);
                        spots.RemoveAt(0);
                    }

                    // At most one button is revealed each time the delay timer runs out.
                    if (delayTimer <= 0)
                    {
                        if (buttonsToShow.Any())
                        {
                            delayTimer = delayBetweenAnimations;
                            var spotButton = buttonsToShow.First();
                            spotButton.Visible = true;
                            spotButton.RunAnimation(isLastStage ? "LastShow" : "Show");
                            buttonsToShow.RemoveAt(0);
                        }
                        // After the first expiry, the camera holds still until the timer runs out
                        // again, so the first reveal plays before panning starts.
                        if (firstSpot)
                        {
                            firstSpot = false;
                            disableMove = true;
                        }
                        else
                        {
                            disableMove = false;
                        }
                    }
                    if (disableMove)
                    {
                        yield return null;
                        continue;
                    }

                    // Progress is the pan fraction between the start and target positions. For
                    // example, after 1 second of movement it is 0.5, which is halfway.
                    progress += Task.Current.Delta * speed;
                    if (progress > 1)
                    {
                        progress = 1;
                        finished = true;
                    }
                    // The camera only pans while spots are still waiting to come into view, and
                    // only along one axis: X in portrait, Y in landscape.
                    if(spots.Any())
                    {
                        float x = Mathf.Lerp(progress, initialCameraPos.X, targetCameraPos.X);
                        float y = Mathf.Lerp(progress, initialCameraPos.Y, targetCameraPos.Y);
                        Camera.ZoomAndFlyTo(new Vector2(isPortrait ? x : initialCameraPos.X, isPortrait ? initialCameraPos.Y : y), Camera.ViewScale, false, true, true, false, true);
                    }
                    yield return null;
                }

                // Spots that never came into view during the pan are shown all at once at the end.
                if (spots.Any())
                {
                    spots.ForEach(s =>
                    {
                        s.Button.Visible = true;
                        s.Button.RunAnimation(isLastStage ? "LastShow" : "Show");
                    });
                }
                Toolbox.UnlockOrientation();
            }

            /// <summary>
            /// Picks where the stage reveal starts and converts the percentage padding into view
            /// units.
            /// </summary>
            private (Vector2 initialCameraPos, Thickness padding) GetInitialCameraPositionForStageAnimation(List<Spot> spotButtons, bool isPortrait, Thickness padding)
            {
                var firstButton = spotButtons.First().Button;
                var lastButton = spotButtons.Last().Button;
                var firstPoint = firstButton.CalcPositionInSpaceOf(Root["Main"]);

                // The first and last buttons are briefly scaled to their size at maximum zoom so
                // their extents can be measured, then restored.
                float cameraScale = (Camera.MapScaleMax * Spot.AspectRatio) / Spot.ButtonScaleMultiplier;
                var firstButtonScale = firstButton.Scale;
                firstButton.Scale = new Vector2(cameraScale, cameraScale);
                lastButton.Scale = new Vector2(cameraScale, cameraScale);
                var firstAxisPoint = firstButton.CalcAABBInSpaceOf(Root["Main"]).A;
                var lastAxisPoint = lastButton.CalcAABBInSpaceOf(Root["Main"]).B;
                firstButton.Scale = firstButtonScale;
                lastButton.Scale = firstButtonScale;

                // Distance between the outer edges of the first and last buttons along the pan
                // axis.
                float distance = isPortrait ? lastAxisPoint.X - firstAxisPoint.X : lastAxisPoint.Y - firstAxisPoint.Y;

                Camera.CalculateViewMinMax(Camera.MapScaleMax, (firstAxisPoint + lastAxisPoint) / 2, out var cameraViewMin, out var cameraViewMax);
                float camWidth = cameraViewMax.X - cameraViewMin.X;
                float camHeight = cameraViewMax.Y - cameraViewMin.Y;
                // For example, a camera width of 800 and a Left value of 10 give a left padding of
                // 80.
                padding = new Thickness(camWidth * padding.Left / 100, camWidth * padding.Right / 100, camHeight * padding.Top / 100, camHeight * padding.Bottom / 100);
                // A single spot needs no pan, so the camera just centres on it.
                if (spotButtons.Count == 1)
                {
                    return (firstPoint, padding); // focus on single point
                }

                var newPadding = new Rectangle() { AX = cameraViewMin.X + padding.Left, BX = cameraViewMax.X - padding.Right, AY = cameraViewMax.Y - padding.Bottom, BY = cameraViewMin.Y + padding.Top };
                // If the padded view is wider than the spots' span, both ends fit at once and the
                // camera centres between them; otherwise it starts near the first spot, offset by
                // about half the view.
                if((isPortrait ? newPadding.BX - newPadding.AX : newPadding.AY - newPadding.BY) > distance)
                {
                    // This is the sum of the two edges; it is halved below to get the midpoint.
                    var middlePoint = isPortrait ? lastAxisPoint.X + firstAxisPoint.X : lastAxisPoint.Y + firstAxisPoint.Y;
                    return ((isPortrait ? 
                        (new Vector2(middlePoint/ 2, Root["Map"].Size.Y / 2)):
                        (new Vector2(Root["Map"].Size.X / 2, middlePoint / 2))), padding); // focus on both points. as result there will be middle point between last two spots
                }
                else
                {
                    var offsetFromMiddletPoint = isPortrait ? 
                        new Vector2(Root.Size.X * Camera.MapScaleMax / 2 - padding.Left * 2, Root["Map"].Size.Y / 2)
                        :
                        new Vector2(Root["Map"].Size.X / 2, Root.Size.Y * Camera.MapScaleMax / 2 - padding.Top * 2);
                    return ((firstAxisPoint + offsetFromMiddletPoint), padding);// focus on first point + offset
                }
            }

            protected void SetupChoiceButtons()
            {
                // Choosing an option changes the type of the selected spot and closes the choosing
                // tutorial if one is open.
                ui.ChoiceButtons.ChoiceButtonClicked = ind =>
                {
                    selectedSpot?.UpdateType(ind);
                    tutorialFlow?.TryCloseChoosingTutorial();
                };

                ui.ChoiceButtons.CloseBtnClicked = () =>
                {
                    // Close is ignored while the choice buttons cannot be clicked.
                    if (ui.CanClickChoiceButtons)
                    {
                        Root.Tasks.Add(ui.Show(false));
                        TryDeselectSpot();
                        tutorialFlow?.TryCloseChoosingTutorial();
                    }
                };

                ui.ChoiceButtons.OkBtnClicked = () =>
                {
                    if (selectedSpot != null)
                    {
                        ApplyChanges();
                    }
                };
            }

            protected void SetupSpotHelper()
            {
                if (ui.SpotHelper == null)
                    return;
                ui.SpotHelper.OnHelperClicked += () =>
                {
                    // Ignores the helper click while a camera move to a spot is already running.
                    if (!Root.Tasks.AnyTagged(MoveToSpotTaskTag))
                        Root.Tasks.Add(MoveCameraToShowSpotButtonTask(), MoveToSpotTaskTag);
                };
            }

            protected virtual void SetupSpots()
            {
                var stage = 0;
                // Builds one Spot list per threshold stage; each spot gets its stage index, its
                // index within the stage and that stage's entry at that index.
                foreach (var stageProgress in Event.GetThresholds(Progress))
                {
                    var spots = new List<Spot>();
                    for (var i = 0; i < stageProgress.Count; i++)
                    {
                        var spot = new Spot(stage, i, stageProgress[i]).With(s =>
                        {
                            s.Dialog = this;
                            s.StageProgress = StageProgress;
                            s.SpotButtonClicked = () => { TrySelectSpot(s); };
                            s.VisualClicked = () => TryRunSpotClickAnimation(s);
                        });
                        // Each spot follows camera zoom changes through ScaleUpdated.
                        Camera.ScaleUpdated += spot.OnCameraScaleUpdated;
                        spots.Add(spot);
                    }
                    Spots.Add(spots);

                    stage++;
                }
                RunEnoughResourcesAnimationOnSpots();
            }

            public void ResetDragging()
            {
                Camera.ResetDragging();
            }

            public void LockDragging()
            {
                Camera.LockDragging();
            }

            public void UnlockDragging()
            {
                Camera.UnlockDragging();
            }


            /// <summary>
            /// Returns the larger of the widget's width and height ratios to the world size. For
            /// example, a 300×200 box in a 1000×1000 world gives 0.3.
            /// </summary>
            private float CalcScaleFactor(Widget w)
            {
                var worldScale = The.World.Size;
                var r = w.CalcAABBInSpaceOf(Root["Main"]);
                var scaleX = r.Width / worldScale.X;
                var scaleY = r.Height / worldScale.Y;

                var scaleFactor = scaleY;
                if (scaleX > scaleY)
                    scaleFactor = scaleX;
                return scaleFactor;
            }

            protected virtual int GetSpotType(Spot spot)
            {
                return Progress.StageProgress[spot.Stage][spot.Num];
            }

            protected void TryRunSpotClickAnimation(Spot spot)
            {
                // A click animation is refused while a spot is selected, while redecorating, while
                // a select or click-animation task is running, or while the camera is moving.
                if (selectedSpot != null ||
                    redecorating ||
                    Root.Tasks.AnyTagged(SelectSpotTaskTag) ||
                    Root.Tasks.AnyTagged(spotClickAnimationTaskTag) ||
                    Camera.IsChanging)
                    return;
                Root.Tasks.Add(SpotClickAnimationTask, spotClickAnimationTaskTag);

                IEnumerator<object> SpotClickAnimationTask()
                {
                    // The animation name comes from the spot type plus one, so type 0 uses
                    // "Dec1Ani". The task waits only while the "Click" marker is playing.
                    if (spot.Visual["Decs"].Animations.TryFind("Dec" + (spot.Type + 1) + "Ani", out var ani))
                    {
                        if (ani.IsRunning) yield break;
                        if (ani.TryRun("Click"))
                            yield return Task.WaitWhile(() => ani.IsRunning && ani.RunningMarkerId == "Click");
                    }
                }
            }

            protected void DisableSpotClickAnimations()
            {
                foreach (var list in Spots)
                {
                    foreach (var spot in list)
                    {
                        spot.DisableClickOnVisual();
                    }
                }
            }

            protected void EnableSpotClickAnimations()
            {
                foreach (var list in Spots)
                {
                    foreach (var spot in list)
                    {
                        // Only built spots get their click animation back.
                        if (spot.IsBuilt)
                        {
                            spot.EnableClickOnVisual();
                        }
                    }
                }
            }

            internal void TrySelectSpot(Spot spotToSelect)
            {
                // Outside redecorating, only spots of the current stage can be selected; while
                // redecorating, only built ones. Only one selection or select task can exist at a
                // time.
                if (selectedSpot != null ||
                    (!redecorating && Stage != spotToSelect.Stage) ||
                    (redecorating && !spotToSelect.IsBuilt) ||
                    Root.Tasks.AnyTagged(SelectSpotTaskTag))
                    return;
                Root.Tasks.Add(SelectSpot(spotToSelect), SelectSpotTaskTag);
            }

            protected IEnumerator<object> SelectSpot(Spot spotToSelect)
            {
                if (!AllowSpotSelection)
                {
                    yield break;
                }

                // The locker created here is disposed on both exit paths below.
                var locker = new LockingFrame(Root, nameof(SelectSpot), 841);
                yield return 0.15f;

                ResetDragging();
                LockDragging();
                // An unbuilt spot that costs more than the current balance plays the
                // insufficient-resources animation on the spot and on the badge, then offers the
                // infographics dialog instead of selecting.
                if (!spotToSelect.IsBuilt && Event.GetSpotCost(Progress, spotToSelect.Stage, spotToSelect.Num) > Event.GetCurrentBalance(Progress))
                {
                    Camera.UnlockDragging();

                    spotToSelect.Button["ValueGroup"].RunAnimation("InsufficientRes");
                    yield return Root["Badge/ValueGroup"].RunAnimation("InsufficientRes", "InsufficientRes");

                    // The callback disposes the locker early and nulls it, so the next line does
                    // not dispose it a second time.
                    yield return ui.TryShowInfographicsDialog(() => { locker.Dispose(); locker = null; });
                    locker?.Dispose();
                    yield break;
                }

                DisableSpotClickAnimations();
                FocusOnSpot(spotToSelect);
                // Setting selectedSpot also blocks other selections and click animations and ends
                // any running stage reveal.
                selectedSpot = spotToSelect;
                yield return Camera.WaitForCameraFlyingToViewTarget();
                yield return spotToSelect.Button;
                // While redecorating, the built buttons are hidden; otherwise the current stage's
                // buttons are.
                yield return redecorating ? HideBuiltSpotButtons() : HideSpotButtonsForStage();
                Root.Tasks.Add(ui.Hide());
                yield return 0.1f;
                var showChoiceButtonsTask = Root.Tasks.Add(ui.ShowChoiceButtons(selectedSpot));
                selectedSpot.TryShowVisual();
                // The locker is released only once the choice buttons have finished appearing.
                yield return Task.WaitWhile(() => !showChoiceButtonsTask.Completed);
                locker.Dispose();
            }

            public void FocusOnSpot(Spot spot, bool immediately = false, bool scaleMax = false)
            {
                var t = spot.GetFocusTarget();
                var scaleFactor = CalcScaleFactor(t);
                // scaleMax uses the map's maximum zoom instead of the scale fitted to the target.
                Camera.ZoomAndFlyTo(t, scaleMax ? Camera.MapScaleMax : scaleFactor, immediately, false, true);
            }

            private IEnumerator<object> HideSpotButtonsForStage()
            {
                var tasks = new List<Task>(Spots[Stage].Count);
                foreach (var spot in Spots[Stage])
                {
                    tasks.Add(Root.Tasks.Add(spot.TryHideButton()));
                }
                yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
            }

            private IEnumerator<object> ShowSpotButtonsForStage()
            {
                var tasks = new List<Task>(Spots[Stage].Count);
                StopEnoughResourcesAnimationOnSpots();
                List<Spot> shownSpots = new List<Spot>();
                foreach (var spot in Spots[Stage])
                {
                    // Only spots with no recorded type in StageProgress get their buttons back.
                    if (!StageProgress.TryGetValue(spot.Stage, out var stageSpotTypes) || !stageSpotTypes.ContainsKey(spot.Num))
                    {
                        // On-screen buttons are animated one after another 0.15 seconds apart;
                        // off-screen ones are shown at once.
                        if (spot.IsButtonOnScreen(false))
                            shownSpots.Add(spot);
                        else
                            spot.TryShowButtonImmediately();
                    }
                }                

                foreach(var spot in shownSpots)
                {
                    tasks.Add(Root.Tasks.Add(spot.TryShowButton()));
                    yield return 0.15f;
                }
                yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));

                // The enough-resources animation is restarted except in the completed-event
                // dialog.
                if (!(this is CompletedDecorativeEventDialog))
                    RunEnoughResourcesAnimationOnSpots();
            }

            private IEnumerator<object> HideBuiltSpotButtons()
            {
                var tasks = new List<Task>();
                foreach (var stageSpot in Spots)
                {
                    foreach (var spot in stageSpot)
                    {
                        if (spot.IsBuilt)
                        {
                            tasks.Add(Root.Tasks.Add(spot.TryHideButton()));
                        }
                    }
                }
                yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
            }

            private IEnumerator<object> ShowBuiltSpotButtons()
            {
                var tasks = new List<Task>();
                foreach (var stageSpot in Spots)
                {
                    foreach (var spot in stageSpot)
                    {
                        if (!spot.IsBuilt)
                            continue;

                        // Built buttons come back in redecoration style, with the value counter
                        // hidden.
                        tasks.Add(Root.Tasks.Add(spot.TryShowButton(true)));
                        spot.HideValueGroup();
                        spot.Button["Icon"].RunAnimation("CounterOff");
                        spot.Button["SpotBase"].RunAnimation("Redecor");
                    }
                }
                yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
            }

            private void TryDeselectSpot()
            {
                // With nothing selected, deselecting only unlocks camera dragging.
                if (selectedSpot == null)
                {
                    Camera.UnlockDragging();
                    return;
                }
                selectedSpot?.RevertChanges();
                Root.Tasks.Add(ui.HideChoiceButtons);
                // The current redecorating value decides which buttons come back once the camera
                // settles.
                Root.Tasks.Add(WaitCameraAndShowSpotsAndUnlockDraggingTask(redecorating));
                EnableSpotClickAnimations();
                ResetSelectionParameters();
            }

            private IEnumerator<object> WaitCameraAndShowSpotsAndUnlockDraggingTask(bool redecorating)
            {
                yield return Camera.WaitForCameraFlyingToViewTarget();
                Camera.UnlockDragging();
                yield return redecorating ? ShowBuiltSpotButtons() : ShowSpotButtonsForStage();
            }

            private void ResetSelectionParameters()
            {
                selectedSpot = null;
            }

            /// <summary>
            /// Closing shows the hidden map and restarts the stored music if one is set, then
            /// reports whether the event progress is completed.
            /// </summary>
            public override void Close()
            {
                if (map != null)
                {
                    map.ShowHiddenMap();
                }
                if (!music.IsNullOrWhiteSpace())
                {
                    The.SoundManager.PlayMusic(music, true, 1f, 0.5f);
                }
                base.Close();
                Closed?.Invoke(Progress.IsCompleted);
            }

            protected override void OnOrientationChanged()
            {
                base.OnOrientationChanged();
                Spot.OnOrientationChanged();
                // After a rotation, the camera jumps straight back onto the selected spot. Without
                // a selection, it refocuses only when a tutorial scene dialog is on top.
                if (selectedSpot != null)
                {
                    FocusOnSpot(selectedSpot, true);
                    return;
                }
                if (Dialog.Top is TutorialSceneDialog)
                {
                    Camera.FocusOnCurrentTarget();
                }
            }

            /// <summary>
            /// Notch adjustment is turned off in both orientations; home-bar handling below is
            /// turned off too.
            /// </summary>
            protected override bool NeedToAdjustForNotch(bool portrait)
            {
                return false;
            }

            protected override bool NeedToConsiderHomeBar(bool portrait)
            {
                return false;
            }
        }
    }
}
