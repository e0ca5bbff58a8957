/*
 * Holds one city map's static SoConfigs table, its key-building upgrade list, where the arrival
 * spline starts, and its ten collectible quests. SoConfigs is a public static table of twelve
 * entries, each pairing title, description and card-name strings with a character name and a card
 * image. CreateCollectibles builds one collectible gated by an intro task and nine gated by key
 * buildings. The intro flag is static, so it outlives a single map instance, while the other
 * members are per instance or constant.
 */
using System;
using System.Collections.Generic;
using Lime;
using Vox;

namespace Match.ScreensAndDialogs.Map
{
    public class Dubrovnik : Map
    {
        /// <summary>
        /// Entries appear in index order from SO1 to SO12. Characters repeat: "DubrovnikTourist"
        /// appears in four entries. CardImage values rise from "3" to "115". Because the field is
        /// static readonly, the array reference can't be replaced, but other code can still
        /// overwrite its elements.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[] {
            new SoConfig {
                Title = "[14306]Dubrovnik SO1 Title", Description = "[14307]Dubrovnik SO1 Desc",
                Character = "DubrovnikFerryManager",
                CardName = "[14308]Dubrovnik SO1 Card", CardImage = "3"
            },

            new SoConfig {
                Title = "[14309]Dubrovnik SO2 Title", Description = "[14310]Dubrovnik SO2 Desc",
                Character = "DubrovnikTourist",
                CardName = "[14311]Dubrovnik SO2 Card", CardImage = "12"
            },

            new SoConfig {
                Title = "[14312]Dubrovnik SO3 Title", Description = "[14313]Dubrovnik SO3 Desc",
                Character = "DubrovnikLovers",
                CardName = "[14314]Dubrovnik SO3 Card", CardImage = "26"
            },

            new SoConfig {
                Title = "[14315]Dubrovnik SO4 Title", Description = "[14316]Dubrovnik SO4 Desc",
                Character = "DubrovnikTraditionalDressedGirl",
                CardName = "[14317]Dubrovnik SO4 Card", CardImage = "35"
            },

            new SoConfig {
                Title = "[14318]Dubrovnik SO5 Title", Description = "[14319]Dubrovnik SO5 Desc",
                Character = "DubrovnikCruiseShipWorker",
                CardName = "[14320]Dubrovnik SO5 Card", CardImage = "48"
            },

            new SoConfig {
                Title = "[14321]Dubrovnik SO6 Title", Description = "[14322]Dubrovnik SO6 Desc",
                Character = "DubrovnikTourist",
                CardName = "[14323]Dubrovnik SO6 Card", CardImage = "53"
            },

            new SoConfig {
                Title = "[14324]Dubrovnik SO7 Title", Description = "[14325]Dubrovnik SO7 Desc",
                Character = "DubrovnikTraditionalDressedGirl",
                CardName = "[14326]Dubrovnik SO7 Card", CardImage = "69"
            },

            new SoConfig {
                Title = "[14327]Dubrovnik SO8 Title", Description = "[14328]Dubrovnik SO8 Desc",
                Character = "DubrovnikTourist",
                CardName = "[14329]Dubrovnik SO8 Card", CardImage = "73"
            },

            new SoConfig {
                Title = "[14330]Dubrovnik SO9 Title", Description = "[14331]Dubrovnik SO9 Desc",
                Character = "DubrovnikTraditionalDressedGirl",
                CardName = "[14332]Dubrovnik SO9 Card", CardImage = "82"
            },

            new SoConfig {
                Title = "[14333]Dubrovnik SO10 Title", Description = "[14334]Dubrovnik SO10 Desc",
                Character = "DubrovnikLovers",
                CardName = "[14335]Dubrovnik SO10 Card", CardImage = "93"
            },

            new SoConfig {
                Title = "[14336]Dubrovnik SO11 Title", Description = "[14337]Dubrovnik SO11 Desc",
                Character = "DubrovnikCruiseShipWorker",
                CardName = "[14338]Dubrovnik SO11 Card", CardImage = "105"
            },

            new SoConfig {
                Title = "[14339]Dubrovnik SO12 Title", Description = "[14340]Dubrovnik SO12 Desc",
                Character = "DubrovnikTourist",
                CardName = "[14341]Dubrovnik SO12 Card", CardImage = "115"
            }
        };

        /// <summary>
        /// Expression-bodied, so every read allocates a new two-element array. Callers therefore
        /// never share an instance, and nothing they do to one array reaches a later read. Each
        /// pair holds an upgrade name and a number, here 4 and 10.
        /// </summary>
        protected override Tuple<string, int>[] KBUpgrades => new[]{
            new Tuple<string, int>("Upgrade_1", 4),
            new Tuple<string, int>("Upgrade_2", 10)
        };

        /// <summary>
        /// The start sits at (5, -2) with a flat, zero-weight tangent. The end point keeps whatever
        /// position it already has and only has its tangent angle set to 0.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(5f, -2f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Creates ten collectibles in dialog-marker order 1 to 10. The key-building ids used are
        /// 0, 1, 2, 4, 5, 6, 8, 9 and 10, so buildings 3 and 7 open nothing. None of the instances
        /// are stored here.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new DubrovnikNamePins(this);
            new DubrovnikFreshRoses(this);
            new DubrovnikTickets(this);
            new DubrovnikBucketsOfTar(this);
            new DubrovnikOakPlanks(this);
            new DubrovnikMenus(this);
            new DubrovnikBalloons(this);
            new DubrovnikCoilsOfThinMarineRopes(this);
            new DubrovnikSleaves(this);
            new DubrovnikHats(this);
        }

        /// <summary>
        /// The only collectible not tied to a building. Its base receives true when cityData.Levels
        /// is non-empty or characterIntroduced is already set, plus 0.
        /// </summary>
        class DubrovnikNamePins : ExtendedCollectible
        {
            /// <summary>
            /// Shared by every DubrovnikNamePins instance for as long as the process runs. It is
            /// set only when the intro actually starts, never in the constructor.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible1";

            protected override string GetInitialString() => "[14286]Dubrovnik: Cruise Ship Worker asks for Name Pins at level 1";
            protected override string GetGoalString() => "[14287]Dubrovnik: Collect all Name Pins";

            /// <summary>
            /// Only a NotIntroduced status puts the intro task on the owner's task list; any other
            /// status skips it.
            /// </summary>
            public DubrovnikNamePins(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                if (status == BasicCollectible.Status.NotIntroduced) {
                    m.tasks.Add(IntroduceTask());
                }
            }

            /// <summary>
            /// Yields 1.0f before each check, so there is always at least one wait. It then loops
            /// until the map is the top dialog with no camera set. If the map began closing
            /// meanwhile, it skips the intro and leaves the flag false.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do {
                    yield return 1.0f;
                } while (!(m.IsTopDialog() && m.camera == null));
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Each building-gated collectible passes its const id to the base. Its widget name follows
        /// Level(10 × id + 11), so id 0 maps to Level11-Collectible.
        /// </summary>
        class DubrovnikFreshRoses : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible2";
            protected override string GetInitialString() => "[14288]Dubrovnik: Lovers asks for Fresh roses at level 11";
            protected override string GetGoalString() => "[14289]Dubrovnik: Collect all Fresh roses";

            public DubrovnikFreshRoses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 1 gives 10 × 1 + 11 = 21, so this collectible uses the Level21 widget and dialog
        /// marker 3.
        /// </summary>
        class DubrovnikTickets : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible3";
            protected override string GetInitialString() => "[14290]Dubrovnik: Cruise Ship Worker asks for Tickets at level 21";
            protected override string GetGoalString() => "[14291]Dubrovnik: Collect all Tickets";

            public DubrovnikTickets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 2 gives Level31. It is the last of the three consecutive ids that start the chain.
        /// </summary>
        class DubrovnikBucketsOfTar : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible4";
            protected override string GetInitialString() => "[14292]Dubrovnik: Ferry manager asks for Buckets of tar at level 31";
            protected override string GetGoalString() => "[14293]Dubrovnik: Collect all Buckets of tar";

            public DubrovnikBucketsOfTar(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// The id jumps from 2 to 4, so no collectible opens with building 3, and Level51 follows
        /// Level31 with no Level41 widget.
        /// </summary>
        class DubrovnikOakPlanks : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible5";
            protected override string GetInitialString() => "[14294]Dubrovnik: Ferry manager asks for Oak planks at level 51";
            protected override string GetGoalString() => "[14295]Dubrovnik: Collect all Oak planks";

            public DubrovnikOakPlanks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 5 gives 10 × 5 + 11 = 61, matching the Level61 widget name below.
        /// </summary>
        class DubrovnikMenus : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible6";
            protected override string GetInitialString() => "[14296]Dubrovnik: Cruise Ship Worker asks for Menus at level 61";
            protected override string GetGoalString() => "[14297]Dubrovnik: Collect all Menus";

            public DubrovnikMenus(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 6 gives Level71. The next collectible skips id 7.
        /// </summary>
        class DubrovnikBalloons : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible7";
            protected override string GetInitialString() => "[14298]Dubrovnik: Lovers asks for Balloons at level 71";
            protected override string GetGoalString() => "[14299]Dubrovnik: Collect all Balloons";

            public DubrovnikBalloons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 8 gives Level91. Building 7 is the second key building without a collectible.
        /// </summary>
        class DubrovnikCoilsOfThinMarineRopes : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible8";
            protected override string GetInitialString() => "[14300]Dubrovnik: Ferry manager asks for Coils of thin marine ropes at level 91";
            protected override string GetGoalString() => "[14301]Dubrovnik: Collect all Coils of thin marine ropes";

            public DubrovnikCoilsOfThinMarineRopes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 9 gives Level101, the first widget name here with three digits.
        /// </summary>
        class DubrovnikSleaves : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible9";
            protected override string GetInitialString() => "[14302]Dubrovnik: Girl in national suite asks for Sleaves at level 101";
            protected override string GetGoalString() => "[14303]Dubrovnik: Collect all Sleaves";

            public DubrovnikSleaves(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// The last collectible: id 10 gives Level111 and dialog marker 10.
        /// </summary>
        class DubrovnikHats : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
            public override string GetDialogMarkerName() => "DubrovnikCollectible10";
            protected override string GetInitialString() => "[14304]Dubrovnik: Girl in national suite asks for Hats at level 111";
            protected override string GetGoalString() => "[14305]Dubrovnik: Collect all Hats";

            public DubrovnikHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }
    }
}
