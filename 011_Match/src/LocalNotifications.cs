using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Match;
using Match.Analytics;
using Match.Events;
using Match.Events.VIPAccount;
using Lime;
using Match.BuildYourIsland;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Events.GummyOlympics;
using Match.LiveOpsLite;
using Match.Tournament;
using Newtonsoft.Json;
using ProtoBuf;
using Match.ExtraLives;
using Match.BuildYourIsland.SpecialOffer;
using Match.BuildYourIsland.SeasonalSpecialOffer;
using Yuzu;
using static Match.Analytics.StatisticsSchema.Data;
using System.CodeDom.Compiler;
using UIKit;
using Foundation;

namespace Match
{
    public static class LocalNotifications
    {
        private static bool? areNotificationsEnabledCache;

        public const int EoCTournamentActiveNotificationId = 30006;
        public static bool speedupEnabled = false;
        public static List<Notification> Notifications;
        public static List<Notification> LapsedNotifications;
        public static List<Notification> ForcePresentNotifications;
        public static ScheduleNotificationDelegate ScheduleNotification;
        public static ScheduleNotificationDelegate ScheduleSeparateNotification;
        public static Action CancelNotification;

        private static void EnqueueWork(Action action, bool wait = false)
        {
            Application.InvokeOnInitializationComplete(() =>
            {
                action.SafeInvoke();
            });
        }

        private static void DropAreNotificationEnabledCache() => areNotificationsEnabledCache = null;

        public static bool AreNotificationsEnabled()
        {
            if (!areNotificationsEnabledCache.HasValue)
            {
                var types = UIApplication.SharedApplication.CurrentUserNotificationSettings.Types;
                areNotificationsEnabledCache = types.HasFlag(UIUserNotificationType.Alert);
            }
            return areNotificationsEnabledCache.Value;
        }

        public static void InitNotifications()
        {
            Notifications = new List<Notification>();

            ForcePresentNotifications = new List<Notification>();
            LapsedNotifications = new List<Notification>();

            Notifications.Add(CreateLivesRestoredNotification(351));
            Notifications.Add(CreateLotteryNotification(355));
            Notifications.Add(CreateRetainNotification(9585));

            LapsedNotifications.Add(CreateLapsedFirstTierNotification(15527));
            LapsedNotifications.Add(CreateLapsedSecondTierNotification(10856));
            LapsedNotifications.Add(CreateLapsedThirdTierNotification(404));
            LapsedNotifications.Add(CreateLapsedFourthTierNotification(30000));
            LapsedNotifications.Add(CreateLapsedFifthTierNotification(30001));
            Notifications.AddRange(LapsedNotifications);

            Notifications.Add(CreateMarathonNotification(12376));
            Notifications.Add(CreateBaggageClaimNotification(18093));
            Notifications.Add(CreateBuildingRushStartNotification(13000));
            Notifications.Add(CreateBuildingRushEndNotification(10020));
            Notifications.Add(CreateDailyRewardStreak10Notification(15000));
            Notifications.Add(CreateDailyRewardStreak5Notification(15001));
            Notifications.Add(CreateDailyRewardIsReadyNotification(15002));

            Notifications.Add(CreateWelcomeDayOneNotification(15004));
            Notifications.Add(CreateWelcomeDayThreeNotification(15005));
            Notifications.Add(CreateWelcomeDayFiveNotification(15006));
            Notifications.Add(CreateStarterPackNotification(15007));
            Notifications.AddRange(CreateVoucherUnlockEndsNotifications(4411));

            Notifications.Add(CreateDecorativeEventFreeMultiplierAvailableNotification(30003));
            Notifications.Add(CreateDecorativeEventPaidMultiplierAvailableNotification(30004));
            Notifications.Add(CreateDecorativeEventPaidMultiplierExpiresNotification(30004));
            Notifications.Add(CreateDecorativeEventTrialMultiplierAvailableNotification(30008));
            Notifications.Add(CreateEoCTournamentEndingSoonNotification(30005));
            Notifications.Add(CreateEoCTournamentIsActiveNotification(EoCTournamentActiveNotificationId));
            Notifications.Add(CreateLiveOpsLiteNotification(30007));
            Notifications.Add(CreateExtraLivesNotification(30009, The.EventManager.MegaExtraLivesBoostEvent));
            Notifications.Add(CreateTrialLifeLifterStartNotification(30010));
            Notifications.Add(CreateTrialLifeLifterExpiresNotification(30011));
            Notifications.Add(CreateCascadeEventEndingSoonNotification(30012, The.EventManager.ActualCascadeEvent));
            Notifications.Add(CreateTicketManiaEndingSoonNotification(30013, The.EventManager.TicketMania));
            Notifications.Add(CreateExtraLivesNotification(300014, The.EventManager.ExtraLivesBoostEvent));
            Notifications.Add(CreateVIPAccountEndingNotification(30015, The.EventManager.VIPAccount));
            Notifications.Add(CreateVIPAccountRewardReminderNotification(30016, The.EventManager.VIPAccount));
            Notifications.Add(CreateVIPAccountRepurchaseNotification(30017, The.EventManager.VIPAccount));
            Notifications.Add(CreateTeamTournamentIsActiveNotification(30018));
            Notifications.Add(CreateTeamTournamentRegistrationNotification(30019));
            Notifications.Add(CreateTeamTournamentParticipationNotification(30020));
            Notifications.Add(CreateTimeTrialActivatedReminderNotification(30021));
            Notifications.Add(CreateTimeTrialMayBeActivatedNotification(30022));
            Notifications.Add(CreateSpecialOfferStartSoonNotification(30023, The.EventManager.BuildYourIsland.SpecialOffer));
            Notifications.Add(CreateSpecialOfferEndingSoonNotification(30024, The.EventManager.BuildYourIsland.SpecialOffer));
            Notifications.Add(CreateConversionOfferStartSoonNotification(30025, The.EventManager.ConversionOffers));
            Notifications.Add(CreateConversionOfferEndingSoonNotification(30026, The.EventManager.ConversionOffers));
            Notifications.Add(CreateSeasonalSpecialOfferStartSoonNotification(30027, The.EventManager.BuildYourIsland.SeasonalSpecialOffer));
            Notifications.Add(CreateSeasonalSpecialOfferEndingSoonNotification(30028, The.EventManager.BuildYourIsland.SeasonalSpecialOffer));

            Notifications.Add(CreateGummyOlympicsEndingNotification(30029));
            Notifications.Add(CreatePurchasedPuzzleEndingNotification(30030));

            Notifications.Add(CreateExtraLivesNotification(30031, The.EventManager.MegaExtraLives6BoostEvent));

            Notifications.Add(CreateDecorativeEventLiteFreeMultiplierAvailableNotification(30032));
            Notifications.Add(CreateDecorativeEventLitePaidMultiplierAvailableNotification(30033));
            Notifications.Add(CreateDecorativeEventLitePaidMultiplierExpiresNotification(30034));
            Notifications.Add(CreateDecorativeEventLiteTrialMultiplierAvailableNotification(30035));
        }

        private static int GetSecondsUntilFireTime(DateTime fireTime, DateTime now)
        {
            return (int)(fireTime - now).TotalSeconds.Round();
        }

        private static TimeSpan TimeSpanUntilFireNotificationAtCertainTime(DateTime date, int secondsToWait, int fireAtHours)
        {
            DateTime localDate = date.ToLocalTime();
            DateTime newLocalTime = (localDate + new TimeSpan(0, 0, secondsToWait)).Date;
            DateTime fireTime = newLocalTime.AddHours(fireAtHours);

            return fireTime - localDate;
        }
        private static DateTime CalculateFireTimeBetween(DateTime fireTime, int localLowerHour, int localHigherHour)
        {
            DateTime localTime = fireTime.ToLocalTime();
            if (localTime.Hour >= localHigherHour)
            {
                localTime = localTime.AddDays(1).Date.AddHours(8);
            }
            if (localTime.Hour < localLowerHour)
            {
                localTime = localTime.Date.AddHours(8);
            }

            fireTime = localTime.ToUniversalTime();

            return fireTime;
        }

        private static DateTime MoveToMorning(DateTime fireTime, int morningHour)
        {
            var localTime = fireTime.ToLocalTime();
            if (localTime.Hour > 0 && localTime.Hour < morningHour)
            {
                return localTime.Date.AddHours(morningHour).ToUniversalTime();
            }

            return localTime.ToUniversalTime();
        }


        private static Notification CreateLivesRestoredNotification(int id)
        {
            return new Notification("Lives restored", "[351]Your lives are fully restored. Let's travel!", id,
                (now) =>
                {
                    int secondsUntilAllLivesRestored = The.Progress.GetSecondsUntilAllLivesRestored();
                    return GetSecondsUntilFireTime(MoveToMorning(now.AddSeconds(secondsUntilAllLivesRestored), 8), now);
                });
        }

        private static Notification CreateLotteryNotification(int id)
        {
            return new Notification("Lottery", "[355]You win in lottery! Come and claim your prize!", id,
                (now) =>
                {
                    if (The.SocialDatabase.AccessToken == null || !The.Progress.LatestLotteryTimeStamp.HasValue || !The.Progress.InitializedTimeStamp.HasValue)
                    {
                        return -1;
                    }

                    var nowLocal = now.ToLocalTime();
                    int seconds = -1;
                    if ((nowLocal - The.Progress.InitializedTimeStamp.Value.ToLocalTime()).Days > 2)
                    {
                        seconds = (int)(now - The.Progress.LatestLotteryTimeStamp.Value).TotalSeconds;
                        const int day = 24 * 60 * 60;//seconds in a day
                        if (seconds < day)
                        {
                            seconds = day - seconds;
                        }
                        else
                        {
                            seconds = 0;
                        }
                        seconds = GetSecondsUntilFireTime(MoveToMorning(now.AddSeconds(seconds), 8), now);
                    }
                    return seconds;
                });
        }

        private static Notification CreateRetainNotification(int id)
        {
            return new Notification("Retain", "[9586]You completed {0} levels yesterday! That's wonderful! How many can you beat today?", id,
                (now) =>
                {
                    DateTime? lastNotificationTime = null;
                    NotificationData lastNotification;
                    if (The.ApplicationData.NotificationsInfo.PersistentSentNotifications.TryGetValue(id, out lastNotification) && now > lastNotification.Time)
                    {
                        lastNotificationTime = lastNotification.Time;
                    }

                    int minimumLevelCompleted = 5;
                    DateTime fireTime;
                    int levelsCompletedYesterday = GetLevelsCompletedBeforeFireTime(now, out fireTime);
                    if (lastNotificationTime != null)
                    {
                        DateTime lastNotificationTimeValue = (DateTime)lastNotificationTime;
                        if (lastNotificationTimeValue.ToLocalTime().Day == fireTime.ToLocalTime().Day)
                        {
                            // Retain notification has already been sent today.
                            return -1;
                        }
                    }

                    if (levelsCompletedYesterday >= minimumLevelCompleted)
                    {
                        return GetSecondsUntilFireTime(fireTime, now);
                    }
                    return -1;
                },
                null,
                (msg, now) =>
                {
                    DateTime fireTime;
                    var levelsCompletedYesterday = GetLevelsCompletedBeforeFireTime(now, out fireTime);
                    return msg.Localize(levelsCompletedYesterday);
                });
        }

        private static Notification CreateLapsedFirstTierNotification(int id)
        {
            return new Notification("Lapsed 1st tier", "[15527]The player haven't played for 24 hours. Return to {0} city", id,
                (now) =>
                {
                    if (The.Progress.DaysSinceInstall(now) > The.Config.DontPlayNotificationDaysSinceInstall1)
                    {
                        return (int)TimeSpanUntilFireNotificationAtCertainTime(now, The.Config.DontPlayNotificationTime1, 16).TotalSeconds;
                    }
                    return -1;
                },
                (msg) => msg.Localize(The.Progress.GetCurrentCity().GetLocalizationName()));
        }

        private static Notification CreateLapsedSecondTierNotification(int id)
        {
            return new Notification("Lapsed 2nd tier", "[10856]The player haven't played for 3 days", id,
                now =>
                {
                    if (The.Progress.DaysSinceInstall(now) > The.Config.DontPlayNotificationDaysSinceInstall2)
                    {
                        return (int)TimeSpanUntilFireNotificationAtCertainTime(now, The.Config.DontPlayNotificationTime2, 16).TotalSeconds;
                    }
                    return -1;
                });
        }

        private static Notification CreateLapsedThirdTierNotification(int id)
        {
            return new Notification("Lapsed 3rd tier", "[404]Gummy Drop! is waiting with a free gift! Come back and play!", id,
                now =>
                {
                    if (The.Progress.DaysSinceInstall(now) > The.Config.DontPlayNotificationDaysSinceInstall3)
                    {
                        return (int)TimeSpanUntilFireNotificationAtCertainTime(now, The.Config.DontPlayNotificationTime3, 16).TotalSeconds;
                    }
                    return -1;
                });
        }

        private static Notification CreateLapsedFourthTierNotification(int id)
        {
            return new Notification("Lapsed 4th tier", "[20337]Get a special gift if you come back to Gummy Drop! today!", id,
                now =>
                {
                    if (The.Progress.DaysSinceInstall(now) > The.Config.DontPlayNotificationDaysSinceInstall4)
                    {
                        return (int)TimeSpanUntilFireNotificationAtCertainTime(now, The.Config.DontPlayNotificationTime4, 16).TotalSeconds;
                    }
                    return -1;
                });
        }

        private static Notification CreateLapsedFifthTierNotification(int id)
        {
            return new Notification("Lapsed 5th tier", "[20338]New events have been added to Gummy Drop! Come back and play!", id,
                now =>
                {
                    if (The.Progress.DaysSinceInstall(now) > The.Config.DontPlayNotificationDaysSinceInstall5)
                    {
                        return (int)TimeSpanUntilFireNotificationAtCertainTime(now, The.Config.DontPlayNotificationTime5, 16).TotalSeconds;
                    }
                    return -1;
                });
        }

        private static Notification CreateMarathonNotification(int id)
        {
            return new Notification("Marathon start", "[12376]Marathon start notification message", id,
                (now) =>
                {
                    if (((int)(The.Config.MarathonTimeRange.Begin - now).TotalSeconds > 0) && The.Config.MarathonType == 0)
                    {
                        DateTime fireTime = CalculateFireTimeBetween(The.Config.MarathonTimeRange.Begin, 8, 21);
                        if (fireTime < The.Config.MarathonTimeRange.End && The.Config.MarathonTimeRange.IsEffectiveInclusive(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                    return -1;
                });
        }

        private static Notification CreateBaggageClaimNotification(int id)
        {
            return new Notification("Baggage claim start", "[18093]LongMarathon start notification message", id,
                now =>
                {
                    if (((int)(The.Config.MarathonTimeRange.Begin - now).TotalSeconds > 0) && The.Config.MarathonType == 1)
                    {
                        DateTime fireTime = CalculateFireTimeBetween(The.Config.MarathonTimeRange.Begin, 8, 21);
                        if (fireTime < The.Config.MarathonTimeRange.End && The.Config.MarathonTimeRange.IsEffectiveInclusive(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                    return -1;
                });
        }

        private static Notification CreateBuildingRushStartNotification(int id)
        {
            return new Notification("Building rush start", "[15528]Building rush starting notification message", id,
                (now) =>
                {
                    if ((int)(The.Config.BuildingRushUnlockRange.Begin - now).TotalSeconds > 0)
                    {
                        DateTime fireTime = CalculateFireTimeBetween(The.Config.BuildingRushUnlockRange.Begin, 8, 21);
                        if (fireTime < The.Config.BuildingRushUnlockRange.End && The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                    return -1;
                });
        }

        private static Notification CreateBuildingRushEndNotification(int id)
        {
            return new Notification("Building rush end", "[15529]Building rush ending notification message", id,
                now =>
                {
                    var isActive = The.EventManager.BuildingRush.IsActive(The.Progress);
                    if (isActive)
                    {
                        DateTime fireTime = CalculateFireTimeBetween(The.Config.BuildingRushUnlockRange.End.AddHours(-10), 8, 21);
                        if (fireTime < The.Config.BuildingRushUnlockRange.End && The.Config.BuildingRushUnlockRange.IsEffective(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                    return -1;
                });
        }

        private static DailyEvent FindActiveDailyEvent()
        {
            foreach (City city in Toolbox.EnumerateAvailableCities())
            {
                CityData cityData = The.Progress.GetCityData(city);
                if (cityData.DailyEvent != null && !cityData.DailyEvent.MustBeSwitched() && !cityData.DailyEvent.IsExpired() && !cityData.DailyEvent.IsCompleted())
                {
                    //less confusion if we return the 1st active daily event, found for the 1st city
                    return cityData.DailyEvent;
                }
            }
            return null;
        }

        private static Notification CreateDailyRewardStreak10Notification(int id)
        {
            return new Notification("Daily Reward streak 10", "[15530]Daily reward streak 10 notification message", id,
                now =>
                {
                    bool mainNotificationForToday = true;
                    Notification mainNotification = Notifications.FirstOrDefault(n => n.Id == 9585);
                    if (mainNotification != null)
                    {
                        mainNotificationForToday = mainNotification.GetSeconds(now) < 0;
                    }
                    if (mainNotificationForToday && The.SocialDatabase.AccessToken == null && RewardCalendar.ClaimedToday())
                    {
                        DateTime nowLocal = now.ToLocalTime();
                        DateTime tomorrowLocal = nowLocal.AddDays(1).Date.AddHours(9);
                        int daysPlaying = 0;
                        if (The.Progress.InitializedTimeStamp != null)
                        {
                            daysPlaying = (nowLocal - The.Progress.InitializedTimeStamp.Value.ToLocalTime()).Days;
                        }

                        if (The.Progress.RewardCalendarProgress.Progression == 9 && daysPlaying > 12)
                        {
                            return GetSecondsUntilFireTime(tomorrowLocal, nowLocal);
                        }
                    }
                    return -1;
                });
        }

        private static Notification CreateDailyRewardStreak5Notification(int id)
        {
            return new Notification("Daily Reward streak 5", "[15531]Daily reward streak 5 notification message", id,
                now =>
                {
                    bool mainNotificationForToday = true;
                    Notification mainNotification = Notifications.FirstOrDefault(n => n.Id == 9585);
                    if (mainNotification != null)
                    {
                        mainNotificationForToday = mainNotification.GetSeconds(now) < 0;
                    }
                    if (mainNotificationForToday && The.SocialDatabase.AccessToken == null && RewardCalendar.ClaimedToday())
                    {
                        DateTime nowLocal = now.ToLocalTime();
                        DateTime tomorrowLocal = nowLocal.AddDays(1).Date.AddHours(9);
                        int daysPlaying = 0;
                        if (The.Progress.InitializedTimeStamp != null)
                        {
                            daysPlaying = (nowLocal - The.Progress.InitializedTimeStamp.Value.ToLocalTime()).Days;
                        }

                        if (The.Progress.RewardCalendarProgress.Progression == 4 && daysPlaying > 10)
                        {
                            return GetSecondsUntilFireTime(tomorrowLocal, nowLocal);
                        }
                    }
                    return -1;
                });
        }

        private static Notification CreateDailyRewardIsReadyNotification(int id)
        {
            return new Notification("Daily Reward is ready", "[15532]Daily reward is ready notification message", id,
                now =>
                {
                    bool mainNotificationForToday = true;
                    Notification mainNotification = Notifications.FirstOrDefault(n => n.Id == 9585);
                    if (mainNotification != null)
                    {
                        mainNotificationForToday = mainNotification.GetSeconds(now) < 0;
                    }
                    if (mainNotificationForToday && The.SocialDatabase.AccessToken == null)
                    {
                        if (RewardCalendar.IsUnlockedByProgress)
                        {
                            DateTime nowLocal = now.ToLocalTime();
                            DateTime tomorrowLocal = nowLocal.AddDays(1).Date.AddHours(9);
                            DateTime localFireTime;
                            // Current day's reward is already claimed,so the notification is firing on next day
                            if (RewardCalendar.ClaimedToday())
                            {
                                localFireTime = tomorrowLocal;

                                int daysPlaying = 0;
                                if (The.Progress.InitializedTimeStamp != null)
                                {
                                    daysPlaying = (nowLocal - The.Progress.InitializedTimeStamp.Value.ToLocalTime()).Days;
                                }
                                if (daysPlaying > 2)
                                {
                                    return GetSecondsUntilFireTime(localFireTime, nowLocal);
                                }
                            }
                            else
                            {
                                localFireTime = tomorrowLocal.Date.AddHours(9);
                                return GetSecondsUntilFireTime(localFireTime, nowLocal);
                            }
                        }
                    }

                    return -1;
                });
        }

        private static Notification CreateWelcomeDayOneNotification(int id)
        {
            return new Notification("Welcome day 1", "[15534]Day 1 welcome message", id,
                (now) =>
                {
                    if (The.Progress.InitializedTimeStamp.HasValue)
                    {
                        var init = The.Progress.InitializedTimeStamp.Value;
                        if ((now - init).TotalDays < 1 && (The.Progress.ShouldSuppressPassports()))
                        {
                            var firstDay = init.ToLocalTime();
                            firstDay = firstDay.AddDays(1).Date;
                            return GetSecondsUntilFireTime(firstDay.AddHours(8), now.ToLocalTime());
                        }
                    }
                    return -1;
                },
                (msg) => msg.Localize(26));
        }

        private static Notification CreateWelcomeDayThreeNotification(int id)
        {
            return new Notification("Welcome day 3", "[15535]Day 3 welcome message", id,
                 (now) =>
                 {
                     if (The.Progress.InitializedTimeStamp.HasValue)
                     {
                         var init = The.Progress.InitializedTimeStamp.Value;
                         if ((now - init).TotalDays < 2)
                         {
                             var firstDay = init.ToLocalTime();
                             firstDay = firstDay.AddDays(2).Date;
                             return GetSecondsUntilFireTime(firstDay.AddHours(10), now.ToLocalTime());
                         }
                     }
                     return -1;
                 });
        }

        private static Notification CreateWelcomeDayFiveNotification(int id)
        {
            return new Notification("Welcome day 5", "[15536]Day 5 welcome message", id,
                 (now) =>
                 {
                     if (The.Progress.InitializedTimeStamp.HasValue)
                     {
                         var init = The.Progress.InitializedTimeStamp.Value;
                         if ((now - init).TotalDays < 4)
                         {
                             var firstDay = init.ToLocalTime();
                             firstDay = firstDay.AddDays(4).Date;
                             return GetSecondsUntilFireTime(firstDay.AddHours(13), now.ToLocalTime());
                         }
                     }
                     return -1;
                 });
        }

        private static Notification CreateStarterPackNotification(int id)
        {
            return new Notification("Welcome StarterPack", "[15537]Starter pack available notification", id,
                 (now) =>
                 {
                     if (The.Progress.InitializedTimeStamp.HasValue)
                     {
                         if (The.Progress.CanOfferStarterPackInShop())
                         {
                             var date = now.ToLocalTime();
                             date = date.Date;
                             date = date.AddDays(1);
                             return GetSecondsUntilFireTime(date.AddHours(13), now.ToLocalTime());
                         }
                     }
                     return -1;
                 });
        }

        private static List<Notification> CreateVoucherUnlockEndsNotifications(int startingId)
        {
            List<Notification> notifications = new List<Notification>();
            int counter = 0;
            foreach (var city in Toolbox.EnumerateEventCitiesAndCitiesInFlow())
            {
                if (city.IsEverest())
                {
                    // we don't need a notification for Everest
                    continue;
                }
                var notification = new Notification($"Voucher Unlock end in {city}", "[4411]You have one day left in {0}, come back for more sightseeing!", startingId + counter,
              (now) =>
              {
                  if (!city.IsAvailable())
                  {
                      return -1;
                  }

                  var unlockedUntil = The.Progress.GetCityData(city).UnlockedUntil;
                  var timeRemainigHours = (unlockedUntil - now).TotalHours;
                  if (unlockedUntil <= now || unlockedUntil.Permanently() || city.IsUnlockedInFlow(The.Progress) || city.IsCompleted() || timeRemainigHours <= 24)
                  {
                      return -1;
                  }
                  return (int)((timeRemainigHours - 24) * 60 * 60); // hours to seconds
              },
              (msg) => msg.Localize(city.GetLocalizationName("P")));
                notifications.Add(notification);
                counter++;
            }
            return notifications;

        }

        private static Notification CreateDecorativeEventFreeMultiplierAvailableNotification(int id)
        {
            return new Notification("Decorative event free multiplier becomes available", "PLACEHOLDER HALLOWEEN DECORATIVE EVENT FREE MULTIPLIER BECOMES AVAILABLE", id,
             (now) =>
             {
                 DecorativeEvent ev = The.EventManager.DecorativeEvent;
                 if (ev.IsMultiplierEnabled() && ev.IsActiveAndNotCompleted() && The.Progress.DecorativeEventData.CurrentProgress != null)
                 {
                     var eventUnlockRange = The.Progress.DecorativeEventData.CurrentProgress.UnlockRange;
                     if (now < eventUnlockRange.End && ev.GetFreeMultiplierBecomesAvailableNotificationMessage() != null && !(The.Progress.DecorativeEventData.CurrentProgress.PaidMultiplier))
                     {
                         var fireTime = CalculateFireTimeBetween(The.Progress.DecorativeEventData.CurrentProgress.MultiplierUnlockRange.Begin, 8, 21);
                         if (fireTime < eventUnlockRange.End && ev.IsMultiplierActive(fireTime))
                         {
                             return GetSecondsUntilFireTime(fireTime, now);
                         }
                     }
                 }
                 return -1;
             },
         (msg) =>
         {
             string message = The.EventManager.DecorativeEvent.GetFreeMultiplierBecomesAvailableNotificationMessage();
             if (message == null)
             {
                 return null;
             }
             return message.Localize();
         }
         );
        }

        private static Notification CreateDecorativeEventPaidMultiplierAvailableNotification(int id)
        {
            return new Notification("Decorative event paid multiplier becomes available", "PLACEHOLDER HALLOWEEN DECORATIVE EVENT PAID MULTIPLIER BECOMES AVAILABLE", id,
              (now) =>
              {
                  bool mainNotificationForToday = false;
                  Notification mainNotification = Notifications.FirstOrDefault(n => n.Id == 30008);
                  if (mainNotification != null)
                  {
                      mainNotificationForToday = mainNotification.GetSeconds(now) > 0;
                  }
                  DecorativeEvent ev = The.EventManager.DecorativeEvent;
                  if (!mainNotificationForToday && ev.IsMultiplierEnabled() && ev.IsActiveAndNotCompleted() && The.Progress.DecorativeEventData.CurrentProgress != null)
                  {
                      var eventUnlockRange = The.Progress.DecorativeEventData.CurrentProgress.UnlockRange;
                      if (now < eventUnlockRange.End && ev.GetPaidMultiplierBecomesAvailableNotificationMessage() != null && !(The.Progress.DecorativeEventData.CurrentProgress.MultiplierUnlockRange.IsEffective(now)) && !(The.Progress.DecorativeEventData.CurrentProgress.PaidMultiplier))
                      {
                          var fireTime = CalculateFireTimeBetween(ev.MultiplierPaidUnlockRange.Begin, 8, 21);
                          if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                          {
                              return GetSecondsUntilFireTime(fireTime, now);
                          }
                      }
                  }
                  return -1;
              },
          (msg) =>
          {
              string message = The.EventManager.DecorativeEvent.GetPaidMultiplierBecomesAvailableNotificationMessage();
              if (message == null)
              {
                  return null;
              }
              return message.Localize();
          }
          );
        }
        private static Notification CreateDecorativeEventTrialMultiplierAvailableNotification(int id)
        {
            return new Notification("Decorative event free trial multiplier becomes available", "PLACEHOLDER HALLOWEEN DECORATIVE EVENT FREE TRIAL MULTIPLIER BECOMES AVAILABLE", id,
            (now) =>
            {
                DecorativeEvent ev = The.EventManager.DecorativeEvent;
                if (ev.IsActiveAndNotCompleted() && The.Progress.DecorativeEventData.CurrentProgress != null)
                {
                    var eventUnlockRange = The.Progress.DecorativeEventData.CurrentProgress.UnlockRange;
                    if (now < eventUnlockRange.End && ev.IsTrialMultiplierEnabled() && ev.GetTrialMultiplierBecomesAvailableNotificationMessage() != null && !(The.Progress.DecorativeEventData.CurrentProgress.TrialMultiplierUnlockRange.HasValue))
                    {
                        var fireTime = CalculateFireTimeBetween(ev.MultiplierPaidUnlockRange.Begin, 8, 21);
                        if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                }
                return -1;
            },
        (msg) =>
        {
            string message = The.EventManager.DecorativeEvent.GetTrialMultiplierBecomesAvailableNotificationMessage();
            if (message == null)
            {
                return null;
            }
            return message.Localize();
        }
        );


        }

        private static Notification CreateDecorativeEventPaidMultiplierExpiresNotification(int id)
        {
            return new Notification("Decorative event paid multiplier close to expire", "PLACEHOLDER HALLOWEEN DECORATIVE EVENT PAID MULTIPLIER CLOSE TO EXPIRE", id,
              (now) =>
              {
                  DecorativeEvent ev = The.EventManager.DecorativeEvent;
                  if (ev.IsMultiplierEnabled() && ev.IsActiveAndNotCompleted() && The.Progress.DecorativeEventData.CurrentProgress != null)
                  {
                      var eventUnlockRange = The.Progress.DecorativeEventData.CurrentProgress.UnlockRange;
                      if (now < eventUnlockRange.End)
                      {
                          if (ev.GetPaidMultiplierCloseToExpireNotificationMessage() != null)
                          {
                              if (ev.IsMultiplierActive(now) || ev.IsTrialMultiplierActive(now))
                              {
                                  if (The.Progress.DecorativeEventData.CurrentProgress.PaidMultiplier)
                                  {

                                      DateTime fireTime;
                                      if (ev.IsTrialMultiplierActive(now))
                                      {
                                          var enddingMultiplierRange = The.Progress.DecorativeEventData.CurrentProgress.TrialMultiplierUnlockRange.Value;
                                          fireTime = CalculateFireTimeBetween(enddingMultiplierRange.End.AddHours(-1), 8, 21);
                                      }
                                      else
                                      {
                                          fireTime = CalculateFireTimeBetween(The.Progress.DecorativeEventData.CurrentProgress.MultiplierUnlockRange.End.AddHours(-1), 8, 21);
                                      }

                                      if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                                      {
                                          if (ev.IsMultiplierActive(fireTime) || ev.IsTrialMultiplierActive(fireTime))
                                          {
                                              return GetSecondsUntilFireTime(fireTime, now);
                                          }
                                      }
                                  }
                              }
                          }
                      }
                  }
                  return -1;
              },
          (msg) =>
          {
              string message = The.EventManager.DecorativeEvent.GetPaidMultiplierCloseToExpireNotificationMessage();
              if (message == null)
              {
                  return null;
              }
              return message.Localize();
          }
          );
        }

        private static Notification CreateDecorativeEventLiteFreeMultiplierAvailableNotification(int id)
        {
            DecorativeEventLite decorativeEvent = The.EventManager.DecorativeEventLite;
            return new Notification("Decorative event lite free multiplier becomes available", "[32241]PLACEHOLDER DECORATIVE EVENT LITE FREE MULTIPLIER BECAME AVAILABLE NOTIFICATION TEXT", id,
            (now) =>
            {
                if (decorativeEvent.IsMultiplierEnabled() && decorativeEvent.IsActiveAndNotCompleted() && decorativeEvent.CurrentProgress != null)
                {
                    var eventUnlockRange = decorativeEvent.CurrentProgress.UnlockRange;
                    if (now < eventUnlockRange.End)
                    {
                        if (!decorativeEvent.CurrentProgress.PaidMultiplier)
                        {
                            var fireTime = CalculateFireTimeBetween(decorativeEvent.CurrentProgress.MultiplierUnlockRange.Begin, 8, 21);
                            if (fireTime < eventUnlockRange.End && decorativeEvent.IsMultiplierActive(fireTime))
                            {
                                return GetSecondsUntilFireTime(fireTime, now);
                            }
                        }
                    }
                }
                return -1;
            }
        );
        }
        private static Notification CreateDecorativeEventLitePaidMultiplierAvailableNotification(int id)
        {
            DecorativeEventLite decorativeEvent = The.EventManager.DecorativeEventLite;
            return new Notification("Decorative event lite paid multiplier becomes available", "[32242]PLACEHOLDER DECORATIVE EVENT LITE PAID MULTIPLIER BECAME AVAILABLE NOTIFICATION TEXT", id,
            (now) =>
            {
                bool mainNotificationForToday = false;
                Notification mainNotification = Notifications.FirstOrDefault(n => n.Id == 30008);
                if (mainNotification != null)
                {
                    mainNotificationForToday = mainNotification.GetSeconds(now) > 0;
                }
                if (!mainNotificationForToday && decorativeEvent.IsMultiplierEnabled() && decorativeEvent.IsActiveAndNotCompleted() && decorativeEvent.CurrentProgress != null)
                {
                    var eventUnlockRange = decorativeEvent.CurrentProgress.UnlockRange;
                    if (now < eventUnlockRange.End)
                    {
                        if (!(decorativeEvent.CurrentProgress.MultiplierUnlockRange.IsEffective(now)) && !(decorativeEvent.CurrentProgress.PaidMultiplier))
                        {
                            var fireTime = CalculateFireTimeBetween(decorativeEvent.MultiplierPaidUnlockRange.Begin, 8, 21);
                            if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                            {
                                return GetSecondsUntilFireTime(fireTime, now);
                            }
                        }
                    }
                }
                return -1;
            }
        );
        }
        private static Notification CreateDecorativeEventLiteTrialMultiplierAvailableNotification(int id)
        {
            DecorativeEventLite decorativeEvent = The.EventManager.DecorativeEventLite;
            return new Notification("Decorative event lite free trial multiplier becomes available", "[32243]PLACEHOLDER DECORATIVE EVENT LITE FREE TRIAL MULTIPLIER BECOMES AVAILABLE", id,
            (now) =>
            {
                if (decorativeEvent.IsActiveAndNotCompleted() && decorativeEvent.CurrentProgress != null)
                {
                    var eventUnlockRange = decorativeEvent.CurrentProgress.UnlockRange;
                    if (now < eventUnlockRange.End && decorativeEvent.IsTrialMultiplierEnabled() && !(decorativeEvent.CurrentProgress.TrialMultiplierUnlockRange.HasValue))
                    {
                        var fireTime = CalculateFireTimeBetween(decorativeEvent.MultiplierPaidUnlockRange.Begin, 8, 21);
                        if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                        {
                            return GetSecondsUntilFireTime(fireTime, now);
                        }
                    }
                }
                return -1;
            }
        );
        }

        private static Notification CreateDecorativeEventLitePaidMultiplierExpiresNotification(int id)
        {
            DecorativeEventLite decorativeEvent = The.EventManager.DecorativeEventLite;
            return new Notification("Decorative event lite paid multiplier close to expire", "[32244]PLACEHOLDER DECORATIVE EVENT LITE PAID MULTIPLIER CLOSE TO EXPIRE NOTIFICATION TEXT", id,
              (now) =>
              {
                  if (decorativeEvent.IsMultiplierEnabled() && decorativeEvent.IsActiveAndNotCompleted() && decorativeEvent.CurrentProgress != null)
                  {
                      var eventUnlockRange = decorativeEvent.CurrentProgress.UnlockRange;
                      if (now < eventUnlockRange.End)
                      {
                          if (decorativeEvent.IsMultiplierActive(now) || decorativeEvent.IsTrialMultiplierActive(now))
                          {
                              if (decorativeEvent.CurrentProgress.PaidMultiplier)
                              {
                                  DateTime fireTime;
                                  if (decorativeEvent.IsTrialMultiplierActive(now))
                                  {
                                      var enddingMultiplierRange = decorativeEvent.CurrentProgress.TrialMultiplierUnlockRange.Value;
                                      fireTime = CalculateFireTimeBetween(enddingMultiplierRange.End.AddHours(-1), 8, 21);
                                  }
                                  else
                                  {
                                      fireTime = CalculateFireTimeBetween(decorativeEvent.CurrentProgress.MultiplierUnlockRange.End.AddHours(-1), 8, 21);
                                  }

                                  if (eventUnlockRange.IsEffectiveInclusive(fireTime))
                                  {
                                      if (decorativeEvent.IsMultiplierActive(fireTime) || decorativeEvent.IsTrialMultiplierActive(fireTime))
                                      {
                                          return GetSecondsUntilFireTime(fireTime, now);
                                      }
                                  }
                              }
                          }
                      }
                  }
                  return -1;
              }
          );
        }

        private static Notification CreateTrialLifeLifterStartNotification(int id)
        {
            return new Notification("Trial Life Lifter launching", "[27363]You can get extra lives. Play now!", id,
             (now) =>
             {
                 if (!The.Config.TrialLifeLifterEnabled)
                 {
                     return -1;
                 }
                 return GetSecondsUntilFireTime(CalculateFireTimeBetween(The.EventManager.TrialLifeLifter.UnlockRange.Begin, 8, 21), now);
             });
        }

        private static Notification CreateTrialLifeLifterExpiresNotification(int id)
        {
            return new Notification("Trial Life Lifter expires", "[27364]You have 24hrs left of playing with extra lives. Go play now!", id,
             (now) =>
             {
                 var progress = The.Progress.Progress;
                 if (The.EventManager.TrialLifeLifter.IsActive() && progress.UnlockRange.HasValue)
                 {
                     if ((progress.UnlockRange.Value.End - now).TotalMinutes > 24 * 60)
                     {
                         var unlockRange = progress.UnlockRange.Value;
                         return GetSecondsUntilFireTime(CalculateFireTimeBetween(unlockRange.End.AddHours(-24), 8, 21), now);
                     }
                 }
                 return -1;
             });
        }

        private static Notification CreateEoCTournamentEndingSoonNotification(int id)
        {
            return new Notification("EoC Tournament is close to an end", "[21880]EoC Tournament will end soon PLACEHOLDER", id,
             (now) =>
             {
                 TournamentProgress tournamentProgress = The.EventManager.EoCTournament.Progress;
                 if (tournamentProgress.TournamentData != null)
                 {
                     if (tournamentProgress.TournamentData.UnlockRange.IsEffectiveInclusive(now) &&
                     tournamentProgress.State == State.ActiveAndRegistered &&
                     tournamentProgress.LocalPlayer.Score > 3)
                     {
                         var fireTime = CalculateFireTimeBetween(tournamentProgress.TournamentData.UnlockRange.End.AddHours(-10), 8, 21);
                         if (tournamentProgress.TournamentData.UnlockRange.IsEffectiveInclusive(fireTime))
                         {
                             return GetSecondsUntilFireTime(fireTime, now);
                         }
                     }
                 }
                 return -1;
             });
        }

        private static Notification CreateEoCTournamentIsActiveNotification(int id)
        {
            return new Notification("EoC Tournament is active", "[21881]EoC Tournament is active, play now! PLACEHOLDER", id,
             (now) =>
             {
                 TournamentProgress tournamentProgress = The.EventManager.EoCTournament.Progress;
                 if (tournamentProgress.TournamentData != null)
                 {
                     if (tournamentProgress.TournamentData.UnlockRange.IsEffectiveInclusive(now) &&
                     tournamentProgress.State == State.ActiveNotRegistered &&
                     tournamentProgress.TournamentData.EoCCurrentAttempt == 0 &&
                     !tournamentProgress.TournamentData.EoCNotificationShown)
                     {
                         return GetSecondsUntilFireTime(CalculateFireTimeBetween(now.AddMinutes(10), 8, 21), now);
                     }
                 }
                 return -1;
             });
        }

        private static Notification CreateLiveOpsLiteNotification(int id)
        {
            return new Notification("Happy Hour is active", "This is your Happy Hour! Play now!", id,
            (now) =>
            {
                if (The.Config.LiveOpsLiteEnabled > 0)
                {
                    return (int)(The.Config.LiveOpsLiteUnlockRange.Begin - now.ToLocalTime()).TotalSeconds;
                }
                return -1;
            },
        (msg) =>
        {
            switch (The.EventManager.LiveOpsLite.CurrentRule)
            {
                case LiveOpsLiteRule.TotalNumberOfLivesIncreased:
                    return "[22274]This is your Happy Hour! Increased life limit happening now!".Localize();
                case LiveOpsLiteRule.LivesRechargeFaster:
                    return "[22275]This is your Happy Hour! Faster recharging lives happening now!".Localize();
                default:
                    return "This is your Happy Hour! Play now!".Localize();
            }
        }
        );
        }

        private static Notification CreateExtraLivesNotification(int id, Match.ExtraLives.ExtraLives ev)
        {
            return new Notification($"ExtraLives +{ev.LivesAmount} expiration", "[24192]You have 24hrs left of playing with +{0} extra lives. Go play now!", id,
             (now) =>
             {
                 if (ev.Config.NotificationsEnabled && ev.IsLifeEffectActive())
                 {
                     var fireTime = CalculateFireTimeBetween(ev.UnlockRange.End.AddHours(-24), 8, 21);
                     if (ev.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             },
         (msg) =>
         {
             return msg.Localize(ev.LivesAmount);
         }
         );
        }
        private static Notification CreateCascadeEventEndingSoonNotification(int id, CascadeEvent ev)
        {
            return new Notification("CascadeEvent expiration", "[26079]The richness is so close! Don't miss your chance!", id,
         (now) =>
         {
             if (ev.IsActive())
             {
                 var fireTime = CalculateFireTimeBetween(ev.Progress.UnlockRange.End.AddHours(-12), 8, 21);
                 if (ev.Progress.UnlockRange.IsEffectiveInclusive(fireTime))
                 {
                     return GetSecondsUntilFireTime(fireTime, now);
                 }
             }
             return -1;
         }
     );
        }

        private static Notification CreateTicketManiaEndingSoonNotification(int id, Match.BuildYourIsland.TicketMania.TicketMania ev)
        {
            return new Notification("TicketMania expiration", "[26882]Rush forward to claim more Bars! Gold Fever is about to end!", id,
         (now) =>
         {
             if (ev.IsActive())
             {
                 var fireTime = CalculateFireTimeBetween(ev.UnlockRange.End.AddHours(-12), 8, 21);
                 if (ev.UnlockRange.IsEffectiveInclusive(fireTime))
                 {
                     return GetSecondsUntilFireTime(fireTime, now);
                 }
             }
             return -1;
         }
     );
        }

        private static Notification CreateTeamTournamentIsActiveNotification(int id)
        {
            return new Notification("Team Tournament is active", "[27889]Team Tournament is here! Take a part in the greatest challenge!", id,
             (now) =>
             {
                 TournamentProgress tournamentProgress = The.EventManager.TeamTournament.Progress;
                 if (tournamentProgress.TournamentData != null)
                 {
                     if (tournamentProgress.TournamentData.UnlockRange.IsEffectiveInclusive(now) &&
                     tournamentProgress.State == State.ActiveNotRegistered &&
                     !tournamentProgress.TournamentData.EoCNotificationShown)
                     {
                         return GetSecondsUntilFireTime(CalculateFireTimeBetween(now.AddMinutes(10), 8, 21), now);
                     }
                 }
                 return -1;
             }
         );
        }


        private static Notification CreateTeamTournamentRegistrationNotification(int id)
        {
            return new Notification("Registrate in Team Tournament", "[27890]Hurry to be able to participate in the greatest challenge!", id,
             (now) =>
             {
                 TeamTournament tournament = The.EventManager.TeamTournament;
                 TournamentProgress tournamentProgress = tournament.Progress;
                 if (tournamentProgress.TournamentData != null && (tournamentProgress.State == State.ActiveNotRegistered))
                 {
                     var fireTime = CalculateFireTimeBetween(tournament.UnlockRange.End.AddHours(-10), 8, 21);
                     if (tournament.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
         );
        }

        private static Notification CreateTimeTrialActivatedReminderNotification(int id)
        {
            return new Notification("Time Trial activated reminder", "[28260]The container full of gifts is waiting for you! Complete the Time Trial to claim it!", id,
             (now) =>
             {
                 TimeTrialEvent evt = The.EventManager.TimeTrialEvent;
                 if (evt.IsActive())
                 {
                     DateTime fireTime = CalculateFireTimeBetween(TimeServer.GetTime().AddSeconds(evt.Config.FireLocalNotificationAfterTimeout), 8, 21);
                     var currentDate = TimeServer.GetTime().ToLocalTime().Date;
                     var fireTimeDate = fireTime.ToLocalTime().Date;
                     if (fireTimeDate.Equals(currentDate))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
         );
        }

        private static Notification CreateTimeTrialMayBeActivatedNotification(int id)
        {
            return new Notification("Time Trial may be activated", "[28261]Time Trial is here! Reach your awesome prize until time runs out!", id,
             (now) =>
             {
                 TimeTrialEvent evt = The.EventManager.TimeTrialEvent;
                 string reason;
                 if (evt.IsMetActivationConditions(out reason, true))
                 {
                     DateTime fireTime = CalculateFireTimeBetween(TimeServer.GetTime().AddSeconds(evt.Config.FireLocalNotificationAfterTimeout), 8, 21);
                     var currentDate = TimeServer.GetTime().ToLocalTime().Date;
                     var fireTimeDate = fireTime.ToLocalTime().Date;
                     if (fireTimeDate.Equals(currentDate))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
         );
        }

        private static Notification CreateTeamTournamentParticipationNotification(int id)
        {
            return new Notification("Participate in Team Tournament", "[27891]Hurry - Team Tournament is ending soon! Collect your final medals now!", id,
             (now) =>
             {
                 TeamTournament tournament = The.EventManager.TeamTournament;
                 TournamentProgress tournamentProgress = tournament.Progress;
                 if (tournamentProgress.TournamentData != null && (tournamentProgress.State == State.ActiveAndRegistered) && tournamentProgress.LocalPlayer.Score > 3)
                 {
                     var fireTime = CalculateFireTimeBetween(tournament.UnlockRange.End.AddHours(-10), 8, 21);
                     if (tournament.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }


        private static Notification CreateVIPAccountRepurchaseNotification(int id, VIPAccountEvent evt)
        {
            return new Notification("VIPAccount repurchase", "[27762]Your VIP account is ending. Do you want to prolong it?", id,
             (now) =>
             {
                 var endTime = evt.SpinTheWheelEvent.UnlockRange.End;
                 if (evt.SpinTheWheelEvent.IsActive() && now.Add(TimeSpan.FromDays(3)) < endTime)
                 {
                     return GetSecondsUntilFireTime(CalculateFireTimeBetween(endTime.Subtract(TimeSpan.FromSeconds(evt.Config.RepurchaseBeforeEventEndTimeSpan)), 8, 21), now);
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateVIPAccountRewardReminderNotification(int id, VIPAccountEvent evt)
        {
            return new Notification("VIPAccount reward reminder", "[27763]Don’t forget to collect your VIP rewards!", id,
             (now) =>
             {
                 if (evt.SpinTheWheelEvent.IsActive())
                 {
                     if (evt.SpinTheWheelEvent.IsReadyToSpin)
                     {
                         var nowLocal = DateTime.Now + TimeServer.CheatedTime;
                         var fireTime = nowLocal.Date.AddHours(20).ToUniversalTime();

                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateVIPAccountEndingNotification(int id, VIPAccountEvent evt)
        {
            return new Notification("VIPAccount ending", "[27764]You have 24 hrs remaining, get many gifts with a VIP account! Don't miss out!", id,
             (now) =>
             {
                 var iap = evt.IAPEvent.Progress;
                 if (!evt.SpinTheWheelEvent.IsActive() && evt.IAPEvent.IsActive())
                 {
                     return GetSecondsUntilFireTime(CalculateFireTimeBetween(iap.UnlockRange.End.AddHours(-24), 8, 21), now);
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateSpecialOfferStartSoonNotification(int id, SpecialOffer ev)
        {
            return new Notification("SpecialOffer activation", "[29402]We have a great offer for you. Don't miss the opportunity to get the maximum benefit! Play now!", id,
             (now) =>
             {
                 if (ev.IsEnabled() && !ev.IsActive() && !ev.IsPurchased && ev.UnlockRange.Begin > now)
                 {
                     var fireTime = CalculateFireTimeBetween(ev.UnlockRange.Begin, 8, 21);
                     if (ev.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateSpecialOfferEndingSoonNotification(int id, SpecialOffer ev)
        {
            int hours = (int)ev.Config.ExpirationThreshold.TotalHours;
            return new Notification("SpecialOffer expiration", "[29403]You have {0} hrs left of getting the maximum benefit of the offer. Don’t miss your chance!".Localize(hours), id,
             (now) =>
             {
                 if (ev.IsActive())
                 {
                     var fireTime = CalculateFireTimeBetween(ev.UnlockRange.End.AddHours(-hours), 8, 21);
                     if (ev.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateConversionOfferStartSoonNotification(int id, ConversionOffersEvent ev)
        {
            return new Notification("ConversionOffer activation", "[30050] We have a great offer for you. Don't miss the opportunity to get the maximum benefit! Play now!", id,
             (now) =>
             {
                 if (ev.IsEnabled() && The.Progress.TotalLevelsCompleted >= ev.Config.MinLevelsComplete)
                 {
                     var playerType = PlayerSegmentator.GetPlayerType();
                     TimeSpan timeToWait = TimeSpan.Zero;
                     bool timeFound = false;
                     if (ev.IsValidPlayerType(playerType))
                     {
                         timeToWait = TimeSpan.Zero;
                     }
                     else
                     {
                         var player1OfferTime = TimeSpan.MaxValue;
                         foreach (var type in ev.GetValidPlayerTypes())
                         {
                             if (PlayerSegmentator.TryCalculateTimeToBecome(type, out TimeSpan analyserWait))
                             {
                                 if (analyserWait < player1OfferTime)
                                 {
                                     player1OfferTime = analyserWait;
                                     timeFound = true;
                                 }
                             }
                         }
                         if (timeFound)
                         {
                             timeToWait = player1OfferTime;
                         }
                         else
                         {
                             return -1;
                         }
                     }
                     UnlockRange setRange = default;
                     if (ev.UnlockRange.Begin > now)
                     {
                         // event wasn't started yet
                         setRange = ev.UnlockRange;
                     }
                     else if (ev.LaunchPhaseIsAvailable())
                     {
                         // event was started
                         if (ev.Progress.CurrentConversionOfferSetType == ConversionOfferSetType.None)
                         {
                             // we are in the launch phase and didn't click to the event panel yet
                             // show notification as soon as player becomes elligible if that happens in the current event period
                             // if the time came after the event period - don't show the notification
                             if (timeFound)
                             {
                                 var firetime = CalculateFireTimeBetween(now + timeToWait, 8, 21);
                                 if (ev.UnlockRange.IsEffectiveInclusive(firetime))
                                 {
                                     return GetSecondsUntilFireTime(firetime, now);
                                 }
                             }
                             return -1;
                         }
                         else
                         {
                             // player already know about event, let's schedule a notification to show during the trial phase (before event period ending)
                             var currentSet = ev.CurrentSet.GetStageUnlockRange();
                             if (ev.TryGetNextSet(out var set))
                             {
                                 setRange = new UnlockRange()
                                 {
                                     Begin = currentSet.End + ev.CurrentSet.GetCooldown(),
                                     End = currentSet.End + ev.CurrentSet.GetCooldown() + set.GetDuration()
                                 };
                             }
                             else
                             {
                                 return -1;
                             }
                         }
                     }
                     else
                     {
                         // player is in the cooldown phase now or offer will be unavailable forever, no notification should be shown
                         return -1;
                     }
                     // special case - notification time came after event finish (it can happen with timeout or with player type switch)
                     if (setRange.End > ev.Config.UnlockRange.End)
                     {
                         return -1;
                     }

                     var minLevelComplete = TimeSpan.FromSeconds(Math.Max((now + timeToWait - setRange.Begin).TotalSeconds, 0));

                     var showTime = CalculateFireTimeBetween(setRange.Begin + minLevelComplete, 8, 21);
                     if (setRange.IsEffectiveInclusive(showTime))
                     {
                         return GetSecondsUntilFireTime(showTime, now);
                     }
                 }
                 return -1;
             }
         );
        }

        private static Notification CreateConversionOfferEndingSoonNotification(int id, ConversionOffersEvent ev)
        {
            return new Notification("ConversionOffer expiration", "[30051] A great offer is about to end! Don’t miss your chance of getting the maximum benefit of the offer!", id,
             (now) =>
             {
                 if (ev.IsActive())
                 {
                     var setUnlockRange = ev.CurrentSet.GetStageUnlockRange();
                     var hours = ev.Config.ExpirationThreshold.TotalHours;
                     var fireTime = CalculateFireTimeBetween(setUnlockRange.End.AddHours(-hours), 8, 21);
                     if (setUnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateSeasonalSpecialOfferStartSoonNotification(int id, SeasonalSpecialOffer ev)
        {
            return new Notification("SeasonalSpecialOffer activation", "[30309]Christmas sale! We have a great offer for you. Don't miss the opportunity to get the maximum benefit with the Christmas Island Item Set! Play now!", id,
             (now) =>
             {
                 if (ev.IsEnabled() && !ev.IsActiveByProgress() && ev.Config.UnlockRange.Begin > now)
                 {
                     var fireTime = CalculateFireTimeBetween(ev.Config.UnlockRange.Begin, 8, 21);
                     if (ev.Config.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateSeasonalSpecialOfferEndingSoonNotification(int id, SeasonalSpecialOffer ev)
        {
            int hours = (int)ev.Config.ExpirationThreshold.TotalHours;
            return new Notification("SeasonalSpecialOffer expiration", "[30310]Don’t miss your chance to get the maximum benefit from the offer! And get a set of Christmas items for the island!", id,
             (now) =>
             {
                 if (ev.IsActive())
                 {
                     var fireTime = CalculateFireTimeBetween(ev.UnlockRange.End.AddHours(-hours), 8, 21);
                     if (ev.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreateGummyOlympicsEndingNotification(int id)
        {
            return new Notification("GummyOlympics Ending", "[30928]Rush forward to earn Olympic medals! Event is about to end!", id,
             (now) =>
             {
                 var evt = The.EventManager.GummyOlympics;
                 var secondsLeftToEndingForNotification = evt.Config.EventEndingNotificationTimeout;
                 if (evt.IsActive())
                 {
                     var fireTime = CalculateFireTimeBetween(evt.UnlockRange.End.AddSeconds(-secondsLeftToEndingForNotification), 8, 21);
                     if (evt.UnlockRange.IsEffectiveInclusive(fireTime))
                     {
                         return GetSecondsUntilFireTime(fireTime, now);
                     }
                 }
                 return -1;
             }
             );
        }

        private static Notification CreatePurchasedPuzzleEndingNotification(int id)
        {
            return new Notification("Puzzle Ending", "[31843]Your Puzzle is about to end! Don’t miss a chance to solve it!", id,
             (now) =>
             {
                 if (!The.Config.UseNewPuzzleCollections)
                 {
                     return -1;
                 }
                 var timeSpanThresholdBeforeEnding = The.Config.PuzzleEndingNotificationThreshold;
                 foreach (var city in Toolbox.EnumerateAvailableCities().Where(city => city.IsPuzzleEventCity() && city.IsUnlocked() && !city.IsUnlockedByPromo())
                     .OrderBy(city => city.GetUnlockRemainingTime()))
                 {
                     var unlockEndsAt = now + city.GetUnlockRemainingTime();
                     var timeToFire = CalculateFireTimeBetween(unlockEndsAt - timeSpanThresholdBeforeEnding, 8, 21);
                     if (timeToFire < unlockEndsAt)
                     {
                         return GetSecondsUntilFireTime(timeToFire, now);
                     }
                 }
                 return -1;
             });
        }

        public static void Schedule()
        {
            Schedule(false, false);
        }

        public static void Schedule(bool speedup, bool wait = false, bool scheduleAll = false, bool showAllVoucherNotifications = true)
        {
            EnqueueWork(
                new Action(() =>
               {
                   if (Notifications == null)
                   {
                       return;
                   }
                   // We don't know for sure but sometime threading code can cause a wrong bundle to be active
                   AssetBundle.SetCurrent(Application.Bundle, false);
                   Logger.Write("[Notifications]: Schedule start");

                   speedupEnabled = speedup;
                   var isForcingCertainNotifications = ForcePresentNotifications.Count != 0;

                   Func<int, int> sec = (secs) => isForcingCertainNotifications || scheduleAll || (secs >= 0 && speedup) ? 60 : secs;
                   try
                   {
                       if (!(Application.Instance?.OnCreateFinished ?? false))
                       {
                           return;
                       }
                       var info = The.ApplicationData.NotificationsInfo;
                       info.SentNotifications.Clear();

                       var notifications = isForcingCertainNotifications ? ForcePresentNotifications : Notifications;

                       var now = TimeServer.GetTime();
                       var postingNotifications = new List<PostingNotification>();
                       foreach (var notification in notifications)
                       {
                           int seconds = sec(notification.GetSeconds(now));
                           if (scheduleAll || seconds >= 0)
                           {
                               postingNotifications.Add(new PostingNotification() { Id = notification.Id, Seconds = seconds, Msg = notification.GetMessage(now) });

                               NotificationData notificationData = new NotificationData() { Id = notification.Id, Time = DateTime.UtcNow.AddSeconds(seconds) };
                               info.SentNotifications.Add(notificationData);
                               info.PersistentSentNotifications[notificationData.Id] = notificationData;
                           }
                       }

                       for (int index = 0; index < postingNotifications.Count; index++)
                       {
                           PostingNotification postingNotification = postingNotifications[index];
                           PostNotification(index, postingNotification.Msg, postingNotification.Seconds, postingNotification.Id);
                       }
                       Logger.Write("[Notifications]: Schedule End");
                   }
                   catch (Exception e)
                   {
                       Crashlytics.RecordException(new FailedToScheduleNotificationsException(e));
                   }
                   finally
                   {
                       ForcePresentNotifications.Clear();
                   }
               }),
           wait);
        }

        private static void UpdateInfo()
        {
            EnqueueWork(
                new Action(() =>
               {
                   AssetBundle.SetCurrent(Application.Bundle, false);
                   Logger.Write("[Notifications]: Update info start");
                   var info = The.ApplicationData.NotificationsInfo;

                   List<int> expiredIds = new List<int>();
                   List<int> notExpiredIds = new List<int>();
                   var utcNow = DateTime.UtcNow;

                   foreach (var oldNotification in info.SentNotifications)
                   {
                       if (oldNotification.Id == EoCTournamentActiveNotificationId)
                       {
                           Lime.Application.InvokeOnNextUpdate(() =>
                           {
                               bool isChanged = false;

                               if (The.Progress.EoCTournamentProgress?.TournamentData != null)
                               {
                                   The.Progress.EoCTournamentProgress.TournamentData.EoCNotificationShown = true;
                                   isChanged = true;
                               }

                               if (The.Progress.TeamTournamentProgress?.TournamentData != null)
                               {
                                   The.Progress.TeamTournamentProgress.TournamentData.EoCNotificationShown = true;
                                   isChanged = true;
                               }

                               if (isChanged)
                               {
                                   The.ApplicationData.Save();
                               }
                           });
                       }

                       if (!info.NotificationExpireCount.TryGetValue(oldNotification.Id, out var expireCount))
                       {
                           expireCount = 0;
                           info.NotificationExpireCount.Add(oldNotification.Id, expireCount);
                       }
                       if ((utcNow - oldNotification.Time) > TimeSpan.FromSeconds(The.Config.NotificationExpireTime))
                       {
                           info.NotificationExpireCount[oldNotification.Id] = ++expireCount;
                           expiredIds.Add(oldNotification.Id);

                       }
                       else if ((utcNow - oldNotification.Time) > TimeSpan.Zero)
                       {
                           info.NotificationExpireCount[oldNotification.Id] = 0;
                           notExpiredIds.Add(oldNotification.Id);
                       }

                   }

                   if (expiredIds.Count > 0 || notExpiredIds.Count > 0)
                   {
                       Lime.Application.InvokeOnNextUpdate(() =>
                       {
                           DataTracking.StatGroup[] baseStats = new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats() };
                           foreach (var baseStat in baseStats)
                           {
                               baseStat.TryBuild();
                           }

                           ThreadPool.QueueUserWorkItem((state) =>
                           {
                               foreach (var id in expiredIds)
                               {
                                   List<DataTracking.StatGroup> statList = new List<DataTracking.StatGroup>(baseStats);
                                   statList.Add(new NotificationStats(id));
                                   DataTracking.FireEvent("app", "notifications", "app_activation", "expired", 1, statList.ToArray());
                               }

                               foreach (var id in notExpiredIds)
                               {
                                   List<DataTracking.StatGroup> statList = new List<DataTracking.StatGroup>(baseStats);
                                   statList.Add(new NotificationStats(id));
                                   DataTracking.FireEvent("app", "notifications", "app_activation", "not_expired", 0, statList.ToArray());
                               }
                           });
                       });
                   }

                   info.SentNotifications.Clear();
                   Logger.Write("[Notifications]: Update info end");
               }));
        }

        public static void FollowNotification(int id)
        {
            EnqueueWork(
                new Action(() =>
               {
                   AssetBundle.SetCurrent(Application.Bundle, false);
                   Logger.Write("[Notifications]: FollowNotification start");
                   The.ApplicationData.NotificationsInfo.NotificationExpireCount[id] = 0;
                   Lime.Application.InvokeOnMainThread(() =>
                    {
                        DataTracking.FireEvent("app", "notifications", "", "tapped", 1, new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(), new NotificationStats(id));
                    });
                   Logger.Write("[Notifications]: FollowNotification end");
               }));
        }

        public static void OnWindowActivated()
        {

            DropAreNotificationEnabledCache();
            CancelAll();
            UpdateInfo();
        }

        public static void CancelAll()
        {
            EnqueueWork(
            new Action(() =>
            {
                Logger.Write("[Notifications]: cancel all start");
                UIApplication.SharedApplication.CancelAllLocalNotifications();
                Logger.Write("[Notifications]: cancel all end");
            }),
            wait: false);
        }

        public static void Print(bool printAll = false)
        {
            Logger.Write(LogLevel.Debug, "===== Local Notifications: =====");
            DateTime now = TimeServer.GetTime();
            var info = The.ApplicationData.NotificationsInfo;
            List<NotificationData> notifications = info.SentNotifications;
            foreach (var notification in Notifications)
            {
                int seconds = notification.GetSeconds(now);
                if (printAll)
                {
                    Logger.Write(LogLevel.Debug, $"{notification.Id} - {notification.Name} - {notification.GetMessage(now)}");
                }
                else if (seconds > 0)
                {
                    NotificationData data = notifications.FirstOrDefault(n => n.Id == notification.Id);
                    if (data != null)
                    {
                        int oldSeconds = (int)(data.Time - now).TotalSeconds;
                        seconds = oldSeconds > 0 ? oldSeconds : seconds;
                    }
                    Logger.Write(LogLevel.Debug, $"{Toolbox.GetFormattedTime(new TimeSpan(0, 0, seconds))} - {notification.Id} - {notification.Name} - {notification.GetMessage(now)}");
                }
            }
            Logger.Write(LogLevel.Debug, "================================");
        }

        public static void PostNotification(int badgeNum, string message, int seconds, int id)
        {
            var userInfDictionary = new NSMutableDictionary();
            userInfDictionary.SetValueForKey(new NSString(id.ToString()), new NSString("notificaion_id"));
            var notification = new UILocalNotification()
            {
                FireDate = (NSDate)DateTime.Now.AddSeconds(seconds),
                TimeZone = NSTimeZone.LocalTimeZone,
                AlertBody = message,
                RepeatInterval = 0,
                ApplicationIconBadgeNumber = badgeNum,
                SoundName = "MovesToScoreJingle.caf",
                UserInfo = userInfDictionary
            };
            UIApplication.SharedApplication.ScheduleLocalNotification(notification);
        }

        private static object lockObjectForWorkQueue = new object();
        private static Queue<Action> workQueue = new Queue<Action>();
        private static bool processingQueue = false;

        internal static int GetLevelsCompletedBeforeFireTime(DateTime now, out DateTime fireTime)
        {
            fireTime = LocalNotifications.CalculateFireTimeBetween(now.AddHours(6), 8, 21);

            int levelsCompletedYesterday;
            if (fireTime.ToLocalTime().Day != now.ToLocalTime().Day)
            {
                levelsCompletedYesterday = The.Progress.LevelAttemptsStatistics.LevelsCompletedToday;
            }
            else
            {
                levelsCompletedYesterday = The.Progress.LevelAttemptsStatistics.LevelsCompletedYesterday;
            }
            return levelsCompletedYesterday;
        }
        [ProtoContract]
        public class NotificationData : ICloneable
        {
            [YuzuMember]
            [ProtoMember(1)]
            public int Id;
            [YuzuMember]
            [ProtoMember(2)]
            public DateTime Time;

            [GeneratedCode("DeepCloneGenerator", "0.0.1")]
            public NotificationData DeepClone()
            {
                return (NotificationData)this.MemberwiseClone();
            }

            [GeneratedCode("DeepCloneGenerator", "0.0.1")]
            object ICloneable.Clone()
            {
                return this.DeepClone();
            }
        }

        [ProtoContract]
        public class NotificationsInfo : ICloneable
        {
            [YuzuMember]
            [ProtoMember(1)]
            public List<NotificationData> SentNotifications = new List<NotificationData>();
            [YuzuMember]
            [ProtoMember(2)]
            public Dictionary<int, int> NotificationExpireCount = new Dictionary<int, int>();

            [YuzuMember]
            [ProtoMember(3)]
            public Dictionary<int, NotificationData> PersistentSentNotifications = new Dictionary<int, NotificationData>();

            [GeneratedCode("DeepCloneGenerator", "0.0.1")]
            public NotificationsInfo DeepClone()
            {
                var result = (NotificationsInfo)MemberwiseClone();
                if (SentNotifications != null)
                {
                    result.SentNotifications = new List<NotificationData>(SentNotifications.Count);
                    foreach (var item in SentNotifications)
                    {
                        result.SentNotifications.Add(((ICloneable)item)?.Clone() as NotificationData);
                    }
                }
                if (NotificationExpireCount != null)
                {
                    result.NotificationExpireCount = new Dictionary<int, int>(NotificationExpireCount.Count);
                    foreach (var item in NotificationExpireCount)
                    {
                        result.NotificationExpireCount.Add(item.Key, item.Value);
                    }
                }
                if (PersistentSentNotifications != null)
                {
                    result.PersistentSentNotifications = new Dictionary<int, NotificationData>(PersistentSentNotifications.Count);
                    foreach (var item in PersistentSentNotifications)
                    {
                        result.PersistentSentNotifications.Add(item.Key, ((ICloneable)item.Value)?.Clone() as NotificationData);
                    }
                }
                return result;
            }

            [GeneratedCode("DeepCloneGenerator", "0.0.1")]
            object ICloneable.Clone()
            {
                return this.DeepClone();
            }
        }

        public class Notification
        {
            private readonly string message;
            public readonly int Id;
            public readonly Func<DateTime, int> GetSeconds;
            private readonly Func<string, string> localize;
            private readonly Func<string, DateTime, string> localizeTimed;
            public readonly string Name;

            public Notification(string name, string message, int id, Func<DateTime, int> calcTimeToFire, Func<string, string> localize = null, Func<string, DateTime, string> localizeTimed = null)
            {
                this.message = message;
                this.Id = id;
                this.GetSeconds = calcTimeToFire;
                this.localize = localize;
                this.localizeTimed = localizeTimed;
                Name = name;
            }


            public string GetMessage(DateTime now)
            {
                if (localizeTimed != null)
                {
                    return localizeTimed(message, now);
                }

                if (localize != null)
                {
                    return localize(message);
                }

                return message.Localize();
            }
        }

        private class PostingNotification
        {
            public string Msg;
            public int Seconds;
            public int Id;
        }

        [SchemaDataGroup(typeof(Analytics.StatisticsSchema.Data.EventData.Notification))]
        private class NotificationStats : DataTracking.StatGroup
        {
            public Analytics.StatisticsSchema.Data.EventData.Notification Data = new Analytics.StatisticsSchema.Data.EventData.Notification();

            public NotificationStats(int id) : base("notification")
            {
                Data.Id = id;
            }

            public override bool HasValue => Data.HasValue();

            public override void ToString(StringBuilder sb, int indent)
            {
                Data.ToString(sb, indent);
            }

            public override NSDictionary ToNSDictionary()
            {
                return Data.ToNSDictionary();
            }
        }

        private class FailedToScheduleNotificationsException : Exception
        {
            public FailedToScheduleNotificationsException(Exception e) : base("Failed to schedule notifications", e) { }
        }
    }
}
