/*
 * Runs one standalone level from a host dialog. The constructor opens a start-level dialog, and
 * its play action moves to a newly built game screen, either under a transition or as a plain
 * world task. When the level ends, the game screen calls BeforeLevelComplete, which gathers event
 * rewards on a win, reports them to every event and saves. It then calls LevelComplete, which
 * either reopens the start dialog for a replay or returns to the map and shows rewards after a
 * win. Rewarded-video choices made in the start dialog are kept in fields, fed into the next game
 * screen and cleared on replay.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.RewardDialogs;
using Match.Advertisement;

namespace Match.Source.Game
{
    public class LevelController
    {
        protected readonly LevelInfo info;
        protected readonly Dialog dialog;
        protected readonly City city;
        protected Dialog startLevelDialog;
        protected Match.ScreensAndDialogs.GameScreen.GameScreen gameScreen;
        protected Dialog replayDialog;
        protected Rewards rewards;

        /// <summary>
        /// Both are written by the start dialog's rewarded-video callbacks and read when PlayTask
        /// builds the game screen. Replay resets them.
        /// </summary>
        private bool extraMovesVideoWatched = false;
        private BoosterType? rewardedVideoBooster = null;
        
        public LevelController(LevelInfo info, Dialog dialog, City city)
        {
            this.info = info;
            this.dialog = dialog;
            this.city = city;
            // The first dialog has no cancel action, and its play action starts a non-replay game.
            this.startLevelDialog = ShowStartLevelDialog(() => { CrossfadeToGameScreen(false); }, null);
        }

        private void CrossfadeToGameScreen(bool replay) 
        {
            // With the transition enabled, PlayTask runs inside TransitionScreen. Otherwise it
            // runs as a world task, and PlayTask then shows its own loading shade (see its second
            // branch).
            if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
            {
                TransitionScreen.Transit(city.CrossfadeToGameScenePath(), PlayTask(replay));
            }
            else
            {
                The.World.Tasks.Add(PlayTask(replay));
            }
        }

        /// <summary>
        /// Notifies the cascade event and both tournaments that a level started, closes the host
        /// dialog, then builds and loads the game screen for all boards of the level. The replay
        /// flag is passed in inverted.
        /// </summary>
        private IEnumerator<object> PlayTask(bool replay)
        {
            The.EventManager.ActualCascadeEvent.OnLevelStarted();
            The.EventManager.ActualTournament.OnLevelStarted(city, -1, false);
			The.EventManager.TeamTournament.OnLevelStarted(city, -1, false);
            dialog.Close();
            gameScreen = new Match.ScreensAndDialogs.GameScreen.GameScreenImplementation(city, info.GetAllBoards(), -1, -1, 0, true, "1",
                !replay, !The.Progress.InfiniteLives(), new LevelIdentity(city, 0, -1), true, "Shell/GameScreenNew", extraMovesVideoWatched, rewardedVideoBooster);
            gameScreen.StartLoading();
            // The completion callbacks are attached right after loading starts, before the task
            // waits for the screen.
            gameScreen.BeforeLevelComplete = BeforeLevelComplete;
            gameScreen.LevelComplete = LevelComplete;
            // Mirrors the branch in CrossfadeToGameScreen: under a transition the screen only
            // waits, otherwise it shades with the loading crossfade while it loads.
            if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
                yield return gameScreen.WaitTillLoaded();
            else
                yield return gameScreen.ShadeAndWaitTillLoaded("Shell/LoadingCrossfade");
            gameScreen.Show();
            // The start dialog is closed only after the game screen is shown.
            startLevelDialog.Close();
        }   
        
        /// <summary>
        /// Each dialog built here writes its rewarded-video results into the controller's fields,
        /// so the next PlayTask picks them up.
        /// </summary>
        public Dialog ShowStartLevelDialog(System.Action onPlay, System.Action onCancel, bool replay = false)
        {
            return CityIndependentStartLevelDialog.Build<CityIndependentStartLevelDialog>(new StartLevelDialogData()
            {
                City = city,
                Info = info,
                OnPlay = onPlay,
                OnCancel = onCancel,
                Replay = replay,
                OnCompleteRewardedVideoExtraMoves = () => { extraMovesVideoWatched = true; },
                OnCompleteRewardedVideoBooster = (booster) => { rewardedVideoBooster = booster; }
            });
        }
        
        protected virtual void BeforeLevelComplete(bool won, bool lost, bool replay, bool lostWithoutLosingLife)
        {
            The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();

            // A new Rewards is made on every completion. Event counts are copied from the screen
            // and events only on a win; otherwise the fields keep whatever a new Rewards holds.
            // Every event below is notified in both cases.
            rewards = new Rewards();
            if (won)
            {
                rewards.CommunityGoalContribution = gameScreen.CommunityGoalContribution;
                rewards.TournamentScore = gameScreen.TournamentScore;
                rewards.TeamTournamentScore = gameScreen.TeamTournamentScore;
                rewards.MarbleEventMarblesCount = The.EventManager.MarbleEvent.CurrentCollectedMarbles;
                rewards.DecorativeEventItemsCount = The.EventManager.DecorativeEvent.CurrentCollectedItems;
                rewards.DecorativeEventLiteItemsCount = The.EventManager.DecorativeEventLite.CurrentCollectedItems;
                rewards.CascadeEventScoresCount = The.EventManager.ActualCascadeEvent.GetCurrentCollectedScore();
                rewards.BingoBalls = The.EventManager.ActualBingo.CurrentBingoBallsReward;
                rewards.TicketManiaItemsCount = The.EventManager.TicketMania.CollectedItemsOnLevel;
            }

            if (!replay)
            {
                // Outside a replay, the level info is restored to its original state; a null info
                // is skipped.
                info?.RestoreOriginalInfo();
            }

            CommunityGoal.ContributeByLevelCompletion(
                The.Progress.CommunityGoalProgress, rewards.CommunityGoalContribution);
            The.EventManager.MarbleEvent.OnLevelCompleted(rewards);
            The.EventManager.DecorativeEvent.OnLevelCompleted(rewards.DecorativeEventItemsCount);
            The.EventManager.DecorativeEventLite.OnLevelCompleted(rewards.DecorativeEventLiteItemsCount);
            The.EventManager.ActualCascadeEvent.OnLevelCompleted(rewards.CascadeEventScoresCount);
            The.EventManager.TicketMania.OnLevelCompleted(rewards.TicketManiaItemsCount);
            The.EventManager.ActualTournament.SubmitScoreIncrement(rewards.TournamentScore);
			The.EventManager.TeamTournament.SubmitScoreIncrement(rewards.TeamTournamentScore);
            // Both decorative events have their pending item counts reset after the completion has
            // been reported.
            The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
            The.EventManager.DecorativeEventLite.CollectedItemsToAdd = 0;
            The.EventManager.ActualBingo.OnLevelCompleted(
                rewards.BingoBalls, 0, won || lost);
            if (won)
            {
                InLevelPowerUpAdvertisement.OnLevelCompleted(gameScreen.LevelIdentity);
            }

            // Saved once, after all the event updates above.
            The.ApplicationData.Save();
        }

        protected virtual void LevelComplete(bool won, bool lost, bool replay, bool lostWithoutLosingLife)
        {
            // A replay reopens the start dialog over the game screen. Otherwise the game goes back
            // to the map, with rewards only after a win.
            if (replay)
            {
                Replay();
            }
            else
            {
                TransitionScreen.Transit(city.CrossfadeFromGameScenePath(), CrossfadeFromGameScreenTask(won));
            }
        }
        
        private IEnumerator<object> CrossfadeFromGameScreenTask(bool won)
        {
            // The game screen is closed before the map loads, and rewards are shown only once the
            // map has finished loading.
            gameScreen.Close();
            var map = Match.ScreensAndDialogs.Map.Map.Create(city, null, -2, -1, -1, false, false);
            map.StartLoading();
            yield return map.WaitTillLoaded();
            if (won)
            {
                ShowRewards();
            }
        }

        /// <summary>
        /// Clears the rewarded-video results so the new dialog starts fresh. Its play action closes
        /// the current game screen and starts ReplayTask, and its cancel action returns to the map
        /// without rewards.
        /// </summary>
        protected void Replay()
        {
            extraMovesVideoWatched = false;
            rewardedVideoBooster = null;
            
            replayDialog = ShowStartLevelDialog(() =>
            {
                gameScreen.Close();
                if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
                {
                    TransitionScreen.Transit(city.CrossfadeToGameScenePath(), ReplayTask());
                }
                else
                {
                    The.World.Tasks.Add(ReplayTask);
                }
            }, () =>
            {
                TransitionScreen.Transit(city.CrossfadeFromGameScenePath(), CrossfadeFromGameScreenTask(false));
            }, true);
        }

        /// <summary>
        /// Closes the replay dialog, then runs the normal play sequence in replay mode.
        /// </summary>
        private IEnumerator<object> ReplayTask()
        {
            replayDialog?.Close();
            yield return PlayTask(true);
        }

        private void ShowRewards()
        {
            var rewardsDialog = new ClaimRewards(city, rewards);
            // The dialog is shown only once it has loaded. The community goal group is revealed
            // when the contribution is positive and the goal asks for it on this dialog.
            rewardsDialog.Loaded += () => 
            {
                if (rewards.CommunityGoalContribution > 0 && CommunityGoal.ShouldShowCommunityGoalAtClaimRewardDialog())
                {
                    rewardsDialog.Root["CommunityGoalGroup"].Visible = true;
                }
                rewardsDialog.Show();
            };
            rewardsDialog.StartLoading();
        }
        
        /// <summary>
        /// Loads the level group at path and returns entry number from its first tier.
        /// </summary>
        public static LevelInfo LoadLevel(string path, int number)
        {
            var level = new LevelsGroup(path);
            return level.tier[0][number];
        }

        /// <summary>
        /// Parses the string as UTF-8 level data and returns the first level. An input with no
        /// levels makes the array index throw.
        /// </summary>
        public static LevelInfo LoadLevel(string level)
        {
            var info =
                LevelInfo.LoadLevels(new MemoryStream(Encoding.UTF8.GetBytes(level))).ToArray();
            return info[0];
        }
    }
}
