/*
 * Runs the marathon event: a stretch of consecutive levels in one city, during which reaching
 * configured level counts earns rewards. UpdateMarathon records the run's city, start level, type
 * and start date in The.Progress. IsActive and IsActiveAt then gate the other members on that
 * saved state, the configured time window and the other events. Level results go through
 * OnLevelCompleted, which queues pending rewards, and HandleLevelWon, which animates medals and
 * flags on the map bullet; both turn a level into a target index through GetMarathonLevel and
 * GetMarathonTarget. Nested classes build the map badge, the promo popup and its dialog from the
 * same progress and config values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match
{
    /// <summary>
    /// As an IGlobalMapIconProvider it also supplies the icon drawn on the global map for the city
    /// where the run takes place.
    /// </summary>
    public class Marathon : Event, IGlobalMapIconProvider
    {
        /// <summary>
        /// Set by Disable and cleared by UndoDisabling. IsActive reads this flag on
        /// The.EventManager.Marathon and is false while it is set. UpdateMarathon treats the flag
        /// as a reason to start a run and then marks that run's end message as already shown.
        /// </summary>
        public bool DisabledForcefully;
        public bool IsMarathonRewardClaiming;

        public override UnlockRange UnlockRange
        {
            get { return The.Config.MarathonTimeRange; }
        }

        /// <summary>
        /// Counts from the server clock, not the device clock, to the end of the configured
        /// marathon window.
        /// </summary>
        public override TimeSpan GetTimeLeft()
        {
            return The.Config.MarathonTimeRange.TimeRemaining(TimeServer.GetTime());
        }

        /// <summary>
        /// The marathon DLC bundle must be both installed and attached; either one alone is not
        /// enough.
        /// </summary>
        public override bool IsAssetsAvailable()
        {
            return DLCBundles.Marathon.Installed && DLCBundles.Marathon.IsAttached();
        }

        public override bool IsEnabled()
        {
            return The.Config.MarathonEnabled;
        }

        public override bool IsCompleted()
        {
            return The.Progress.MarathonCompleted;
        }

        public override bool IsPlayerHasSeenEvent()
        {
            return The.Progress.MarathonBadgeProgress.Shown;
        }

        protected override string GetEventPath()
        {
            return "Marathon";
        }

        public override bool IsActive()
        {
            DateTime now = TimeServer.GetTime();
            // Every condition must hold. The two start-date checks require a run that began after
            // the window's Begin and before now, so a run saved during an earlier window does not
            // count. The marathon also yields to an active BuildingRush or TimeTrialEvent, and it
            // stops once progress marks it completed.
            return IsEnabled() &&
                !The.EventManager.Marathon.DisabledForcefully &&
                IsAssetsAvailable() &&
                The.Progress.MarathonStartDate < now &&
                The.Progress.MarathonStartDate > The.Config.MarathonTimeRange.Begin &&
                The.Config.MarathonTimeRange.IsEffective(now) &&
                The.Progress.TotalLevelsCompletedInFlow >= The.Config.MarathonShowLevel &&
                The.Progress.MarathonType == GetMarathonType() &&
                !The.Progress.MarathonCompleted &&
                !The.EventManager.BuildingRush.IsActive() &&
                !The.EventManager.TimeTrialEvent.IsActive() && !IsBlocked();
        }

        public bool IsActiveAt(City city)
        {
            // The city enum is cast to int because progress stores the run's city as an int.
            return IsActive() && The.Progress.MarathonCity == (int)city;
        }

        /// <summary>
        /// Convenience overload for callers that do not need to know whether the city had room for
        /// a full run.
        /// </summary>
        public void UpdateMarathon(City city, LevelsGroup levels, GameProgress progress)
        {
            bool tempBool;
            UpdateMarathon(city, levels, progress, out tempBool);
        }

        /// <summary>
        /// Starts a new run when one is due and otherwise changes nothing. It returns early while
        /// BuildingRush is available or when the configured targets are invalid. notEnoughLevels is
        /// true only when a start was due but too few levels remained in the city.
        /// </summary>
        public void UpdateMarathon(City city, LevelsGroup levels, GameProgress progress, out bool notEnoughLevels)
        {
            notEnoughLevels = false;
            if (The.EventManager.BuildingRush.IsAvailable(The.Progress, true))
                return;
            MarathonType type = GetMarathonType();
            // Targets must be positive and strictly increasing. For example 3, 7, 10 passes, while
            // 3, 3, 10 or 0, 7, 10 returns without starting. The Long type also checks Target4.
            if (type == MarathonType.Long)
            {
                if (The.Config.MarathonTarget1 <= 0 ||
                    The.Config.MarathonTarget2 <= 0 ||
                    The.Config.MarathonTarget3 <= 0 ||
                    The.Config.MarathonTarget4 <= 0)
                    return;
                if (The.Config.MarathonTarget1 >= The.Config.MarathonTarget2 ||
                    The.Config.MarathonTarget2 >= The.Config.MarathonTarget3 ||
                    The.Config.MarathonTarget3 >= The.Config.MarathonTarget4)
                    return;
            }
            else {
                if (The.Config.MarathonTarget1 <= 0 ||
                    The.Config.MarathonTarget2 <= 0 ||
                    The.Config.MarathonTarget3 <= 0)
                    return;
                if (The.Config.MarathonTarget1 >= The.Config.MarathonTarget2 ||
                    The.Config.MarathonTarget2 >= The.Config.MarathonTarget3)
                    return;
            }

            if (IsActiveAt(city) && The.Progress.MarathonEndMsgShown)
            {
                The.Progress.MarathonEndMsgShown = false;
            }
            var cityData = progress.GetCityData(city);
            var now = TimeServer.GetTime();
            // Because && binds tighter than ||, the four checks form one group, and
            // DisabledForcefully on its own also enters the block. A saved start date earlier than
            // the window's Begin means no run has started in this window yet, and once a run
            // starts its date is after Begin, so the check lets only one run start per window.
            if (city.IsUnlockedInFlow(progress) &&
                The.Config.MarathonTimeRange.IsEffective(now) &&
                progress.CalcTotalLevelsCompletedInFlow() >= The.Config.MarathonShowLevel &&
                progress.MarathonStartDate < The.Config.MarathonTimeRange.Begin
                || DisabledForcefully)
            {
                // The remaining levels must cover the whole run. For example, with 50 levels in
                // the group, an end target of 10 and 45 completed levels, 45 > 50 - 10 is true, so
                // the method reports not enough levels and returns.
                notEnoughLevels = cityData.Levels.Count > levels.Count - GetMarathonEndTarget(type);
                if (notEnoughLevels)
                {
                    return;
                }
                // The run starts at the number of recorded level stats, so the next level the
                // player plays becomes marathon level 0.
                int level = cityData.Levels.Count;
                progress.MarathonStartDate = now;
                progress.MarathonStartLevel = level;
                progress.MarathonType = type;
                progress.MarathonCity = (int) city;
                progress.MarathonBeginningHandled = false;
                progress.MarathonCompleted = false;
                progress.MarathonEndMsgShown = false;
                // Resetting the omission date to DateTime.MinValue clears an earlier "hide
                // reminder" choice made in MarathonPromoPopup.ShowTask.
                progress.CommonPopupsProgress.MarathonPopupProgress.OmissionDate = DateTime.MinValue;

                // A run started only because of the forced disable is marked as having already
                // shown its end message.
                if (DisabledForcefully)
                {
                    progress.MarathonEndMsgShown = true;
                }

                // The new run is saved at once rather than waiting for a later save.
                The.ApplicationData.Save();
            }
        }

        /// <summary>
        /// Returns the index of the target whose last level this is, or -1. With targets 3, 7, 10
        /// and a start level of 20: level 22 gives marathon level 2 = 3 - 1, so index 0; level 29
        /// gives 9 = 10 - 1, so index 2; level 30 gives -1 because GetMarathonLevel rejects it.
        /// </summary>
        public int GetMarathonTarget(City city, int level, MarathonType marathonType)
        {
            int[] m = GetMarathonTargets(marathonType);
            int marathonLevel = GetMarathonLevel(city, level, marathonType);
            if (marathonLevel >= 0)
            {
                for (int i = 0; i < m.Length; i++)
                {
                    if (marathonLevel == m[i] - 1)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public int GetMarathonLevel(City city, int level, MarathonType marathonType)
        {
            // Offsets the level by the run's start level. The result is -1 for another city, for a
            // level before the start, or for a level at or beyond the end target. For example,
            // with start 20 and end target 10, levels 20 to 29 map to 0 to 9.
            int marathonLevel = level - The.Progress.MarathonStartLevel;
            if ((int) city != The.Progress.MarathonCity ||
                marathonLevel < 0 ||
                marathonLevel >= GetMarathonEndTarget(marathonType))
            {
                marathonLevel = -1;
            }
            return marathonLevel;
        }


        protected override void Disable()
        {
            // Only raises the flag; IsActive and UpdateMarathon react to it on their next call.
            DisabledForcefully = true;
        }

        protected override void UndoDisabling()
        {
            // Only lowers the flag. Progress saved while the marathon was disabled is left as it
            // is.
            if (DisabledForcefully)
            {
                DisabledForcefully = false;
            }
        }

        protected override void FillDebugOverlay(Action<String> writeLine)
        {
            // The debug overlay shows only the configured time window.
            writeLine(String.Format("Time range: {0}", The.Config.MarathonTimeRange));
        }

        public override IEnumerator<object> Init()
        {
            // The marathon has no asynchronous setup, so the enumerator finishes at once.
            yield break;
        }

        public MarathonType GetMarathonType()
        {
            // The config stores the type as an int. A value outside the enum falls back to Default
            // instead of reaching the switch statements, which test only for Long.
            MarathonType type = (MarathonType)The.Config.MarathonType;
            if (Enum.IsDefined(typeof(MarathonType), type))
            {
                return type;
            }
            return MarathonType.Default;
        }

        public int GetMarathonEndTarget(MarathonType type)
        {
            // The end target is the last target: Target3 for every non-Long type and Target4 for
            // Long.
            return type != MarathonType.Long ? The.Config.MarathonTarget3 : The.Config.MarathonTarget4;
        }

        public int[] GetMarathonTargets(MarathonType type)
        {
            // A new array is built on each call, so callers may change it without affecting the
            // config.
            if (type != MarathonType.Long)
            {
                return new int[]
                {
                    The.Config.MarathonTarget1,
                    The.Config.MarathonTarget2,
                    The.Config.MarathonTarget3,
                };
            }
            return new int[]
            {
                The.Config.MarathonTarget1,
                The.Config.MarathonTarget2,
                The.Config.MarathonTarget3,
                The.Config.MarathonTarget4
            };
        }

        public List<ChestBonusConfig> GetMarathonReward(int index)
        {
            // Valid indices are 0 to 3, and any other index throws. Non-Long runs only use 0 to 2,
            // because GetMarathonTargetsCount returns 3 for them.
            switch (index)
            {
                case 0:
                    return The.Config.MarathonReward1;
                case 1:
                    return The.Config.MarathonReward2;
                case 2:
                    return The.Config.MarathonReward3;
                case 3:
                    return The.Config.MarathonReward4;
                default:
                    throw new NotImplementedException();
            }
        }

        public int GetMarathonTargetsCount(MarathonType type)
        {
            return type != MarathonType.Long ? 3 : 4;
        }

        public string GetMarathonMedalName(int target, MarathonType type)
        {
            // Index 0 and any unlisted index fall through to the default case. For example, a Long
            // run maps index 0 to RewardBag1, and any other run maps index 0 to Bronze.
            if (type == MarathonType.Long)
            {
                switch (target)
                {
                    case 1:
                        return "RewardBag2";
                    case 2:
                        return "RewardBag3";
                    case 3:
                        return "RewardBag4";
                    default:
                        return "RewardBag1";
                }
            }
            else
            {
                switch (target)
                {
                    case 1:
                        return "Silver";
                    case 2:
                        return "Golden";
                    default:
                        return "Bronze";
                }
            }
        }

        public string GetTitleForReawardInfo(int target, MarathonType type)
        {
            // Only Long runs have titles, with the same index mapping as the medal names; every
            // other type gets null.
            if (type == MarathonType.Long)
            {
                switch (target)
                {
                    case 1:
                        return "[16857]Title for reward info target 2";
                    case 2:
                        return "[16858]Title for reward info target 3";
                    case 3:
                        return "[16859]Title for reward info target 4";
                    default:
                        return "[16860]Title for reward info target 1";
                }
            }
            else
            {
                return null;
            }
        }

        public TravelMatch.Types.Sam.SamSkin GetSamSkin(MarathonType type)
        {
            return type != MarathonType.Long ? TravelMatch.Types.Sam.SamSkin.Marathon : TravelMatch.Types.Sam.SamSkin.YellowTow;
        }

        /// <summary>
        /// The share prompt is created only when the social manager has a Facebook id; otherwise
        /// the call does nothing. Long runs use their own message and picture.
        /// </summary>
        public void ShowMarathonShare(City city, MarathonType type)
        {
            string message;
            string picture;
            if (type == MarathonType.Long)
            {
                message = "[16861]I've completed long marathon in {0}".Localize(city.GetLocalizationName("P"));
                picture = "baggage_claim.png";
            }
            else
            {
                message = "[12011]I've completed marathon in {0}".Localize(city.GetLocalizationName("P"));
                picture = "Marathon.png";
            }
            string shareButton = "[37]Yeah!".Localize();
            var title = "[15022]Congratulations! Would you like to share with your friends on Facebook?";
            if (The.SocialManager.GetFacebookId() != null)
            {
                new MapHelperMessage(
                    title,
                    message,
                    picture,
                    shareButton,
                    city,
                    TravelMatch.Types.Sam.SamSkin.Map,
                    TravelMatch.Types.Sam.SamAnimation.Idle04,
                    SocialManager.LoginPlacement.MarathonEnded,
                    "marathon");
            }
        }

        public static void DisableForTesting()
        {
            // simulating event not available for testing.
            The.Config.MarathonTimeRange = new UnlockRange { Begin = DateTime.MinValue, End = DateTime.MinValue };
        }

        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            return false;
        }

        public override string DataTrackingName { get { return "marathon"; } }

        /// <summary>
        /// The event appears in stats only while it is active in the city stored in progress.
        /// </summary>
        public override bool ShouldBeInEventStats()
        {
            return IsActiveAt((City)The.Progress.MarathonCity);
        }

        public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
        {
            // Dates are written as yyyy-MM-dd, and time_left is the number of seconds from server
            // time to the window's End. end_level is the start level plus the end target, for
            // example 20 + 10 = 30.
            data.marathon = new Analytics.StatisticsSchema.Data.EventData.Event.Marathon
            {
                start = The.Progress.MarathonStartDate.ToString("yyyy-MM-dd"),
                end = The.Config.MarathonTimeRange.End.ToString("yyyy-MM-dd"),
                time_left = (float)(The.Config.MarathonTimeRange.End - TimeServer.GetTime()).TotalSeconds,
                city = ((City)The.Progress.MarathonCity).DataTrackingName(),
                start_level = The.Progress.MarathonStartLevel,
                end_level = The.Progress.MarathonStartLevel + The.EventManager.Marathon.GetMarathonEndTarget(The.Progress.MarathonType),
            };
        }

        /// <summary>
        /// Map badge for one city and marathon type. It shows and hides with IsActiveAt(city) and
        /// counts down to the end of the configured window.
        /// </summary>
        public class MarathonBadge : EventBadge<Marathon>
        {
            City city;
            MarathonType marathonType;
            private Action onDoubleTap;
            private IText timerText;

            protected override string ButtonPath { get { return "MarathonBtn"; } }
            /// <summary>
            /// The null-conditional operator yields null while progress is not loaded.
            /// </summary>
            protected override BadgeProgress BadgeProgress => The.Progress?.MarathonBadgeProgress;

            public MarathonBadge(MarathonType marathonType, City city, Marathon @event, Action onClick, Action onDoubleTap) : base(@event)
            {
                this.city = city;
                this.onClick = onClick;
                this.marathonType = marathonType;
                this.onDoubleTap = onDoubleTap;

                InitOnce = false;
            }
            protected override void InitInternal()
            {
                // The badge scene is loaded here, its current size is fixed as both its minimum
                // and maximum, and it starts hidden until Show or ShowImmediately is called.
                Root = Node.Load<Widget>("Shell/Events/Marathon/Badge");
                Root.MinMaxSize = Root.Size;
                Root.Visible = false;

                timerText = Root["TimeLeft"] as IText;

                var dtbc = Root.Components.Get<DoubleTapBadgeComponent>();
                dtbc.GetIsEnabled = IsDoubleTapEnabled;
                // The lambda reads the field when the tap happens, and the null check lets badges
                // built without a double-tap action ignore taps.
                dtbc.OnDoubleTap += () => onDoubleTap?.Invoke();
            }

            protected override void OnClick()
            {
                if (onClick != null)
                    onClick();
            }

            /// <summary>
            /// Runs before every show. It picks the LongMarathon or Marathon animation and sets
            /// long text to shrink instead of overflow; the title node is optional and is changed
            /// only when the scene has one.
            /// </summary>
            private void SetupType()
            {
                string animationName = (marathonType == MarathonType.Long ? "LongMarathon" : "Marathon");
                Root["MarathonType"].RunAnimation(animationName);
                timerText.OverflowMode = TextOverflowMode.Minify;
                Node titleNode;
                if (Root.TryFind<Node>("CityEventTitle", out titleNode))
                {
                    (titleNode as IText).OverflowMode = TextOverflowMode.Minify;
                    Root["TitleContainer"].RunAnimation(animationName);
                }
            }

            public override void Show()
            {
                SetupType();
                base.Show();
            }

            public override void ShowImmediately()
            {
                SetupType();
                base.ShowImmediately();
            }

            public override bool ShouldHide()
            {
                return !@event.IsActiveAt(city);
            }

            public override bool ShouldShow()
            {
                return @event.IsActiveAt(city);
            }

            public override void Update(float delta)
            {
                // A negative remaining time, for example -5 seconds after the window ends, is
                // clamped to 0 before formatting, so the timer never shows a negative value.
                long tl = (long)(GetTimeLeft()).TotalSeconds;
                if (tl <= 0)
                    tl = 0;
                timerText.Text = Toolbox.GetFormattedTime(tl);
            }

            public override TimeSpan GetTimeLeft()
            {
                return The.Config.MarathonTimeRange.TimeRemaining(TimeServer.GetTime());
            }

            /// <summary>
            /// A double tap counts only when a handler exists, the badge is shown and not hiding,
            /// and the city's assets are available.
            /// </summary>
            bool IsDoubleTapEnabled() => onDoubleTap != null && Shown && !IsHiding && city.IsAssetsAvailable();
        }

        /// <summary>
        /// Promo popup that can announce a marathon running in the current city or one about to
        /// begin in the next city; the choice is passed in as marathonInNextCity.
        /// </summary>
        public class MarathonPromoPopup : EventPopup<Marathon>
        {
            private bool marathonInNextCity;
            private Action<bool> onClose;
            public MarathonPromoPopup(bool marathonInNextCity, Action<bool> onClose, Marathon marathon) : base(marathon)
            {
                this.marathonInNextCity = marathonInNextCity;
                this.onClose = onClose;
            }

            public override PopupProgress GetPopupProgress() => The.Progress.CommonPopupsProgress.MarathonPopupProgress;

            /// <summary>
            /// Checks run in order: event assets, then the popup guardians in CheckGuardians, then
            /// the time window, the current city's bundle and whether the run is here.
            /// </summary>
            public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
            {
                if (!@event.IsAssetsAvailable())
                {
                    return false;
                }
                if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
                {
                    return false;
                }
                bool timeComparissonInvalid = !The.Config.MarathonTimeRange.IsEffective(TimeServer.GetTime());
                bool currentCityUnavailable = false;
                City city = The.Progress.GetCurrentCity();
                // A current city whose bundle exists but fails to attach blocks the popup; a city
                // with no bundle passes this check.
                if (city.GetBundle() != null && !city.GetBundle().Attach())
                {
                    currentCityUnavailable = true;
                }
                bool marathonIsNotActiveHere = !@event.IsActiveAt(city);
                // When marathonInNextCity is set, the popup may show even though no run is active
                // in the current city yet.
                if (timeComparissonInvalid || currentCityUnavailable || (marathonIsNotActiveHere && !marathonInNextCity))
                {
                    return false;
                }
                return true;
            }

            public override IEnumerator<Object> ShowTask()
            {
                // Waits until the dialog disappears. If the player ticked the hide box, the
                // current server time is stored as the omission date before the accepted flag is
                // passed to the caller.
                yield return new Marathon.PromoMarathon(
                    inNextCity: marathonInNextCity,
                    onClose: (accepted, hide) =>
                    {
                        if (hide) {
                            The.Progress.CommonPopupsProgress.MarathonPopupProgress.OmissionDate = TimeServer.GetTime();
                        }
                        onClose(accepted);
                    }).WaitForDisappear();
            }
        }

        /// <summary>
        /// Promo dialog built on the shared event-city layout, with its content widget swapped for
        /// the marathon content.
        /// </summary>
        public class PromoMarathon : Dialog
        {
            /// <summary>
            /// accepted is true for the OK button, and hideRemainder carries the state of the
            /// hide-reminder checkbox.
            /// </summary>
            public delegate void CloseHandler(bool accepted, bool hideRemainder);

            CloseHandler onClose;
            /// <summary>
            /// Set once Close runs, so a second button press or back press cannot invoke onClose
            /// again.
            /// </summary>
            bool closing;
            bool hideRemainder = false;

            public PromoMarathon(bool inNextCity, CloseHandler onClose) : base("Shell/PromoEventCity.Sam")
            {

                this.onClose = onClose;

                // The type is cast straight from the config value here, so the Default fallback in
                // GetMarathonType is not applied.
                MarathonType mType = (MarathonType)The.Config.MarathonType;
                bool isLong = mType == MarathonType.Long;

                // sam
                TravelMatch.Types.Sam.SamWidget samWiget;
                if (Root.TryFind<TravelMatch.Types.Sam.SamWidget>("Sam", out samWiget)) {
                    samWiget.Skin = The.EventManager.Marathon.GetSamSkin(mType);
                }

                Root["BtnClose"].Clicked = () => Close(false);
                Root["BtnOk"].Clicked = () => Close(true);

                // The placeholder content is disposed, and the marathon content from its own scene
                // is moved into its place. It keeps the placeholder's position and is inserted
                // before Dialog/Win to match that node's place among its siblings.
                Widget contentWdgt = Root["Content"];
                Widget contentHolder = Node.Load<Widget>("Shell/Events/Marathon/PromoEventCityContent");
                Vector2 contentPosition = contentWdgt.Position;
                contentWdgt.UnlinkAndDispose();
                contentWdgt = contentHolder["Content"];
                contentWdgt.Unlink();
                contentWdgt.InsertBefore(Root["Dialog/Win"]);
                contentWdgt.Position = contentPosition;

                Root["CityName"].Text = isLong ? "[16872] Long!" : "[11657]MarathonChallangeName";
                if (inNextCity)
                {
                    City currCity = The.Progress.GetCurrentCity();
                    City nextCity = currCity.GetNextAvailableFlowCity().Value;
                    // For the next-city text, the next available flow city fills {0} and the
                    // current city fills {1}.
                    Root["Text"].Text = isLong ? "[16870] Long marathon!" : "[13176]Marathon begins in {0}. Hurry up and complete {1} to take part in it!".Localize(nextCity.GetLocalizationName(false), currCity.GetLocalizationName(false));
                }

                string animationName = mType == MarathonType.Long ? "LongMarathon" : "Marathon" ;
                Widget area = Root[animationName];
                // Reward slots are named Reward01 onward inside the type's area. A slot is filled
                // only when its reward list is non-empty and the first entry generates a bonus.
                for (int i = 0; i < The.EventManager.Marathon.GetMarathonTargetsCount(mType); i++)
                {
                    List<ChestBonusConfig> b = The.EventManager.Marathon.GetMarathonReward(i);
                    if (b.Count > 0)
                    {
                        ChestBonus bonus = b[0].TryGenerateBonus(true);
                        if (bonus != null)
                        {
                            Match.RewardDialogs.RewardDialog.SetupRewardTemplate(area["Reward0" + (i + 1).ToString()], bonus);
                        }
                    }
                }

                // The Next variant of the animation is used when the run is still ahead in the
                // next city.
                contentWdgt.RunAnimation(inNextCity ? animationName + "Next" : animationName);

                Widget check = Root["HideReminderCheckGroup/Check"];
                // Clicks are ignored while closing or while the check animation is still running,
                // so the checkbox state cannot drift from what it shows.
                Root["HideReminderCheckGroup/BtnCheck"].Clicked = () =>
                {
                    if(closing || check.DefaultAnimation.IsRunning)
                    {
                        return;
                    }
                    hideRemainder = !hideRemainder;
                    check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
                };
                (Root["CityName"] as IText).OverflowMode = TextOverflowMode.Minify;
                (Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
                (Root["HideReminderCheckGroup/MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;
            }

            public void Close(bool accepted)
            {
                // onClose runs before closing is set and before the dialog closes, so the callback
                // sees the final checkbox state.
                if (closing)
                {
                    return;
                }
                if (onClose != null)
                {
                    onClose(accepted, hideRemainder);
                }
                closing = true;
                Close();
            }

            protected override bool HandleAndroidBackButton()
            {
                // The Android back button counts as declining, and returning true marks the press
                // as handled.
                Close(false);
                return true;
            }
        }

        /// <summary>
        /// Only a main level (subLevel below 0) with goldBunch equal to 1 can reach a target. A hit
        /// queues a pending reward generated from that target's list; for example index 1 draws
        /// from MarathonReward2.
        /// </summary>
        public void OnLevelCompleted(City city, int level, int subLevel, Match.ScreensAndDialogs.Map.Rewards rewards)
        {
            int target = IsActiveAt(city) &&
                subLevel < 0 && rewards.goldBunch == 1 ? GetMarathonTarget(city, level, The.Progress.MarathonType) : -1;
            if (target >= 0)
            {
                The.Progress.PendingMarathonRewards.Add(new MarathonReward
                {
                    MarathonTarget = target,
                    Rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(
                        ChestBonusExtensions.GenerateBonuses(GetMarathonReward(target)), false).ToArray()
                });
            }
        }

        public string GetMarathonFlagNameByLevel(City city, int level)
        {
            var type = The.Progress.MarathonType;
            // The run's start level is tested first, before the city and range checks in
            // GetMarathonLevel.
            if (level == The.Progress.MarathonStartLevel) {
                return "Start";
            }

            // For a non-Long run with targets 3, 7, 10: marathon levels 0 to 2 give Bronze, 3 to 6
            // give Silver, 7 and 8 give Gold, and level 9, the last one, gives Start. Long runs
            // use the same scheme with four bags, and their last level Target4 - 1 gives Start.
            int marathonLevel = GetMarathonLevel(city, level, type);
            if (marathonLevel < 0) {
                return null;
            }

            if (type == MarathonType.Long) {
                if (marathonLevel == The.Config.MarathonTarget4 - 1) {
                    return "Start";
                }
                if (0 <= marathonLevel && marathonLevel < The.Config.MarathonTarget1) {
                    return "RewardBag1";
                }
                if (The.Config.MarathonTarget1 <= marathonLevel && marathonLevel < The.Config.MarathonTarget2) {
                    return "RewardBag2";
                }
                if (The.Config.MarathonTarget2 <= marathonLevel && marathonLevel < The.Config.MarathonTarget3) {
                    return "RewardBag3";
                }
                return "RewardBag4";
            }

            if (marathonLevel == The.Config.MarathonTarget3 - 1) {
                return "Start";
            }
            if (0 <= marathonLevel && marathonLevel < The.Config.MarathonTarget1) {
                return "Bronze";
            }
            if (The.Config.MarathonTarget1 <= marathonLevel && marathonLevel < The.Config.MarathonTarget2) {
                return "Silver";
            }
            return "Gold";
        }

        public void HandleLevelWon(Widget bullet, City city, int level, int subLevel, int goldBunch)
        {
            if (!IsActiveAt(city))
                return;

            var type = GetMarathonType();
            // Only a main level with goldBunch equal to 1 is treated as finished. In any other
            // case marathonLevel and target stay at -1, so neither medals nor flags are animated.
            bool finallyRolledDie = subLevel < 0 && goldBunch == 1;
            int marathonLevel = finallyRolledDie ? GetMarathonLevel(city, level, type) : -1;
            int target = finallyRolledDie ? GetMarathonTarget(city, level, type) : -1;
            bool isLong = type == MarathonType.Long;
            Widget area = isLong ? bullet["LongMarathon"] : bullet["Marathon"];
            if (target >= 0)
            {
                string medalName = GetMarathonMedalName(target, type);

                Widget medalGroup = area["MedalGroup"];
                medalGroup["Medal"].RunAnimation(medalName);
                // Long bullets animate their medal sub-group, while other bullets animate the
                // whole medal group.
                if (isLong) {
                    medalGroup["MedalSubGroup"].RunAnimation("Idle");
                } else {
                    medalGroup.RunAnimation("Idle");
                }

            }

            // Flags are skipped when the config limits them to targets, and also on marathon level
            // 0, which the test marathonLevel > 0 excludes. Long runs animate only the flag group,
            // not a named flag.
            if ((The.Config.MarathonShowFlagsOnlyOnTargets != 1) &&
                marathonLevel > 0)
            {
                string flagName = GetMarathonFlagNameByLevel(city, level);
                Widget flagGroup = area["FlagGroup"];
                if (!isLong) {
                    flagGroup["Flag"].RunAnimation(flagName);
                }
                flagGroup.RunAnimation("Idle");
            }
        }

        /// <summary>
        /// Long runs get a placeholder text. With highlightIco set, an arrow points at the badge's
        /// MarathonType node, and its position is recomputed every frame, so it follows the badge
        /// if it moves.
        /// </summary>
        public TutorialInfo GetTutorialInfo(MarathonType type, bool highlightIco, MarathonBadge badge)
        {
            var isLong = type == MarathonType.Long;
            
            TutorialInfo info = new TutorialInfo()
            {
                Text = isLong ? "[16868] Long!" : "[11653]Test yourself on the distance! Complete all marathon stages while the challenge is live and receive great rewards!",
                CloseMode = TutorialCloseMode.TapAnywhere,
                ForcePlacement = TutorialPlacement.Bottom
            };

            if (highlightIco)
            {
                info.Highlight = TutorialHighlight.Arrow;
                info.Accent = TutorialAccent.Badge;
                info.CalcTargetPoint = () => badge.Root["MarathonType"].CalcPositionInSpaceOf(The.World);            
                info.CalcHighlightOffset = () => new Vector2(100, 0);
                info.CalcHighlightRotationAngle = () => 90;
                info.UpdateHighlightEveryFrame = true;
            }

            return info;
        }

        public bool ShouldShowGlobalMapIcon(CityInfo info)
        {
            return IsActiveAt(info.City);
        }

        public string GetGlobalMapIconName()
        {
            // Reads the type stored with the run in progress, not the current config value.
            return The.Progress.MarathonType != MarathonType.Long ? "Marathon" : "LongMarathon";
        }

        public Match.Tutorial.TutorialType GetMarathonBadgeTutorialType()
        {
            // Only Default and Long have badge tutorials; any other enum value throws.
            switch (GetMarathonType())
            {
                case MarathonType.Default:
                    return Match.Tutorial.TutorialType.MarathonBadge;
                case MarathonType.Long:
                    return Match.Tutorial.TutorialType.LongMarathonBadge;
                default:
                    throw new InvalidOperationException("Unknown Marathon type");
            }
        }

        public override void AddCheatSection(RainbowDash.Menu menu)
        {
            var section = menu.Section("Marathon");
            // An informational row: its action does nothing, and it returns false.
            section.Item("Enabling Marathon disables BuildingRush, Backpack and TimeTrial", () => { }, () => false);
            section.Item(The.Config.MarathonEnabled ? "Disable" : "Enable",
                () =>
                {
                    The.Config.MarathonEnabled = !The.Config.MarathonEnabled;
                });
            // Each preset sets all four targets and then calls ActivateMarathon, so the new
            // targets apply to a fresh run.
            section.Item(
                "Set 5 marathon",
                () =>
                {
                    The.Config.MarathonTarget1 = 2;
                    The.Config.MarathonTarget2 = 3;
                    The.Config.MarathonTarget3 = 4;
                    The.Config.MarathonTarget4 = 5;
                    ActivateMarathon();
                });
            section.Item(
                "Set 10 marathon",
                () =>
                {
                    The.Config.MarathonTarget1 = 3;
                    The.Config.MarathonTarget2 = 7;
                    The.Config.MarathonTarget3 = 10;
                    The.Config.MarathonTarget4 = 11;
                    ActivateMarathon();
                });
            section.Item(
                "Set 24 marathon",
                () =>
                {
                    The.Config.MarathonTarget1 = 3;
                    The.Config.MarathonTarget2 = 8;
                    The.Config.MarathonTarget3 = 15;
                    The.Config.MarathonTarget4 = 24;
                    ActivateMarathon();
                });
            section.Item(
                "Generate rewards",
                () =>
                {
                    The.Config.MarathonReward1 = Toolbox.CreateDebugReward();
                    The.Config.MarathonReward2 = Toolbox.CreateDebugReward();
                    The.Config.MarathonReward3 = Toolbox.CreateDebugReward();
                    The.Config.MarathonReward4 = Toolbox.CreateDebugReward();
                });
            var subsection = section.SubSection("Marathon type");
            // Each item captures its own copy of the enum value, so every menu item sets the type
            // it is labelled with.
            foreach (var v in Toolbox.GetEnumValues<MarathonType>())
            {
                MarathonType localType = v;
                subsection.Item(v.ToString(), () =>
                {
                    The.Config.MarathonType = (int)localType;
                });
            }
            section.Item(
                "Open marathon reward dialog",
                () =>
                {
                    // Opens the dialog for target index 2. If that reward list generates nothing,
                    // 300 coins are used instead, so the dialog never opens empty.
                    int target = 2;
                    var list = ChestBonusExtensions.GenerateBonuses(GetMarathonReward(target), false);
                    if (list.Count == 0)
                    {
                        list.Add(new ChestBonus
                        {
                            Amount = 300,
                            Type = ChestBonusType.Coins
                        });
                    }
                    new Match.RewardDialogs.New.MarathonRewardDialog(this, The.Progress.MarathonType, target, list, true);
                });
        }

        /// <summary>
        /// Cheat setup. It sets a window from now to one day later, unlocks the first city's
        /// levels, clears the BuildingRush window, turns off Backpack, ends any time trial, loads
        /// the city's levels with branches expanded, and then calls UpdateMarathon. Any saved start
        /// date is earlier than the new Begin, so a run can start.
        /// </summary>
        private void ActivateMarathon()
        {
            var city = The.Progress.GetCurrentCity();
            var now = TimeServer.GetTime();
            The.Config.MarathonTimeRange = new UnlockRange { Begin = now, End = now.AddDays(1) };
            UnlockPassport(city);
            The.Config.BuildingRushUnlockRange = new UnlockRange();
            The.Config.BackpackEnabled = false;
            if (The.EventManager.TimeTrialEvent.IsActive())
            {
                The.EventManager.TimeTrialEvent.EndEvent();
            }
            LevelsGroup levels = new LevelsGroup(city);
            levels.Load();
            var city_branches = city.GetBranches();
            if (city_branches.Count > 0)
            {
                levels.ExpandBranches(city_branches);
            }
            UpdateMarathon(city, levels, The.Progress);
            Match.Source.Utility.GlobalCheats.TryReopenDialog();
        }

        private void UnlockPassport(City city)
        {
            // Acts only on the city whose enum value is 0. It appends level stats with a rating of
            // 1 until that city data reports level 24 as completed.
            if(city == 0)
            {
                var data = The.Progress.GetCityData(city);
                while(data.IsLevelCompleted(24) == false)
                {
                    data.Levels.Add(new LevelStats { rating = 1, topScore = 0 });
                }
            }
        }
    }
}
