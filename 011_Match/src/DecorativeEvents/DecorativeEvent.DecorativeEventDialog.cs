/*
 * Drives the decorative event's map dialog. InitializeTask builds the camera, UI, controls and
 * tutorial flow, and the player then selects a spot. ApplyChanges either changes the type of an
 * already built spot, or spends event resources to build a new one, saves progress and starts
 * PurchaseCascadeTask. That cascade animates the progress bar, then runs CompleteEventTask
 * (rewards, archiving, closing), moves the camera to the next stage, or shows the buttons again on
 * the same stage. Nested helpers provide overlay show/hide animations, a helper button for the
 * cheapest unbuilt spot that is off screen, the game-screen counter icon, and a dev-build check of
 * scene spot buttons against configured thresholds.
 */
using Match.Tutorial;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lime;
using static Match.Resources;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.DecorativeEvents
{
    public partial class DecorativeEvent : Event, IClaimRewardsEvent
    {
        public partial class UIWidget : IUIElement
        {
            public Animation Show(bool immediately) => RunUIAnimation(UIAnimation.Show.Value, immediately);
            public Animation Hide(bool immediately) => RunUIAnimation(UIAnimation.Hide.Value, immediately);

            /// <summary>
            /// Returns null when the requested animation is already current on root, so repeated
            /// Show or Hide calls don't restart it. Callers that wait on the result must accept
            /// null.
            /// </summary>
            private Animation RunUIAnimation(UIAnimation uiAnimation, bool immediately)
            {
                if (uiAnimation.IsCurrentAnimation(root))
                {
                    return null;
                }

                // immediately picks the ImmediateAnimation variant, otherwise the normal
                // Animation. The returned Animation lets callers yield on it.
                return root.RunAnimation(immediately ? uiAnimation.ImmediateAnimation : uiAnimation.Animation);
            }
        }

        /// <summary>
        /// Helper button that appears when the dialog has an unbuilt spot whose button is off
        /// screen. It shows that spot's icon and raises OnHelperClicked when tapped. The isShown
        /// flag makes repeated Show or Hide calls return null.
        /// </summary>
        public class UISpotHelper : IUIElement
        {
            /// <summary>
            /// True only while the dialog is shown, the camera is not flying, and TryGetHiddenSpot
            /// finds an unbuilt spot with no unbuilt button on screen.
            /// </summary>
            public bool isAvailable => dialog.IsShown && !dialog.Camera.IsFlyingToViewTarget && dialog.TryGetHiddenSpot(out _);
            public event Action OnHelperClicked;

            private readonly Widget root;
            private readonly Button spotButton;
            private readonly Widget icon;
            private DecorativeEventDialog dialog;
            private bool isShown;

            public UISpotHelper(Widget spotHelperGroup, DecorativeEventDialog dialog)
            {
                this.dialog = dialog;
                root = spotHelperGroup;
                spotButton = spotHelperGroup["SpotHelperButton"] as Button;
                icon = spotHelperGroup["DecIcon"];
                // The click is forwarded through the event, so subscribers added after
                // construction still receive it.
                spotButton.Clicked += () => OnHelperClicked?.Invoke();
            }

            public Animation Show(bool immediately)
            {
                // Returns null when the helper is already shown or no hidden spot exists. The spot
                // found here supplies the icon.
                if (isShown || !dialog.TryGetHiddenSpot(out Spot spot))
                {
                    return null;
                }
                isShown = true;
                var anim = UIAnimation.Show.Value;
                // Copies the sprite from the target spot's own DecIcon, so the helper shows which
                // decoration it leads to.
                icon.Sprite = spot.Button["DecIcon"].Sprite;
                var isRunning = root.DefaultAnimation.IsRunning;
                // The running state read before the switch is passed as shouldResetTime. The
                // returned DefaultAnimation is what callers wait on.
                root.SwitchAnimation(immediately ? anim.ImmediateAnimation : anim.Animation, shouldResetTime: isRunning);
                return root.DefaultAnimation;
            }

            public Animation Hide(bool immediately)
            {
                // Mirrors Show: returns null if not shown, otherwise clears isShown so that a
                // later Show can run again.
                if (!isShown)
                {
                    return null;
                }
                isShown = false;
                var anim = UIAnimation.Hide.Value;
                var isRunning = root.DefaultAnimation.IsRunning;
                root.SwitchAnimation(immediately ? anim.ImmediateAnimation : anim.Animation, shouldResetTime: isRunning);
                return root.DefaultAnimation;
            }
        }

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        public class DecorativeEventGameScreenIcon : GameScreenEventIcon<DecorativeEvent>
        {
            public DecorativeEventGameScreenIcon(DecorativeEvent @event)
                : base(@event)
            {
            }

            /// <summary>
            /// Switches Goals to its decorative-event pose and loads the icon scene for the current
            /// event's folder into an emptied container. It then starts the idle loop, shows the
            /// multiplier if one is active at server time, and sets the counter to zero.
            /// </summary>
            protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
            {
                root["Goals"].RunAnimation("DecorativeEvent");
                root.RunAnimation("Shown");
                var path = DecorativeEvent.GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress);
                var container = root["DecorativeEvent"];
                // Clearing the nodes before setting ContentsPath keeps scenes from an earlier load
                // from piling up if the icon is initialized again.
                container.Nodes.Clear();
                container.ContentsPath = path + "/GameScreenIcon";
                container.LoadExternalScenes();
                container.RunAnimation("Idle", "GhostAnim");
                if (The.EventManager.DecorativeEvent.IsMultiplierActive(TimeServer.GetTime()))
                {
                    container.RunAnimation("Mult", "MultVisible");
                }

                Update(0);
            }
            /// <summary>
            /// Writes the count as plain text; for example, 12 becomes "12".
            /// </summary>
            public override void Update(int count) => Root["LikeCounter"].Text = count.ToString();

            public override void OnOrientationChanged(bool isVertical)
            {
                base.OnOrientationChanged(isVertical);
                // Repositions the multiplier only when it is active. Portrait uses the
                // MultPortrait animation and landscape uses Mult, both at the MultVisible marker.
                if (The.EventManager.DecorativeEvent.IsMultiplierActive(TimeServer.GetTime()))
                {
                    Widget container = Root["DecorativeEvent"];
                    if (The.Application.IsPortraitOrientation)
                    {
                        container.RunAnimation("MultPortrait", "MultVisible");
                    }
                    else
                    {
                        container.RunAnimation("Mult", "MultVisible");
                    }
                }
            }

            /// <summary>
            /// Shown only for a payload with SoIndex -1 and Tier 2 or lower, so tier 3 and above
            /// hide it, and only while the event reports it is active on the game screen.
            /// </summary>
            public override bool ShouldBeShown(GameScreenPayload levelPayload) =>
                levelPayload.SoIndex == -1 &&
                levelPayload.Tier <= 2 &&
                @event.IsActiveOnGameScreen();
        }

        /// <summary>
        /// Returned by CheckSpots when every configured stage has a matching button count. Message
        /// is null because there is nothing to report.
        /// </summary>
        private class ValidDecorativeEventSpotValidationResult : IDecorativeEventSpotValidationResult
        {
            public bool IsValid => true;
            public string Message => null;
        }

        /// <summary>
        /// Validation result that means that there is not such stage.
        /// </summary>
        private class NoSuchStageDecorativeEventSpotValidationResult : IDecorativeEventSpotValidationResult
        {
            public bool IsValid => false;
            public string Message => message;

            /// <summary>
            /// Holds the format template until the constructor replaces it with the formatted text.
            /// </summary>
            private string message = "No such stage found: {0}";

            public NoSuchStageDecorativeEventSpotValidationResult(int stageNum)
            {
                // For stage 7, GetConfigLineBasedOnStageNum returns an empty string, so no
                // config-line hint is appended. Stages 1 to 6 get a hint.
                message = message.Format(stageNum);
                var threholdsConfigLine = DecorativeEventSpotValidator.GetConfigLineBasedOnStageNum(stageNum);
                if (!string.IsNullOrEmpty(threholdsConfigLine))
                {
                    message += $"\nCheck {threholdsConfigLine} config line";
                }
            }
        }
        
        
        /// <summary>
        /// Validation result that means that assets are invalid in this stage.
        /// </summary>
        private class InvalidAmountOfSpotsFotStageSpotValidationResult : IDecorativeEventSpotValidationResult
        {
            public bool IsValid => false;
            public string Message => message;

            /// <summary>
            /// Example: stage 2 with 3 buttons but 4 thresholds gives "Invalid amount of spots are
            /// introduced for stage 2, (found 3, expected 4)" plus a hint naming
            /// DecorativeEventThresholds2Stage.
            /// </summary>
            private string message = "Invalid amount of spots are introduced for stage {0}, (found {1}, expected {2})";

            public InvalidAmountOfSpotsFotStageSpotValidationResult(int stageNum, int spotsCount, int spotsCountExpected)
            {
                message = message.Format(stageNum, spotsCount, spotsCountExpected);

                var threholdsConfigLine = DecorativeEventSpotValidator.GetConfigLineBasedOnStageNum(stageNum);
                if (!string.IsNullOrEmpty(threholdsConfigLine))
                {
                    message += $"\nCheck {threholdsConfigLine} config line";
                }
            }
        }

        /// <summary>
        /// Validates spots
        /// </summary>
        private class DecorativeEventSpotValidator
        {
            /// <summary>
            /// Maps stages 1 to 6 to their thresholds config line names. Any other number gives an
            /// empty string, which both result classes treat as no hint.
            /// </summary>
            public static string GetConfigLineBasedOnStageNum(int stageNum) => stageNum switch
            {
                1 => "DecorativeEventThresholds1Stage",
                2 => "DecorativeEventThresholds2Stage",
                3 => "DecorativeEventThresholds3Stage",
                4 => "DecorativeEventThresholds4Stage",
                5 => "DecorativeEventThresholds5Stage",
                6 => "DecorativeEventThresholds6Stage",
                _ => string.Empty
            };

            /// <summary>
            /// Maps each stage number to the count of spot buttons found for that stage in the
            /// scene.
            /// </summary>
            private Dictionary<int, int> spots = new Dictionary<int, int>();

            public DecorativeEventSpotValidator(Widget spotContainer)
            {
                foreach (var c in spotContainer.Nodes)
                {
                    // For Button_3-8, splitting on '_' gives "3-8" and splitting that on '-' gives
                    // "3", so stage 3 is counted. An id without these separators, or with a
                    // non-numeric stage part, makes the indexing or int.Parse throw.
                    if (c.Id.StartsWith("Button"))
                    {
                        //Button_3-8
                        var stage = int.Parse(c.Id.Split('_')[1].Split('-')[0]);
                        
                        // The first button of a stage starts its count at 1, and each later one
                        // increments it.
                        if (!spots.TryGetValue(stage, out var cnt))
                        {
                            spots.Add(stage, 1);
                        }
                        else
                        {
                            spots[stage] = ++cnt;
                        }
                    }
                }
            }

            /// <summary>
            /// spotsToCheck holds one list per stage in order, with index 0 for stage 1, and each
            /// list's length is the expected button count. Stages are checked from 1 upward and the
            /// first mismatch or missing stage is returned. Scene stages beyond spotsToCheck.Count
            /// are not checked.
            /// </summary>
            public IDecorativeEventSpotValidationResult CheckSpots(List<List<int>> spotsToCheck)
            {
                for (var stage = 1; stage <= spotsToCheck.Count; stage++)
                {
                    if (spots.TryGetValue(stage, out var spotsCount))
                    {
                        var expectedSpotsCount = spotsToCheck[stage - 1].Count;
                        if (spotsCount != expectedSpotsCount)
                        {
                            return new InvalidAmountOfSpotsFotStageSpotValidationResult(stage, spotsCount, expectedSpotsCount);
                        }
                    }
                    else
                    {
                        // A configured stage has no buttons at all in the scene.
                        return new NoSuchStageDecorativeEventSpotValidationResult(stage);
                    }
                }

                return new ValidDecorativeEventSpotValidationResult();
            }
        }
        
        public partial class DecorativeEventDialog : AsyncDialog
        {
            /// <summary>
            /// The spot chosen for building or changing type. IsRedecorationAllowed requires it to
            /// be null.
            /// </summary>
            protected Spot selectedSpot;
            protected string music;
            protected IMapInternals map;
            protected Widget cameraTarget;
            protected UI ui;
            private LockingFrame lockingFrame;
            protected DecorativeEventDialogTutorialFlow tutorialFlow;
            /// <summary>
            /// True from StartRedecorationTask until StopRedecorationTask finishes.
            /// PurchaseCascadeTask reads it to decide whether built or unbuilt buttons are shown
            /// again.
            /// </summary>
            private bool redecorating;
            public Widget SpotButtonsContainer;
            public Widget SpotsContainer;
            public bool AllowSpotSelection = true;
            /// <summary>
            /// Spots grouped by stage and indexed by Stage, so Spots[Stage] is the current stage's
            /// list.
            /// </summary>
            public List<List<Spot>> Spots = new List<List<Spot>>();

            /// <summary>
            /// Debug action: overwrites each recorded spot's type with a Mathf.RandomInt(0, 2)
            /// value, saves, and reruns SetupSpots.
            /// </summary>
            private void RandomizeEventSpotsAndReload()
            {
                // A completed dialog randomizes its archived CompletedProgress; any other dialog
                // randomizes the live Progress.
                foreach (var (_, stageProgress) in this is CompletedDecorativeEventDialog ? this.CompletedProgress.StageProgress : this.Progress.StageProgress)
                {
                    // Iterates over a copied key array, so the dictionary is not enumerated while
                    // its values are written.
                    var keys = stageProgress.Keys.ToArray();
                    foreach (var key in keys)
                    {
                        stageProgress[key] = Mathf.RandomInt(0, 2);
                    }
                }

                The.ApplicationData.Save();
                this.SetupSpots();
            }

            public override void FillDebugMenuItems(RainbowDash.Menu menu)
            {
                menu.Section("Main").Item("Randomize event spots", RandomizeEventSpotsAndReload);
                base.FillDebugMenuItems(menu);
            }

            public Camera Camera { get; protected set; }
            public int Stage { get; private set; }
            public DecorativeEvent Event { get; protected set; }
            public DecorativeEventProgress Progress { get; protected set; }
            public CompletedDecorativeEventProgress CompletedProgress { get; protected set; }
            public event Action<bool> Closed;
            public WidgetInput LocalInput => Root.Input;

            /// <summary>
            /// Virtual so that a subclass can supply a different progress map. SetupSpotsButtons
            /// reads through it.
            /// </summary>
            public virtual Dictionary<int, Dictionary<int, int>> StageProgress => Progress.StageProgress;

            public delegate void SpotPurchasedDelegate(Spot spot);

            /// <summary>
            /// Called with the bought spot at the end of PurchaseCascadeTask. During a stage change
            /// it is called early if a tutorial is running.
            /// </summary>
            public SpotPurchasedDelegate SpotPurchased;

            /// <summary>
            /// Opens a CompletedDecorativeEventDialog for archived progress. onClose is attached to
            /// Closed before loading starts.
            /// </summary>
            public static IEnumerator<object> Show(Widget parentRoot, CompletedDecorativeEventProgress progress, DecorativeEvent @event, Action<bool> onClose = null)
            {
                var dialog = new CompletedDecorativeEventDialog(progress, parentRoot, @event);
                dialog.Closed += onClose;
                yield return dialog.StartLoadingAndShadeShowTask();
            }

            /// <summary>
            /// Opens the dialog for the current event progress. After the load-and-show task
            /// finishes, it passes the instance back through dialogTaskResult when one is given.
            /// </summary>
            public static IEnumerator<object> Show(IMapInternals map, DecorativeEvent @event, TaskResult<DecorativeEventDialog> dialogTaskResult, Action<bool> onClose = null)
            {
                var dialog = new DecorativeEventDialog(The.Progress.DecorativeEventData.CurrentProgress, @event, map);
                dialog.Closed += onClose;
                yield return dialog.StartLoadingAndShadeShowTask();
                if (dialogTaskResult != null)
                {
                    dialogTaskResult.Value = dialog;
                }
            }

            /// <summary>
            /// Subclass constructor: takes a scene path directly and leaves Event, Progress and map
            /// unset here.
            /// </summary>
            protected DecorativeEventDialog(string scenePath) : base(scenePath, "Show", Layer.Dialog, false,
                DataTracking.PurchaseLocation.None) { }

            private DecorativeEventDialog(DecorativeEventProgress progress, DecorativeEvent @event, IMapInternals map) : base(GetEventDialogPath(progress),
                "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
            {
                Event = @event;
                Progress = progress;
                this.map = map;
            }

            /// <summary>
            /// Runs during loading in this order: camera, seen flags, music stop, dev validation,
            /// then UI, controls, tutorial flow and background tasks. The tutorial flow is built
            /// from Camera and ui, so both must exist before it.
            /// </summary>
            protected override IEnumerator<object> InitializeTask()
            {
                Camera = new Camera(Root, Root["Main"], Event.GetMapScaleMin(Progress.EventName));
                Progress.EventDialogSeen = true;
                TutorialType.DecorativeEventCityMapBadge.SetAsShown();
                music = The.SoundManager.StopMusic();

                // Dev builds only. On a validation failure an alert is queued and initialization
                // stops, so no UI, controls or background tasks are created.
                if (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.DevBuild)
                {
                    DecorativeEventSpotValidator validator = new DecorativeEventSpotValidator(Root["SpotButtons"]);
                    var validationResult = validator.CheckSpots(Event.GetThresholds(Event.config));
                    if (!validationResult.IsValid)
                    {
                        Root.Tasks.Add(
                            ShowMessageAndCloseDialogTask(validationResult.Message));
                        yield break;
                    }
                }

                // map is null when the subclass constructor was used, which is why the Shown
                // marker action checks for null.
                var marker = Root.DefaultAnimation.Markers["Shown"];
                marker.CustomAction += () =>
                {
                    map?.HideMap();
                };

                // The third argument is true until the welcome tutorial has been shown.
                ui = new UI(this, UI.UIType.Full, !TutorialType.DecorativeEventWelcome.IsShown());
                ui.StartRedecoration += OnStartRedecoration;
                ui.StopRedecoration += OnStopRedecoration;
                ui.IsRedecorationAllowed += IsRedecorationAllowed;
                SetupControls();
                tutorialFlow = new DecorativeEventDialogTutorialFlow(this, Camera, ui, false);
                // If saved spot progress already meets completion but the event is not yet marked
                // completed, completion runs now.
                if (Event.IsCompletedBySpotProgress(Progress) && !Event.IsCompleted())
                {
                    Root.Tasks.Add(this.CompleteEventTask);
                }

                // Closes the dialog once the event stops being active.
                Root.Tasks.Add(HandleEndOfTimerTask());

                // On showing, this forces one Root update and pushes the current ViewScale to
                // ScaleUpdated subscribers before the camera jumps to a hidden spot.
                Showing += () =>
                {
                    Root.Update(0);
                    Camera.ScaleUpdated.Invoke(Camera.ViewScale);
                    MoveCameraToShowSpotButton();
                };
            }

            /// <summary>
            /// Finds the cheapest unbuilt spot of the current stage, but only if none of the
            /// unbuilt spots' buttons is on screen. It returns false when every spot is built or
            /// one unbuilt button is visible. Example: costs 30, 10 and 20, all off screen, give
            /// the spot costing 10.
            /// </summary>
            public bool TryGetHiddenSpot(out Spot spot)
            {
                // A lazy query that is enumerated up to three times, so each pass reflects the
                // current IsBuilt and on-screen state.
                var spots = Spots[Stage].Where(s => !s.IsBuilt);

                // ReSharper disable once PossibleMultipleEnumeration
                if (!spots.Any() || spots.Any(s => s.IsButtonOnScreen(false)))
                {
                    spot = null;
                    return false;
                }

                // ReSharper disable once PossibleMultipleEnumeration
                spot = spots.OrderBy(s => s.GetCost(Event, Event.CurrentProgress)).First();
                return true;
            }

            /// <summary>
            /// Instant jump at maximum scale, used when the dialog starts showing.
            /// </summary>
            private void MoveCameraToShowSpotButton()
            {
                if (TryGetHiddenSpot(out var spot))
                {
                    Camera.ZoomAndFlyTo(spot.Button, Camera.MapScaleMax, immediately: true);
                }
            }

            /// <summary>
            /// Animated version: flies to the spot's view position, waits until the flight ends,
            /// plays the focus animation and waits 0.2 s.
            /// </summary>
            private IEnumerator<object> MoveCameraToShowSpotButtonTask()
            {
                if (!TryGetHiddenSpot(out var spot))
                {
                    yield break;
                }

                Camera.ZoomAndFlyTo(Camera.CalcViewPosForWidget(spot.Button), Camera.MapScaleMax);
                yield return Task.WaitWhile(() => Camera.IsFlyingToViewTarget);
                spot.Button.RunAnimation("Start", "FocusAnimation");
                yield return 0.2f;
            }

            /// <summary>
            /// Waits for the alert to close before closing this dialog.
            /// </summary>
            private IEnumerator<object> ShowMessageAndCloseDialogTask(string message)
            {
                var messageDialog = new AlertDialog(message);
                yield return messageDialog.WaitTillClosed();
                Close();
            }


            /// <summary>
            /// Checks Event.IsActive each frame and closes once it turns false.
            /// </summary>
            private IEnumerator<object> HandleEndOfTimerTask()
            {
                yield return Task.WaitWhile(() => Event.IsActive());
                Close();
            }
            
            /// <summary>
            /// Redecoration can start only when no spot is selected and no button animation in the
            /// current stage is running.
            /// </summary>
            protected bool IsRedecorationAllowed()
            {
                return selectedSpot == null && Spots[Stage].All(spot => !spot.Button.DefaultAnimation.IsRunning);
            }

            /// <summary>
            /// Returns true in every case, so the back press is treated as handled; the dialog
            /// closes only when ui allows it.
            /// </summary>
            protected override bool HandleAndroidBackButton()
            {
                if (ui.IsClosingAllowed)
                    Close();
                return true;
            }

            /// <summary>
            /// The work runs as a Root task, while the tutorial prompt is tried immediately.
            /// </summary>
            protected void OnStartRedecoration()
            {
                Root.Tasks.Add(this.StartRedecorationTask);
                tutorialFlow.TryShowRedecorateTutorial();
            }

            /// <summary>
            /// Inside a LockingFrame it sets redecorating, swaps the unbuilt stage buttons for
            /// built-spot buttons, then disables click animations. The using block disposes the
            /// frame when the iterator finishes, even across yields.
            /// </summary>
            private IEnumerator<object> StartRedecorationTask()
            {
                using (new LockingFrame(Root))
                {
                    redecorating = true;
                    yield return HideSpotButtonsForStage();
                    yield return ShowBuiltSpotButtons();
                    DisableSpotClickAnimations();
                }
            }

            protected void OnStopRedecoration()
            {
                Root.Tasks.Add(this.StopRedecorationTask);
            }

            /// <summary>
            /// Reverse order: hides the built buttons and shows the stage buttons again, then
            /// clears redecorating and re-enables click animations.
            /// </summary>
            private IEnumerator<object> StopRedecorationTask()
            {
                using (new LockingFrame(Root))
                {
                    yield return HideBuiltSpotButtons();
                    yield return ShowSpotButtonsForStage();
                    redecorating = false;
                    EnableSpotClickAnimations();
                }
            }

            /// <summary>
            /// While SpotButtonsContainer animates, the camera is retargeted at cameraTarget every
            /// frame. MapScaleMax is scaled by the mean of the target's X and Y scale; for example,
            /// scale (0.5, 1.5) gives MapScaleMax × 1.0.
            /// </summary>
            private IEnumerator<object> FollowCamera()
            {
                while (SpotButtonsContainer.DefaultAnimation.IsRunning)
                {
                    Camera.ZoomAndFlyTo(cameraTarget, Camera.MapScaleMax * (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2);
                    yield return null;
                }
            }

            /// <summary>
            /// Resolves the scene widgets, then derives Stage from progress before the spots are
            /// built, so SetupSpotsButtons(Stage) indexes the right list. Virtual so that
            /// subclasses can replace the setup.
            /// </summary>
            protected virtual void SetupControls()
            {
                cameraTarget = Root["Camera"];
                SpotButtonsContainer = Root["Main/SpotButtons"];
                SpotsContainer = Root["Main/Spots"];
                SpotsContainer.TryRunAnimation("Idle");

                Stage = Event.GetStage(Progress);
                SetupSpots();
                SetupSpotsButtons(Stage);
                SetupChoiceButtons();
                SetupSpotHelper();
            }

            public int GetDialogStage() => Stage;

            /// <summary>
            /// Shows buttons only for spots in this stage that have no type recorded in
            /// StageProgress. Spots with a recorded type keep their current button state.
            /// </summary>
            private void SetupSpotsButtons(int currentStage)
            {
                foreach (var spot in Spots[currentStage])
                {
                    if (!StageProgress.TryGetValue(spot.Stage, out var stageProgress) ||
                        !stageProgress.ContainsKey(spot.Num))
                    {
                        spot.Button.Visible = true;
                        spot.Button.RunAnimation("Shown");
                    }
                }
            }

            /// <summary>
            /// Stops the affordability animation on every spot of every stage.
            /// </summary>
            private void StopEnoughResourcesAnimationOnSpots()
            {
                foreach (var stage in Spots)
                {
                    foreach (var spot in stage)
                    {
                        spot.StopEnoughResourcesAnimation();
                    }
                }
            }

            /// <summary>
            /// Checks the balance first, so a known shortfall never calls TrySpendResources. On
            /// either failure it shows ui again and deselects. Example: balance 40 and cost 50 fail
            /// without spending.
            /// </summary>
            private bool TryPurchase()
            {
                var balance = Event.GetCurrentBalance(Progress);
                var cost = selectedSpot.GetCost(Event, Progress);

                if (balance < cost || !Event.TrySpendResources(Progress, cost))
                {
                    Root.Tasks.Add(ui.Show());
                    TryDeselectSpot();
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Returns the stage map only if it already contains the selected spot's number,
            /// otherwise null. Virtual so that a subclass can return a different map.
            /// </summary>
            protected virtual Dictionary<int, int> GetSelectedSpotProgress()
            {
                if (Progress.StageProgress.TryGetValue(selectedSpot.Stage, out var spotProgress) && spotProgress.ContainsKey(selectedSpot.Num))
                {
                    return spotProgress;
                }
                return null;
            }
            
            /// <summary>
            /// The type-change path, only for a selected spot that is already built.
            /// selectedSpot.ApplyChanges runs before the progress lookup, so the spot's own change
            /// is applied even when a missing entry makes this return false.
            /// </summary>
            private bool TryUpdateBuiltSpotType()
            {
                if (selectedSpot == null || !selectedSpot.IsBuilt)
                {
                    return false;
                }
                
                selectedSpot.ApplyChanges();

                var spotProgress = GetSelectedSpotProgress();
                if (spotProgress == null)
                {
                    return false;
                }

                // Overwrites the stored type in place under a key that already exists.
                spotProgress[selectedSpot.Num] = selectedSpot.Type;
                Root.Tasks.Add(this.UpdateSelectedSpotTypeTask);

                selectedSpot?.HideBlinking();
                Root.Tasks.Add(this.ShowBuiltSpotButtons);
                ResetSelectionParameters();
                Root.Tasks.Add(ui.Show());
                TryDeselectSpot();
                return true;
            }

            /// <summary>
            /// The new-build path: records the spot's type under its stage and creates the stage
            /// map on first use. Dictionary.Add throws if this spot number is already recorded.
            /// </summary>
            private void SaveSpotType()
            {
                selectedSpot.ApplyChanges();

                if (!Progress.StageProgress.ContainsKey(selectedSpot.Stage))
                {
                    Progress.StageProgress.Add(selectedSpot.Stage, new Dictionary<int, int>());
                }

                if (Progress.StageProgress.TryGetValue(selectedSpot.Stage, out var stageProgress))
                {
                    stageProgress.Add(selectedSpot.Num, selectedSpot.Type);
                }
            }

            /// <summary>
            /// Runs the animation on spots the current balance can pay for and stops it on the
            /// rest. For example, balance 25 starts it on a spot costing 20 but not on one costing
            /// 30.
            /// </summary>
            private void RunEnoughResourcesAnimationOnSpots()
            {
                var balance = Event.GetCurrentBalance(Progress);
                foreach (var stage in Spots)
                {
                    foreach (var spot in stage)
                    {
                        if (balance < spot.GetCost(Event, Progress))
                        {
                            spot.StopEnoughResourcesAnimation();
                        }
                        else
                        {
                            spot.RunEnoughResourcesAnimation();
                        }
                    }
                }
            }

            /// <summary>
            /// Confirms the current selection. For a built spot it changes the type, counts the
            /// change and returns. Otherwise it buys: on failure it returns; on success it saves
            /// the type, refreshes the badge, starts the cascade, updates the totals, saves and
            /// reports a spent analytics event.
            /// </summary>
            private void ApplyChanges()
            {
                tutorialFlow?.TryCloseChoosingTutorial();
                Root.Tasks.Add(ui.HideChoiceButtons);
                EnableSpotClickAnimations();

                if (TryUpdateBuiltSpotType())
                {
                    if (this.Progress != null)
                    {
                        Progress.SpotsChangedTimes++;
                    }

                    return;
                }

                if (!TryPurchase())
                {
                    return;
                }

                SaveSpotType();

                ui.Badge.RefreshResourceCount(false);
                selectedSpot.HideBlinking();
                Root.Tasks.Add(PurchaseCascadeTask, purchaseCascadeTaskTag);
                // save: false because ApplicationData.Save is called a few lines below.
                TutorialType.DecorativeEventWelcome.SetAsShown(save: false);
                The.Progress.DecorativeEventData.TotalDecoratedSpots++;
                
                
                The.ApplicationData.Save();
                var city = The.Progress.GetCurrentCity();
                DataTracking.FireEvent("meta", "decorative_event", "", "spent", 0,
                    new DataTracking.StandardStats(),
                    new DataTracking.LocationStats(
                        city),
                    new DataTracking.UserStats(),
                    new DataTracking.BalanceStats(city: city),
                    new DataTracking.FlagStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.EventStats(The.EventManager.DecorativeEvent));
            }
            
            /// <summary>
            /// Blocks selection until ui is shown, unless the resource tutorial has already been
            /// seen. It then resets the selection and allows selection again.
            /// </summary>
            private IEnumerator<object> UpdateSelectedSpotTypeTask()
            {
                AllowSpotSelection = TutorialType.DecorativeEventResource.IsShown();
                yield return ui.Show();
                ResetSelectionParameters();
                AllowSpotSelection = true;
            }

            /// <summary>
            /// Plays Spots' Complete animation with the camera held on Spots/Camera, then applies
            /// the rewards and shows the reward dialog. It then marks progress completed, archives
            /// a CompletedDecorativeEventProgress with the same stage data and name, saves and
            /// closes.
            /// </summary>
            private IEnumerator<object> CompleteEventTask()
            {
                // Reuses a frame that PurchaseCascadeTask opened when the final stage was reached.
                if (lockingFrame == null)
                {
                    lockingFrame = new LockingFrame(Root);
                }
                var target = Root["Spots/Camera"];

                ((Widget)Root["Spots"]).RunAnimation("Complete");
                ((Widget)Root["Spots"]).DefaultAnimation.IsRunning = false;
                // The Complete animation was started and then paused, so it resumes only after the
                // camera flight, the ui hide and a 1 s wait.
                Camera.ZoomAndFlyTo(target, CalcScaleFactor(target));
                yield return Camera.WaitForCameraFlyingToViewTarget();
                yield return ui.Hide();
                yield return 1f;

                // A local function, so the same delegate can be unsubscribed after the reward
                // dialog disappears.
                void OrientationChanged()
                {
                    Camera.ZoomAndFlyTo(target, CalcScaleFactor(target), immediately: true);
                }

                The.Application.OrientationChanged += OrientationChanged;
                ((Widget)Root["Spots"]).DefaultAnimation.IsRunning = true;
                // Each frame while the animation runs, the camera snaps to the target at the scale
                // computed for it.
                while (((Widget)Root["Spots"]).DefaultAnimation.IsRunning)
                {
                    Camera.ZoomAndFlyTo(target, CalcScaleFactor(target), immediately: true);
                    yield return null;
                }

                // Rewards are applied and then replaced with an empty list in progress before the
                // reward dialog opens.
                var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(Progress.Rewards.Value);
                Toolbox.Apply(rewards, null);
                DataTracking.FireEventCollectChestBonus(rewards, "decorative_event");
                Progress.Rewards = new RewardList();
                var rewardDialog =
                    new DecorativeEventRewardDialog(Event, Progress.EventName, rewards, true);
                rewardDialog.OnAfterShow += () =>
                {
                    if (Root.TryFind("CompleteSequence", out Widget widget))
                    {
                        widget.Visible = false;
                    }
                };
                // The lock is released once the reward dialog has loaded, and a new lock is taken
                // after it disappears for the final archive, save and close.
                yield return rewardDialog.WaitTillLoaded();
                lockingFrame.Dispose();

                yield return rewardDialog.WaitForDisappear();
                lockingFrame = new LockingFrame(Root);
                Progress.IsCompleted = true;
                The.Application.OrientationChanged -= OrientationChanged;

                var completedProgress = new CompletedDecorativeEventProgress() { StampCompletionShown = false };
                completedProgress.StageProgress = Progress.StageProgress;
                completedProgress.EventName = Progress.EventName;
                The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Add(completedProgress);
                The.ApplicationData.Save();
                lockingFrame.Dispose();
                lockingFrame = null;
                Close();
            }

            /// <summary>
            /// Runs after a purchase: restricts selection during tutorials, locks input if this
            /// purchase completes the event, animates the progress bar and refreshes the
            /// affordability animations. It then either completes, moves to a new stage, or shows
            /// the buttons again on the same stage.
            /// </summary>
            private IEnumerator<object> PurchaseCascadeTask()
            {
                AllowSpotSelection = TutorialType.DecorativeEventResource.IsShown();
                if (tutorialFlow.IsRunningTutorial)
                {
                    AllowSpotSelection = false;
                }

                DisableSpotClickAnimations();

                var finalStageReached = Event.IsCompletedBySpotProgress(Progress);
                if (finalStageReached)
                {
                    lockingFrame = new LockingFrame(Root);
                }

                ui.DisableButtons();
                yield return ui.ShowProgressBar();
                yield return ui.ProgressBar.UpdateProgress(Event.GetSpotProgress(Progress), selectedSpot.Visual);
                RunEnoughResourcesAnimationOnSpots();
                yield return 0.5f;
                // Captured before ResetSelectionParameters, so the bought spot is still available
                // for SpotPurchased.
                var spotToPurchase = selectedSpot;
                ResetSelectionParameters();
                UnlockDragging();

                if (finalStageReached)
                {
                    yield return CompleteEventTask();
                }
                else if (Stage != Event.GetStage(Progress))
                {
                    // The stage changed during a tutorial: only SpotPurchased is raised, and the
                    // task ends before the stage move and before ui buttons are re-enabled.
                    if (tutorialFlow.IsRunningTutorial)
                    {
                        SpotPurchased?.Invoke(spotToPurchase);
                        yield break;
                    }

                    LockDragging();
                    yield return 0.5f;
                    Stage = Event.GetStage(Progress);
                    // No camera move happens for stages above 6, which is also the last stage with
                    // a thresholds config line.
                    if (Stage <= 6)
                    {
                        yield return MoveToStage(Stage);
                    }
                }
                else
                {
                    // Same stage: re-centres at maximum zoom on the current view, then shows
                    // whichever button set matches redecorating.
                    Camera.ZoomAndFlyTo(Camera.ViewPos, Camera.MapScaleMax, immediately: true);
                    yield return Camera.WaitForCameraFlyingToViewTarget();
                    yield return redecorating ? ShowBuiltSpotButtons() : ShowSpotButtonsForStage();
                }

                ui.EnableButtons();

                // ui is shown again only when no other dialog is above this one.
                if (IsTopDialog())
                {
                    Root.Tasks.Add(ui.Show());
                }

                AllowSpotSelection = true;
                EnableSpotClickAnimations();
                SpotPurchased?.Invoke(spotToPurchase);
            }

            /// <summary>
            /// Stage transition: resets and locks dragging, stops the affordability animations,
            /// waits 0.5 s, traverses to the stage, waits 1 s, restarts the animations, then sets
            /// Stage and unlocks dragging.
            /// </summary>
            public IEnumerator<object> MoveToStage(int stage)
            {
                ResetDragging();
                LockDragging();
                StopEnoughResourcesAnimationOnSpots();
                yield return 0.5f;
                yield return TraverseScreenTask(stage);
                yield return 1f;
                RunEnoughResourcesAnimationOnSpots();
                Stage = stage;
                UnlockDragging();
            }
        }
    }
}
