/*
 * Drives the outback challenge dialog: nine chests that open while unused keys remain, a play
 * button that starts a challenge level, and a countdown to the end of the active range. The
 * constructor reuses or restarts the saved status for the current range. It throws
 * NoActiveChallenge when no rewards are configured, or when the range is inactive and no status is
 * saved. Opening a chest marks its bit, draws a reward through ChooseReward and
 * ChooseRewardHelper, applies the bonuses and saves progress, then animates the prizes as a task.
 * On the ninth chest the configured final reward is granted, and it is shown in a separate dialog
 * before this one closes. Update refreshes the key count and timer every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using RainbowDash;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public class OutbackChallenge : Dialog
	{
	    /// <summary>
	    /// Thrown from the constructor when there is nothing to show: no configured rewards, or no
	    /// active range and no saved status.
	    /// </summary>
	    public class NoActiveChallenge : Exception
	    {
	        public NoActiveChallenge() : base(null)
	        {
	        }
        }

	    private Map parent;
        private OutbackChallengeStatus status;
        private CityUnlockRange range;
        /// <summary>
        /// True only while the range is effective and not all keys are collected; Update clears it
        /// if the range ends while the dialog is open.
        /// </summary>
        private bool canPlay = false;

        private LevelsGroup levels;
        /// <summary>
        /// Levels are loaded on the first play, not in the constructor.
        /// </summary>
        private bool levelsLoaded = false;
        
        private Widget keysNumText;
        private Widget timeLeftText;
        /// <summary>
        /// Set while a chest's rewards and final reward are shown; it blocks closing, the back
        /// button and play until the final reward dialog disappears.
        /// </summary>
        private bool waitingFinalReward;

        public OutbackChallenge(Map parent, int prevNumKeys = -1) 
            : base("Shell/OutbackChallenge", "Show", Layer.Dialog, true, City.Sydney, false,
                DataTracking.PurchaseLocation.None)
        {
            this.parent = parent;
            levels = new LevelsGroup(City.OutbackChallenge, false);

	        keysNumText = Root["KeysNum"];
	        timeLeftText = Root["TimeLeft"];
	        
	        if (The.Config.OutbackChallengeRewards == null || The.Config.OutbackChallengeRewards.Count == 0)
	        {
	            throw new NoActiveChallenge();
	        }

	        var now = TimeServer.GetTime();
	        range = Map.GetActiveOutbackChallengeRange();

	        status = The.Progress.OutbackChallenge;
	        var isActive = range.IsEffective(now, The.Progress);
	            
            if (isActive) 
            {
                // A status from an earlier range, one with a different Started, is replaced by a
                // fresh one and saved, so chests and keys reset when a new challenge begins.
                if (status == null || status.Started != range.Begin)
                {
                    status = new OutbackChallengeStatus { Started = range.Begin };
                    Save();
                }
            } else if (status == null)
            {
                throw new NoActiveChallenge();
            }

            canPlay = isActive && !status.AllKeysCollected;
	        Root["Dialog"].RunAnimation(canPlay ? "Def" : "CantPlay");

	        for (int i = 0; i < 9; i++)
	        {
	            var chest = Root["ChallengeChest" + (i + 1)];
	            // Bit i of ChestsOpenedBits marks chest i+1 as opened; for example, bits 0b101
	            // mean chests 1 and 3 are open.
	            bool open = (status.ChestsOpenedBits & (1 << i)) != 0;
	            ((Widget)chest["Chest"]).RunAnimation(open ? "AlreadyOpened" : "Normal");

	            if (!open)
	            {
	                // A copy of the loop index, so each click handler captures its own chest
	                // number.
	                int savedIdx = i;
	                chest["BtnOpen"].Clicked = () => ChestClick(savedIdx);
	            }
	        }

	        Root["BtnClose"].Clicked = () => { if (!waitingFinalReward) Close(); };
	        Root["BtnPlay"].Clicked = PlayClick;

	        Root.Updating += Update;
	    }

	    private void ShowCheatsMenu()
	    {
	        var menu = new Menu(The.World, 31);
	        var main = menu.Section("Main");

	        if (LevelsGroup.AreEditableLevelsAvailable(City.OutbackChallenge, 0))
	        {
	            main.Item("Edit levels", OpenEditor);
	        }

            main.Item("Test rewards", TestRewards);
	        
	        Toolbox.AddDebugInfoMenu(menu);

	        menu.Show();
	    }

	    private void OpenEditor()
        {
        }

	    private void TestRewards()
        {
            // Counts, for each chest slot, how many of the 10000 simulated runs produced a reward
            // for that slot.
            var chests = new int[9];
            
	        for (int i = 0; i < 10000; i++)
	        {
	            // Each run starts from the full config list and removes what it draws, the way
	            // ChooseReward excludes used rewards.
	            var rewards = new List<OutbackChallengeReward>(The.Config.OutbackChallengeRewards);

	            for (int j = 0; j < 9; j++)
	            {
	                var generatedReward = ChooseRewardHelper(rewards, j);
	                if (generatedReward != null)
	                {
	                    rewards.Remove(generatedReward);
	                    chests[j] += 1;
	                }
	            }
	        }

	        string report;
	        // A slot below 10000 means some run left that chest empty. The percentage is integer
	        // successes out of 10000: for example, 9950 becomes 99%.
	        if (chests.Any(h => h < 10000))
	        {
	            report = "Error: not enough rewards!\n\n";
	            
	            for (int i = 0; i < 9; i++)
	            {
	                report += $"Chest {i + 1}: {chests[i] * 100 / 10000}%\n";
	            }
	        }
	        else
	        {
	            report = "All good!";
	        }
	        
	        new AlertDialog(report);
	    }
	    
	    private void Update(float delta)
        {
	        if (WasCheatsHotSpotClicked())
	        {
                ShowCheatsMenu();
	        }
	        
	        if (canPlay)
	        {
	            var now = TimeServer.GetTime();
	            if (range.IsEffective(now, The.Progress))
	            {
	                // Negative remaining time is clamped to zero before formatting.
	                var left = (long)range.TimeRemaining(now).TotalSeconds;
	                timeLeftText.Text = Toolbox.GetFormattedTime(Math.Max(left, 0), true);
	            }
	            else
	            {
	                // When the range expires mid-dialog, play is disabled once and the timer stops
	                // updating.
	                canPlay = false;
	                Root["Dialog"].RunAnimation("DisablePlay");
	            }
	        }

	        keysNumText.Text = status.UnusedKeys.ToString();
        }

	    private void ChestClick(int id)
	    {
	        bool opened = (status.ChestsOpenedBits & (1 << id)) != 0;
	        // Needs at least one unused key and an unopened chest. The check is repeated because
	        // an opened chest keeps its click handler and can be clicked again.
	        if (status.UnusedKeys <= 0 || opened) return;
	        
	        var chest = Root["ChallengeChest" + (id + 1)];
	        ((Widget)chest["Chest"]).RunAnimation("Open");

	        // ChooseReward receives status.ChestsOpened as read before this chest's bit is set
	        // below.
	        var reward = ChooseReward(status.ChestsOpened);

	        status.ChestsOpenedBits |= 1 << id;

	        List<ChestBonus> rewardsToDisplay = null;
	        if (reward != null)
	        {
	            var bonuses = reward.Rewards
	                .Select(r => r.TryGenerateBonus()).Where(b => b != null)
	                .ToList();
	            // Bonuses are applied before Save, so granted rewards are persisted together with
	            // the chest bit.
	            Toolbox.Apply(bonuses);

	            rewardsToDisplay = bonuses;
	        }
	        
	        List<ChestBonus> finalReward = null;
	        // The final reward is granted only when ChestsOpened reaches 9 and the config has a
	        // non-empty final reward list.
	        if (status.ChestsOpened == 9 && The.Config.OutbackChallengeFinalReward != null && The.Config.OutbackChallengeFinalReward.Count > 0)
	        {
	            var bonuses = The.Config.OutbackChallengeFinalReward
	                .Select(r => r.TryGenerateBonus()).Where(b => b != null)
	                .ToList();
	            Toolbox.Apply(bonuses);

	            finalReward = bonuses;
	        }
	        
            // Progress is saved before any animation, so closing during the animation doesn't lose
            // the opened chest or its rewards.
            Save();

	        // The final reward dialog is shown only from ShowRewards, so it appears only when this
	        // chest also produced bonuses to display.
	        if (rewardsToDisplay is { Count: > 0 })
	        {
	            Root.Tasks.Add(ShowRewards(rewardsToDisplay, chest, finalReward));
	        }
	    }

	    private IEnumerator<object> ShowRewards(List<ChestBonus> bonuses, Widget chestRoot, List<ChestBonus> finalReward)
	    {
	        // Set at the task's start, so closing is blocked through the chest prize animation as
	        // well.
	        if (finalReward != null && finalReward.Count > 0)
	        {
	            waitingFinalReward = true;
	        }
	        
	        var prizeTemplate = chestRoot["PrizeRoot"];

	        // A single prize stays up for 1.5 s. Several prizes show one after another at 0.7 s
	        // each with 0.1 s gaps, so three prizes take about 2.4 s.
	        if (bonuses.Count == 1)
	        {
	            // Each prize is a clone of the chest's PrizeRoot template, set up with its bonus.
	            var prize = prizeTemplate.DeepCloneFastInPlace().AsWidget;
	            RewardDialog.SetupRewardTemplate(prize["IcoGroup"], bonuses[0]);
                prize.RunAnimation("Show");
	            yield return 1.5f;
                prize.RunAnimation("FlyAway");
	        }
	        else
	        {
	            foreach (var b in bonuses)
	            {
	                var prize = prizeTemplate.DeepCloneFastInPlace().AsWidget;
	                RewardDialog.SetupRewardTemplate(prize["IcoGroup"], b);
	                prize.RunAnimation("Show");
	                yield return 0.7f;
	                prize.RunAnimation("FlyAway");
	                yield return 0.1f;
	            }
	        }
	        
	        if (finalReward != null && finalReward.Count > 0)
	        {
	            yield return 0.5f;
	            var dialog = new RandomRewardDialog(finalReward, RewardDialog.BoxType.Super);
	            yield return dialog.WaitForDisappear();

	            waitingFinalReward = false;
	            // The dialog closes itself after the final reward, since all nine chests are then
	            // open.
	            Close();
	        }
	    }

	    private void PlayClick()
	    {
	        if (!canPlay || waitingFinalReward) return;

	        // With no lives and no infinite lives, the player goes to NeedLives. If lives were
	        // gained there, the map's lives and resources display is refreshed and play is
	        // retried.
	        if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives())
	        {
	            NeedLives.Show(parent.City, () =>
	            {
	                if (The.Progress.Lives > 0)
	                {
	                    ((IMapInternals)parent).LivesComponent.LivesChanged();
	                    parent.RefreshMoneyAndResources();
	                    PlayClick();
	                }
	            });
	            return;
	        }
	        
	        if (!levelsLoaded)
	        {
	            levels.Load();
	            levelsLoaded = true;
	        }

	        // The tracker gets the collected key count and returns to the map's city after the
	        // level.
	        var tracker = new NormalLevelTracker(City.OutbackChallenge, levels, status.KeysCollected, -1, 0, false, null);
	        tracker.CityToReturn = parent.City;
	        
	        // Close is passed to the map's play flow as its callback.
	        parent.TrackerPlay(tracker, Close);
	    }

	    private void BuyLivesKontagentEventHandler(string name, int value, int tier, string details1, string details2, string details3)
	    {
	        Kontagent.FireEvent(name, value, tier, details1, details2, details3, new AvailableValue<string>("outback_challenge"));
	    }

	    private void Save()
	    {
	        // Writes the status back to progress before saving, because the constructor may have
	        // created a new status object.
	        The.Progress.OutbackChallenge = status;
	        The.ApplicationData.Save();
	    }

	    protected override bool HandleAndroidBackButton()
	    {
	        if (!waitingFinalReward)
	        {
	            Close();
	        }
	        return true;
	    }

	    /// <summary>
	    /// Removes one config entry per used reward id, matched by StrValue, so a reward already
	    /// won in this challenge is not drawn again. Duplicate config entries each need their own
	    /// used id to be removed.
	    /// </summary>
	    private OutbackChallengeReward ChooseReward(int chest)
	    {
	        var rewardsList = new List<OutbackChallengeReward>(The.Config.OutbackChallengeRewards);
            if (status.UsedRewards != null)
            {
                foreach (var usedReward in status.UsedRewards)
                {
                    var got = rewardsList.FindIndex(r => r.StrValue == usedReward);
                    if (got >= 0) rewardsList.RemoveAt(got);
                }
            }

	        var reward = ChooseRewardHelper(rewardsList, chest);
	        if (reward != null)
	        {
	            if (status.UsedRewards == null) status.UsedRewards = new List<string>();
	            status.UsedRewards.Add(reward.StrValue);
	        }

	        return reward;
	    }

	    private static OutbackChallengeReward ChooseRewardHelper(List<OutbackChallengeReward> rewards, int chest)
	    {
	        // A reward qualifies only when the chest index lies within its MinChest..MaxChest
	        // range, inclusive.
	        var allowed = rewards.Where(r => chest >= r.MinChest && chest <= r.MaxChest);

	        // Weighted rewards take priority: if any allowed reward has a positive weight,
	        // unweighted ones are ignored. For example, weights 1 and 3 give a total of 4; a roll
	        // of 2.5 minus 1 leaves 1.5, minus 3 goes below zero, so the second reward is picked.
	        var hasWeights = allowed.Any(r => r.Weight > 0f);
	        if (hasWeights)
	        {
	            var allowedWithWeight = allowed.Where(r => r.Weight > 0f);
	            var totalWeight = allowedWithWeight.Sum(r => r.Weight);
	            float chance = Lime.Mathf.RandomFloat(0, totalWeight);
	            foreach (var osr in allowedWithWeight)
	            {
	                chance -= osr.Weight;
	                if (chance <= 0) return osr;
	            }
                
	            // Covers the case where float rounding leaves chance just above zero after the
	            // loop.
	            return allowedWithWeight.Last();
	        }
	                
	        // Without weights, one allowed reward is picked at random by shuffling; the result is
	        // null when no reward qualifies.
	        var allowedNoWeight = allowed.Where(r => r.Weight <= 0f);
	        if (allowedNoWeight.Any())
	        {
	            return allowedNoWeight.Shuffle().First();
	        }
	        
	        return null;
	    }
	}
}
