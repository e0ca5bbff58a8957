/*
 * Opens the reward calendar automatically when the map is entered. ShouldShow needs city data, the
 * level-completion trigger setting at 0, and either a due auto-popup or a pending notice about a
 * silent claim. PlayEventTask bumps the per-session popup counter, clears that pending notice with
 * a save, opens the calendar for the current city and waits until it closes.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu.Json;

namespace Match.MapFlowManager
{
    public class DailyRewardOnMapEnteredEvent<T> : MapFlowEvent<T> where T : IMapInternals
    {
        protected readonly CityData cityData;

        public DailyRewardOnMapEnteredEvent(City city)
        {
            cityData = city.Data(The.Progress);
        }
        public override IEnumerator<object> PlayEventTask(T mapInternals)
        {
            // The counter is capped at the config maximum; with a maximum of 2 and a counter of 2,
            // it stays at 2.
            The.Progress.DailyRewardAutoPopupCounter = Math.Min(The.Progress.DailyRewardAutoPopupCounter + 1,
                The.Config.RewardCalendarMaxAutoPopUpPerSession);

            if (cityData.NotificationAboutSilentRewardCalendarClaimPending)
            {
                cityData.NotificationAboutSilentRewardCalendarClaimPending = false;
                The.ApplicationData.SaveOnNextFrame();
            }

            City city = The.Progress.GetCurrentCity();

            // The callback does nothing once the map is closing. If a resource bonus belongs to a
            // city other than the map's, a tip points the player to that city. Money and resources
            // are refreshed afterwards.
            var dialog = RewardCalendar.ShowRewardOrSaver(city, rewardBonus =>
            {
                if (mapInternals.IsClosingOrClosed)
                {
                    return;
                }

                if (city != mapInternals.City && rewardBonus != null && rewardBonus.IsResource)
                {
                    PopupTip.Show(city.GetGiftAlertMessage());
                }
                
                mapInternals.RefreshMoneyAndResources();
            });
            
            yield return dialog.WaitForDisappear();
        }
        
        public override bool ShouldShow(T mapInternals)
        {
            return cityData != null 
                   && The.Config.RewardCalendarTriggerAutoPopupOnLevelCompletion == 0
                   && (RewardCalendar.ShouldTriggerAutoPopup() || cityData.NotificationAboutSilentRewardCalendarClaimPending);
        }
    }
}
