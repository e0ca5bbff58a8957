/*
 * Sets up the Prague map by overriding the Map hooks for arrival spline setup and quest creation.
 * It defines ten nested collectible quests, each with a root widget name, a pair of localized text
 * keys and a reward given as a string parsed by Resources.Parse. As in the other city maps, only
 * the first quest, MidBooks, derives from ExtendedCollectible; it waits for an idle map before
 * introducing its character and remembers that in a static flag. The rest wait on key-building
 * ids. A nested Events class registers level-bound offers and spots through its CityEvents base.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Prague city map; its quests differ from other cities mainly in widget names and in parsed
    /// reward strings.
    /// </summary>
    public class Prague : Map
    {
        /// <summary>
        /// Places only the start point, at (4.8, 1.3), with a flat zero-weight tangent; the end
        /// point keeps its position and gets only a zero tangent angle.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(4.8f, 1.3f);
            startPoint.TangentAngle = 0f;
            startPoint.TangentWeight = 0f;
            endPoint.TangentAngle = 0f;
        }

        /// <summary>
        /// Constructs the ten quests in order, passing this map to each one and keeping none of the
        /// new objects here.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new PragueMidBooks(this);
            new PragueSpinnerRings(this);
            new PragueClappers(this);
            new PragueRulers(this);
            new PragueMaps(this);
            new PragueFlowers(this);
            new PraguePhotos(this);
            new PragueBlueprints(this);
            new PragueBoxesOfCandy(this);
            new PragueWoodenPieces(this);
        }

        /// <summary>
        /// First Prague quest. It passes true for the base bool once the city has any level entries
        /// or the character was already introduced, and schedules IntroduceTask only while its
        /// status is New.
        /// </summary>
        class PragueMidBooks : ExtendedCollectible
        {
            /// <summary>
            /// Static, shared across all PragueMidBooks instances, so an introduction is remembered
            /// after the map is built again.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                // Names here follow "Level{N}-{Character}{Item}", with N as the level in the
                // initial text, for example "Level01-MidBooks" for level 1.
                return "Level01-MidBooks";
            }

            protected override string GetInitialString() { return "[6353]Prague: Mid asks for Books at level 1"; }
            protected override string GetGoalString() { return "[6335]Prague: collect all books"; }

            protected override Resources GetRewardResources()
            {
                // The reward is returned as a freshly parsed Resources value each call; its string
                // uses the same format as the other quests' rewards, such as "80000D" or "15GG".
                return Resources.Parse("5GG");
            }

            public PragueMidBooks(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, itemsCount: 10)
            {
                if (status == CollectibleStatus.New)
                    m.Root.Tasks.Add(IntroduceTask);
            }

            private IEnumerator<object> IntroduceTask()
            {
                // Yields 1f at least once, then keeps waiting while m.IsTopDialog() is false or a
                // camera target widget is set.
                do yield return 1f;
                while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // Leaves the flag false if m.closing is set, so the introduction can be scheduled
                // again next time.
                if (m.closing)
                    yield break;
                // Setting the flag first means later constructions pass true to the base
                // constructor.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        class PragueSpinnerRings : AfterBuildingCollectible
        {
            /// <summary>
            /// Key-building id 0 maps to level 11; as in Phnom Penh, the level is 10 × id + 11 for
            /// every AfterBuildingCollectible here.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-YoungSpinnerRings";
            }

            protected override string GetInitialString() { return "[6352]Prague: Young asks for Spinner Rings at level 11"; }
            protected override string GetGoalString() { return "[6336]Prague: collect all spinner rings"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("80000D");
            }

            public PragueSpinnerRings(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueClappers : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 1 gives level 21.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-DirectorClappers";
            }

            /// <summary>
            /// The key text contains two spaces after "Prague:"; it must stay exactly as written to
            /// remain the same string.
            /// </summary>
            protected override string GetInitialString() { return "[6351]Prague:  Director asks for Clappers at level 21"; }
            protected override string GetGoalString() { return "[6337]Prague: collect all clappers"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("100000B");
            }

            public PragueClappers(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueRulers : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 2 gives level 31.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-ArchitectorRulers";
            }

            protected override string GetInitialString() { return "[6490]Prague: Architector asks for Rulers at level 31"; }
            protected override string GetGoalString() { return "[6338]Prague: collect all rulers"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("15GG");
            }

            public PragueRulers(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueMaps : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 4 gives level 51; no quest here uses id 3.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-MidMaps";
            }

            protected override string GetInitialString() { return "[6350]Prague: Mid asks for Maps at level 51"; }
            protected override string GetGoalString() { return "[6339]Prague: collect all maps"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("100000B");
            }

            public PragueMaps(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueFlowers : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 5 gives level 61.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-YoungFlowers";
            }

            protected override string GetInitialString() { return "[6349]Prague: Young asks for Flowers at level 61"; }
            protected override string GetGoalString() { return "[6340]Prague: collect all flowers"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("80000D");
            }

            public PragueFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PraguePhotos : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 6 gives level 71.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-DirectorPhotos";
            }

            protected override string GetInitialString() { return "[6348]Prague: Director asks for Photos at level 71"; }
            protected override string GetGoalString() { return "[6341]Prague: collect all photos"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("250C");
            }

            public PraguePhotos(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueBlueprints : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 8 gives level 91; id 7 is unused by the quests.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-ArchitectorBlueprints";
            }

            protected override string GetInitialString() { return "[6347]Prague: Architector asks for Blueprints at level 91"; }
            protected override string GetGoalString() { return "[6342]Prague: collect all blueprints"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("5GG");
            }

            public PragueBlueprints(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueBoxesOfCandy : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 9 gives level 101.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-YoungBoxesOfCandy";
            }

            protected override string GetInitialString() { return "[6346]Prague: Young asks for Boxes Of Candy at level 101"; }
            protected override string GetGoalString() { return "[6343]Prague: collect all boxes of candy"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("150000H");
            }

            public PragueBoxesOfCandy(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PragueWoodenPieces : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 10 gives level 111, the last quest in creation order.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-ArchitectorWoodenPieces";
            }

            /// <summary>
            /// The initial text says Wooden Parts while the goal text says wooden pieces; both are
            /// keys and must match their entries as written.
            /// </summary>
            protected override string GetInitialString() { return "[6345]Prague: Architector asks for Wooden Parts at level 111"; }
            protected override string GetGoalString() { return "[6344]Prague: collect all wooden pieces"; }

            protected override Resources GetRewardResources()
            {
                return Resources.Parse("4GG");
            }

            public PragueWoodenPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        /// <summary>
        /// Registers the fixed Prague events on top of the quest chain through the CityEvents base.
        /// </summary>
        public class Events : CityEvents
        {
            /// <summary>
            /// Adds two offers and two spots. Each call's first argument is the level number that
            /// also starts its widget name, for example 19 with "Level19-Offer".
            /// </summary>
            protected override void CreateGenericEvents()
            {
                // The last two arguments are resource strings in the same format as the quest
                // rewards; the third may list several comma-separated entries, as the level 92
                // offer does.
                AddOffer(19, "Level19-Offer", "150000B", "150C");
                AddOffer(92, "Level92-Offer", "150000H,150000D", "300C");
                // Spots also take a child cut-scene path under their own widget name, for example
                // "Level42-Spot/CutScene" inside "Level42-Spot".
                AddSpot(42, "Level42-Spot", "Level42-Spot/CutScene", "100000B,4GG");
                AddSpot(86, "Level86-Spot", "Level86-Spot/CutScene", "195000D,2GG");
            }
        }
    }
}
