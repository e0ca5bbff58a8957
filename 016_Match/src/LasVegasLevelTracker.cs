/*
 * Runs one Las Vegas casino level and what follows it. ShowKBDialog builds the casino dialog; for
 * index 0 that dialog hands back getLevelInfo through an out parameter, which Play needs, so a
 * dialog for index 0 must be built first. PlayHelper opens the game screen, hooks LevelComplete
 * and fires a start analytics event. LevelComplete settles the level in LVKB00.Model and fires the
 * matching end event with the same group value. It then claims a jackpot when due, saves, and
 * either shows the dialog again for a replay or crossfades back to the map with the reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;

namespace Match
{
    public class LasVegasLevelTracker
    {
        private Match.ScreensAndDialogs.GameScreen.GameScreen gameScreen;
        /// <summary>
        /// Which casino this tracker plays. LevelComplete handles only 0 and throws for any other
        /// value.
        /// </summary>
        private int kbIdx;
        /// <summary>
        /// Set only when ShowKBDialog builds the index 0 dialog. PlayHelper calls it to get the
        /// boards.
        /// </summary>
        private Func<LevelInfo> getLevelInfo;
        /// <summary>
        /// Timestamp string shared by the start and end events of one attempt. Each PlayHelper call
        /// replaces it, so a replay starts a new group.
        /// </summary>
        private string kontagentGroupNumber;

        public LasVegasLevelTracker(int kbIdx)
        {
            this.kbIdx = kbIdx;
        }

        /// <summary>
        /// Index 1 gives a slot machine dialog that takes no play action. Any other index gives a
        /// notice naming the casino from CasinoNames.
        /// </summary>
        public Dialog ShowKBDialog(
          int kbIndex,
          Action onPlay,
          Action onCancel,
          bool replay = false)
        {
            switch (kbIndex)
            {
                case 0:
                    return (Dialog)new LVKB00.CasinoDialogUpdated(onPlay, onCancel, out this.getLevelInfo, replay, City.LasVegas);
                case 1:
                    return (Dialog)new LasVegasSlotMachine(onCancel);
                default:
                    return (Dialog)new Confirmation("{0} is not implemented yet.".Localize(Match.ScreensAndDialogs.Map.LasVegas.CasinoNames[kbIndex]), null, true, null);
            }
        }

        public void Play()
        {
            this.PlayHelper(false);
        }

        private CityData cityData => The.Progress.GetCityData(City.LasVegas);

        private void PlayHelper(bool replay)
        {
            LevelIdentity levelIdentity = new LevelIdentity()
            {
                City = City.LasVegas,
                lasVegasKBIndex = this.kbIdx
            };
            this.gameScreen = new GameScreenImplementation(City.LasVegas, this.getLevelInfo().GetAllBoards(), -1, 0, 0, true, LVKB00.Model.GetLevelTitle(LVKB00.Model.GetCurrentLevelIndex()), !replay, false, levelIdentity);
            this.gameScreen.LevelComplete = new Match.ScreensAndDialogs.GameScreen.GameScreen.LevelCompleteHandler(this.LevelComplete);
            Dictionary<string, string> emptySource = new Dictionary<string, string>();
            // Union drops only pairs that are equal in both key and value. If two sources share a
            // key with different values, ToDictionary throws, and the Add below throws if any
            // source already has a "group" key.
            Dictionary<string, string> eventDetails = emptySource.Union<KeyValuePair<string, string>>(LVKB00.Model.GetLevelDataForKontagent(LVKB00.Model.GetCurrentLevelIndex())).Union<KeyValuePair<string, string>>(Kontagent.GetBalancesDataForKontagent(City.LasVegas)).Union<KeyValuePair<string, string>>(LVKB00.Model.GetCasinoDataForKontagent()).Union<KeyValuePair<string, string>>(LVKB00.Model.GetWagerDataForKontagent(LVKB00.Model.GetCurrentLevelIndex())).ToDictionary<KeyValuePair<string, string>, string, string>(k => k.Key, v => v.Value);
            // The format yyyyMMddHHmmss gives a 14-digit value, accurate to the second, read from
            // the server clock.
            this.kontagentGroupNumber = TimeServer.GetTime(false).ToString("yyyyMMddHHmmss");
            eventDetails.Add("group", this.kontagentGroupNumber);
            Kontagent.FireEvent("start", 1, 1, "vegas", "casino", "", null, eventDetails, false);
        }

        private void LevelComplete(
          bool won,
          bool lost,
          bool replay,
          bool loseWithoutLosingLife)
        {
            RewardCalendar.ResetAutoPopUpCounter();
            Match.ScreensAndDialogs.Map.LasVegas.LVReward lvReward = (Match.ScreensAndDialogs.Map.LasVegas.LVReward)null;
            int kbIdx = this.kbIdx;
            switch (kbIdx)
            {
                case 0:
                    LVKB00.Model.SetOpenedFromMap(false);
                    lvReward = LVKB00.Model.FinishCurrentLevel(won, lost, this.gameScreen.GetSciScore(false), this.gameScreen.GetTechScore(false), this.gameScreen.GetArtScore(false));
                    Dictionary<string, string> emptySource = new Dictionary<string, string>();
                    Dictionary<string, string> eventDetails = emptySource.Union<KeyValuePair<string, string>>(LVKB00.Model.GetLevelDataForKontagent(LVKB00.Model.GetCurrentLevelIndex())).Union<KeyValuePair<string, string>>(Kontagent.GetBalancesDataForKontagent(City.LasVegas)).Union<KeyValuePair<string, string>>(LVKB00.Model.GetCasinoDataForKontagent()).Union<KeyValuePair<string, string>>(LVKB00.Model.GetWagerDataForKontagent(LVKB00.Model.GetCurrentLevelIndex())).ToDictionary<KeyValuePair<string, string>, string, string>(k => k.Key, v => v.Value);
                    eventDetails.Add("group", this.kontagentGroupNumber);
                    if (won)
                    {
                        Kontagent.FireEvent("end", 1, 1, "vegas", "casino", "won", null, eventDetails, false);
                        The.Progress.LevelAttemptsStatistics.IncreaseLevelsAttemptsToday(true);
                        break;
                    }
                    if (lost)
                    {
                        Kontagent.FireEvent("end", 1, 1, "vegas", "casino", "lost", null, eventDetails, false);
                        break;
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
            this.getLevelInfo();
            if (won)
            {
                // The jackpot check runs only after a win, once FinishCurrentLevel has updated the
                // model.
                if (LVKB00.Model.IsEligibleForJackPot())
                    LVKB00.Model.ClaimJackPot();
            }
            // Saved before navigation, so the finished level and any jackpot persist on both
            // paths.
            The.ApplicationData.Save();
            if (replay)
            {
                this.Replay();
            }
            else
            {
                // The lambda captures lvReward, so the reward from FinishCurrentLevel reaches the
                // map.
                Action action = () => new ScreenCrossfadeScene(CityExtensions.CrossfadeFromGameScenePath(City.LasVegas), this.CrossfadeToMapTask(lvReward), null);
                action();
            }
        }

        /// <summary>
        /// Closes the game screen before the map loads, then hands the reward to the Las Vegas map.
        /// The cast needs Create to make a Las Vegas map for this city, or the call throws.
        /// </summary>
        private IEnumerator<object> CrossfadeToMapTask(Match.ScreensAndDialogs.Map.LasVegas.LVReward reward)
        {
            this.CloseGameScreenSafe();
            var map = Match.ScreensAndDialogs.Map.Map.Create(City.LasVegas, null, -2, -1, -1, false);
            map.StartLoading();
            yield return map.WaitTillLoaded();
            (map as Match.ScreensAndDialogs.Map.LasVegas).ShowAfterKB(reward, this.kbIdx);
        }

        private void Replay()
        {
            // Replay passes true to the dialog. Play closes the current screen and starts a fresh
            // one, while cancel returns to the map without a reward.
            this.ShowKBDialog(this.kbIdx, () =>
            {
                this.gameScreen.Close();
                this.PlayHelper(true);
            }, () => new ScreenCrossfadeScene(CityExtensions.CrossfadeFromGameScenePath(City.LasVegas), this.CrossfadeToMapOnCancelReplayTask(), null), true);
        }

        private IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
        {
            // Unlike CloseGameScreenSafe, this leaves gameScreen set, and no reward is shown after
            // loading.
            this.gameScreen.Close();
            var map = Match.ScreensAndDialogs.Map.Map.Create(City.LasVegas, null, -2, -1, -1, false);
            map.StartLoading();
            yield return map.WaitTillLoaded();
        }

        /// <summary>
        /// Clears the field after closing, so a second call does nothing.
        /// </summary>
        private void CloseGameScreenSafe()
        {
            if (this.gameScreen == null)
                return;
            this.gameScreen.Close();
            this.gameScreen = (Match.ScreensAndDialogs.GameScreen.GameScreen)null;
        }
    }
}
