/*
 * Runs the Sydney map screen: the first-visit ship arrival, the lighthouse keeper collectible,
 * road reveals with bonus-unlock cutscenes, the dog goal, a resource-for-gold offer, and optional
 * auto-play of levels. The base Map calls the overrides here during setup and play, and the nested
 * Events class calls CreateSydneyRoads and CreateSydneyResourceOffers. The seaManStatus field ties
 * the keeper pieces together: it decides how the first ten bullets show their gold, whether
 * key-building and tier events react, and which beam animations run. Coroutines added to tasks,
 * workflow or Root.Tasks yield frame by frame while they wait for dialogs, animations and locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Dialogs;
using Match.Tutorial;
using Sam;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map
{
    public class Sydney : Map
    {
        /// <summary>
        /// Set by the BulletClicked override and read by AutoPlayLevel to stop waiting. Nothing in
        /// this class sets it back to false.
        /// </summary>
        bool bulletClicked;

        Widget seaManRoot;
        /// <summary>
        /// Progresses from NotShownYet (key building 0 not built) to Waving (fewer than 10 lenses)
        /// or Beam (all 10 lenses) and then to Done once the treasure is collected.
        /// </summary>
        SeaManStatus seaManStatus;
        /// <summary>
        /// Toggled by OnLightHouseKeeperClick. LighthouseKeeperReactsToLensUnlockTask forces it to
        /// true when it shows the bubble itself.
        /// </summary>
        bool seaManBubbleVisible;
        /// <summary>
        /// When null, opening the bubble plays the "Progress" layout instead of a text layout. The
        /// tutorial swaps this text for a while and then restores it.
        /// </summary>
        string seaManText;
        /// <summary>
        /// Invoked after every keeper bubble toggle. Tutorial and reaction coroutines install
        /// one-shot handlers here that clear the field themselves.
        /// </summary>
        Action LighthouseTouched;
        /// <summary>
        /// Set while a lens reward is flying, so keeper clicks are ignored until
        /// LighthouseKeeperReactsToLensUnlockTask clears it.
        /// </summary>
        bool lockSeaManButton;
        bool likeeBubbleVisible;

        public Sydney()
        {
        }

        /// <summary>
        /// Plays a random voice-over from the "Welcome" folder and returns the sound to the caller.
        /// </summary>
        protected override Lime.Sound PlayGreetings()
        {
            return Toolbox.PlayRandomVOFromFolder("Welcome");
        }

        /// <summary>
        /// Returns true when the arrival sequence starts. That happens on a first visit with no
        /// completed levels, progressAdvancedBranch of -2 and ArrivalShown still false. Otherwise
        /// it shows the logo and removes the ship. The passport stamp group is unlinked in both
        /// cases.
        /// </summary>
        protected override bool SetupArrival()
        {
            Root["PassportStampAnimGroup"].Unlink();
            if (cityData.Levels.Count == 0 && progressAdvancedBranch == -2 && !cityData.ArrivalShown) {
                // The flag is set before the animation runs, so re-entering the map does not
                // replay the arrival.
                cityData.ArrivalShown = true;
                StartAnimatedSequence(map["ShipGroup"], () => {
                    StopAnimatedSequence();
                    // When the ship sequence ends, the camera flies to a point 50 units along Y
                    // from the current view position at maximum scale.
                    ZoomAndFlyTo(viewPos + new Vector2(0, 50), MapScaleMax, false, false, true);
                }, "Start");
                if (bullets.Count > 0) {
                    workflow.Add(RunAvatarJumpAfterAnimationSequenceTask(bullets[0]));
                }
                return true;
            } else {
                map["Map"]["Logo"].Visible = true;
                map["ShipGroup"].Unlink();
            }
            return false;
        }

        /// <summary>
        /// Holds the avatar on the boat until every bullet lock is released. It then plays the jump
        /// and keeps bullets locked under the Arrival key until the greeting message closes.
        /// </summary>
        IEnumerator<object> RunAvatarJumpAfterAnimationSequenceTask(Widget button)
        {
            button["FbAvatar"].RunAnimation("StayFar");
            // bulletLockBits is polled once per frame, so other locks such as the ship sequence
            // must clear before the jump starts.
            while (bulletLockBits.Count > 0) {
                yield return 0;
            }
            button["FbAvatar"].RunAnimation("JumpFromBoat");
            // The lock taken here is released only in the helper message's Closed handler below,
            // so levels can't be opened mid-greeting.
            LockBullets(BulletLockKey.Arrival);
            while (button["FbAvatar"].IsRunning) {
                yield return 0;
            }
            var helperText = "[89]Hi! I’m Sam. Have you heard? Gummies are replacing famous Australian sites – if we don't gather the gummies, the world will never stop bouncing!";
            childDialog = new MapHelperMessage(helperText, Sam.Animation.Greeting) {
                Closed = delegate {
                    UnlockBullets(BulletLockKey.Arrival);
                    // With auto-play configured, closing the greeting starts the auto-play chain
                    // at level 0. LevelCompleted continues the chain afterwards.
                    if (The.Config.AutoPlayNumLevels > 0) {
                        Root.Tasks.Add(AutoPlayLevel(0));
                    }
                }
            };
        }

        IEnumerator<object> ShowTapBulletTutorialTask()
        {
             // Index Levels.Count is the first level not yet completed. With 5 completed levels it
             // points at bullet 5, which is the sixth bullet.
             yield return ShowMapTutorialTask("[430]Tap the bullet to play a level", bullets[cityData.Levels.Count]);
        }

        /// <summary>
        /// When key building 0 is finished, the handler refreshes the passport icon and returns the
        /// result of ShowPassportTutorialIfFirstTime. Because &amp;&amp; short-circuits, the
        /// tutorial isn't attempted when no passport is available. Any other building returns
        /// false.
        /// </summary>
        protected override void SetupControls()
        {
            OnAfterKeyBuildingContructed += (kb) => {
                if (kb == 0) {
                    RefreshPassportIcon(true);
                    return Toolbox.IsPassportAvailable() && ShowPassportTutorialIfFirstTime();
                }
                return false;
            };
            base.SetupControls();
        }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            // Same handler as the synchronous SetupControls path, registered before the base async
            // setup runs.
            OnAfterKeyBuildingContructed += (kb) => {
                if (kb == 0) {
                    RefreshPassportIcon(true);
                    return Toolbox.IsPassportAvailable() && ShowPassportTutorialIfFirstTime();
                }
                return false;
            };
            yield return base.SetupControlsAsync();
        }

        protected override void CreateCollectibles()
        {
            // The base implementation is not called, so the lighthouse keeper is the only
            // collectible this map creates.
            InitSeaMan();
        }

        protected override void InitPreviousBullet(Widget button, int index)
        {
            base.InitPreviousBullet(button, index);
            // Until the keeper appears, the first ten completed bullets show unrevealed tiers.
            // LighthouseKeeper_OnKeyBuildingConstructed later flips them to their real ratings.
            if (seaManStatus == SeaManStatus.NotShownYet && index < 10) {
                button["Gold"].RunAnimation("TiersUnrevealed");
            }
        }

        protected override void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked)
        {
            base.InitCurrentBullet(button, index, isNewLevelUnlocked);
            // The current bullet among the first ten shows the zero-gold state while the keeper is
            // hidden.
            if (seaManStatus == SeaManStatus.NotShownYet && index < 10) {
                button["Gold"].RunAnimation("0only");
            }
        }

        protected override void SydneySeamanMethod(int buildingId)
        {
            // Flags new goals when key building 0 is reported while the keeper hasn't appeared, so
            // the goals list can pick up the lens goal.
            if (buildingId == 0 && seaManStatus == SeaManStatus.NotShownYet) {
                cityData.HasNewGoals = true;
            }
        }

        public override void LevelCompleted(int level, int subLevel, bool won, int loseCount, Rewards rewards)
        {
            // A loss counts only when loseCount is positive, so a first failure doesn't trigger
            // auto-replay.
            var lose = !won && loseCount > 0;
            ShowRewards(rewards, delegate {
                // Auto-play continues only with lives left and while completed levels are fewer
                // than AutoPlayNumLevels, so a value of 0 never chains.
                if (The.Progress.Lives > 0 && cityData.Levels.Count < The.Config.AutoPlayNumLevels) {
                    // Example: after winning level 4 with Levels.Count 5, the condition is 4 == 5
                    // - 1, so level 5 is played next. After losing level 5 with Levels.Count 5,
                    // level 5 is replayed. Winning an older level doesn't chain.
                    if (won && level == cityData.Levels.Count - 1 || lose && level == cityData.Levels.Count) {
                        Root.Tasks.Add(AutoPlayLevel(won ? level + 1 : level));
                    }
                }
            });
        }

        IEnumerator<object> AutoPlayLevel(int level)
        {
            // Each pass waits the configured delay and then needs the level to be playable. If it
            // isn't, the task waits frame by frame until it is and then waits the delay again
            // before re-checking. A manual bullet click ends the loop.
            while (!bulletClicked) {
                var expectation = The.Config.AutoPlayDelay;
                if (The.Config.IsTravelJarAvailable(null)) {
                    // One extra unit of wait is added when the travel jar is available.
                    expectation += 1;
                }
                yield return expectation;
                if (CanPlayLevel(level)) {
                    break;
                }
                while (!CanPlayLevel(level)) {
                    yield return null;
                }
            }
            // This guard skips the automatic click when the player clicked a bullet during the
            // wait. subLevel -1 is passed as no sub-level.
            if (!bulletClicked) {
                BulletClicked(level, -1);
            }
        }

        protected override void BulletClicked(int level, int subLevel)
        {
            // Records that a click happened before the base class opens the level, which stops any
            // pending AutoPlayLevel.
            bulletClicked = true;
            base.BulletClicked(level, subLevel);
        }

        bool CanPlayLevel(int level)
        {
            return CanShowPopups() && IsBulletClickable(level);
        }

        bool IsBulletClickable(int level)
        {
            // A level index beyond the bullet list is treated as not clickable rather than
            // indexed.
            if (level >= bullets.Count) {
                return false;
            }
            var b = bullets[level];
            return b.Enabled && b.Input.IsAcceptingMouse();
        }

        void InitSeaMan()
        {
            // The keeper button and bubble use DraggableClicked while the red X uses a plain
            // click, but all three route to the same toggle.
            seaManRoot = map["LightHouseAni"];
            seaManRoot["BtnLighthouseKeeper"].DraggableClicked(OnLightHouseKeeperClick);
            seaManRoot["SeaManBubbleButton"].DraggableClicked(OnLightHouseKeeperClick);
            seaManRoot["SeamanXRed"].Clicked = OnLightHouseKeeperClick;
            seaManRoot["BtnLighthouseTreasure"].Clicked = OnLightHouseTreasureClicked;
            // After the reward is collected, the keeper widget is removed and seaManRoot is
            // nulled. No keeper event handlers are subscribed in that case.
            if (The.Progress.SydneySeaManRewardCollected) {
                seaManStatus = SeaManStatus.Done;
                seaManRoot.Unlink();
                seaManRoot = null;
                return;
            }
            // These subscriptions come before the status checks so the keeper can react later when
            // key building 0 gets built.
            OnBeforeGoldReward += LighthouseKeeper_OnKeyTierCompleted;
            OnAfterKeyBuildingContructed += LighthouseKeeper_OnKeyBuildingConstructed;
            var unlockedLenses = 0;
            // A lens counts as unlocked when level i's tier exceeds its key tier. For example,
            // tier 3 against key tier 2 counts and tier 2 against 2 does not.
            for (int i = 0; i < 10; i++) {
                if (GetTier(i) > levels.GetKeyTier(i)) {
                    unlockedLenses++;
                }
            }
            SetupCollectibleBubbleRewardGroup(seaManRoot, GetSeaManReward());
            seaManRoot["SeaManCounter"].Text = $"{unlockedLenses} / 10";
            // The previous counter is one less, floored at 0. For 0 lenses it reads "0 / 10", and
            // for 4 lenses it reads "3 / 10".
            seaManRoot["SeaManCounterPrev"].Text = $"{(unlockedLenses - 1).Max(0)} / 10";
            // With 1 to 9 lenses, seaManText stays null, so the bubble shows the progress layout.
            if (unlockedLenses == 0) {
                seaManText = "[67]Collect all coins in levels 1 - 10 to gather the lighthouse lens parts!";
            } else if (unlockedLenses == 10) {
                seaManText = "[66]Your award is waiting!\n\nHurry up, take your prize!";
            }
            // The Count check keeps KeyBuildings[0] from being read on an empty list. Without key
            // building 0, the keeper stays hidden and no tutorial is queued.
            if (!(cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0])) {
                seaManStatus = SeaManStatus.NotShownYet;
                return;
            } else if (unlockedLenses < 10) {
                seaManStatus = SeaManStatus.Waving;
                seaManRoot["SeaMenGroup"].RunAnimation("Normal");
                CreateLensesGoal();
                // Bullet animation starts at index 0 while lenses remain to be earned.
                AnimateBullets(0, true);
            } else {
                seaManStatus = SeaManStatus.Beam;
                seaManRoot["SeaMenGroup"].RunAnimation("Normal");
                seaManRoot["LightHouseBeam"].RunAnimation("On");
            }
            // Reached only when key building 0 exists. The tutorial is queued just once per
            // player, through TutorialType.
            ShowLighthouseKeeperTutorial();
        }

        Resources GetSeaManReward()
        {
            // Passes RedGem and LighthouseRewardCoins scaled by Resources.GoldUnit as the default
            // for CollectibleResourcesOrDefault.
            return CollectibleResourcesOrDefault(CityResourceNumber.RedGem, The.Config.LighthouseRewardCoins * Resources.GoldUnit);
        }

        void OnLightHouseKeeperClick()
        {
            if (lockSeaManButton) {
                return;
            }
            // Each accepted click flips visibility. The layout is chosen only when opening, and
            // the hide animation keeps whatever layout is current.
            seaManBubbleVisible = !seaManBubbleVisible;
            if (seaManBubbleVisible) {
                if (seaManText != null) {
                    seaManRoot["BubbleGroup"].RunAnimation("Def");
                    seaManRoot["SeaManText"].Text = seaManText;
                } else {
                    seaManRoot["BubbleGroup"].RunAnimation("Progress");
                }
            }
            seaManRoot["SeaManBubble"].RunAnimation(seaManBubbleVisible ? "Show" : "Hide");
            // Fires after the bubble state is updated. A tutorial handler therefore sees the
            // bubble already opened with the temporary text it set.
            LighthouseTouched.SafeInvoke();
        }

        void OnLightHouseTreasureClicked()
        {
            // The progress flag makes repeat clicks no-ops. It is set before resources drop, so a
            // second click during the drop is ignored.
            if (The.Progress.SydneySeaManRewardCollected) {
                return;
            }
            var reward = GetSeaManReward();
            seaManRoot["PickedTreasure"]["ScoreText"].Text = "+" + reward.Total;
            seaManRoot["PickedTreasure"].RunAnimation("Start");
            The.Progress.SydneySeaManRewardCollected = true;
            DropResources(seaManRoot["TreasureGoldContainer"], reward, true);
            // Three timer units after collecting, the status becomes Done, the beam hides, and the
            // keeper group hides once the beam animation stops.
            tasks.Add(Toolbox.Timer(3f, delegate {
                seaManStatus = SeaManStatus.Done;
                seaManRoot["LightHouseBeam"].RunAnimation("Hide");
                seaManRoot["LightHouseBeam"].AnimationStopped += delegate {
                    seaManRoot["SeaMenGroup"].RunAnimation("Hide");
                };
            }));
        }

        bool LighthouseKeeper_OnKeyBuildingConstructed(int buildingId)
        {
            // Only key building 0 matters, and only while the keeper is hidden. The true result
            // signals that this handler acted.
            if (buildingId != 0 || seaManStatus != SeaManStatus.NotShownYet) {
                return false;
            }
            seaManStatus = SeaManStatus.Waving;
            for (int i = 0; i < 10; i++) {
                // Only completed levels among the first ten are flipped. Uncompleted ones keep
                // their normal state.
                if (i >= cityData.Levels.Count) {
                    continue;
                }
                var bullet = bullets[i]["BulletGroup"];
                // Later levels get shorter delays, so the flips run from level 10 back to level 1:
                // 5 units for level 0 and 0.5 for level 9.
                var delay = (10 - i) * 0.5f;
                int stars = cityData.Levels[i].rating;
                // The per-frame handler counts the delay down by frame deltas. At zero it clamps
                // to 0 and starts the rotation. Once the RotationMiddle marker has passed, it sets
                // -1 and shows the gold animation named by the rating, such as "3". After that the
                // handler stays attached but does nothing.
                bullet.Updated += delta => {
                    if (delay > 0) {
                        delay -= delta;
                        if (delay <= 0) {
                            delay = 0;
                            bullet.RunAnimation("JustRotate");
                        }
                    } else if (delay == 0 && bullet.HasAnimationPassedMarker("RotationMiddle")) {
                        delay = -1;
                        bullet["Gold"].RunAnimation(stars.ToString());
                    }
                };
            }
            // Unlike InitSeaMan, this path does not check whether the tutorial was shown before
            // queuing it.
            tasks.Add(ShowLighthouseKeeperTutorialTask());
            CreateLensesGoal();
            return true;
        }

        void ShowLighthouseKeeperTutorial()
        {
            if (!TutorialType.LighthouseKeeper.IsShown()) {
                Root.Tasks.Add(ShowLighthouseKeeperTutorialTask());
            }
        }

        /// <summary>
        /// Runs in stages. It first reveals the keeper with dragging locked. The player must then
        /// click the keeper, which shows a temporary intro text. Next the player must click the
        /// bubble or its X. Finally a text dialog explains lenses, and the tutorial is marked as
        /// shown. Each stage waits for the map to be the top dialog or for the previous dialog to
        /// close.
        /// </summary>
        IEnumerator<object> ShowLighthouseKeeperTutorialTask()
        {
            while (!IsTopDialog()) {
                yield return 0;
            }
            lockDragging = true;
            dragging = false;
            ZoomAndFlyTo(seaManRoot["SeaManCameraMoveTarget"], -1, false, false);
            seaManRoot["SeaMenGroup"].RunAnimation("Show");
            // Yields the keeper group so the task resumes after its show animation, before
            // dragging is unlocked again.
            yield return seaManRoot["SeaMenGroup"];
            lockDragging = false;
            while (!IsTopDialog()) {
                yield return 0;
            }
            lockDragging = true;
            // The intro text is swapped in so the first keeper click displays it. The handler
            // below restores the saved text after that click.
            var savedSeaManText = seaManText;
            seaManText = "[64]I'm Lou, the Lighthouse Keeper. \n\nRestoring the lighthouse should be illuminating!";
            // Every map button except the keeper is disabled. The dialog's UnlockHandler restores
            // their previous states.
            var locks = Toolbox.DisableAllButtonsExcept(map, (Button)seaManRoot["BtnLighthouseKeeper"]);
            var tutData = new TutorialData {
                Text = null,
                Highlight = Highlight.Arrow,
                HighlightPositionFunc = () => seaManRoot["SeaManCameraArrowTarget"].CalcPositionInSpaceOf(The.World),
                UnlockHandler = () => Toolbox.SetEnabledStateBackForButtons(locks)
            };
			var dialog = NewTutorialDialog(tutData, city);
            // The first keeper click closes the arrow dialog and removes itself. The dialog null
            // check stops a second invocation from acting.
            LighthouseTouched = delegate() {
                if (dialog != null) {
                    dialog.Close();
                    dialog = null;
                    LighthouseTouched = null;
                    seaManText = savedSeaManText;
                }
            };
            while (dialog != null) {
                yield return 0;
            }
            // The camera scale is a quarter of the way from minimum to maximum. For example, with
            // min 0.5 and max 1.5 the scale is 0.75.
            ZoomAndFlyTo(seaManRoot["SeaManBubbleButton"], MapScaleMin + (MapScaleMax - MapScaleMin) / 4, false, false);
            // Only the bubble and its X stay enabled, so the next toggle, which closes the bubble,
            // advances the tutorial.
            locks = Toolbox.DisableAllButtonsExcept(map, new HashSet<Button> { (Button)seaManRoot["SeaManBubbleButton"], (Button)seaManRoot["SeamanXRed"] });
            tutData = new TutorialData {
                Highlight = Highlight.None,
                UnlockHandler = () => Toolbox.SetEnabledStateBackForButtons(locks)
            };
			dialog = NewTutorialDialog(tutData, city);
            LighthouseTouched = delegate() {
                if (dialog != null) {
                    dialog.Close();
                    dialog = null;
                    LighthouseTouched = null;
                }
            };
            while (dialog != null) {
                yield return 0;
            }
            lockDragging = false;
            tutData = new TutorialData {
                Text = "[70]{0}, you can replay levels and gather more coins! Collect all coins on levels from 1 to 10 and get all parts of the lens <lens> </lens> from the Lighthouse!".Localize(Toolbox.GetPlayerName()),
                Highlight = Highlight.GentleFade
            };
			dialog = NewTutorialDialog(tutData, city);
            TutorialType.LighthouseKeeper.SetAsShown();
            // Bullets start animating from index 0 while the final explanation is open.
            AnimateBullets(0, true);
            while (!dialog.IsClosed) {
                yield return 0;
            }
        }

        void LighthouseKeeper_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
        {
            // Reacts only when a key tier was completed on one of the first ten levels and the
            // keeper isn't Done.
            if (!completedKeyTier || seaManStatus == SeaManStatus.Done || level >= 10) {
                return;
            }
            dialog.SetTierReward("LightHouse");
            if (seaManStatus == SeaManStatus.Beam) {
                seaManRoot["LightHouseBeam"].RunAnimation("Off");
            }
            // The keeper button stays locked from here until
            // LighthouseKeeperReactsToLensUnlockTask runs after the lens lands.
            lockSeaManButton = true;
            // After the gold reward, a lens flies from the level's bullet. Its landing queues the
            // keeper's reaction.
            OnAfterGoldReward += () => {
                RunFlyingLens(level, () => {
                    tasks.Add(LighthouseKeeperReactsToLensUnlockTask());
                });
            };
        }

        void RunFlyingLens(int level, Action stopHandler)
        {
            var lensGroup = map["LensGroup"];
            // Lays the lens path from the bullet's position before the animation starts.
            SetupSplinyThing(lensGroup, bullets[level].Position);
            lensGroup.RunAnimation("Start");
            // While the lens flies, the camera tracks it each frame at minimum scale.
            UpdateHandler lensUpdateHandler = x => {
                ZoomAndFlyTo(lensGroup["Lens"].Position, MapScaleMin);
            };
            lensGroup.Updated += lensUpdateHandler;
            // Multicast handlers run in subscription order, so the caller's handler runs first.
            // The tracking handler is then removed and the camera zooms in to maximum scale.
            lensGroup.AnimationStopped += stopHandler;
            lensGroup.AnimationStopped += delegate {
                lensGroup.Updated -= lensUpdateHandler;
                ZoomAndFlyTo(lensGroup["Lens"].Position, MapScaleMax);
            };
        }

        IEnumerator<object> LighthouseKeeperReactsToLensUnlockTask()
        {
            // Beam status chooses the completed-lighthouse bubble layouts, "Progress" then "Done",
            // over the lens-gained ones, "BeforeGet" then "Get".
            var unlockedLighthouse = seaManStatus == SeaManStatus.Beam;
            lockSeaManButton = false;
            seaManBubbleVisible = true;
            seaManRoot["BubbleGroup"].RunAnimation(unlockedLighthouse ? "Progress" : "BeforeGet");
            seaManRoot["SeaManBubble"].RunAnimation("Show");
            // Waits for the bubble show animation and then 0.2 before switching to the second
            // layout.
            yield return seaManRoot["SeaManBubble"];
            yield return 0.2f;
            seaManRoot["BubbleGroup"].RunAnimation(unlockedLighthouse ? "Done" : "Get");
            if (seaManStatus == SeaManStatus.Beam) {
                var needReopen = true;
                // While the beam shows, a keeper click clears needReopen, which records that the
                // player touched the bubble.
                LighthouseTouched = delegate {
                    needReopen = false;
                    LighthouseTouched = null;
                };
                seaManRoot["LightHouseBeam"].RunAnimation("Show");
                yield return seaManRoot["LightHouseBeam"];
                LighthouseTouched = null;
                // If the player closed the bubble during the beam, it is opened again. If the
                // player didn't touch it, it is closed and reopened, so it shows with the current
                // seaManText.
                if (!seaManBubbleVisible) {
                    OnLightHouseKeeperClick();
                } else if (needReopen) {
                    OnLightHouseKeeperClick();
                    yield return seaManRoot["SeaManBubble"];
                    OnLightHouseKeeperClick();
                }
            }
        }

        void CreateLensesGoal()
        {
            var nextLevels = new List<int>();
            for (int i = 0; i < 10; i++) {
                // Collects the levels among the first ten whose lens is still locked. These are
                // the targets the goal cycles through.
                if (GetTier(i) <= levels.GetKeyTier(i)) {
                    nextLevels.Add(i);
                }
            }
            // No goal is created once all ten lenses are unlocked.
            if (nextLevels.Count > 0) {
                var collectibleGoal = goals.CreateGoalCollectible("LightHouse", GetSeaManReward());
                collectibleGoal.Text = "[360]Get all lenses";
                // Progress is the unlocked share. With 3 levels left it is 1 - 3/10 = 0.7.
                collectibleGoal.Progress = 1 - (float)nextLevels.Count / 10;
                var zoomLevelIndex = 0;
                collectibleGoal.Clicked = delegate() {
                    if (!lockDragging) {
                        // Clicks are ignored while dragging is locked. Otherwise zoomLevelIndex
                        // goes through Wrap(0, Count - 1) before indexing and then advances, so
                        // repeated clicks move between the remaining levels.
                        ZoomAndFlyToFromGoal(bullets[nextLevels[(zoomLevelIndex).Wrap(0, nextLevels.Count - 1)]], false);
                        zoomLevelIndex++;
                    }
                };
            }
        }

        void CreateSydneyRoads()
        {
            var levelsCompleted = cityData.Levels.Count;
            var roadsRoot = Root["Roads"];
            // Roads are nodes named "1" to "120", one above the loop index. Missing names are
            // skipped.
            for (int i = 0; i < 120; ++i) {
                var roadIndex = i + 1;
                var road = roadsRoot.TryFindNode(roadIndex.ToString());
                if (road == null) {
                    continue;
                }
                WrapInViewCuller(road as Widget, 300f);
                var animate = true;
                var animateSpecial = false;
                // A road plays its special reveal when its level was just completed on the
                // advanced branch (-1), or when cheatShowCutscene selects that index.
                var playSpecial = (progressAdvancedBranch == -1 && i == levelsCompleted - 1) || (i == cheatShowCutscene);
                // Roads 15, 25, 35 and so on belong to extended build plates numbered (roadIndex -
                // 5) / 10. For example, road 15 maps to plate 1 and road 25 to plate 2. When the
                // plate exists, the road reflects its unlock state and skips the normal animation.
                if (roadIndex >= 15 && (roadIndex - 15) % 10 == 0) {
                    var extBuildPlate = map.TryFindNode($"ExtendedBuildPlate{(roadIndex - 5) / 10}");
                    if (extBuildPlate != null) {
                        animate = false;
                        var alreadyUnlocked = extBuildPlate.CurrentAnimation == "Unlocked";
                        road.RunAnimation(alreadyUnlocked ? "Visible" : "Unwatched");
                    }
                }
                // Road 5 shows the first bonus box. Its reveal also runs the first-bonus tutorial,
                // and the tap-bullet tutorial runs when the sequence completes.
                if (i == 4) {
                    if (playSpecial) {
                        animate = false;
                        StartAnimatedBonusSequence("Level05BonusUnlock", "Energy", "[389]This charger gives you bonus initialy on board", "Nice", delegate() {
                            ShowFirstBonusUnlockTutorial();
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Tasks.Add(ShowTapBulletTutorialTask());
                        });
                    }
                }
                if (i == 6) {
                    if (playSpecial) {
                        animate = false;
                        StartAnimatedBonusSequence("Level07BonusUnlock", "Lightning", "[390]This charger gives you Lightning bonus initialy on board", "RightOn", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                        });
                    }
                }
                if (i == 7) {
                    if (playSpecial) {
                        animate = false;
                        StartAnimatedBonusSequence("Level08BonusUnlock", "Shovel", "[391]New tool just arrived!", "Wahoo", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                        });
                    }
                }
                // Road 11 can be skipped through a progress flag. animateSpecial then shows it as
                // done even if its level isn't complete.
                if (i == 10) {
                    if (The.Progress.SydneySkipShufflePresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    // The HUD buttons are disabled at once. The box sequence itself waits for a
                    // running worker to start and finish, and they are re-enabled when it
                    // completes.
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        tasks.Add(WaitForRunningWorker(() => {
                            StartAnimatedBonusSequence("Level11BonusUnlock", "Shuffle", "[3347]Shuffle boost Sam's text", "Yi-hii", delegate() {
                                road.RunAnimation("ShowAni");
                            }, delegate() {
                                road.RunAnimation("DoneAni");
                                Root.Button("BtnPassport").Enabled = true;
                                Root.Button("BtnMenu").Enabled = true;
                            });
                        }));
                    }
                }
                if (i == 11) {
                    // The dog appears once 12 levels are done and stays until activated. In all
                    // other cases its widget is removed.
                    if (!The.Progress.SydneyLikeeDogActivated && levelsCompleted >= 12) {
                        animate = false;
                        if (playSpecial) {
                            tasks.Add(ShowLikeeDog(road));
                        } else {
                            road.RunAnimation("Visible");
                            map["LikeeGroup"].RunAnimation("Normal");
                        }
                        // The bubble starts hidden. The dog button toggles it and the X forces it
                        // closed.
                        likeeBubbleVisible = false;
                        var LikeeGoal = goals.CreateGoal(0, "PetDog");
                        LikeeGoal.Slot.RunAnimation("Def");
                        LikeeGoal.Text = "[369]Pet the Likee dog at level {0}".Localize(12);
                        LikeeGoal.Clicked = delegate() {
                            ZoomAndFlyToFromGoal(map["BtnLikee"], false);
                        };
                        map["BtnLikee"].DraggableClicked(delegate() {
                            likeeBubbleVisible = !likeeBubbleVisible;
                            map["LikeeGroup"]["Bubble"].RunAnimation(likeeBubbleVisible ? "Show" : "Hide");
                        });
                        map["LikeeXRed"].Clicked = delegate() {
                            likeeBubbleVisible = false;
                            map["LikeeGroup"]["Bubble"].RunAnimation("Hide");
                        };
                        // The goal is passed in so a successful pet can remove it.
                        map["LikeeButton"].Clicked = () => handleLikeeClick(LikeeGoal);
                    } else {
                        map["LikeeAni"].Unlink();
                    }
                }
                if (i == 13) {
                    if (The.Progress.SydneySkipKitesPresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level14BonusUnlock", "Kites", "[392]This kites are cute and helpful.", "Yeah", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 17) {
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level18BonusUnlock", "Stripes", "[393]This can help us on tough levels.", "Yes", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 22) {
                    if (The.Progress.SydneySkipEarthquakePresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level23BonusUnlock", "Earthquake", "[502]placeholder earthquake bonus description", "Yes-01", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 31) {
                    if (The.Progress.SydneySkipWindPresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level32BonusUnlock", "Wind", "[394]We can use the power of wind for our needs!", "Yii-haa", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 38) {
                    if (The.Progress.SydneySkipWaterfallPresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level39BonusUnlock", "Waterfall", "[395]Waterfall helps to drop conerstones.", "Nice", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 41) {
                    if (The.Progress.SydneySkipPlasmaBallPresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level42BonusUnlock", "PlasmaBall", "[396]This Wheel is a powerfull tool", "RightOn", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 46) {
                    if (The.Progress.SydneySkipExtraTimePresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level47BonusUnlock", "ExtraTime", "[503]placeholder extra time bonus description", "Yes-01", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (i == 91) {
                    if (The.Progress.SydneySkipBombFreezePresentation) {
                        playSpecial = false;
                        animateSpecial = true;
                    }
                    if (playSpecial) {
                        Root.Button("BtnPassport").Enabled = false;
                        Root.Button("BtnMenu").Enabled = false;
                        animate = false;
                        StartAnimatedBonusSequence("Level92BonusUnlock", "BombFreeze", "[504]placeholder bombfreeze bonus description", "Wahoo", delegate() {
                            road.RunAnimation("ShowAni");
                        }, delegate() {
                            road.RunAnimation("DoneAni");
                            Root.Button("BtnPassport").Enabled = true;
                            Root.Button("BtnMenu").Enabled = true;
                        });
                    }
                }
                if (animate) {
                    if (playSpecial) {
                        road.RunAnimation("ShowAni");
                    } else {
                        // Completed roads, or roads forced by animateSpecial, show "Done" when
                        // that marker exists and "Visible" otherwise. Other roads show
                        // "Unwatched". With 3 levels done, roads 1 to 3 show done and road 4 shows
                        // unwatched.
                        road.RunAnimation(i < levelsCompleted || animateSpecial ? road.Markers.TryFind("Done") != null ? "Done" : "Visible" : "Unwatched");
                    }
                }
            }
        }

        /// <summary>
        /// Waits first for handlingRunningWorker to become true and then for it to turn false. It
        /// fades out, waits on Root, runs the action, and then fades the cutscene in.
        /// </summary>
        IEnumerator<object> WaitForRunningWorker(Action onFinish)
        {
            while (!handlingRunningWorker) {
                yield return 0;
            }
            while (handlingRunningWorker) {
                yield return 0;
            }
            Root.RunAnimation("FadeOut");
            yield return Root;
            onFinish.SafeInvoke();
            Root.RunAnimation("FadeInCutscene");
        }

        void handleLikeeClick(Goal likeeGoal)
        {
            // Does nothing once activated. Without a network it shows the no-connection dialog and
            // keeps the goal, so the player can retry.
            if (!The.Progress.SydneyLikeeDogActivated) {
                if (!Toolbox.IsNetworkAvailable()) {
                    new NoInternetConnectionDialog(city == City.LasVegas, Layer.Alert);
                    return;
                }
                goals.RemoveGoal(likeeGoal);
                The.Progress.SydneyLikeeDogActivated = true;
                // The goal is removed and the flag set before coins drop, so the reward is given
                // once.
                DropResources(map["LikeeGoldContainer"], The.Config.DogRewardCoins, 30, FlyResourceType.Gold, true);
                likeeBubbleVisible = false;
                map["LikeeGroup"]["Bubble"].RunAnimation("Hide");
                ZoomAndFlyTo(map["LikeeGoldCameraTarget"], MapScaleMin, false, false);
                tasks.Add(Toolbox.Timer(1.5f, delegate {
                    map["LikeeGroup"].RunAnimation("Hide");
                }));
                tasks.Add(Toolbox.Timer(3f, delegate {
                }));
            }
        }

        void ShowFirstBonusUnlockTutorial()
        {
            // Marked as shown immediately, so it runs once even if the tutorial is interrupted.
            if (!TutorialType.FirstBonusUnlock.IsShown()) {
                TutorialType.FirstBonusUnlock.SetAsShown();
                ZoomAndFlyTo(map["Roads"]["5"]["question"], MapScaleMax, false, false);
                lockDragging = true;
                // These five HUD buttons stay disabled until the dialog's UnlockHandler re-enables
                // them and detaches the frame handler.
                Root.Button("BtnStore").Enabled = false;
                Root.Button("BtnLives").Enabled = false;
                Root.Button("BtnMenu").Enabled = false;
                Root.Button("BtnExchange").Enabled = false;
                Root.Button("BtnPassport").Enabled = false;
                TutorialDialog dialog = null;
				// Each frame, the dialog closes once exclusiveButtonData becomes null. The dialog
				// is assigned before this handler is attached, so it is set whenever the handler
				// runs.
				UpdateHandler updateHandler = 
					delegate (float delta) {
						if (exclusiveButtonData == null) {
							dialog.Close();
						}
                    };
                var tutData = new TutorialData {
                    Highlight = Highlight.Arrow, 
                    HighlightPositionFunc = () => map["Roads"]["5"]["question"].CalcPositionInSpaceOf(The.World), 
                    Text = "[86]You win a prize for great progress! Lets look inside the box!", 
                    UnlockHandler = delegate() {
                        Root.Updated -= updateHandler;
                        Root.Button("BtnStore").Enabled = true;
                        Root.Button("BtnLives").Enabled = true;
                        Root.Button("BtnMenu").Enabled = true;
                        Root.Button("BtnExchange").Enabled = true;
                        Root.Button("BtnPassport").Enabled = true;
                    }
                };
                dialog = NewTutorialDialog(tutData, city);
                Root.Updated += updateHandler;
            }
        }

        void StartAnimatedBonusSequence(string animation, string bonus, string helperText, string cheerSound, Action onAnimationFinish, Action sequenceCompleted)
        {
            // The cutscene is loaded from a scene file named after the animation. It is inserted
            // after a map node of the same name, or after TopContainer when that node is missing.
            var ani = new Frame("Game/Levels/Sydney/" + animation + ".scene")[animation];
            var parentNode = map.TryFindNode(animation);
            if (parentNode == null) {
                parentNode = map.FindNode("TopContainer");
            }
            ani.InsertAfter(parentNode);
            // Bullets are locked except for the box button. They unlock the moment the box is
            // clicked.
            LockBullets(BulletLockKey.NewBonus, (Button)map[animation]["BtnOpenBox"]);
            StartAnimatedSequence(map[animation], () => {
                StopAnimatedSequence();
                onAnimationFinish.SafeInvoke();
                var button = ani["BtnOpenBox"];
                // The click handler clears itself first, so the box opens once. When the helper
                // closes, dragging unlocks, and one timer unit later the scale resets to maximum
                // and sequenceCompleted runs.
                button.Clicked = delegate() {
                    button.Clicked = null;
                    ((Button)button).Draggable = true;
                    ani.RunAnimation("TakeBonus");
                    lockDragging = true;
                    new MapHelperNewBonus(bonus, helperText, cheerSound, button).Closed = delegate {
                        lockDragging = false;
                        tasks.Add(Toolbox.Timer(1, delegate {
                            targetViewScale = MapScaleMax;
                            sequenceCompleted.SafeInvoke();
                        }));
                    };
                    UnlockBullets(BulletLockKey.NewBonus);
                };
            }, "Start");
        }

        IEnumerator<object> ShowLikeeDog(Node road)
        {
            // Skips a frame and waits for the map to be the top dialog. It shows the goals
            // tutorial before revealing the road, and the dog appears after the road animation
            // stops.
            yield return 0;
            while (!IsTopDialog()) {
                yield return 0;
            }
            yield return ShowMapTutorialTask("[426]YOUR CURRENT GOALS ARE LISTED HERE", Root["GlobalGoalsHighlightGroup"], false);
            road.RunAnimation("ShowAni");
            road.AnimationStopped += delegate {
                map["LikeeGroup"].RunAnimation("Show");
            };
        }

        #region Resource Offers

        void CreateSydneyResourceOffers()
        {
            // One offer is set up: science for gold, unlocked at 28 completed levels and tracked
            // as "SydneyScientistOffer".
            InitSydneyResourceOffer("SydneyScientistOffer", 28, Root["ScientistOffer"], ExchangeDialog.Resource.Science, The.Config.SydneyScientistOfferGold);
        }

        void InitSydneyResourceOffer(string id, int level, Widget root, ExchangeDialog.Resource resource, int gold)
        {
            var levelsCompleted = cityData.Levels.Count;
            // The offer is removed before its level is reached and after it has been accepted, so
            // it never reappears.
            if (levelsCompleted < level || The.Progress.AcceptedMapOffers.Contains(id)) {
                root.Unlink();
                return;
            }
            // The animated first appearance plays only right after completing exactly the unlock
            // level on the advanced branch. Otherwise the offer is shown statically.
            if (progressAdvancedBranch == -1 && levelsCompleted == level) {
                tasks.Add(ShowResourceOfferFirstTime(root));
            } else {
                root.RunAnimation("Shown");
            }
            var bubbleVisible = false;
            root["ScientistBtn"].Clicked = delegate() {
                bubbleVisible = !bubbleVisible;
                root["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
                if (bubbleVisible) {
                    // Each opening adds another AnimationStopped handler that flies the camera to
                    // the sell slot.
                    root["DealBubble"].AnimationStopped += delegate {
                        ZoomAndFlyTo(root["SellGroup"], MapScaleMin, false, false);
                    };
                }
            };
            // The X receives the same delegate instance, so it flips the same bubbleVisible state.
            root["SeamanXRed"].Clicked = root["ScientistBtn"].Clicked;
            ((Button)root["ScientistBtn"]).Draggable = true;
            InitResourceOfferSlot(root["SellGroup"], resource, gold, delegate {
                The.Progress.AcceptedMapOffers.Add(id);
                SaveViewPosAndApplicationData(true);
                RefreshPassportGoals();
                root["DealBubble"].RunAnimation("Hide");
                root.RunAnimation("Hide");
                RefreshMoneyAndResources(false, RefreshFlags.Resources);
                SetupGenericGoldContainer(root["HFrontGroup"], new Vector2(0, 0));
                // The coin drop count is half the gold, clamped to 1 to 30. For example, gold 100
                // gives 30 coins and gold 1 gives 0, which is raised to 1.
                DropResourcesHelper(genericGoldContainer, (gold / 2).Clamp(1, 30), FlyResourceType.Gold);
                // Sends an analytics event with the level, the city name and the current art,
                // tech, science and green gem totals.
                Kontagent.FireEvent(level.ToString(), 1, 1, "story", city.KontagentName(), "offer_collected", cityData.ArtResources, cityData.TechResources, cityData.ScienceResources, cityData.Resources.GreenGem);
            });
        }

        IEnumerator<object> ShowResourceOfferFirstTime(Widget root)
        {
            ((Button)root["ScientistBtn"]).Enabled = false;
            // Polls once per second until the map is the top dialog, with no camera move and no
            // running worker. It then shows the offer and opens its bubble by invoking the click
            // handler.
            do {
                yield return 1f;
            } while (!IsTopDialog() || (camera != null || handlingRunningWorker));
            root.RunAnimation("Show");
            yield return root;
            ((Button)root["ScientistBtn"]).Enabled = true;
            root["ScientistBtn"].Clicked.SafeInvoke();
        }

        void InitResourceOfferSlot(Widget slot, ExchangeDialog.Resource resource, int gold, Action onAccept)
        {
            Widget subtractAnimation;
            Widget notEnoughWidget;
            int resourceSellRate;
            // Tech and Science pick their own widgets and sell rate. Every other resource falls
            // back to Art.
            if (resource == ExchangeDialog.Resource.Tech) {
                slot["ResType"].RunAnimation("ResTech");
                notEnoughWidget = slot["Tech"];
                subtractAnimation = Root["TechSubstract"];
                resourceSellRate = The.Config.ExchangeTechSellRate;
            } else if (resource == ExchangeDialog.Resource.Science) {
                slot["ResType"].RunAnimation("ResScience");
                notEnoughWidget = slot["Sci"];
                subtractAnimation = Root["ScienceSubstract"];
                resourceSellRate = The.Config.ExchangeScienceSellRate;
            } else {
                slot["ResType"].RunAnimation("ResArt");
                notEnoughWidget = slot["Art"];
                subtractAnimation = Root["ArtSubstract"];
                resourceSellRate = The.Config.ExchangeArtSellRate;
            }
            // Integer arithmetic. For example, rate 10, gold 50 and ExchangeTransactionCoins 100
            // give 10 * 50 / 100 = 5 units taken.
            var takes = resourceSellRate * gold / The.Config.ExchangeTransactionCoins;
            slot["Price"].Text = gold.Localize();
            slot["Amount"].Text = takes.Localize();
            slot["AmountGroup"].RunAnimation(ExchangeDialog.HasEnoughResources(city, resource, takes) ? "Enough" : "NotEnough");
            subtractAnimation["Amount"].Text = takes.Localize();
            slot["SellBtn"].Clicked = delegate() {
                // Resources are checked again at click time. On success the resource is
                // subtracted, gold is added, and onAccept runs before the button handler is
                // cleared. On failure only the not-enough animation plays.
                if (ExchangeDialog.HasEnoughResources(city, resource, takes)) {
                    ExchangeDialog.AddResources(city, resource, -takes);
                    The.Progress.Gold += gold;
                    onAccept.SafeInvoke();
                    subtractAnimation.RunAnimation("Start");
                    slot["SellBtn"].Clicked = null;
                } else {
                    notEnoughWidget.RunAnimation("NotEnough");
                }
            };
        }

        #endregion

        /// <summary>
        /// Hides the base Events type, so this city's event list adds Sydney roads and offers after
        /// the base events.
        /// </summary>
        new public class Events : Map.CityEvents
        {
            public override void CreateEvents()
            {
                // The base events run first. The roads and offers are then built on the owning
                // map, which is cast to Sydney.
                base.CreateEvents();
                ((Sydney)m).CreateSydneyRoads();
                ((Sydney)m).CreateSydneyResourceOffers();
            }

            public override List<CityEvents.Info> EnumerateEvents(GameProgress progress)
            {
                // Adds two offer entries to the base list, at level indices 15 and 27. Each is
                // marked completed when its offer id is among the accepted map offers, with its
                // hint area set to the offer's button.
                var result = base.EnumerateEvents(progress);
                result.AddRange(new[]{
                    new CityEvents.Info {LevelIndex = 15, Completed = progress.AcceptedMapOffers.Contains("SydneyBuilderOffer"), HintArea = map.FindSafe("BuilderOffer", "ScientistBtn")},
                    new CityEvents.Info {LevelIndex = 27, Completed = progress.AcceptedMapOffers.Contains("SydneyScientistOffer"), HintArea = map.FindSafe("ScientistOffer", "ScientistBtn")},
                });
                return result;
            }
        }
    }
}
