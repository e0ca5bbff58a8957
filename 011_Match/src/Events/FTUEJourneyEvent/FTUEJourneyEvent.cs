using System;
using System.Collections.Generic;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using ProtoBuf;
using System.CodeDom.Compiler;
using Yuzu;
using RainbowDash;
using System.Linq;
using Match.LiveOpsLite;
using Match.ExtraLives;
using Match.ScreensAndDialogs.SceneElements;
using Match.Tournament;
using TravelMatch.Types.Components;
using TrialLifeLifter;

namespace Match.Events.FTUEJourneyEvent
{
    public class FTUEJourneyEndedEvent<T> : MapFlowEvent<T> where T : IMapInternals
    {
        private bool wasEventActive;
        public override bool ShowOnce => false;

        public FTUEJourneyEndedEvent()
        {
            wasEventActive = The.EventManager.FTUEJourneyEvent.IsActive();
        }

        public override IEnumerator<object> PlayEventTask(T map)
        {
            yield return The.EventManager.InitEvents();
            map.BadgeManager.TryShowBadges(false);
            wasEventActive = false;
        }

        public override bool ShouldShow(T map)
        {
            return wasEventActive && !The.EventManager.FTUEJourneyEvent.IsActive();
        }
    }

    [ProtoContract]
    public class FTUEJourneyEventProgress : ICloneable
    {
        [YuzuMember, ProtoMember(1)]
        public DateTime StartTime;

        [YuzuMember, ProtoMember(2)]
        public CascadeEventProgress CascadeEventProgress;

        [YuzuMember, ProtoMember(3)]
        public Bingo.BingoProgress BingoProgress;

        [YuzuMember, ProtoMember(4)]
        public TournamentProgress TournamentProgress;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public FTUEJourneyEventProgress DeepClone()
        {
            var copy = (FTUEJourneyEventProgress) MemberwiseClone();
            copy.CascadeEventProgress = CascadeEventProgress?.DeepClone();
            copy.BingoProgress = BingoProgress?.DeepClone();
            copy.TournamentProgress = TournamentProgress?.DeepClone();
            return copy;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }

    public class FTUEJourneyEventConfig
    {
        public bool Enabled
        {
            get => The.Config.FTUEJourneyEnabled;
            set => The.Config.FTUEJourneyEnabled = value;
        }

        public int ActivationLevel => 1;
    }

    public sealed class FTUEJourneyEvent : Event, IEventBlocker
    {
        public FTUEJourneyEventProgress Progress
        {
            get => The.Progress.FTUEJourneyEventProgress;
            private set => The.Progress.FTUEJourneyEventProgress = value;
        }

        public readonly FTUECascadeEvent CascadeEvent;
        public readonly FTUEBingo BingoEvent;
        public readonly FTUETournament Tournament;

        public FTUEJourneyEventConfig Config;

        public FTUEJourneyEvent()
        {
            CascadeEvent = new FTUECascadeEvent();
            BingoEvent = new FTUEBingo();
            Tournament = new FTUETournament();
            UnlockRange = new UnlockRange() {Begin = DateTime.MinValue, End = DateTime.MaxValue};

            Config = new FTUEJourneyEventConfig();
        }

        public IEnumerable<Event> EnumerateEvents()
        {
            yield return CascadeEvent;
            yield return Tournament;
            yield return BingoEvent;
        }
        
        public override bool ShouldBeInEventStats()
        {
            return false;
        }

        public override string DataTrackingName => "ftue_journey";

        public override UnlockRange UnlockRange { get; }

        public override IEnumerator<object> Init()
        {
            if (CheckActivationConditions(out _))
            {
                Progress = new FTUEJourneyEventProgress
                {
                    StartTime = TimeServer.GetTime(),
                };
                EnumerateEvents().UnblockEvents(this);
            }

            yield break;
        }

        public override bool IsActive()
        {
            return IsEnabled() && Progress != null && !IsCompleted();
        }
        
        public override bool IsCompleted()
        {
            if (Progress == null)
            {
                return false;
            }

            foreach (var @event in EnumerateEvents())
            {
                if (@event is IFTUEEvent ftueEvent && (@event.IsEnabled() && @event.IsActive() && !ftueEvent.IsEnded() || 
                                                       ftueEvent.IsFutureActivationPossible()))
                {
                    return false;
                }
            }

            return true;
        }
        
        public override bool IsEnabled()
        {
            return Config.Enabled;
        }

        bool CheckActivationConditions(out string failReason)
        {
            if (!Config.Enabled)
            {
                failReason = "FTUE Journey Event disabled in config";
                return false;
            }

            if (Progress != null)
            {
                failReason = "FTUE Journey Event has active or complited progress";
                return false;
            }

            if (The.Progress.TotalLevelsCompletedInFlow != Config.ActivationLevel)
            {
                failReason = $"For event activation, last level player must have completed should be {Config.ActivationLevel}";
                return false;
            }
            
            if (!EnumerateEvents().OfType<IFTUEEvent>().Any(@event => @event.IsFutureActivationPossible()))
            {
                failReason = "All FTUE events are unavailable for activation, check the configurations.";
                return false;
            }

            failReason = null;
            return true;
        }
        
        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            return false;
        }
        
        public override bool IsAssetsAvailable()
        {
            return true;
        }

        protected override void Disable() {}

        protected override void UndoDisabling() {}

        /// <summary>The journey lasts as long as the longest of its events.</summary>
        public override TimeSpan GetTimeLeft() => EnumerateEvents().Max(e => e.GetTimeLeft());

        protected override string GetEventPath() => "FTUEJourney";

        public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data) { }

        public override void AddCheatSection(Menu menu)
        {
            menu.Section("FTUE Journey Event")

                .CheckBox("Enabled", () => Config.Enabled, () => Config.Enabled = !Config.Enabled);
        }

        protected override void FillDebugOverlay(Action<string> writeLine)
        {
            writeLine($"Enable in config: {Config.Enabled}");
            writeLine($"Is complited: {IsCompleted()}");
            if (Progress != null)
            {
                writeLine($"Start time {Progress.StartTime}");
            }
            else
            {
                if (!CheckActivationConditions(out var failReason))
                {
                    writeLine("FTUE Journey event cannot be activated because:\n " + failReason);
                }
            }
        }

        public override string ToString()
        {
            return "FTUE Journey Event";
        }

        public void BlockEvents()
        {
            var eventsForBlocking =
                The.EventManager.Events.Except(EnumerateEvents()).Where(@event => SelectEventForBlockingPredicate(@event));
            if (IsActive())
            {
                eventsForBlocking.BlockEvents(this);
                EnumerateEvents().UnblockEvents(this);
            }
            else
            {
                eventsForBlocking.UnblockEvents(this);
                EnumerateEvents().BlockEvents(this);
            }
        }
        
        /// <summary>
        /// Предикат для выбора тех ивентов которые должны быть обработаны.
        /// </summary>
        bool SelectEventForBlockingPredicate(Event @event)
        {
            return @event != null && !ReferenceEquals(@event, this) && !(@event is ExtraLives.ExtraLives) &&
                   !(@event is LiveOpsLite.LiveOpsLite) && !(@event is TrialLifeLifter.TrialLifeLifter) &&
                   !(@event is Events.VIPAccount.VIPAccountEvent) && 
                   !(@event is ExclusiveBackpack) && !(@event is DecorativeEvents.DecorativeEvent) &&
                   !(@event is DecorativeEventsLite.DecorativeEventLite);
        }
    }
}
