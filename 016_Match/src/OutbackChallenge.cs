/*
 * Runs a time-limited challenge dialog with nine chests that are opened with keys, plus a play
 * button that starts the challenge levels. The constructor reconciles the saved
 * OutbackChallengeStatus with the currently active date range, resetting the status when a new run
 * has begun. It also wires a click handler to each chest that is not yet opened. Update refreshes
 * the timer and key count every frame. ChestClick picks a reward through ChooseReward and
 * ChooseRewardHelper, applies it and saves it at once, then queues ShowRewards to animate it. The
 * waitingFinalReward flag blocks closing and playing until the last chest's final-reward dialog
 * disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using KontagentLib;
using Match.ScreensAndDialogs.BuyLives;
using Match.ScreensAndDialogs.Map;


namespace Match
{
    public class OutbackChallenge : Dialog
    {
        #region Exceptions
        /// <summary>
        /// Thrown from the constructor when no challenge rewards are configured, or when no run is
        /// active and nothing was saved.
        /// </summary>
        public class NoActiveChallenge : Lime.Exception
        {
            public NoActiveChallenge() : base((string)null) { }
        }
        #endregion

        private Map parent;
        
        /// <summary>
        /// Shared with The.Progress through Save; chest bits and used rewards are changed on this
        /// object and then written back.
        /// </summary>
        private OutbackChallengeStatus status;
        private CityUnlockRange range;
        /// <summary>
        /// True only while the range is effective and not all keys are collected; Update can switch
        /// it off, but nothing switches it back on.
        /// </summary>
        private bool canPlay;
        private LevelsGroup levels;
        /// <summary>
        /// Levels are loaded lazily on the first play, and only once per dialog instance.
        /// </summary>
        private bool levelsLoaded;
        /// <summary>
        /// Set while a final reward is being shown; it makes the close button, the back button and
        /// PlayClick do nothing.
        /// </summary>
        private bool waitingFinalReward;

        private Widget keysNumText;
        private Widget timeLeftText;

        public OutbackChallenge(Map parent, int prevNumKeys = -1) :
            base("Shell/OutbackChallenge", "Show", Layer.Dialog, true, City.Sydney, false)
        {
            this.parent = parent;
            levels = new LevelsGroup(Match.City.OutbackChallenge);
                        
            keysNumText = Root["KeysNum"];
            timeLeftText = Root["TimeLeft"];

            if(The.Config.OutbackChallengeRewards == null || The.Config.OutbackChallengeRewards.Count == 0)
            {
                throw new NoActiveChallenge();
            }

            DateTime now = TimeServer.GetTime(false);
            range = Map.GetActiveOutbackChallengeRange();
            status = The.Progress.OutbackChallenge;

            bool effective = range.IsEffective(now, The.Progress);
            if (effective)
            {
                // A saved status from an earlier run has a different Started value, so progress is
                // reset to a fresh status for the new range and saved at once.
                if (status == null || status.Started != range.Begin)
                {
                    status = new OutbackChallengeStatus()
                    {
                        Started = range.Begin
                    };
                    Save();
                }
            }
            else if (status == null)
            {
                throw new NoActiveChallenge();
            }

            canPlay = effective && !status.AllKeysCollected;
            Root["Dialog"].RunAnimation(canPlay ? "Def" : "CantPlay");
         
            
            for(var i = 0; i < 9; ++i)
            {
                var chest = Root["ChallengeChest" + (i + 1)];
                // Bit i marks chest i+1 as opened; for example, ChestsOpenedBits = 5 (binary 101)
                // means chests 1 and 3 are open.
                var opened = (status.ChestsOpenedBits & (1 << i)) != 0;
                chest["Chest"].RunAnimation(opened ? "AlreadyOpened" : "Normal");
                if (!opened)
                {
                    // The for-loop variable is a single variable shared by every iteration, so
                    // each lambda captures its own copy of the index.
                    int savedIdx = i;
                    chest["BtnOpen"].Clicked = () => ChestClick(savedIdx);
                }
            }
                       
            Root["BtnClose"].Clicked = () =>
            {
                if(!waitingFinalReward)
                    Close();
            };
                  
            Root["BtnPlay"].Clicked = PlayClick;
            Root.Updating += Update;
        }
        
        private void ShowCheatsMenu()
        {
            var rainbowDashMenu = new Menu(The.World);
            var section = rainbowDashMenu.Section("Main");
            if (LevelsGroup.AreEditableLevelsAvailable(City.OutbackChallenge))
                section.Item("Edit levels", OpenEditor);
            section.Item("Test rewards", TestRewards);
            Toolbox.AddDebugInfoMenu(rainbowDashMenu);
            rainbowDashMenu.Show();
        }
        
        private void OpenEditor()
        {
        }

        private void TestRewards()
        {
            var checks = new int[9];
            // Simulates 10000 full runs of nine chests, removing each pick as the real flow does,
            // and counts the successful picks per chest.
            for(int i = 0; i < 10000; ++i)
            {
                var rewards = new List<OutbackChallengeReward>(The.Config.OutbackChallengeRewards);

                for (int chk = 0; chk < 9; ++chk)
                {
                    var r = ChooseRewardHelper(rewards, chk);
                    if(r != null)
                    {
                        rewards.Remove(r);
                        checks[chk]++;
                    }
                }
            }

            string message;
            if(checks.Any(chk => chk < 10000))
            {
                message = "Error: not enough rewards!\n\n";
                for(int i = 0; i < 9; ++i)
                {
                    // Integer percentage; for example, 9950 successes gives 99.
                    message += string.Format("Chest {0}: {1}%\n", i + 1, (checks[i] * 100) / 10000);
                }
            } else
            {
                message = "All good!";
            }            

            new AlertDialog(message);
        }

        private void Update(float delta)
        {
            if(WasCheatsHotSpotClicked())
            {
                ShowCheatsMenu();
            }

            if (canPlay)
            {
                DateTime now = TimeServer.GetTime(false);
                if (range.IsEffective(now, The.Progress))
                {
                    // A negative remaining time is clamped to 0 before formatting.
                    long secs = (long)range.TimeRemaining(now).TotalSeconds;
                    timeLeftText.Text = Toolbox.GetFormattedTime(Math.Max(secs, 0), true);                                        
                }
                else
                {
                    // When the range expires while the dialog is open, play is disabled once, and
                    // timer updates stop.
                    canPlay = false;
                    Root["Dialog"].RunAnimation("DisablePlay");
                }
            }

            keysNumText.Text = status.UnusedKeys.ToString();
        }

        private void ChestClick(int id)
        {
            bool opened = (status.ChestsOpenedBits & (1 << id)) != 0;
            // A click does nothing without keys or on a chest that is already open.
            if (status.UnusedKeys <= 0 || opened)
                return;

            var chest = Root["ChallengeChest" + (id + 1)];
            chest["Chest"].RunAnimation("Open");
            // The reward is chosen from ChestsOpened as read before this chest's bit is set below.
            var reward = ChooseReward(status.ChestsOpened);

            status.ChestsOpenedBits |= (1 << id);

            List<ChestBonus> bonuses = null;

            if (reward != null)
            {
                // TryGenerateBonus may return null; those entries are dropped, so bonuses can end
                // up empty.
                bonuses =
                    (from r in reward.Rewards select r.TryGenerateBonus()).Where(b => b != null).ToList();
                Toolbox.Apply(bonuses);                
            }
                   

            List<ChestBonus> finalReward = null;
            // The final reward is granted on the click that brings ChestsOpened to 9.
            if(status.ChestsOpened == 9 && The.Config.OutbackChallengeFinalReward != null && The.Config.OutbackChallengeFinalReward.Count > 0)
            {
                finalReward = (from r in The.Config.OutbackChallengeFinalReward select r.TryGenerateBonus()).Where(b => b != null).ToList();
                Toolbox.Apply(finalReward);
            }

            // Rewards are applied and progress is saved before any animation runs, so closing
            // early does not lose them.
            Save();                
                        
            if (bonuses != null && bonuses.Count > 0)
                Root.Tasks.Add(ShowRewards(bonuses, chest, finalReward));
        }
        
        /// <summary>
        /// Runs as a widget task; each yielded number is a pause in seconds. One bonus is shown for
        /// 1.5 s. Several bonuses take 0.8 s each, so three of them take 2.4 s.
        /// </summary>
        private System.Collections.Generic.IEnumerator<object> ShowRewards(List<ChestBonus> bonuses, Widget chestRoot, List<ChestBonus> finalReward)
        {
            if (finalReward != null && finalReward.Count > 0)
            {                
                waitingFinalReward = true;
            }
            
            var prizeTemplate = chestRoot["PrizeRoot"];                
            if(bonuses.Count == 1)
            {
                var prize = prizeTemplate.DeepCloneFastInPlace().AsWidget;
                RewardDialog.SetupRewardTemplate(prize["IcoGroup"], bonuses[0]);
                prize.RunAnimation("Show");                    
                yield return 1.5f;
                prize.RunAnimation("FlyAway");
            }
            else
            {
                foreach (ChestBonus b in bonuses)
                {
                    var prize = prizeTemplate.DeepCloneFastInPlace().AsWidget;
                    RewardDialog.SetupRewardTemplate(prize["IcoGroup"], b);
                    prize.RunAnimation("Show");
                    yield return 0.7f;
                    prize.RunAnimation("FlyAway");
                    yield return 0.1f;
                }
            }

            if(finalReward != null && finalReward.Count > 0)
            {
                yield return 0.5f;
                
                var dlgFinalReward = new RandomRewardDialog(finalReward, RewardDialog.BoxType.Super, null, false);
                yield return dlgFinalReward.WaitForDisappear();
                
                waitingFinalReward = false;
                // Once the final-reward dialog has gone, the challenge dialog closes itself.
                Close();
            }

        }
             

        private void PlayClick()
        {
            if (!canPlay || waitingFinalReward)
                return;
            
            // With no lives left, the lives offer is shown. Its callback retries PlayClick only if
            // lives were actually gained, after refreshing the map's counters.
            if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives())
            {
                NeedLives.Show(parent.City, () =>
                {
                    if(The.Progress.Lives > 0)
                    {
                        parent.LivesChanged();
                        parent.RefreshMoneyAndResources();
                        PlayClick();
                    }
                }, BuyLivesKontagentEventHandler);

            }
            else
            {
                if (!levelsLoaded)
                {
                    levels.Load();
                    levelsLoaded = true;
                }

                // Starts the challenge at level index 0, returns to the map's own city afterwards,
                // and passes Close so that this dialog closes.
                var levelTracker = new NormalLevelTracker(City.OutbackChallenge, levels, 0)
                {
                    CityToReturn = parent.City
                };

                parent.TrackerPlay(levelTracker, Close);
            }
        }

        private void BuyLivesKontagentEventHandler(string name, int valie, int tier, string details1, string details2, string details3)
        {
            // Forwards the lives-purchase event unchanged, tagged with "outback_challenge" so it
            // can be told apart from other sources.
            Kontagent.FireEvent(name, valie, tier, details1, details2, details3, new Optional<string>("outback_challenge"), null, false);
        }

        private void Save()
        {
            The.Progress.OutbackChallenge = status;
            The.ApplicationData.Save();
        }

        protected override bool HandleAndroidBackButton()
        {
            if (!waitingFinalReward)
                Close();
            // Always reports the back button as handled, even while it is ignored during a final
            // reward.
            return true;
        }

        private OutbackChallengeReward ChooseReward(int chest)
        {
            // Works on a copy of the config list. Each used StrValue removes one matching entry,
            // so a reward listed twice stays available once after being used once.
            var rewards = new List<OutbackChallengeReward>(The.Config.OutbackChallengeRewards);

            if (status.UsedRewards != null)
            {
                foreach (string used in status.UsedRewards)
                {
                    int ind = rewards.FindIndex(r => r.StrValue == used);
                    if (ind >= 0)
                        rewards.RemoveAt(ind);
                }
            }

            var result = ChooseRewardHelper(rewards, chest);
            if(result != null)
            {
                if (status.UsedRewards == null)
                    status.UsedRewards = new List<string>();
                // The chosen reward is recorded in status; it is persisted by the Save that
                // ChestClick calls next.
                status.UsedRewards.Add(result.StrValue);
            }
            return result;            
        }

        private static OutbackChallengeReward ChooseRewardHelper(List<OutbackChallengeReward> rewards, int chest)
        {
            // The chest index must fall inside the inclusive MinChest..MaxChest range.
            var fit = rewards.Where(r => chest >= r.MinChest && chest <= r.MaxChest);

            if (fit.Any(r => r.Weight > 0))
            {
                fit = fit.Where(r => r.Weight > 0);
                float sum = fit.Sum(r => r.Weight);
                // This is a weighted pick. With weights 1 and 3, the sum is 4; a probe of 2.5
                // leaves 1.5 after the first entry and -1.5 after the second, so the second entry
                // is returned.
                float probe = Lime.Mathf.RandomFloat(0, sum);
                foreach (var r in fit)
                {
                    probe -= r.Weight;
                    if (probe <= 0)
                        return r;
                }
                // Reached only if float rounding leaves the probe slightly above zero after the
                // loop.
                return fit.Last();
            }

            // When no entry in range has a positive weight, one of the zero- or negative-weight
            // entries is picked uniformly at random.
            fit = fit.Where(r => r.Weight <= 0);

            if (fit.Any())
                return Toolbox.Shuffle(fit).First();
            
            // Null means no reward fits this chest; ChestClick then grants nothing for it.
            return null;
        }
    }
}
