/*
 * Main right page of the puzzle-collections section. The constructor builds a clickable bar for
 * every Statistics child that carries a collection component. It then fills the left slot with the
 * active puzzle, else the earliest coming-soon puzzle, else a placeholder. The right slot gets an
 * unfinished non-active puzzle when one exists. Bars show completed/total counts and a badge, and
 * clicking the active or unfinished slot calls UpdateIndications so the badges refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Passport.Slots;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using TravelMatch.Types.Components;

namespace Match.Passport
{
    class PuzzleCollectionsMainRightPage : Page
    {
        private PassportSlot leftPuzzleSlot;
        private PassportSlot rightPuzzleSlot;
        /// <summary>
        /// Keyed by collection name and filled by SetupCollectionsList, which must run before
        /// UpdateIndications or GetTutorialTarget can find any bar.
        /// </summary>
        private readonly Dictionary<string, PuzzleCollectionWidget> collectionBars = new Dictionary<string, PuzzleCollectionWidget>();

        public PuzzleCollectionsMainRightPage(PassportController passport) : base(passport, $"PuzzleCollectionsMainRightPage")
        {
            Root.RunAnimation("Shown");
            SetupCollectionsList();
            SetupLeftPuzzleSlot();
            SetupRightPuzzleSlot();
            The.World.LayoutManager.Layout();
        }

        /// <summary>
        /// Returns the bar for the collection of the last completed puzzle event when one is
        /// recorded. Otherwise it returns the first bar whose completed count is below its total,
        /// or null when every bar is complete.
        /// </summary>
        public Widget GetTutorialTarget()
        {
            if (PuzzleEventCity.LastCompletedPuzzleEvent != null)
            {
                // A recorded event whose collection is unknown or has no bar yields null, without
                // falling back to the incomplete-bar search.
                string collection = PuzzleEventCollectionsConfig.GetCollectionForPuzzleEventName(PuzzleEventCity.LastCompletedPuzzleEvent);
                return collection != null && collectionBars.TryGetValue(collection, out var widget) ? widget.Root : null;
            }

            foreach (var collectionBar in collectionBars.Values)
            {
                if (collectionBar.CompletedPuzzlesInCollections < collectionBar.TotalPuzzlesInCollection)
                {
                    return collectionBar.Root;
                }
            }

            return null;
        }

        private void SetupLeftPuzzleSlot()
        {
            var piecePack = Root["InfoSlot"];

            // Priority is active puzzle, then coming-soon puzzle, then placeholder. Only the
            // placeholder case switches the coming-soon track on.
            if (GetActivePuzzle() is var activePuzzle and not null)
            {
                // Only the active slot is rooted under InfoSlot rather than PuzzleL.
                leftPuzzleSlot = new ActivePuzzleSlot
                (
                    passport: Passport,
                    root: piecePack["PuzzleL/Content"],
                    puzzle: activePuzzle,
                    onPuzzleClicked: UpdateIndications
                );
            }
            else if (GetComingSoonPuzzle() is var comingSoonPuzzle and not null)
            {
                leftPuzzleSlot = new ComingSoonPuzzleSlot(Root["PuzzleL"], Passport, comingSoonPuzzle);
            }
            else
            {
                piecePack.RunAnimation("On", "ComingSoonOn/Off");
                leftPuzzleSlot = new PuzzlePlaceholderSlot(Root["PuzzleL"], Passport);
            }
        }


        private void SetupRightPuzzleSlot()
        {
            var piecePack = Root["InfoSlot"];

            // Prefers the unfinished non-active puzzle with the most recorded levels. If none has
            // any levels, it picks at random from the group with the latest unlock start.
            var unfinishedPuzzle = GetTheMostCompletedPuzzleNotActive() ??
                                   GetLastScheduledNonActivePuzzle();

            // With no candidate, the unfinished-puzzle track is switched off and rightPuzzleSlot
            // stays null, which Dispose allows for.
            if (unfinishedPuzzle is { })
            {
                piecePack.RunAnimation("On", "UnfinishedPuzzleOn/Off");
                rightPuzzleSlot = new UnfinishedPuzzleSlot
                (
                    passport: Passport,
                    root: Root["PuzzleR"],
                    puzzle: unfinishedPuzzle,
                    onPuzzleClicked: UpdateIndications
                );
            }
            else
            {
                piecePack.RunAnimation("Off", "UnfinishedPuzzleOn/Off");
            }
        }

        /// <summary>
        /// Keeps the passport-available, unfinished, non-active puzzle with the largest
        /// CityData.Levels count. The strict comparison keeps the earlier puzzle on a tie. Because
        /// the running maximum starts at 0, a puzzle with no levels is never chosen. For example,
        /// counts 0, 3, 3, 5 pick the fourth puzzle, and counts all 0 return null.
        /// </summary>
        private static PuzzleInfo GetTheMostCompletedPuzzleNotActive()
        {
            PuzzleInfo theMostCompletedPuzzle = null;
            int completedLevelsCount = 0;

            foreach (var puzzle in PuzzleEventCollectionsConfig.GetPuzzles(The.Progress))
            {
                if (puzzle.IsAvailableInPassportCollection() && puzzle.IsUnfinishedNonActivePuzzle())
                {
                    int puzzleCompletedLevels = puzzle.CityData.Levels.Count;
                    if (completedLevelsCount < puzzleCompletedLevels)
                    {
                        theMostCompletedPuzzle = puzzle;
                        completedLevelsCount = puzzleCompletedLevels;
                    }
                }
            }

            return theMostCompletedPuzzle;
        }

        /// <summary>
        /// Groups the same candidates by UnlockRange.Begin and takes the group with the latest
        /// start, then returns a random member of it, or null when there are no candidates. For
        /// example, begins of 10, 20 and 20 pick one of the two puzzles starting at 20.
        /// </summary>
        private static PuzzleInfo GetLastScheduledNonActivePuzzle()
        {
            TimeServer.GetTime();
            var unfinishedPuzzlesFromLastScheduledPack = PuzzleEventCollectionsConfig.GetPuzzles(The.Progress)
                .Where(puzzle => puzzle.IsUnfinishedNonActivePuzzle() && puzzle.IsAvailableInPassportCollection())
                .GroupBy(puzzle => puzzle.Config.UnlockRange.Begin)
                .OrderByDescending(group => group.Key)
                .FirstOrDefault();

            return unfinishedPuzzlesFromLastScheduledPack == null ? null : Toolbox.Random(unfinishedPuzzlesFromLastScheduledPack.ToList());
        }

        private static PuzzleInfo GetActivePuzzle()
        {
            foreach (var puzzle in PuzzleEventCollectionsConfig.GetPuzzles(The.Progress))
            {
                if (puzzle.IsActivePuzzle() && puzzle.Config.Enable)
                {
                    return puzzle;
                }
            }

            return null;
        }

        /// <summary>
        /// Ordered by UnlockRange.Begin, so the enabled coming-soon puzzle with the earliest start
        /// wins.
        /// </summary>
        private static PuzzleInfo GetComingSoonPuzzle()
        {
            foreach (var puzzle in PuzzleEventCollectionsConfig.GetPuzzles(The.Progress).OrderBy(p => p.Config.UnlockRange.Begin))
            {
                if (puzzle.IsComingSoonPuzzle() && puzzle.Config.Enable)
                {
                    return puzzle;
                }
            }

            return null;
        }

        /// <summary>
        /// Only Statistics children carrying a PuzzleCollectionPassportComponent become bars, so
        /// the scene decides which collections appear.
        /// </summary>
        private void SetupCollectionsList()
        {
            foreach (var node in Root["Statistics"].Nodes)
            {
                if (node.Components.Get<PuzzleCollectionPassportComponent>() is { } component)
                {
                    string collectionName = component.CollectionName;

                    int totalPuzzlesInCollection = PuzzleEventCollectionsConfig.GetAvailablePuzzlesInCollection(collectionName)
                        .Count();

                    // Completed puzzles count only if they are also available in the passport
                    // collection.
                    int totalCompletedLevelsInCollection = PuzzleEventCollectionsConfig
                        .GetCompletedPuzzlesInCollection(collectionName)
                        .Count(puzzle => puzzle.IsAvailableInPassportCollection());

                    var collectionItem = new PuzzleCollectionWidget(
                        root: node.AsWidget,
                        collection: collectionName,
                        totalPuzzlesInCollection: totalPuzzlesInCollection,
                        totalCompletedPuzzlesInCollection: totalCompletedLevelsInCollection);

                    collectionItem.Clicked += OpenPuzzleCollection;

                    // A second node with the same collection name replaces the earlier dictionary
                    // entry.
                    collectionBars[collectionName] = collectionItem;
                }
            }

            UpdateIndications();
        }

        /// <summary>
        /// For each bar, counts the enabled puzzles in its collection that want an indication badge
        /// and passes that count to the bar. It is public and is also the slots' click callback.
        /// </summary>
        public void UpdateIndications()
        {
            foreach (var (collection, collectionBar) in collectionBars)
            {
                int indicationsCount = PuzzleEventCollectionsConfig.GetPuzzlesInCollection(collection)
                    .Where(data => data.Config.Enable && data.ShouldShowIndicationBadge())
                    .Count();

                collectionBar.SetIndication(indicationsCount);
            }
        }

        private void OpenPuzzleCollection(string collection)
        {
            Passport.Open(new OpenPuzzleCollectionStrategy(collection));
        }


        /// <summary>
        /// The constructor always sets leftPuzzleSlot, while rightPuzzleSlot may be null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            leftPuzzleSlot.Dispose();
            rightPuzzleSlot?.Dispose();

            foreach (var collectionBar in collectionBars.Values)
            {
                collectionBar.Clicked -= OpenPuzzleCollection;
                collectionBar.Dispose();
            }
        }

        /// <summary>
        /// Wraps one collection bar widget. It fills the localized completed/total status, raises
        /// its button click with the collection name, and shows or hides a counter badge.
        /// </summary>
        class PuzzleCollectionWidget : IDisposable
        {
            private readonly string collection;
            private readonly Button button;
            private readonly Widget counterGroup;
            public event Action<string> Clicked;

            public Widget Root { get; private init; }
            public int TotalPuzzlesInCollection { get; private init; }
            public int CompletedPuzzlesInCollections { get; private init; }

            public PuzzleCollectionWidget(Widget root, string collection, int totalPuzzlesInCollection, int totalCompletedPuzzlesInCollection)
            {
                Root = root;
                TotalPuzzlesInCollection = totalPuzzlesInCollection;
                CompletedPuzzlesInCollections = totalCompletedPuzzlesInCollection;
                this.collection = collection;

                Widget status = Root.Find<RichText>("CollectionStatus");
                // The status text is a localization template that takes completed, then total. For
                // example, 3 and 8.
                status.Text = status.Text.Localize(totalCompletedPuzzlesInCollection, totalPuzzlesInCollection);

                button = Root.TryFind<Button>("Button");
                button.Clicked += OnClick;

                counterGroup = Root["CounterGroupGroup"];
            }

            private void OnClick()
            {
                Clicked?.Invoke(collection);
            }

            public void Dispose()
            {
                button.Clicked -= OnClick;
            }

            /// <summary>
            /// A positive count sets the counter and shows the group. Zero or less hides the group
            /// and leaves the counter unchanged.
            /// </summary>
            public void SetIndication(int indicationsCount)
            {
                if (indicationsCount > 0)
                {
                    counterGroup["CounterGroup"].Components.Get<CounterComponent>().SetCount(indicationsCount);
                    counterGroup.RunAnimation("Shown");
                }
                else
                {
                    counterGroup.RunAnimation("Hidden");
                }
            }
        }
    }
}
