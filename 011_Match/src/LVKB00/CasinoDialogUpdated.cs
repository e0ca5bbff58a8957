/*
 * Runs a two-screen casino dialog with four server-supplied challenge levels and a shared jackpot.
 * Screen 0 lists the four level previews, the jackpot and an expiry countdown; picking a level
 * switches to screen 1, where the player chooses a bet and pre-level boosters. Placing a bet
 * deducts gold, runs onPlay and closes the dialog; backing out from screen 0 runs onCancel. After
 * the show animation, a chain of coroutines on Root.Tasks plays any pending reward flight, then
 * jackpot growth, then the jackpot claim, then (re)loads levels, and finally starts an expiry
 * watcher. The `state` field (0 or 1), `closed`, `claimJackpotMode` and the cached widget arrays
 * are shared by all of these steps, so their order matters.
 */
using System;
using Lime;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using System.Collections;
using Match.ScreensAndDialogs;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.Map;
using static Match.ScreensAndDialogs.Map.LasVegas;
using Match.LVKB00;
using TravelMatch.Types.Sam;

namespace Match.LVKB00
{
    /// <summary>
    /// Drives both casino screens through coroutines added to Root.Tasks; most of the flow state
    /// lives in the fields below rather than being passed between methods.
    /// </summary>
    class CasinoDialogUpdated : Dialog
    {
        /// <summary>
        /// 0 means the level list (Screen0), 1 means the bet screen (Screen1); SetScreenState
        /// changes it and BackButton_Clicked branches on it.
        /// </summary>
        int state = 0;
        /// <summary>
        /// Set once the dialog has committed to closing, by a placed bet or by a cancel, so a
        /// second tap on Play or Back cannot run onPlay or onCancel again.
        /// </summary>
        bool closed = false;
        Action onCancel;
        Action onPlay;
        /// <summary>
        /// Current stake. UpdateBet overwrites it from config.KB00Bets at the bet bar's selection
        /// index, and PlaceBetTask compares it with the player's gold.
        /// </summary>
        int bet = 1;
        /// <summary>
        /// Rebuilt by SetupPreLevelBoosterTracker every time a level is chosen, so it always refers
        /// to the level selected last.
        /// </summary>
        Match.ScreensAndDialogs.PreLevelBoostersTracker preLevelBoostersTracker;

        /// <summary>
        /// Rolling counters for the player's gold, the jackpot on Screen0 and the jackpot on the
        /// claim screen.
        /// </summary>
        ScoreUpdater scoreGold, scoreJackPot, scoreJackPotClaim;
        BetSelectBar betSelectBar;
        Widget textTimer;
        Button btnPlay;
        /// <summary>
        /// Every countdown handler that gets attached is recorded here, so LoadAndProcess can
        /// detach them before a reload instead of stacking duplicate updaters on textTimer.
        /// </summary>
        List<UpdateHandler> textTimerUpdateHandlers = new List<UpdateHandler>();

        readonly Match.ScreensAndDialogs.HUD hud;
        /// <summary>
        /// When true, the constructor opens the bet screen for the current level straight away,
        /// LoadAndProcess never downloads new levels, and AfterShowTask does not start the expiry
        /// watcher.
        /// </summary>
        readonly bool replay;

        Widget jackPotGroup, btnJackpot, btnClose, jackPotScreen, newChallengesTimer;

        /// <summary>
        /// Turned on only on the first open from the map, and only when all levels are completed,
        /// the jackpot is flagged claimed and ShowJackPot is set. JackpotTask turns it off once the
        /// claim window is shown.
        /// </summary>
        bool claimJackpotMode = false;

        /// <summary>
        /// The out getLevelInfo lambda reads the current level index on each call, so the caller
        /// receives the level that was selected later rather than the one current at construction.
        /// </summary>
        public CasinoDialogUpdated(Action onPlay, Action onCancel, out Func<LevelInfo> getLevelInfo, bool replay = false, City city = City.LasVegas) : base("Game/Levels/LasVegas/KB_00_CasinoDialogNEW4", "Show", Layer.Dialog, true, city)
        {
            Debug.Write("OpenedFromMap: " + Model.IsOpenedFromMap());

            // Claim mode is evaluated only the first time the dialog is opened from the map; later
            // opens skip this check.
            if (!Model.IsOpenedFromMap())
            {
                Model.SetOpenedFromMap(true);

                if (Model.IsAllLevelsCompleted() && The.Progress.LVKB00Data.JackpotClaimed && The.ApplicationData.LVKB00Data.ShowJackPot)
                {
                    claimJackpotMode = true;
                }
            }
            // ShowJackPot is cleared and saved on every open, so the claim screen can be triggered
            // at most once per time the flag is set.
            The.ApplicationData.LVKB00Data.ShowJackPot = false;
            The.ApplicationData.Save();

            // CacheControls must run first, because SetupControls and SetupInitialState read the
            // widgets it stores.
            CacheControls();
            Root.Update(0);

            hud = new HUD(Root["ResBarGroup"]);
            hud.RefreshMoneyAndResources(true, HUD.RefreshFlags.All);

            this.onCancel = onCancel;
            this.onPlay = onPlay;

            this.replay = replay;

            getLevelInfo = () =>
            {   
                return Model.GetLevelInfoForLevel(Model.GetCurrentLevelIndex());
            };

            // These three coroutines start only after the show animation and then run side by side
            // on Root.Tasks.
            OnAfterShow += delegate {
                Root.Tasks.Add(CheatMenuTask());
                Root.Tasks.Add(AfterShowTask());
                Root.Tasks.Add(ParticlesTask());
            };

            // SetupControls creates scoreJackPot and the bet bar, which SetupInitialState and
            // SelectLevelForBet then use, so the two calls cannot be swapped.
            SetupControls();
            SetupInitialState();

            if (replay)
            {
                SelectLevelForBet(Model.GetCurrentLevelIndex(), true);
            }
        }

        /// <summary>
        /// Clones a sparkle emitter into FlyFxGroup and moves it to the pointer every frame. It
        /// emits from the frame the left button is pressed until the frame it is released, and the
        /// loop runs until the task is stopped.
        /// </summary>
        IEnumerator<object> ParticlesTask()
        {
            var node = Node.CreateFromAssetBundle("Game/Levels/LasVegas/UiScenes/MagicSparkles", null, null, false);
            var pixieDust = (ParticleEmitter)node.Find<ParticleEmitter>("PixieDust").DeepCloneFast();
            pixieDust.EmissionType = EmissionType.None;
            Root["FlyFxGroup"].AddNode(pixieDust);

            while (true)
            {
                var mp = The.Window.Input.MousePosition;

                if (The.Window.Input.WasKeyPressed(Key.Mouse0))
                {
                    pixieDust.EmissionType = EmissionType.Center;
                }
                else
                if (The.Window.Input.WasKeyReleased(Key.Mouse0))
                {
                    pixieDust.EmissionType = EmissionType.None;
                }

                if (pixieDust != null)
                    pixieDust.Position = The.World.CalcTransitionToSpaceOf(pixieDust.ParentWidget) * mp;

                yield return 0;
            }
        }


        /// <summary>
        /// Runs the after-show steps in a fixed order: hide Close in claim mode, play any pending
        /// reward, animate jackpot growth, claim the jackpot, load levels, then start the expiry
        /// watcher. Each step is awaited, so one step's animations never overlap the next.
        /// </summary>
        IEnumerator<object> AfterShowTask()
        {
            if (claimJackpotMode)
            {
                btnClose.RunAnimation("Hide");
            }

            // The pending reward is cleared before its dialog opens, so this reward animation
            // plays only once even if the dialog is reopened.
            var reward = The.ApplicationData.LVKB00Data.PendingReward;
            if (reward != null && reward.Coins > 0)
            {
                The.ApplicationData.LVKB00Data.PendingReward = null;
                // goldBunch is derived from the current level index, for example index 1 gives 3.
                var dialog = new ClaimRewards(City.LasVegas, new Rewards { goldBunch = 4 - Model.GetCurrentLevelIndex(), gotArt = reward.Diamonds, gotTech = reward.Bricks, gotSci = reward.Hats });
                // The coin amount is applied only after the claim dialog has loaded its scene.
                dialog.Loaded += () => dialog.SetGoldRewardValue(reward.Coins);
                dialog.StartLoading();

                while (!dialog.IsClosed)
                    yield return 0;

                // Preview widgets are named PV1 to PV4, so the zero-based last-played index needs
                // +1.
                var pv = Root[$"PV{The.ApplicationData.LVKB00Data.LastLevelPlayed + 1}"];
                pv.RunAnimation("NormalToCompleted");

                while (pv.IsRunning)
                {
                    yield return 0;
                }

                yield return FlyRewardTask(reward);
            }

            // The jackpot is recorded and saved before its growth animation, so reopening the
            // dialog does not replay the same growth.
            if (Model.GetJackpotValue() != The.ApplicationData.LVKB00Data.LastJackPot)
            {
                Model.UpdateLastJackpot();
                The.ApplicationData.Save();
                yield return AnimateJackpotGrowthTask();
            }

            if (claimJackpotMode)
            {
                yield return JackpotTask();
            }

            yield return LoadAndProcess(replay);

            if (!replay)
            {
                // The "time_expire" tag lets SetScreenState stop this watcher when the bet screen
                // opens.
                Root.Tasks.Add(CheckForTimeExpired(), "time_expire");
            }
        }

        /// <summary>
        /// The four arrays run in parallel, with indices 0 to 3 meaning bricks, hats, diamonds and
        /// coins. Progress already holds the new totals, so each HUD counter is first set to the
        /// total minus the reward, and it rolls up to the total when that resource's first drop
        /// reaches the HUD.
        /// </summary>
        IEnumerator<object> FlyRewardTask(LVReward reward)
        {
            hud.Show();

            var from = Root[string.Format("PV{0}", Model.GetCurrentLevelIndex() + 1)].AsWidget["Ico"];

            var amounts = new int[] { reward.Bricks, reward.Hats, reward.Diamonds, reward.Coins };
            int taskCount = 0;
            var tasks = new List<Task>();
            var flyGroups = new Widget[] { Root["FlyingBrick"], Root["FlyingHat"], Root["FlyingDiamond"], Root["FlyingCoin"].DeepCloneFast<Widget>() };
            var toWidgets = new Widget[] { hud.IcoBrick, hud.IcoHat, hud.IcoDiamond, hud.IcoCoin };
            var scoreUpdaters = new ScoreUpdater[] { hud.ScoreBricks, hud.ScoreHats, hud.ScoreDiamonds, hud.ScoreCoins };
            // In claim mode the jackpot has already been added to Gold, so it is subtracted here
            // to let the jackpot flight add it visibly afterwards.
            var totalAmounts = new int[] {
                The.Progress.GetCityData(City.LasVegas).TechResources, 
                The.Progress.GetCityData(City.LasVegas).ScienceResources, 
                The.Progress.GetCityData(City.LasVegas).ArtResources, 
                claimJackpotMode ? The.Progress.Gold - Model.GetJackpotValue() : The.Progress.Gold, 
                };


            for (int i = 0; i < 4; i++)
            {
                scoreUpdaters[i].Set(totalAmounts[i] - amounts[i], true);
            }

            if (claimJackpotMode)
            {
                hud.ScoreCoins.Set(The.Progress.Gold - Model.GetJackpotValue() - reward.Coins, true);
            }

            for (int i = 0; i < 4; i++)
            {
                var iClone = i;

				var dropCount = amounts[i];

                // A resource with a zero amount gets no flight at all, and no task is counted for
                // it.
                if (dropCount != 0)
                {
                    // Other resources fly amount/10 drops clamped to 10..20; for example, 300
                    // bricks give 30, clamped to 20, and 50 give 5, raised to 10.
                    dropCount = Mathf.Clamp(dropCount / 10, 10, 20);

                    var changeCoinsFrom = -1;

                    // For coins, drops are the tens plus the remainder, and drops from index
                    // changeCoinsFrom onward play "Coin1". For example, 47 gives 4+7=11 drops
                    // switching at 4, and 23 gives 2+3=5, which is raised by 9 to 14 with the
                    // switch at 1. Any amount of 10 or less gives 10 drops that all play Coin1.
                    if (i == 3)
                    {
                        dropCount = amounts[i] / 10;
                        changeCoinsFrom = dropCount;
                        dropCount += amounts[i] % 10;

                        if (dropCount <= 10 && amounts[i] > 10)
                        {
                            dropCount += 9;
                            changeCoinsFrom--;
                        }
                        else if (amounts[i] <= 10)
                        {
                            dropCount = 10;
                            changeCoinsFrom = 0;
                        }
                    }

                    IEnumerator<object> task = FlyRewardHelper(
                        Root["FlyFxGroup"],
                        flyGroups[i],
                        dropCount,
                        from,
                        toWidgets[i],
                        (w) =>
                        {
                            if (w.IsStopped)
                                w.TryRunAnimation("Collected");

                        },
                        () => scoreUpdaters[iClone].RollTo(totalAmounts[iClone]),
                        changeCoinsFrom);

                    // Keeping the Task handle returned by Root.Tasks.Add lets the loop below wait
                    // for every flight to finish.
                    tasks.Add(Root.Tasks.Add(task));
                    taskCount++;

                    if (i == 3)
                    {
                        The.SoundManager.PlaySound("CoinsLighthouse");
                    }
                    else
                    {
                        The.SoundManager.PlaySound("ResourcesOut", null, 0, 50, 1, 0.5F);
                    }

                    // Each started flight pauses the loop, 0.2 s after diamonds and 0.1 s after
                    // the others, which staggers the bursts.
                    if (i == 2)
                    {
                        yield return 0.2F;
                    }
                    else
                    {
                        yield return 0.1F;
                    }
                }
            }

            // Completed entries are set to null so each task is subtracted from taskCount only
            // once.
            while (taskCount != 0)
            {
                for (int i = 0; i < tasks.Count; ++i)
                    if (tasks[i] != null && tasks[i].Completed)
                    {
                        tasks[i] = null;
                        taskCount--;
                    }
                yield return 0;
            }

            // The HUD stays visible until every counter has finished rolling.
            while (hud.Rolling())
            {
                yield return 0;
            }

            hud.Hide();
        }

        /// <summary>
        /// Does nothing when there is no current level (index -1). Otherwise it plays the add-coins
        /// animation, yields that widget to the task, then rolls the jackpot counter to the model
        /// value and waits for the roll to finish.
        /// </summary>
        IEnumerator<object> AnimateJackpotGrowthTask()
        {
            if (Model.GetCurrentLevelIndex() == -1)
            {
                yield break;
            }

            jackPotGroup["JPValue"].RunAnimation("JPAdd");
            var jpCoinAnimWidget = jackPotGroup["AddCoinsToJackpot"];
            jpCoinAnimWidget.RunAnimation("Start");
            yield return jpCoinAnimWidget;

            scoreJackPot.RollTo(Model.GetJackpotValue());

            while (scoreJackPot.Playing)
            {
                yield return 0;
            }

            yield return 0;
        }

        /// <summary>
        /// Moves one coin-fly effect along a spline from `from` to `to`, with a pause point 40
        /// units above the start plus pauseOffset; spline points are stored divided by the spline
        /// size. A coin Gold1..Gold7 counts as arrived once it is visible with alpha 0: onFirst
        /// fires on the first arrival, and onReached on each one.
        /// </summary>
        IEnumerator<object> CoinsAnimationTask(Widget from, Widget to, Action onFirst, Action onReached, Vector2? pauseOffset = null)
        {
            pauseOffset = pauseOffset ?? new Vector2(0, 0);

            var coinFlyEffect = Root["CoinFlyEffect"];

            int playedCoinCollectedAnim = 0;
            coinFlyEffect.Visible = true;

            var toGlobalMat = ((Widget)from.Parent).CalcTransitionToSpaceOf(coinFlyEffect);
            var fromGlobalMat = ((Widget)to.Parent).CalcTransitionToSpaceOf(coinFlyEffect);

            var fromPoint = toGlobalMat * from.Position;
            var toPoint = fromGlobalMat * to.Position;

            var spline = coinFlyEffect["Spline"];
            spline.Find<SplinePoint>("Start").Position = fromPoint / spline.Size;
            fromPoint = fromPoint + new Vector2(0, -40);
            spline.Find<SplinePoint>("Pause").Position = fromPoint / spline.Size + pauseOffset.Value / spline.Size;
            spline.Find<SplinePoint>("End").Position = toPoint / spline.Size;

            coinFlyEffect.RunAnimation("Start");

            while (true)
            {
                if (coinFlyEffect.Visible)
                {
                    for (int i = 1; i < 8; i++)
                    {
                        var w = coinFlyEffect["Gold" + i];

                        // playedCoinCollectedAnim stores the highest coin already reported, so
                        // each coin triggers onReached at most once per run.
                        if (playedCoinCollectedAnim < i && w.Visible && w.Color.A == 0)
                        {
                            if(onFirst != null && playedCoinCollectedAnim == 0)
                                onFirst();
                            playedCoinCollectedAnim = i;
                            if (onReached != null)
                                onReached();
                        }
                    }

                    // When the effect stops it is hidden, and the next frame goes into the else
                    // branch and ends the task.
                    if (coinFlyEffect.IsStopped)
                    {
                        coinFlyEffect.Visible = false;
                        playedCoinCollectedAnim = 0;
                    }
                }
                else
                {
                    yield break;
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Refreshes the gold counter and lasts one frame; PlaceBetTask uses its creation as the
        /// signal that the shop has closed.
        /// </summary>
        IEnumerator<object> RefreshBar()
        {
            RefreshCoins();
            yield return 0;
        }

        /// <summary>
        /// When gold is short, it either offers the shop or reports the shortage and gives up. It
        /// then optionally shows the bet reminder, deducts the bet and waits for the deduction
        /// animation, and finally runs onPlay and closes. Every early exit re-enables btnPlay,
        /// which the click handler disabled.
        /// </summary>
        IEnumerator<object> PlaceBetTask()
        {
            if (bet > The.Progress.Gold)
            {
                if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
                {
                    int shopResult = 0;
                    IEnumerator<object> onShopClosed = null;

                    // In the shop callback, shopResult becomes 1 when the shop closes and 2 only
                    // when the exit was automatic and gold now covers the bet; any other close
                    // abandons the bet.
                    ShopBuilder.CheckIfReadyAndContinue(() =>
                    {
                        ShopCompact.ShowOrDefault(City.LasVegas, bet, (dialog, auto) =>
                        {
                            shopResult = 1;
                            if (auto && The.Progress.Gold >= bet)
                            {
                                The.ApplicationData.Save();
                                shopResult = 2;
                            }

                            onShopClosed = RefreshBar();
                        }, null, true);
                    });

                    // onShopClosed is assigned only inside the shop-exit callback, so this loop
                    // waits for the shop to close.
                    while (onShopClosed == null)
                        yield return 0;

                    yield return onShopClosed;

                    while (shopResult == 0)
                        yield return 0;

                    if (shopResult == 1)
                    {
                        btnPlay.Enabled = true;
                        yield break;
                    }
                }
                else
                {
                    hud.NotEnoughCoins();
                    btnPlay.Enabled = true;
                    yield break;
                }
            }

            bool fallBack = false;
            bool done = false;

            var lastHideCheckTime = The.Progress.LasVegasBetReminderHideCheckmarkChecked;
            var currentTime = TimeServer.GetTime();
            // The reminder is shown unless its hide checkmark was ticked more than... within the
            // last hour, compared with server time rather than the device clock.
            if ((currentTime - lastHideCheckTime).TotalHours > 1)
            {
                // The first callback confirms the bet and stores the hide time if the checkmark
                // was ticked; the second cancels and sets fallBack.
                new BetReminder(bet, (betReminder) =>
                {
                    if (betReminder.HideReminderChecked)
                    {
                        The.Progress.LasVegasBetReminderHideCheckmarkChecked = currentTime;
                    }

                    done = true;
                }, (betReminder) =>
                {
                    fallBack = true;
                    done = true;
                });
            }
            else
            {
                done = true;
            }

            while (!done)
            {
                yield return 0;
            }

            if (fallBack)
            {
                // returning to usual button state
                btnPlay.Enabled = true;                
                yield break;
            }

            // The model deducts the bet first, and then the gold counter rolls down to the new
            // balance while the "Substract" animation shows the amount.
            Model.PlaceBet(bet, Model.GetCurrentLevelIndex());
            scoreGold.RollTo(The.Progress.Gold);

            var substract = Root["Substract"].AsWidget;
            substract.RunAnimation("Start");
            (substract["Amount"] as RichText).Text = bet.Localize();

            while (scoreGold.Playing || substract.IsRunning)
            {
                yield return 0;
            }

            // Set before the callbacks so a Back press during the close cannot also run onCancel.
            closed = true;

            Model.GetBoard(Model.GetCurrentLevelIndex()).Detach();
            // Start NEW game here!
            Model.UpdateLastJackpot();
            onPlay?.SafeInvoke();
            Close();
        }

        /// <summary>
        /// Returns at once if newState is already current. Input is restricted to the screen being
        /// shown and released from the other one, so taps never reach the hidden screen.
        /// </summary>
        void SetScreenState(int newState, bool immediately = false)
        {
            if (state == newState)
                return;

            state = newState;

            switch (state)
            {
                case 0:
                    if (immediately)
                    {
                        Root["Window"].RunAnimation("0");
                        CheckForTimeExpired();
                    }
                    else
                    {
                        // The animated return starts the expiry watcher only after the window
                        // animation stops, and only if the dialog is still on screen 0; the
                        // handler unsubscribes itself so it runs once.
                        Root["Window"].RunAnimation("1to0");
                        Action onWindowStopped = null;
                        onWindowStopped = () =>
                        {
                            Root["Window"].AnimationStopped -= onWindowStopped;
                            if (state == 0)
                                Root.Tasks.Add(CheckForTimeExpired(), "time_expire");
                        };
                        Root["Window"].AnimationStopped += onWindowStopped;
                    }

                    Root["Screen0"].Input.RestrictScope();
                    Root["Screen1"].Input.DerestrictScope();

                    break;

                case 1:
                    // The expiry watcher is stopped while the bet screen is open and restarted
                    // when the dialog returns to screen 0.
                    Root.Tasks.StopByTag("time_expire");

                    if (immediately)
                    {
                        Root["Window"].RunAnimation("1");
                    }
                    else
                    {
                        Root["Window"].RunAnimation("0to1");
                    }

                    Root["Screen1"].Input.RestrictScope();
                    Root["Screen0"].Input.DerestrictScope();

                    // The screen 1 tutorial keeps being queued on each visit until it sets
                    // SeenScreen1Tutorial.
                    if (!The.ApplicationData.LVKB00Data.SeenScreen1Tutorial)
                    {
                        Root.Tasks.Add(Screen1TutorialTask);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps level index 3, 2, 1, 0 to Low, Medium, High and Super stakes; any other value
        /// leaves Screen1's animation unchanged.
        /// </summary>
        void SetStakes(int level)
        {
            switch (level)
            {
                case 3:
                    Root["Screen1"].RunAnimation("LowStakes");
                    break;
                case 2:
                    Root["Screen1"].RunAnimation("MediumStakes");
                    break;
                case 1:
                    Root["Screen1"].RunAnimation("HighStakes");
                    break;
                case 0:
                    Root["Screen1"].RunAnimation("SuperStakes");
                    break;
            }
        }

        /// <summary>
        /// Polls every frame. When the model needs new levels, it returns to screen 0 and asks for
        /// confirmation, then idles until confirmed. After confirmation it rebuilds the previews,
        /// plays "ToNewChallenges", runs LoadAndProcess inline, and goes back to polling.
        /// </summary>
        IEnumerator<object> CheckForTimeExpired()
        {
            bool confirming = false;
            bool switchToLoadAndProcess = false;
            
            while (true)
            {
                if (switchToLoadAndProcess)
                {
                    SetupPVsAndTimer();

                    Root["Window"].RunAnimation("ToNewChallenges");

                    yield return LoadAndProcess(false);
                    switchToLoadAndProcess = false;
                }

                if (confirming)
                {
                    yield return 0;
                    continue;
                }

                if (Model.NeedReloadLevelsFromServer())
                {
                    confirming = true;

                    if (state == 1)
                    {
                        SetScreenState(0);
                    }

                    // The confirmation's callback is the only thing that clears `confirming`, so
                    // expiry is not detected again until the player answers.
                    new Confirmation("[8168]Time expired. Next four levels will be loaded.", 
                        () => 
                        {   
                            confirming = false;
                            switchToLoadAndProcess = true;
                        },
                        false);
                }

                yield return 0;
            }
        }

        /// <summary>
        /// Marks the four previews completed 0.1 s apart, shows the claim value and rolls the claim
        /// counter to 0. It then sends a "complete" analytics event with balances, casino data and
        /// the jackpot as rec_coins, and flies coins from the jackpot label to the HUD coin icon.
        /// </summary>
        IEnumerator<object> ClaimJackpotTask()
        {
            int i = 0;
            do
            {
                pvs[i].RunAnimation("Completed");
                yield return 0.1f;
                i++;
            }
            while (i < 4);

            jackPotScreen["JPValue"].RunAnimation("JP");

            hud.Show();

            var from = Root["JPValue"];
            var to = hud.IcoCoin;
            var jp = scoreJackPot.Value;

            scoreJackPotClaim.RollTo(0);

            The.SoundManager.PlaySound("CoinsLighthouse");

            var extraParams = new Dictionary<string, string>();
            // Merges the balance data and the casino data into a single parameter dictionary.
            extraParams = Kontagent.GetBalancesDataForKontagent(City.LasVegas).Union(Model.GetCasinoDataForKontagent()).ToDictionary(k => k.Key, v => v.Value);
            extraParams.Add("rec_coins", Model.GetJackpotValue().ToString());

            Kontagent.FireEvent("complete", 1, 1, "vegas", "casino", "", null, extraParams);
            // Uses the same split as the coin flight in FlyRewardTask; for example, a jackpot of
            // 125 gives 12 tens, take 12+5=17, with Coin1 starting at drop 12.
            int take = jp / 10;
            int changeCoinsFrom = take;
            take = take + (jp % 10);
            if (take <= 10 && jp > 10)
            {
                take += 9;
                changeCoinsFrom--;
            }
            else if (jp <= 10)
            {
                take = 10;
                changeCoinsFrom = 0;
            }

            yield return FlyRewardHelper(
                Root["FlyFxGroup"],
                Root["FlyingCoin"],
                take,
                from,
                to,
                (w) =>
                {
                    // To avoid YUZU legacy animation bug
                    var parent = w.ParentWidget;
                    if (parent.IsStopped)
                        parent.TryRunAnimation("Collected");
                },
                () =>
                {
                    // The first coin to arrive rolls the HUD gold counter to the already credited
                    // total.
                    hud.ScoreCoins.RollTo(The.Progress.Gold);
                },
                changeCoinsFrom);
        }

        /// <summary>
        /// In claim mode it first fills the claim counter, rebuilds all previews and plays the
        /// claim window animation. It then waits for btnJackpot, whose handler creates the claim
        /// task and disables the button so it cannot start twice.
        /// </summary>
        IEnumerator<object> JackpotTask()
        {
            
            if (claimJackpotMode)
            {
                scoreJackPotClaim.Set(Model.GetJackpotValue(), true);

                for (int i = 0; i < 4; ++i)
                {
                    SetupPreview(i);
                }

                // Cleared before the window animation runs, so later calls that read the flag,
                // such as FlyRewardTask, stop treating the jackpot as already added.
                claimJackpotMode = false;
                Root["Window"].RunAnimation("ToClaimJackPot");

                while (Root["Window"].IsRunning)
                {
                    yield return 0;
                }
            }

            IEnumerator<object> claimTask = null;

            btnJackpot.Clicked = () => { claimTask = ClaimJackpotTask(); btnJackpot.Enabled = false; };

            while (claimTask == null)
            {
                yield return null;
            }

            yield return claimTask;
            // Runs the same path as the Back button, so on screen 0 this calls onCancel and closes
            // the dialog unless it is already closed.
            BackButton_Clicked();

            // The "come back later" state is set up only while the current levels are still valid.
            if (!Model.NeedReloadLevelsFromServer())
            {
                SetupAfterJackpotClaimedState(true);
            }

            hud.Hide();            
            jackPotScreen.RunAnimation("AfterClaim");
        }

        /// <summary>
        /// Every 0.05 s, writes a random percentage between 10 and 100 into each preview's
        /// WinrateValue.
        /// </summary>
        IEnumerator<object> ShuffleWinrateTexts()
        {
            while (true)
            {
                for (int i = 0; i < 4; ++i)
                {
                    var newValue = Mathf.RandomInt(10, 100);

                    pvs[i]["WinrateValue"].Text = "{0}%".Format(newValue);
                }

                yield return 0.05f;
            }
        }

        /// <summary>
        /// Always disables the preview buttons first. If new levels are needed and this is not a
        /// replay, it drops the cached renders, detaches every countdown handler, shows the loading
        /// text and downloads. Afterwards it rebuilds the previews, and if a download happened it
        /// shows them and sends a "begin" analytics event. onLoaded is called on both the success
        /// path and the failure path.
        /// </summary>
        IEnumerator<object> LoadAndProcess(bool replay, System.Action onLoaded = null)
        {
            onLoaded = onLoaded ?? (() => { });

            InitialPVButtonsState();
            bool needReload = false;

            if (Model.NeedReloadLevelsFromServer() && !replay)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // Cached snapshots belong to the old levels, so they are dropped before the
                    // download.
                    renderedPreviews[i] = null;
                }

                needReload = true;

                foreach (var handler in textTimerUpdateHandlers)
                {
                    textTimer.Updating -= handler;
                }
                textTimerUpdateHandlers.Clear();

                textTimer.Visible = true;
                textTimer.Text = "[8169]Loading...";
                var thisClone = this;
                bool failedToDownloadLevels = false;

                yield return Model.LoadRandomLevelsFromServer(() =>
                {
                    failedToDownloadLevels = true;
                });

                if (failedToDownloadLevels)
                {
                    // On a failed download this disposes the Lime task currently running, the
                    // outer task that yielded into this one, so the caller's later steps do not
                    // run; the confirmation then closes the dialog.
                    Lime.Task.Current.Dispose();
                    new Confirmation("[8170]Failed to download levels.", () => { thisClone.Close(); }, false);
                    onLoaded();
                    yield break;
                }
            }

            // Re-attaches a fresh countdown handler and re-enables the buttons of the levels that
            // are still playable.
            SetupPVsAndTimer();

            if (needReload)
            {
                // show freshly loaded levels for the first time
                for (int i = 0; i < 4; ++i)
                {
                    pvButtons[i].Parent.RunAnimation("Show");
                }

                jackPotGroup.RunAnimation("Showed");
                // The jackpot counter rolls to the stored last jackpot, because the growth check
                // in AfterShowTask has already updated that value.
                scoreJackPot.RollTo(The.ApplicationData.LVKB00Data.LastJackPot);

                var extraParams = new Dictionary<string, string>();
                extraParams = Kontagent.GetBalancesDataForKontagent(City.LasVegas).Union(Model.GetCasinoDataForKontagent()).ToDictionary(k => k.Key, v => v.Value);
                Kontagent.FireEvent("begin", 1, 1, "vegas", "casino", "", null, extraParams);
            }

            onLoaded();

            if (!The.ApplicationData.LVKB00Data.SeenScreen0Tutorial)
            {
                Root.Tasks.Add(Screen0TutorialTask);
            }
        }

        /// <summary>
        /// Each frame this shows the model's remaining seconds, clamped at 0 so an expired timer
        /// reads zero instead of a negative time.
        /// </summary>
        void SetupCongratulationsText()
        {
            // listening to timer update
            Root["TextCongratulations"].Updating += (_) =>
            {
                double timeLeft = Model.GetSecondsLeft();
                if (timeLeft < 0) timeLeft = 0;

                string timerStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft), true);
                Root["TextCongratulations"].Text = "[8172]For new challenges come back in {0}".Localize(timerStr);
            };
        }

        /// <summary>
        /// Returns without doing anything when no levels are stored. Each call attaches one more
        /// countdown handler, recorded in textTimerUpdateHandlers, and the timer stays hidden while
        /// a reload is pending outside replay. The subtitle counts the levels not yet completed and
        /// is left unchanged when that count is 0.
        /// </summary>
        void SetupPVsAndTimer()
        {
            if (The.Progress.LVKB00Data.Levels == null)
                return;

            // listening to timer update
            UpdateHandler updateHandler = (_) =>
            {
                double timeLeft = Model.GetSecondsLeft();
                if (timeLeft < 0) timeLeft = 0;

                string timerStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft), true);
                textTimer.Text = "Expires in {0}".Localize(timerStr);
            };

            textTimerUpdateHandlers.Add(updateHandler);
            textTimer.Updating += updateHandler;

            if (Model.NeedReloadLevelsFromServer() && !replay)
                textTimer.Visible = false;

            int notCompletedLevelCount = 0;
  
            for (int i = 0; i < 4; i++)
            {
                SetupPreview(i);
                if (!Model.IsLevelCompleted(i))
                {
                    notCompletedLevelCount++;
                }
            }
            if (notCompletedLevelCount > 1)
            {
                Root["SubTitleGroup/SubTitle"].Text = "Complete {0} challenges to get JackPot.".Format(notCompletedLevelCount);
            }
            else if (notCompletedLevelCount == 1)
            {
                Root["SubTitleGroup/SubTitle"].Text = "Complete last challenge to get JackPot.";
            }
        }

        /// <summary>
        /// The Android back key follows the same path as the Close button; returning true marks the
        /// key as handled.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            BackButton_Clicked();
            return true;
        }

        public override void Close()
        {
            // SetupPreview sets this flag to true while loading boards, so it is reset here
            // whenever the dialog closes.
            Board.NoTransitionEffect = false;

            if (Model.IsAllLevelsCompleted() && The.Progress.LVKB00Data.JackpotClaimed)
            {
                The.ApplicationData.LVKB00Data.ShowJackPot = false;
            }

            base.Close();
        }

        /// <summary>
        /// On screen 0 it cancels and closes, at most once because of `closed`; on screen 1 it
        /// returns to screen 0 without closing.
        /// </summary>
        void BackButton_Clicked()
        {
            if (state == 0)
            {
                if (!closed)
                {
                    closed = true;
                    onCancel.SafeInvoke();
                    Close();
                }
            }
            else if (state == 1)
            {
                SetScreenState(0);
            }
        }

        /// <summary>
        /// If every level is done or the jackpot is claimed, it plays Normal when a reload is
        /// pending and Completed otherwise, then still loads the board and enables the button. A
        /// single completed level instead plays Completed and returns early, leaving its button
        /// disabled as InitialPVButtonsState set it. "Shown" is skipped while a reload is pending,
        /// because LoadAndProcess plays "Show" after the download.
        /// </summary>
        void SetupPreview(int i)
        {
            var pv = Root[$"PV{i + 1}"].AsWidget;

            pv["Title"].Text = "Win chances: <s>{0}</s>".Localize(GetFormattedWinrateTextForLevel(i));

            if (Model.IsAllLevelsCompleted() || The.Progress.LVKB00Data.JackpotClaimed)
            {
                if (Model.NeedReloadLevelsFromServer())
                {
                    pv.RunAnimation("Normal");
                }
                else
                {
                    pv.RunAnimation("Completed");
                }
            }
            else
            if (Model.IsLevelCompleted(i))
            {
                pv.RunAnimation("Completed");
                return;
            }

            Board.NoTransitionEffect = true;
            Model.LoadBoard(i);

            pvButtons[i].Enabled = true;

            if (!Model.NeedReloadLevelsFromServer())
            {
                pvButtons[i].Parent.RunAnimation("Shown");
            }
            
            // `i` is this call's parameter, so each button's handler keeps its own index.
            pvButtons[i].Clicked = delegate
            {
                SelectLevelForBet(i, false);
            };
        }

        string GetFormattedWinrateTextForLevel(int i)
        {
            // The win rate is a fraction; it is scaled by 100, passed through Truncate and
            // suffixed with "%".
            return $"{(Model.WinRate(i) * 100).Truncate()}%";
        }
        /// <summary>
        /// One cached snapshot per level index 0..3; LoadAndProcess clears the cache when new
        /// levels are downloaded.
        /// </summary>
        Image[] renderedPreviews = new Image[4];

        /// <summary>
        /// Returns the cached snapshot when one exists. Otherwise it attaches the level's board to
        /// an offscreen frame, preloads it and steps it 10 times at 0.016 s so particles exist. It
        /// then renders the underlay, the frame and three detached layers into a single texture,
        /// wraps that texture in an Image sized to PVBig, and caches it.
        /// </summary>
        Image RenderBoard(int i)
        {
            if (renderedPreviews[i] != null)
                return renderedPreviews[i];

            // Have to stop particles before 
            Root["PVGroup"].RunAnimation("Stop");

            var target = Root["PVBig"];

            const int size = 765;
            var boardSize = (int)target.Size.X;
            var frame = new Frame { Size = new Vector2(size, size) };

            var pb = Model.GetBoard(i);
            pb.Attach(frame, true);
            pb.Preload();
            var rootGlobalColor = frame.GlobalColor;

            // Have to emulate some amount of frames to load particles
            for (int j = 0; j < 10; ++j)
            {
                frame.Update(0.016f);
            }

            var o = frame["Overlays"];
            var de = frame["DesertEffect"];
            var anim = frame["MarbleAnims"];

            // Unlinking these layers keeps them out of the frame's own pass, so the separate
            // passes below draw them on top, in the order marbles, desert effect, overlays.
            de.Unlink();
            o.Unlink();
            anim.Unlink();

            var texture = new RenderTexture(boardSize, boardSize);
            var renderChain = new RenderChain();

            var underlay = Root["UnderlayRenderToTexture"];
            underlay.Position = Vector2.Zero;
            underlay.Visible = true;
            var underlayParent = underlay.Parent;
            underlay.Unlink();
            underlay.AddToRenderChain(renderChain);
            RendererWrapper.Current.RenderToTexture(underlay, texture, renderChain, false);
            // The underlay is added back at the end of its parent's children and hidden again once
            // it has been drawn.
            underlayParent.Nodes.Add(underlay);
            underlayParent.RunAnimation("Stop");
            underlay.Visible = false;

            frame.AddToRenderChain(renderChain);
            RendererWrapper.Current.RenderToTexture(frame, texture, renderChain, false);
            anim.AddToRenderChain(renderChain);
            RendererWrapper.Current.RenderToTexture(anim, texture, renderChain, false);
            de.AddToRenderChain(renderChain);
            RendererWrapper.Current.RenderToTexture(de, texture, renderChain, false);
            o.AddToRenderChain(renderChain);
            RendererWrapper.Current.RenderToTexture(o, texture, renderChain, false);

            // Restores the unlinked layers: anim is appended, and the two inserts at index 5 leave
            // o at index 5 and de at index 6.
            frame["BoardScene"].Nodes.Add(anim);
            frame["BoardScene"].Nodes.Insert(5, de);
            frame["BoardScene"].Nodes.Insert(5, o);

            var img = new Image(texture) { Width = boardSize, Height = boardSize };
            img.Id = string.IsNullOrWhiteSpace(frame.Id) ? "unnamed_widget_snapshot" : (frame.Id + "_snapshot");
            renderedPreviews[i] = img;
            img.Position = target.Size / 2;
            img.Pivot = new Vector2(0.5f, 0.5f);
            img.Size = target.Size;
            img.Scale = target.Size / img.Size;
            img.Id = "playboard_snapshot";
            img.Anchors = Anchors.LeftRightTopBottom;
            img.Blending = Blending.Inherited;
            return img;
        }

        /// <summary>
        /// The level is selected first, because the booster tracker, the win rate text and
        /// UpdateBet all read the current level index.
        /// </summary>
        void SelectLevelForBet(int i, bool openImmediately = false)
        {
            Model.SelectLevelForPlaying(i);
            SetupPreLevelBoosterTracker();
            SetScreenState(1, openImmediately);

            Root["WinrateValue"].Text = GetFormattedWinrateTextForLevel(i);

            UpdateBet();
        }

        /// <summary>
        /// Opens the compact shop, asking for 10 coins, when context-sensitive purchases are
        /// allowed and refreshes the gold counter when it closes; otherwise it shows an alert.
        /// </summary>
        void WhenNotEnoughGold()
        {
            if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
            {
                ShopBuilder.CheckIfReadyAndContinue(() => {
                    ShopCompact.ShowOrDefault(City.LasVegas, 10, (dialog, auto) =>
                    {
                        RefreshCoins();
                    }, null, true);
                });
            }
            else
                new AlertDialog("[8173]You have not enough money.");
        }

        void RefreshCoins()
        {
            scoreGold.RollTo(The.Progress.Gold);
        }

        /// <summary>
        /// Walks two parallel arrays and gives each non-zero goal the next Goal01, Goal02 or Goal03
        /// slot, then picks the layout from the count. With 4 or more non-zero goals the switch
        /// throws NotImplementedException.
        /// </summary>
        void SetupGoalsInfo()
        {
            int levelIndex = Model.GetCurrentLevelIndex();
            LevelInfo levelInfo = Model.GetLevelInfoForLevel(levelIndex);

            var boardModel = Model.GetBoard(levelIndex);
            boardModel.SpawnMoreStones = levelInfo.stones;

            var hiddenCount = boardModel.NumHiddenObjects();

            // Armored tiles are counted as 0 whenever hidden objects exist, so the two goals are
            // never both listed.
            var armored = hiddenCount > 0 ? 0 : boardModel.NumArmoredTiles();
            var cornerstones = boardModel.NumCornerstones(false, false, true);
            var specialWalls = boardModel.NumSpecialWalls();
            var matchArounds = boardModel.NumMatchArounds();

            string[] goals = {
                "Tile",
                "Drop",
                "Drop",
                "Tech",
                "Science",
                "Art",
                "LineBomb",
                "AreaBomb",
                "Ice",
                "MatchAround",
                "Trash",
                "HiddenObject"
            };

            int[] goalValues = {
                armored,
                cornerstones,
                specialWalls,
                levelInfo.engineeringGoal,
                levelInfo.scienceGoal,
                levelInfo.aestheticsGoal,
                levelInfo.lineBombGoal,
                levelInfo.areaBombGoal,
                levelInfo.iceBreakGoal,
                matchArounds,
                levelInfo.destroyTrashGoal,
                hiddenCount,
            };

            int collectedGoals = 0;

            for (int i = 0; i < goals.Length; i++)
            {
                if (goalValues[i] != 0)
                {
                    collectedGoals++;

                    var goalWidget = Root[string.Format("Goal{0:00}", collectedGoals)];
                    goalWidget.RunAnimation(goals[i]);
                    goalWidget["Goal"].Text = goalValues[i].Localize();

                    goalWidget["DropImg"].Texture = boardModel.GetCornerstoneTexture();
                }
            }

            switch (collectedGoals)
            {
                case 0:
                    Root["Goals"].RunAnimation("JustScoreGoal");
                    break;
                case 1:
                    Root["Goals"].RunAnimation("Goals1");
                    break;
                case 2:
                    Root["Goals"].RunAnimation("Goals2");
                    break;
                case 3:
                    Root["Goals"].RunAnimation("Goals3");
                    break;
                default:
                    throw new NotImplementedException();
            }

            if (levelInfo.timeLimit > 0)
            {
                Root["Limits"].RunAnimation("Time");
                // The time limit is in seconds and shown as minutes and seconds, for example 125
                // gives "02 : 05". With neither a time limit nor a turn limit, the limit widgets
                // are left unchanged.
                Root["LimitsTextTime"].Text = string.Format("{0:00} : {1:00}", levelInfo.timeLimit / 60, levelInfo.timeLimit % 60);
            }
            else if (levelInfo.turnLimit > 0)
            {
                Root["Limits"].RunAnimation("Moves");
                Root["LimitsTextMoves"].Text = levelInfo.turnLimit.ToString();
            }

            Root["GoalScore"].Text = levelInfo.scoreGoal.Localize();
        }

        /// <summary>
        /// A debug coroutine: the hotspot opens a menu that expires the timer, completes levels,
        /// changes counters or resets tutorials. Pressing Q plays a sample reward flight inline,
        /// which pauses the hotspot checks until the flight ends.
        /// </summary>
        IEnumerator<object> CheatMenuTask()
        {


            while (true)
            {
                if (WasCheatsHotSpotClicked())
                {
                    var menu = new RainbowDash.Menu(The.World, 31);

                    var section = menu.Section();
                    section.Item("Expire", () =>
                    {
                        // Advances server time by exactly the remaining seconds, so the next
                        // expiry check sees the levels as expired.
                        TimeServer.AdvanceTimeCheat(TimeSpan.FromSeconds(Model.GetSecondsLeft()));
                    });

                    section.Item("Win First Three Challenges", () =>
                    {
                        for (int i = 0; i < 3; ++i)
                        {
                            The.Progress.LVKB00Data.Completed[i] = true;
                            SetupPreview(i);
                        }
                    });

                    section.Item("Use Local Server", () =>
                    {
                        Toolbox.UseLocalURLForLasVegas = true;
                    });

                    section.Item("Simulate Network Error", () =>
                    {
                        Model.FailDownload();
                    });

                    var statsSection = menu.Section();
                    statsSection.Item("Complete 10 challenges", () =>
                    {
                        The.Progress.LVKB00Data.WinCount += 10;
                    });

                    statsSection.Item("Win 5 Jackpots", () =>
                    {
                        The.Progress.LVKB00Data.JackpotClaimedTimesCount += 5;
                    });

                    statsSection.Item("Add 200 to total prize coins", () =>
                    {
                        The.Progress.LVKB00Data.TotalPrizeCoins += 200;
                    });


                    statsSection.Item("Complete 100 challenges", () =>
                    {
                        The.Progress.LVKB00Data.WinCount += 100;
                    });

                    statsSection.Item("Win 50 Jackpots", () =>
                    {
                        The.Progress.LVKB00Data.JackpotClaimedTimesCount += 50;
                    });

                    statsSection.Item("Add 4000 to total prize coins", () =>
                    {
                        The.Progress.LVKB00Data.TotalPrizeCoins += 4000;
                    });

                    section.Item("Reset tutorials", () =>
                    {
                        The.ApplicationData.LVKB00Data.SeenScreen0Tutorial = false;
                        The.ApplicationData.LVKB00Data.SeenScreen1Tutorial = false;
                    });

                    Toolbox.AddDebugInfoMenu(menu);

                    menu.Show();
                }

                if (Root.Input.WasKeyPressed(Key.Q))
                {
                    The.ApplicationData.LVKB00Data.LastLevelPlayed = 0;

                    var reward = new LVReward()
                    {
                        Hats = 100,
                        Diamonds = 150,
                        Bricks = 300
                    };

                    yield return FlyRewardTask(reward);
                }

                yield return 0;
            }
        }
        
        /// <summary>
        /// Disables all four preview buttons, since SetupPreview re-enables only the playable ones.
        /// Hidden previews play Show, and any other preview except one already showing is reset to
        /// Normal.
        /// </summary>
        void InitialPVButtonsState()
        {
            for (int i = 0; i < 4; ++i)
            {
                pvButtons[i].Enabled = false;

                var pv = pvs[i];
                if (pv.CurrentAnimation == "Hide" || pv.CurrentAnimation == "Hidden")
                {
                    pv.RunAnimation("Show");
                }
                else if (pv.CurrentAnimation != "Show")
                {
                    pv.RunAnimation("Normal");
                }
            }
        }

        void CacheControls()
        {
            btnPlay = Root["BtnPlay"] as Button;

            jackPotGroup = Root["Screen0"]["JackPotGroup"];
            btnJackpot = Root["BtnClaimJackpot"];
            textTimer = Root["TextTimeLeft"];
            btnClose = Root["BtnClose0Group"];

            jackPotScreen = Root["Screen0ClaimJackPot"];

            newChallengesTimer = jackPotScreen["TextNewChallenges"];

            for (int i = 0; i < 4; i++)
            {
                // pvs and pvButtons are indexed 0..3 and map to widgets PV1..PV4.
                pvs[i] = Root["PV{0}".Format(i + 1)];
                pvButtons[i] = Root["PV{0}/BtnPlay".Format(i + 1)] as Button;
            }
        }
        Widget[] pvs = new Widget[4];
        Button[] pvButtons = new Button[4];

        void SetupControls()
        {
            SetupCongratulationsText();

            ((IText)Root["Screen0/Title"]).OverflowMode = TextOverflowMode.Minify;
            // CasinoNames is indexed by the city enum value.
            Root["Screen0/Title"].Text = "Welcome to {0}".Localize(CasinoNames[(int)City.LasVegas].Localize());

            // Placeholder subtitle; SetupPVsAndTimer replaces it with the real remaining count.
            Root["SubTitleGroup/SubTitle"].Text = "[]Complete {0} challenges to get JackPot.".Format(4);

            Root["BtnInfo"].Clicked = delegate 
                { 
                    Root["InfoGroup"].RunAnimation("Show"); 
                };

            Root["BtnCloseTip"].Clicked = delegate 
                { 
                    Root["InfoGroup"].RunAnimation("Hide"); 
                };

            // The button disables itself before starting PlaceBetTask, so repeated taps cannot
            // start a second bet; PlaceBetTask re-enables it on every early exit.
            btnPlay.Clicked = delegate
            {
                if (!closed)
                {
                    btnPlay.Enabled = false;
                    Root.Tasks.Add(PlaceBetTask());
                }
            };

            LasVegasConfig config = CityConfigs.GetLVConfig();

            var betButtons = new Button[]
            {
                Root.Button("BtnBet1"),
                Root.Button("BtnBet2"),
                Root.Button("BtnBet3")
            };

            // The bet bar calls UpdateBet whenever the selection changes, so `bet` and the prize
            // text follow the selected button.
            betSelectBar = new BetSelectBar(betButtons, config.KB00Bets, UpdateBet);            

            Root["BtnClose0Group"].Clicked = BackButton_Clicked;
            Root["BtnClose1"].Clicked = () => SetScreenState(0);
            Root["BtnCoins"].Clicked = OpenShop;

            scoreGold = new ScoreUpdater(Root["OurCoins"]);
            scoreGold.Reset(The.Progress.Gold);
            scoreJackPot = new ScoreUpdater(Root["Screen0"]["JPValue"]["Value00"]);
            scoreJackPotClaim = new ScoreUpdater(Root["Screen0ClaimJackPot"]["Value00"]);

            btnPlay.Enabled = true;
            // Closing from the claim screen skips onCancel, unlike BackButton_Clicked.
            jackPotScreen["BtnClose0"].Clicked = () => { Close(); };
        }

        /// <summary>
        /// Reads the bet at the current selection index and shows the prize the model computes for
        /// that bet on the current level.
        /// </summary>
        void UpdateBet()
        {
            var config = CityConfigs.GetLVConfig();
            int selectionIndex = betSelectBar.selectionIndex;

            bet = config.KB00Bets[selectionIndex];
            (Root["Prize"] as RichText).Text = "[]Prize: <Coins> </Coins><Value>{0}</Value>".Format(Model.GetPrizeForBet(bet, Model.GetCurrentLevelIndex()));

            Root["BetTitle"].RunAnimation("ChangePrize");
        }

        /// <summary>
        /// Shows three tutorial steps in sequence, reusing one TutorialInfo that is changed between
        /// steps, and waits for each scene to close. SeenScreen0Tutorial is saved only after the
        /// last step closes.
        /// </summary>
        IEnumerator<object> Screen0TutorialTask()
        {
            yield return 0.5f;

            var info = new TutorialInfo
            {
                CloseMode = TutorialCloseMode.TapAnywhere,
                Text = "Welcome to {0}".Localize(CasinoNames[(int)City.LasVegas].Localize()),
                CompulsoryShowTime = 0.2f,
                ForcePlacement = TutorialPlacement.Bottom,
                Highlight = TutorialHighlight.None,
                ForceSize = TutorialSize.Big,
                Accent = TutorialAccent.Circle,
                FadeOutSpeed = 3f,
                DimMode = TutorialBackgroundDim.Light,
                SamAnimation = SamAnimation.IdleSmiling,
                UpdateHighlightEveryFrame = true
            };

            var welcomeTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            welcomeTutorial.ReloadFrame();

            while (!welcomeTutorial.Closed)
            {
                yield return 0;
            }

            info.Text = "Win all the challenges before they expire!".Localize();
            info.ForcePlacement = TutorialPlacement.Top;
            info.DimMode = TutorialBackgroundDim.Dark;
            info.CircleAccentRadius = 120;
            // The timer's position is recomputed on each call, so the highlight follows the widget
            // if it moves.
            info.CalcTargetPoints = () => new Vector2[] { textTimer.CalcPositionInSpaceOf(The.World) };

            var timerTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            timerTutorial.ReloadFrame();

            while (!timerTutorial.Closed)
            {
                yield return 0;
            }

            info.Text = "Select any challenge to start".Localize();
            info.ForcePlacement = TutorialPlacement.Top;
            info.CircleAccentRadius = 200;
            info.CloseMode = TutorialCloseMode.ClickThrough;
            info.ForceInputSource = Root;

            // The button positions are captured once here, so this highlight does not follow the
            // buttons if they move later.
            var pvs = pvButtons.Select(b => b.GlobalPosition).ToArray();
            info.CalcTargetPoints = () => pvs;

            var challengesTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            challengesTutorial.ReloadFrame();

            while (!challengesTutorial.Closed)
            {
                yield return 0;
            }

            The.ApplicationData.LVKB00Data.SeenScreen0Tutorial = true;
            The.ApplicationData.Save();
        }

        /// <summary>
        /// Waits, checking every 0.5 s, until the window transition ends, then shows three steps.
        /// The last step passes clicks through to Screen1 and highlights the three bet buttons.
        /// </summary>
        IEnumerator<object> Screen1TutorialTask()
        {
            while (Root["Window"].IsRunning)
            {
                yield return 0.5f;
            }

            var info = new TutorialInfo
            {
                CloseMode = TutorialCloseMode.TapAnywhere,
                Text = "On this screen you can place your bet and choose boosters.".Localize(),
                CompulsoryShowTime = 0.2f,
                ForcePlacement = TutorialPlacement.Bottom,
                Highlight = TutorialHighlight.None,
                ForceSize = TutorialSize.Big,
                Accent = TutorialAccent.None,
                FadeOutSpeed = 3f,
                DimMode = TutorialBackgroundDim.Light,
                SamAnimation = SamAnimation.IdleSmiling,
                UpdateHighlightEveryFrame = true
            };

            var introTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            introTutorial.ReloadFrame();

            while (!introTutorial.Closed)
            {
                yield return 0;
            }

            info.Text = "The lower winrate the more money you can win".Localize();
            info.CircleAccentRadius = 150;
            info.Accent = TutorialAccent.Circle;
            info.DimMode = TutorialBackgroundDim.Dark;
            info.CalcTargetPoints = () => new Vector2[] { Root["WinrateValue"].CalcPositionInSpaceOf(The.World),
                                                          Root["Prize"].CalcPositionInSpaceOf(The.World)};

            var winrateTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            winrateTutorial.ReloadFrame();

            while (!winrateTutorial.Closed)
            {
                yield return 0;
            }

            info.Text = "Place your bet and hit play button!".Localize();
            info.CircleAccentRadius = 150;
            info.CloseMode = TutorialCloseMode.ClickThrough;
            info.ForceInputSource = Root["Screen1"];
            info.CalcTargetPoints = () => new Vector2[] { Root["BtnBet1"].CalcPositionInSpaceOf(The.World),
                                                          Root["BtnBet2"].CalcPositionInSpaceOf(The.World),
                                                          Root["BtnBet3"].CalcPositionInSpaceOf(The.World)};
            
            var betTutorial = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
            betTutorial.ReloadFrame();

            while (!betTutorial.Closed)
            {
                yield return 0;
            }
                     
            The.ApplicationData.LVKB00Data.SeenScreen1Tutorial = true;
            The.ApplicationData.Save();
        }

        /// <summary>
        /// The jackpot counter starts at the last jackpot unless the jackpot was claimed outside
        /// claim mode, in which case it starts at 0. A claimed jackpot with valid levels goes
        /// straight to the "come back later" state. Pending expiry shows the loading text, except
        /// when all levels are done with the jackpot claimed or a reward is still waiting.
        /// </summary>
        void SetupInitialState()
        {
            jackPotGroup.RunAnimation("Def");

            if (!The.Progress.LVKB00Data.JackpotClaimed || claimJackpotMode)
            {
                scoreJackPot.Reset(The.ApplicationData.LVKB00Data.LastJackPot);
            }
            else
            {
                scoreJackPot.Reset(0);
            }

            InitialPVButtonsState();
            SetupPVsAndTimer();

            if (The.Progress.LVKB00Data.JackpotClaimed && !Model.NeedReloadLevelsFromServer() && !claimJackpotMode)
            {
                SetupAfterJackpotClaimedState(true);
            }
            else
            if (Model.NeedReloadLevelsFromServer())
            {
                if (!Model.IsAllLevelsCompleted() || !The.Progress.LVKB00Data.JackpotClaimed)
                {
                    if (The.ApplicationData.LVKB00Data.PendingReward == null)
                    {
                        textTimer.Text = "[8169]Loading...";
                    }
                }
            }
        }

        /// <summary>
        /// Clones splineGroup under the same parent for each call, so several flights can run at
        /// once. It sets the spline's normalized start and end, optionally plays animName on the
        /// clone's MarbleGroup, and when the animation stops it calls onFinish and unlinks the
        /// clone.
        /// </summary>
        void SetupSplineEffect(Widget splineGroup, Widget from, Widget to, string animName = null, Action onFinish = null)
        {
            var parent = splineGroup.Parent;

            // Clone splineGroup, fillup it with data and run. Remove it from parent on animation finish
            splineGroup = splineGroup.DeepCloneFast().AsWidget;

            parent.AddNode(splineGroup);
            splineGroup.Visible = true;

            var fromGlobalMat = from.ParentWidget.CalcTransitionToSpaceOf(splineGroup);
            var toGlobalMat = to.ParentWidget.CalcTransitionToSpaceOf(splineGroup);

            var fromPoint = fromGlobalMat * from.Position;
            var toPoint = toGlobalMat * to.Position;

            var spline = splineGroup["Spline"];

            spline.Find<SplinePoint>("Start").Position = fromPoint / spline.Size;
            spline.Find<SplinePoint>("End").Position = toPoint / spline.Size;

            splineGroup.RunAnimation("Start");

            if (animName != null)
            {
                // if no marble for animation
                splineGroup["MarbleGroup"].TryRunAnimation(animName);
            }
                
            splineGroup.AnimationStopped += () =>
            {
                if (onFinish != null)
                    onFinish();

                splineGroup.Unlink();
            };
        }

        /// <summary>
        /// Spawns dropCount clones of the fly widget's MarbleGroup around the source's center and
        /// lets each one fall and bounce inside dropLayer. After more than 4 floor bounces and a
        /// random 0.3 to 0.5 s delay, each drop flies along a spline to `to`. The task ends when
        /// every flight has finished, because each finished flight decrements the captured
        /// dropCount; a dropCount of 0 ends it at once.
        /// </summary>
        protected IEnumerator<object> FlyRewardHelper(
            Widget dropLayer,
            Widget flyWidget, 
            int dropCount,
            Widget from, 
            Widget to, 
            Action<Widget> onReached, 
            Action onFirstReached, 
            int changeCoinsFrom = -1)
        {
            flyWidget = flyWidget.DeepCloneFast().AsWidget;
            dropLayer.AddNode(flyWidget);

            var marbleGroup = flyWidget["MarbleGroup"].AsWidget;

            var first = true;
            // dropCount is decremented only in the spline callbacks, which run in later updates,
            // so this loop still creates all the drops.
            for (int i = 0; i < dropCount; ++i)
            {
                var iClone = i;

                // Separate MarbleGroup clone for each falling widget. Also it can play change resource animation
                var widget = marbleGroup.DeepCloneFast().AsWidget;

                string animName = null;

                if(changeCoinsFrom >= 0 && i >= changeCoinsFrom)                
                {
                    animName = "Coin1";                    
                    widget.TryRunAnimation(animName);
                }

                // The center of `from` in dropLayer space, plus a random offset of up to ±30 on
                // each axis.
                var pos = new Vector2(0.5f, 0.5f) * from.Size * from.Scale * from.CalcTransitionToSpaceOf(dropLayer) + new Vector2(Mathf.RandomFloat(-30f, 30f), Mathf.RandomFloat(-30f, 30f));

                widget.Position = pos;
                dropLayer.Nodes.Insert(0, widget);

                int bounces = 0;
                var timeBeforeCollect = Mathf.RandomFloat(0.3f, 0.5f);

                var velocity = new Vector2(Mathf.RandomFloat(-520f, 520f), Mathf.RandomFloat(-350f, -50f));
                float ground = dropLayer.Height;

                widget.Updating += (float delta) => 
                {
                    // Gravity is 700 units per second squared; the floor keeps 70% of horizontal
                    // speed and reverses vertical speed at 40%, and each wall reverses horizontal
                    // speed at 40% and keeps 70% of vertical speed.
                    velocity.Y += 700f * delta;
                    pos += velocity * delta;

                    widget.Rotation += velocity.X * delta;

                    float halfWidth = widget.Width * widget.Scale.X * 0.5f;
                    float halfHeight = widget.Height * widget.Scale.Y * 0.5f;
                    if (pos.Y + halfHeight > ground && velocity.Y > 0)
                    {
                        pos.Y = ground - halfHeight;
                        velocity *= new Vector2(0.7f, -0.4f);
                        bounces++;
                    }
                    if (pos.X - (halfWidth) < 0 && velocity.X < 0)
                    {
                        pos.X = (halfWidth);
                        velocity *= new Vector2(-0.4f, 0.7f);
                    }
                    if ((pos.X + (halfWidth)) > dropLayer.Width && velocity.X > 0)
                    {
                        pos.X = dropLayer.Width - (halfWidth);
                        velocity *= new Vector2(-0.4f, 0.7f);
                    }

                    widget.Position = pos;

                    if (bounces > 4)
                    {
                        if (timeBeforeCollect > 0)
                        {
                            timeBeforeCollect -= delta;
                            if (timeBeforeCollect <= 0)
                            {
                                // The spline clone's marble copies the drop's rotation, so the
                                // switch from bouncing drop to flying clone is seamless.
                                flyWidget["Marble"].Rotation = widget.Rotation;
                                SetupSplineEffect(flyWidget, widget, to, animName, () => 
                                {
                                    if(onReached != null)
                                        onReached(to);
                                    if (first && onFirstReached != null)
                                    {
                                        first = false;
                                        onFirstReached();
                                    }
                                    // Arrival sounds cycle through Suck1..Suck15; for example,
                                    // drop 16 plays Suck2.
                                    The.SoundManager.PlaySound($"ResourcesSuckIn/Suck{(iClone % 15) + 1}", null, 0, 50, 1, 0.5F);
                                    dropCount--;
                                });

                                widget.Unlink();
                            }
                        }
                    }
                };
            }

            while (dropCount != 0)
            {
                yield return null;
            }            
        }

        /// <summary>
        /// Switches the window to the "return later" state and attaches a countdown to
        /// newChallengesTimer, recorded in the handler list. With immediate set, it also marks all
        /// four previews completed.
        /// </summary>
        void SetupAfterJackpotClaimedState(bool immediate = false)
        {
            Root["Window"].RunAnimation("ClaimJackPot");
            jackPotScreen.RunAnimation("ReturnLater");

            UpdateHandler updateHandler = (_) =>
            {
                double timeLeft = Model.GetSecondsLeft();
                if (timeLeft < 0) timeLeft = 0;

                string timerStr = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeft), true);

                newChallengesTimer.Text = "For new challenges come back in {0}".Localize(timerStr);
            };

            textTimerUpdateHandlers.Add(updateHandler);
            newChallengesTimer.Updating += updateHandler;

            if (immediate)
            {
                for (int i = 0; i < 4; i++)
                {
                    pvs[i].RunAnimation("Completed");
                }
            }
        }

        /// <summary>
        /// Opens the full shop on its first page only when it can be opened, and refreshes the gold
        /// counter on exit.
        /// </summary>
        void OpenShop()
        {
            if (ShopBuilder.CanBeOpened())
            {
                The.ApplicationData.StorePage = 0;

                new ShopBuilder().SetCity(City.LasVegas).SetOnExitAction((dialog, autoExit) =>
                {
                    RefreshCoins();
                }).Build();
            }
        }

        /// <summary>
        /// Reads the stored level and board at the current index, so a level must already be
        /// selected. Each booster purchase sends two analytics events carrying the level's
        /// identifiers and its 1-based position, one for the item count and one for the price.
        /// </summary>
        void SetupPreLevelBoosterTracker()
        {
            var levelInfo = The.Progress.LVKB00Data.Levels[Model.GetCurrentLevelIndex()];
            var pb = Model.GetBoard(Model.GetCurrentLevelIndex());
            preLevelBoostersTracker = new PreLevelBoostersTracker(new ScreensAndDialogs.StartLevelDialog.StartLevelDialogData {
                Dialog = this, Root = Root, City = City.LasVegas,
                ClearTilesGoal = pb.NumArmoredTiles() > 0, DeliverStoneGoal = pb.NumCornerstones(false, false, true),
                SendDataTrackingBoosterPurchaseEvent = (kontagentName, numItems, price) =>
            {
                var custom = new { a = levelInfo.GUID, b = levelInfo.SHA1, c = levelInfo.ID, d = levelInfo.WinRate, e = Model.GetCurrentLevelIndex() + 1, f = "LVKB00" };
                Kontagent.FireEvent(kontagentName, numItems, 0, "economy", "prelevel", "purchase", custom);
                Kontagent.FireEvent(kontagentName, price, 0, "economy", "premium_currency_spend", "item_purchase", custom);
            } });
        }
    }
}
