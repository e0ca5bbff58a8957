/*
 * Lazily created singleton that owns every event instance. It exposes them both as typed fields
 * for direct access and in the Events list used for bulk work. Initialize builds that list in a
 * fixed order, registers debug overlays and runs MarbleEvent's Init synchronously. InitEvents is
 * then driven as a coroutine that initializes blocker events first, so they can block the others
 * before those start. The Actual* properties return the FTUE journey's copy of an event when that
 * copy is in play, and the standalone event otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Match.DecorativeEvents;
using Match.Events;

namespace Match
{
    public class EventManager
    {
        private static EventManager instance;
        public List<Event> Events;
        /// <summary>
        /// Holds one exclusive backpack per event city. It is filled in Initialize, and each
        /// backpack is also placed in Events.
        /// </summary>
        public Dictionary<City, ExclusiveBackpack> CityExclusiveBackpacks = new Dictionary<City, ExclusiveBackpack>();
        public Match.LiveOpsLite.LiveOpsLite LiveOpsLite;
        public MarbleEvent MarbleEvent;
        public DecorativeEvent DecorativeEvent;
        public Match.DecorativeEventsLite.DecorativeEventLite DecorativeEventLite;
        public Backpack Backpack;
        public BuildingRush BuildingRush;
        public Marathon Marathon;
        public Match.Tournament.Tournament Tournament;
        public Match.Tournament.EoCTournament EoCTournament;
        public Match.Tournament.TeamTournament TeamTournament;
        public TravelJar TravelJar;
        public TrialLifeLifter.TrialLifeLifter TrialLifeLifter;
        public Match.ExtraLives.ExtraLives ExtraLivesBoostEvent;
        public Match.ExtraLives.ExtraLives MegaExtraLivesBoostEvent;
        public Match.ExtraLives.ExtraLives MegaExtraLives6BoostEvent;
        public Match.Events.FTUEJourneyEvent.FTUEJourneyEvent FTUEJourneyEvent;
        public Bingo Bingo;
        public Match.Events.CascadeEvent CascadeEvent;
        public Match.BuildYourIsland.BuildYourIsland BuildYourIsland;
        public Match.Events.VIPAccount.VIPAccountEvent VIPAccount;
        public Match.CityResourceOfferPack.CityResourceOfferPack CityResourceOfferPack;
        public Match.Events.TimeTrialEvent TimeTrialEvent;
        public Match.Events.GummyOlympics.GummyOlympicsEvent GummyOlympics;
        public Match.Events.ConversionOffersEvent ConversionOffers;
        public MagicHat MagicHat;
        public Match.Events.TravelPass.TravelPassEvent TravelPass;
        /// <summary>
        /// Created with the manager itself rather than in Initialize, and never added to Events.
        /// </summary>
        public TutorialOld TutorialOld = new TutorialOld();

        public static EventManager Instance => instance ??= new EventManager();

        public void Initialize(IEnumerable<string> islandStatueIds)
        {
            // Events is rebuilt from scratch on each call, and the typed fields are reassigned to
            // the new instances.
            Events = new List<Event>();

            FTUEJourneyEvent = new Match.Events.FTUEJourneyEvent.FTUEJourneyEvent();
            Events.Add(FTUEJourneyEvent);
            // The journey's own sub-events are added to the list as well, so they get Init,
            // overlays and exit checks just like standalone events.
            Events.AddRange(FTUEJourneyEvent.EnumerateEvents());

            Bingo = new Bingo();
            Events.Add(Bingo);
            MarbleEvent = new MarbleEvent();
            Events.Add(MarbleEvent);
            DecorativeEvent = new DecorativeEvent();
            Events.Add(DecorativeEvent);
            DecorativeEventLite = new Match.DecorativeEventsLite.DecorativeEventLite();
            Events.Add(DecorativeEventLite);
            LiveOpsLite = new Match.LiveOpsLite.LiveOpsLite();
            Events.Add(LiveOpsLite);
            Backpack = new Backpack();
            Events.Add(Backpack);
            // Every City value that passes IsEventCity gets its own ExclusiveBackpack, stored in
            // both the dictionary and Events.
            foreach (var city in Toolbox.GetEnumValues<City>().Where(c => c.IsEventCity()))
            {
                var exclusiveBackpack = new ExclusiveBackpack(city);
                CityExclusiveBackpacks.Add(city, exclusiveBackpack);
                Events.Add(exclusiveBackpack);
            }
            BuildingRush = new BuildingRush();
            Events.Add(BuildingRush);
            Marathon = new Marathon();
            Events.Add(Marathon);
            Tournament = new Match.Tournament.Tournament();
            Events.Add(Tournament);
            EoCTournament = new Match.Tournament.EoCTournament();
            Events.Add(EoCTournament);
            TeamTournament = new Match.Tournament.TeamTournament();
            Events.Add(TeamTournament);

            CascadeEvent = new Match.Events.CascadeEvent();
            Events.Add(CascadeEvent);

            TravelJar = new TravelJar();
            Events.Add(TravelJar);
            TrialLifeLifter = new TrialLifeLifter.TrialLifeLifter();
            Events.Add(TrialLifeLifter);

            // The three extra-lives events share one class and differ only in the config object
            // they are given.
            ExtraLivesBoostEvent = new Match.ExtraLives.ExtraLives(new Match.ExtraLives.ConfigExtraLives());
            Events.Add(ExtraLivesBoostEvent);

            MegaExtraLivesBoostEvent = new Match.ExtraLives.ExtraLives(new Match.ExtraLives.ConfigMegaExtraLives());
            Events.Add(MegaExtraLivesBoostEvent);

            MegaExtraLives6BoostEvent = new Match.ExtraLives.ExtraLives(new Match.ExtraLives.ConfigMegaExtraLives6());
            Events.Add(MegaExtraLives6BoostEvent);

            BuildYourIsland = new Match.BuildYourIsland.BuildYourIsland(islandStatueIds);
            Events.Add(BuildYourIsland);
            VIPAccount = new Match.Events.VIPAccount.VIPAccountEvent();
            Events.Add(VIPAccount);

            CityResourceOfferPack = new Match.CityResourceOfferPack.CityResourceOfferPack();
            Events.Add(CityResourceOfferPack);

            TimeTrialEvent = new Match.Events.TimeTrialEvent();
            Events.Add(TimeTrialEvent);
            
            ConversionOffers = new Match.Events.ConversionOffersEvent();
            Events.Add(ConversionOffers);

            GummyOlympics = new Match.Events.GummyOlympics.GummyOlympicsEvent();
            Events.Add(GummyOlympics);
            MagicHat = new MagicHat();
            Events.Add(MagicHat);
            TravelPass = new Match.Events.TravelPass.TravelPassEvent();
            Events.Add(TravelPass);
            
            // Puzzle events have no typed field; they can be reached only through Events.
            foreach (var city in Toolbox.GetEnumValues<City>().Where(c => c.IsPuzzleEventCity()))
                Events.Add(new Match.Events.PuzzleEvent(city));

            foreach (var item in Events)
            {
                // Exclusive backpacks get no per-event overlay; the single
                // ExclusiveBackpackOverlay registered below covers all of them.
                if (!(item is ExclusiveBackpack))
                {
                    The.Application.DebugOverlayManager.AddOrReplaceOverlayMode(new Overlay.Modes.Event(item));
                }
            }

            The.Application.DebugOverlayManager.AddOrReplaceOverlayMode(new ExclusiveBackpackOverlay());

            // MarbleEvent's Init coroutine is pumped to completion here, and any values it yields
            // are ignored. InitEvents calls its Init again later, because MarbleEvent is in
            // Events.
            var task = MarbleEvent.Init();
            while (task.MoveNext()) ;
        }

        public IEnumerator<object> InitEvents()
        {
            // This is a lazy query, and the Except below evaluates it again against the same list.
            var blockers = Events.Where(@event => @event is IEventBlocker);
            foreach (var @event in blockers)
            {
                // Each blocker's Init is yielded to the caller's task runner, then BlockEvents is
                // called, so every blocker is set up before any non-blocker initializes.
                yield return @event.Init();
                (@event as IEventBlocker).BlockEvents();
            }

            var nonBlockers = Events.Except(blockers);
            foreach (var @event in nonBlockers)
            {
                yield return @event.Init();
            }
        }

        public bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            bool need = false;
            // All backpacks are left out of this loop. Only the one that GetSuitableBackpack picks
            // for the city is asked, below.
            foreach (var @event in Events.Except(CityExclusiveBackpacks.Values.Append(Backpack)))
            {
                // Uses |= instead of returning early, so every event's check is still called.
                need |= @event.NeedToShowExitConfirmation(city, level, subLevel, tier, turnMade);
            }

            need |= Backpack.GetSuitableBackpack(city).NeedToShowExitConfirmation(city, level, subLevel, tier, turnMade);

            return need;
        }


        public Match.BuildYourIsland.TicketMania.TicketMania TicketMania => BuildYourIsland.TicketMania;

        /// <summary>
        /// The journey's cascade event wins only while it is active.
        /// </summary>
        public Match.Events.CascadeEvent ActualCascadeEvent => FTUEJourneyEvent.CascadeEvent.IsActive() ? FTUEJourneyEvent.CascadeEvent : CascadeEvent;

        /// <summary>
        /// The journey's bingo wins while it is pre-active.
        /// </summary>
        public Bingo ActualBingo => FTUEJourneyEvent.BingoEvent.IsPreActive() ? FTUEJourneyEvent.BingoEvent : Bingo;

        /// <summary>
        /// The journey's tournament wins only when it is enabled and also either active or
        /// available.
        /// </summary>
        public Match.Tournament.Tournament ActualTournament => FTUEJourneyEvent.Tournament.IsEnabled() && (FTUEJourneyEvent.Tournament.IsActive() || FTUEJourneyEvent.Tournament.IsAvailable()) ? FTUEJourneyEvent.Tournament : Tournament;

        public IEnumerable<ExtraLives.ExtraLives> ExtraLives
        {
            get
            {
                // The null checks only matter before Initialize sets these fields. After that, all
                // three events are yielded in this order.
                if (ExtraLivesBoostEvent != null)
                    yield return ExtraLivesBoostEvent;
                if (MegaExtraLivesBoostEvent != null)
                    yield return MegaExtraLivesBoostEvent;
                if(MegaExtraLives6BoostEvent != null)
                    yield return MegaExtraLives6BoostEvent;
            }
        }

        public IEnumerable<ILevelAllowedItemsRangeOverrider> GetBoardOverriderEvents()
        {
            // ActualCascadeEvent is resolved when the sequence is enumerated, not when this method
            // is called.
            yield return ActualCascadeEvent;
            yield return MarbleEvent;
        }
    }
}
