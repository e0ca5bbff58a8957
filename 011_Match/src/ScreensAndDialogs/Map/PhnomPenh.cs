/*
 * Sets up the Phnom Penh map by overriding hooks of its Map base class. It holds two static tables
 * of localized texts and asset paths: twelve key buildings and twelve story objects. It also
 * places the arrival spline's start point and builds ten nested collectible quests, each of which
 * supplies widget names, icon paths and text keys. The first quest, Flowers, derives from
 * ExtendedCollectible and schedules its own character introduction as a task. The other nine
 * derive from AfterBuildingCollectible and differ only in their strings and in the key-building id
 * they pass to the base constructor.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Map for Phnom Penh; everything else in the class is static config tables, two hook overrides
    /// and the nested collectible types those hooks construct.
    /// </summary>
    public class PhnomPenh : Map
    {
        /// <summary>
        /// Twelve key-building entries, ordered so that each Image path ends in KB_01 through KB_12
        /// in array order. Being static readonly, the array reference cannot be swapped, but its
        /// elements and their fields can still be changed at runtime, and every PhnomPenh instance
        /// shares them.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[] {
            new KeyBuildingConfig {
                // Each text keeps its bracketed numeric prefix exactly as written; Name,
                // Description and HelperMessage of one building use three consecutive numbers,
                // here 16090 to 16092.
                Name = "[16090]PhnomPenh: Independence Monument",
                Description = "[16091]PhnomPenh: Independence Monument Description",
                HelperMessage = "[16092]PhnomPenh: You can't unlock new levels until you've built the Independence Monument",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig {
                Name = "[16093]PhnomPenh: Silver Pagoda",
                Description = "[16094]PhnomPenh: Silver Pagoda Description",
                HelperMessage = "[16095]PhnomPenh: You can't unlock new levels until you've built the Silver Pagoda",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig {
                Name = "[16096]PhnomPenh: Royal Palace",
                Description = "[16097]PhnomPenh: Royal Palace Description",
                HelperMessage = "[16098]PhnomPenh: You can't unlock new levels until you've built the Royal Palace",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig {
                Name = "[16099]PhnomPenh: Wat Ounalom",
                Description = "[16100]PhnomPenh: Wat Ounalom Description",
                HelperMessage = "[16101]PhnomPenh: You can't unlock new levels until you've built the Wat Ounalom",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig {
                Name = "[16102]PhnomPenh: Wat Botum",
                Description = "[16103]PhnomPenh: Wat Botum Description",
                HelperMessage = "[16104]PhnomPenh: You can't unlock new levels until you've built the Wat Botum",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig {
                Name = "[16105]PhnomPenh: Central Market Phnom Penh",
                Description = "[16106]PhnomPenh: Central Market Phnom Penh Description",
                HelperMessage = "[16107]PhnomPenh: You can't unlock new levels until you've built the Central Market Phnom Penh",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig {
                Name = "[16108]PhnomPenh: Cambodia Post Office",
                Description = "[16109]PhnomPenh: Cambodia Post Office Description",
                HelperMessage = "[16110]PhnomPenh: You can't unlock new levels until you've built the Cambodia Post Office",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig {
                Name = "[16111]PhnomPenh: Wat Phnom",
                Description = "[16112]PhnomPenh: Wat Phnom Description",
                HelperMessage = "[16113]PhnomPenh: You can't unlock new levels until you've built the Wat Phnom",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_08"
            },
            new KeyBuildingConfig {
                Name = "[16114]PhnomPenh: Phnom Penh Tower",
                Description = "[16115]PhnomPenh: Phnom Penh Tower Description",
                HelperMessage = "[16116]PhnomPenh: You can't unlock new levels until you've built the Phnom Penh Tower",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_09"
            },
            new KeyBuildingConfig {
                Name = "[16117]PhnomPenh: Royal Railway Station",
                Description = "[16118]PhnomPenh: Royal Railway Station Description",
                HelperMessage = "[16119]PhnomPenh: You can't unlock new levels until you've built the Royal Railway Station",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_10"
            },
            new KeyBuildingConfig {
                Name = "[16120]PhnomPenh: National Library of Cambodia",
                Description = "[16121]PhnomPenh: National Library of Cambodia Description",
                HelperMessage = "[16122]PhnomPenh: You can't unlock new levels until you've built the National Library of Cambodia",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_11"
            },
            new KeyBuildingConfig {
                Name = "[16123]PhnomPenh: Phnom Baset",
                Description = "[16124]PhnomPenh: Phnom Baset Description",
                HelperMessage = "[16125]PhnomPenh: You can't unlock new levels until you've built the Phnom Baset",
                Image = "Game/Levels/PhnomPenh/Data/KeyBuildings/KB_12"
            }
        };

        /// <summary>
        /// Twelve story-object entries, SO1 to SO12 in array order, whose text numbers continue
        /// from 16126 right after the key-building table ends at 16125. Several characters repeat,
        /// for example PhnomPenhFortuneTeller is used by SO2, SO3 and SO7.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[] {
            new SoConfig
            {
                // GoalText carries a {0} placeholder, so whoever shows it must format it with a
                // value, for example a count turning "Drop {0} SO1" into "Drop 10 SO1". CardImage
                // is a string, not a number, and its values only ever increase through the table,
                // from "7" up to "118".
                Title = "[16126]PhnomPenh SO1 Title",
                Description = "[16127]PhnomPenh SO1 Desc",
                Character = "PhnomPenhDrummer",
                CardName = "[16128]PhnomPenh SO1 Card",
                CardImage = "7",
                GoalText = "[16129]PhnomPenh: Drop {0} SO1"
            },
            new SoConfig
            {
                Title = "[16130]PhnomPenh SO2 Title",
                Description = "[16131]PhnomPenh SO2 Desc",
                Character = "PhnomPenhFortuneTeller",
                CardName = "[16132]PhnomPenh SO2 Card",
                CardImage = "16",
                GoalText = "[16133]PhnomPenh: Drop {0} SO2"
            },
            new SoConfig
            {
                Title = "[16134]PhnomPenh SO3 Title",
                Description = "[16135]PhnomPenh SO3 Desc",
                Character = "PhnomPenhFortuneTeller",
                CardName = "[16136]PhnomPenh SO3 Card",
                CardImage = "25",
                GoalText = "[16137]PhnomPenh: Drop {0} SO3"
            },
            new SoConfig
            {
                Title = "[16138]PhnomPenh SO4 Title",
                Description = "[16139]PhnomPenh SO4 Desc",
                Character = "PhnomPenhSepakTakrawGirl",
                CardName = "[16140]PhnomPenh SO4 Card",
                CardImage = "33",
                GoalText = "[16141]PhnomPenh: Drop {0} SO4"
            },
            new SoConfig
            {
                Title = "[16142]PhnomPenh SO5 Title",
                Description = "[16143]PhnomPenh SO5 Desc",
                Character = "PhnomPenhApsara",
                CardName = "[16144]PhnomPenh SO5 Card",
                CardImage = "47",
                GoalText = "[16145]PhnomPenh: Drop {0} SO5"
            },
            new SoConfig
            {
                Title = "[16146]PhnomPenh SO6 Title",
                Description = "[16147]PhnomPenh SO6 Desc",
                Character = "PhnomPenhParrotSeller",
                CardName = "[16148]PhnomPenh SO6 Card",
                CardImage = "55",
                GoalText = "[16149]PhnomPenh: Drop {0} SO6"
            },
            new SoConfig
            {
                Title = "[16150]PhnomPenh SO7 Title",
                Description = "[16151]PhnomPenh SO7 Desc",
                Character = "PhnomPenhFortuneTeller",
                CardName = "[16152]PhnomPenh SO7 Card",
                CardImage = "62",
                GoalText = "[16153]PhnomPenh: Drop {0} SO7"
            },
            new SoConfig
            {
                Title = "[16154]PhnomPenh SO8 Title",
                Description = "[16155]PhnomPenh SO8 Desc",
                Character = "PhnomPenhApsara",
                CardName = "[16156]PhnomPenh SO8 Card",
                CardImage = "75",
                GoalText = "[16157]PhnomPenh: Drop {0} SO8"
            },
            new SoConfig
            {
                Title = "[16158]PhnomPenh SO9 Title",
                Description = "[16159]PhnomPenh SO9 Desc",
                Character = "PhnomPenhDrummer",
                CardName = "[16160]PhnomPenh SO9 Card",
                CardImage = "84",
                GoalText = "[16161]PhnomPenh: Drop {0} SO9"
            },
            new SoConfig
            {
                Title = "[16162]PhnomPenh SO10 Title",
                Description = "[16163]PhnomPenh SO10 Desc",
                Character = "PhnomPenhSepakTakrawGirl",
                CardName = "[16164]PhnomPenh SO10 Card",
                CardImage = "96",
                GoalText = "[16165]PhnomPenh: Drop {0} SO10"
            },
            new SoConfig
            {
                Title = "[16166]PhnomPenh SO11 Title",
                Description = "[16167]PhnomPenh SO11 Desc",
                Character = "PhnomPenhApsara",
                CardName = "[16168]PhnomPenh SO11 Card",
                CardImage = "105",
                GoalText = "[16169]PhnomPenh: Drop {0} SO11"
            },
            new SoConfig
            {
                Title = "[16170]PhnomPenh SO12 Title",
                Description = "[16171]PhnomPenh SO12 Desc",
                Character = "PhnomPenhDrummer",
                CardName = "[16172]PhnomPenh SO12 Card",
                CardImage = "118",
                GoalText = "[16173]PhnomPenh: Drop {0} SO12"
            }
        };


        /// <summary>
        /// Only the start point gets a position; the end point keeps whatever position it already
        /// has and only has its tangent angle reset.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            // Start point is placed at (5, 1) in the spline's own coordinates; Prague uses (4.8,
            // 1.3) for the same step.
            startPoint.Position = new Vector2(5f, 1f);
            startPoint.TangentAngle = 0f;
            // Zero angle and zero weight give the start point a flat tangent with no pull on the
            // curve.
            startPoint.TangentWeight = 0f;
            // Only the end point's angle is set here; its tangent weight is left as the caller
            // passed it.
            endPoint.TangentAngle = 0f;
        }

        /// <summary>
        /// Builds all ten quests in a fixed order and keeps none of the new objects in a local
        /// variable, passing this map to each constructor instead.
        /// </summary>
        protected override void CreateCollectibles()
        {
            // Flowers is the only ExtendedCollectible here; every later quest waits on a key
            // building instead of on the level count.
            new PhnomPenhFlowers(this);
            new PhnomPenhBalls(this);
            new PhnomPenhParrots(this);
            new PhnomPenhStrings(this);
            new PhnomPenhCloth(this);
            new PhnomPenhHats(this);
            new PhnomPenhFans(this);
            new PhnomPenhBracelets(this);
            new PhnomPenhCards(this);
            new PhnomPenhHairScrunchies(this);
        }

        /// <summary>
        /// First quest of the city. Its visibility depends on played levels or an earlier
        /// introduction, and when it is new it introduces its character once the map is idle.
        /// </summary>
        class PhnomPenhFlowers : ExtendedCollectible
        {
            /// <summary>
            /// Static, so it is shared by every PhnomPenhFlowers instance and stays true after one
            /// introduction even when the map and its collectibles are built again.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                // Widget names across these classes follow "Level{N}-Collectible", where N is the
                // level named in the quest's initial text (1 here).
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                // Marker and icon suffixes count quests in creation order: Collectible1 and SO1
                // for Flowers, up to Collectible10 and SO10 for HairScrunchies.
                return "PhnomPenhCollectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO1";
            }

            /// <summary>
            /// Initial and goal keys use consecutive numbers per quest, 16070 and 16071 here,
            /// rising by two for each later quest up to 16088 and 16089.
            /// </summary>
            protected override string GetInitialString() { return "[16070]PhnomPenh: Apsara asks for Flowers at level 1"; }
            protected override string GetGoalString() { return "[16071]PhnomPenh: Collect all Flowers"; }

            /// <summary>
            /// The bool handed to the base constructor is true once the city's Levels list has any
            /// entry or this type has already introduced its character. A fresh city with zero
            /// levels and no prior introduction passes false. The remaining arguments are 0, three
            /// nulls and an item count of 10.
            /// </summary>
            public PhnomPenhFlowers(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, itemsCount: 10)
            {
                // The task is only scheduled while status is CollectibleStatus.New, so a quest in
                // any other status never re-runs the introduction.
                if (status == CollectibleStatus.New)
                    m.Root.Tasks.Add(IntroduceTask);
            }

            /// <summary>
            /// Waits until the map is idle, then calls IntroduceCharacter at most once per run of
            /// this task.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                // The do-while yields 1f before its first check, so even when the conditions
                // already hold there is one yield before going on. It keeps waiting while
                // m.IsTopDialog() is false or m.Camera.CameraTargetWidget is not null.
                do yield return 1f;
                while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // If m.closing is set once the wait ends, the task exits without setting the flag,
                // so a later construction can still schedule the introduction.
                if (m.closing)
                    yield break;
                // The flag is set before IntroduceCharacter runs, so any PhnomPenhFlowers built
                // after this point passes true to its base constructor.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        /// <summary>
        /// Quest tied to the key building with id 0. In this city, each AfterBuildingCollectible's
        /// level in its initial text equals 10 × id + 11, for example id 0 gives level 11.
        /// </summary>
        class PhnomPenhBalls : AfterBuildingCollectible
        {
            /// <summary>
            /// Passed to the base constructor as the building this quest waits for; the ids used
            /// across the quests are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO2";
            }

            protected override string GetInitialString() { return "[16072]PhnomPenh: Sepak Takraw Player asks for Balls at level 11"; }
            protected override string GetGoalString() { return "[16073]PhnomPenh: Collect all Balls"; }

            /// <summary>
            /// Same item count of 10 as every other quest in this city.
            /// </summary>
            public PhnomPenhBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhParrots : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 1 maps to level 21 (10 × 1 + 11), matching "Level21-Collectible" and the initial
            /// text.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO3";
            }

            protected override string GetInitialString() { return "[16074]PhnomPenh: Parrot Seller asks for Parrots at level 21"; }
            protected override string GetGoalString() { return "[16075]PhnomPenh: Collect all Parrots"; }

            public PhnomPenhParrots(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhStrings : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 2 gives level 31, the widget "Level31-Collectible".
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO4";
            }

            protected override string GetInitialString() { return "[16076]PhnomPenh: Guy with Skor Chhaiyam asks for Strings at level 31"; }
            protected override string GetGoalString() { return "[16077]PhnomPenh: Collect all Strings"; }

            public PhnomPenhStrings(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhCloth : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 4 gives level 51; id 3 is not used by any quest in this city.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO5";
            }

            /// <summary>
            /// Uses the same character wording as the Strings quest, but with its own pair of text
            /// numbers.
            /// </summary>
            protected override string GetInitialString() { return "[16078]PhnomPenh: Guy with Skor Chhaiyam asks for Cloth at level 51"; }
            protected override string GetGoalString() { return "[16079]PhnomPenh: Collect all Cloth"; }

            public PhnomPenhCloth(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhHats : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 5 gives level 61.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO6";
            }

            protected override string GetInitialString() { return "[16080]PhnomPenh: Parrot Seller asks for Hats at level 61"; }
            protected override string GetGoalString() { return "[16081]PhnomPenh: Collect all Hats"; }

            public PhnomPenhHats(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhFans : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 6 gives level 71.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible7";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO7";
            }

            protected override string GetInitialString() { return "[16082]PhnomPenh: Fortune Teller asks for Fans at level 71"; }
            protected override string GetGoalString() { return "[16083]PhnomPenh: Collect all Fans"; }

            public PhnomPenhFans(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhBracelets : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 8 gives level 91; id 7 is not used by any quest here.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible8";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO8";
            }

            protected override string GetInitialString() { return "[16084]PhnomPenh: Apsara asks for Bracelets at level 91"; }
            protected override string GetGoalString() { return "[16085]PhnomPenh: Collect all Bracelets"; }

            public PhnomPenhBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhCards : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 9 gives level 101, the widget "Level101-Collectible".
            /// </summary>
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible9";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO9";
            }

            protected override string GetInitialString() { return "[16086]PhnomPenh: Fortune Teller asks for Cards at level 101"; }
            protected override string GetGoalString() { return "[16087]PhnomPenh: Collect all Cards"; }

            public PhnomPenhCards(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }

        class PhnomPenhHairScrunchies : AfterBuildingCollectible
        {
            /// <summary>
            /// Id 10 gives level 111, the last quest in creation order, with marker Collectible10
            /// and icon SO10.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "PhnomPenhCollectible10";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/PhnomPenh/Data/StoryAni/SO10";
            }

            protected override string GetInitialString() { return "[16088]PhnomPenh: Sepak Takraw Player asks for Hair scrunchies at level 111"; }
            protected override string GetGoalString() { return "[16089]PhnomPenh: Collect all Hair scrunchies"; }

            public PhnomPenhHairScrunchies(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
        }
    }
}
