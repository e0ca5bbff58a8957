/*
 * Sets up the York city map: it places the start of the arrival spline, builds ten story
 * collectibles and exposes static arrays of twelve story-objective and twelve key-building
 * settings. CreateCollectibles builds the nested collectibles in story order. YorkRegent schedules
 * a coroutine to introduce its character. The other nine are tied to key-building indices 0, 1, 2,
 * 4, 5, 6, 8, 9 and 10. The nested classes supply only widget names, texture paths and text keys
 * through overrides. YorkRegent keeps a static flag that stays set once its character has been
 * introduced.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Derives from Map and overrides only collectible creation and the arrival spline set-up; no
    /// member shown here reads the two static arrays.
    /// </summary>
    public class York : Map
    {
        /// <summary>
        /// First collectible, bound to the Level1-Collectible widget. It is the only one derived
        /// from ExtendedCollectible, and it introduces its own character through a coroutine
        /// instead of a key-building index.
        /// </summary>
        private class YorkRegent : ExtendedCollectible
        {
            /// <summary>
            /// Static, so every YorkRegent instance in the process shares it; only the coroutine
            /// below writes it, and only ever with true, so once set it stays set.
            /// </summary>
            private static bool characterIntroduced;

            /// <summary>
            /// Level1 starts the widget sequence. The nested classes then step by 10 to Level111,
            /// skipping Level41 and Level81.
            /// </summary>
            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            /// <summary>
            /// The marker suffix runs 1 to 10 without gaps across the nested classes, matching the
            /// SOn icon suffix, even where the key-building index skips a value.
            /// </summary>
            public override string GetDialogMarkerName()
            {
                return "YorkCollectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                return "[18267]York: Chocolatier asks for Regent at level 1";
            }

            protected override string GetGoalString()
            {
                return "[18268]York: Collect all Regent";
            }

            /// <summary>
            /// The second base argument is true if the city already has any level entries or the
            /// static flag is set; for example, Levels.Count 0 with the flag still false passes
            /// false. The third argument is a fixed 0.
            /// </summary>
            public YorkRegent(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0)
            {
                // The introduction is scheduled only when the base constructor leaves the status
                // at Future; any other status adds no task.
                if (this.status == Status.Future)
                {
                    // Adds the method group to m.Root.Tasks, which runs the coroutine; the
                    // constructor returns without waiting for it.
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// Polls until its exit check passes, then introduces the character at most once per
            /// run of the coroutine.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                // The do-while yields 1.0f before the first check, so the coroutine suspends at
                // least once even when the exit conditions already hold.
                do
                {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // When m.closing is set, the coroutine ends without writing the flag or calling
                // IntroduceCharacter, so a later construction sees the flag unchanged.
                if (!m.closing)
                {
                    // Set before IntroduceCharacter runs, so the flag is already true even if that
                    // call does not complete.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Key-building index 0, widget Level11. The nine AfterBuildingCollectible classes differ
        /// only in their strings and this index. Each index id pairs with widget Level(10·id+11);
        /// for example, index 4 gives Level51.
        /// </summary>
        private class YorkBags : AfterBuildingCollectible
        {
            /// <summary>
            /// The only per-class value forwarded to the base constructor besides the owner.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[18269]York: Derby Goer asks for Bags at level 11";
            }

            protected override string GetGoalString()
            {
                return "[18270]York: Collect all Bags";
            }

            /// <summary>
            /// Passes only the owner and the key-building index; no introduction coroutine is
            /// scheduled here.
            /// </summary>
            public YorkBags(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 1, paired with widget Level21, marker suffix 3 and icon SO3.
        /// </summary>
        private class YorkHats : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[18271]York: Indie director asks for Hats at level 21";
            }

            protected override string GetGoalString()
            {
                return "[18272]York: Collect all Hats";
            }

            public YorkHats(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 2, paired with widget Level31, marker suffix 4 and icon SO4; the next
        /// class in this file uses index 4.
        /// </summary>
        private class YorkChocolateOranges : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[18273]York: Chocolatier asks for Chocolate oranges at level 31";
            }

            protected override string GetGoalString()
            {
                return "[18274]York: Collect all Chocolate oranges";
            }

            public YorkChocolateOranges(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 4, paired with widget Level51. No nested class uses index 3 or widget
        /// Level41, so from this class on the marker suffix, 5 here, is one more than the index.
        /// </summary>
        private class YorkShields : AfterBuildingCollectible
        {
            /// <summary>
            /// Following 10·id+11, the value 4 gives Level51, the widget named below.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                return "[18275]York: Historical reenactor asks for Shields at level 51";
            }

            protected override string GetGoalString()
            {
                return "[18276]York: Collect all Shields";
            }

            public YorkShields(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 5, paired with widget Level61, marker suffix 6 and icon SO6.
        /// </summary>
        private class YorkSportGlasses : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[18277]York: Jockey asks for Sport glasses at level 61";
            }

            protected override string GetGoalString()
            {
                return "[18278]York: Collect all Sport glasses";
            }

            public YorkSportGlasses(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 6, paired with widget Level71, marker suffix 7 and icon SO7.
        /// </summary>
        private class YorkUmbrellas : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible7";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO7";
            }

            protected override string GetInitialString()
            {
                return "[18279]York: Derby Goer asks for Umbrellas at level 71";
            }

            protected override string GetGoalString()
            {
                return "[18280]York: Collect all Umbrellas";
            }

            public YorkUmbrellas(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 8, paired with widget Level91. No nested class uses index 7 or widget
        /// Level81, so from this class on the marker suffix, 8 here, is two less than the index +
        /// 2, that is, equal to the index.
        /// </summary>
        private class YorkHorseSaddles : AfterBuildingCollectible
        {
            /// <summary>
            /// Following 10·id+11, the value 8 gives Level91, the widget named below.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible8";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO8";
            }

            protected override string GetInitialString()
            {
                return "[18281]York: Jockey asks for Horse saddles at level 91";
            }

            protected override string GetGoalString()
            {
                return "[18282]York: Collect all Horse saddles";
            }

            public YorkHorseSaddles(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 9, paired with widget Level101, marker suffix 9 and icon SO9.
        /// </summary>
        private class YorkDrinkingHorns : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible9";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO9";
            }

            protected override string GetInitialString()
            {
                return "[18283]York: Historical reenactor asks for Drinking horns at level 101";
            }

            protected override string GetGoalString()
            {
                return "[18284]York: Collect all Drinking horns";
            }

            public YorkDrinkingHorns(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 10, the highest used, paired with widget Level111, marker suffix 10
        /// and icon SO10.
        /// </summary>
        private class YorkTabletComputers : AfterBuildingCollectible
        {
            /// <summary>
            /// 10 is below the twelve-entry length of KbConfigs, so it falls inside that array's
            /// zero-based range of 0 to 11.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "YorkCollectible10";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/York/Data/StoryAni/SO10";
            }

            protected override string GetInitialString()
            {
                return "[18285]York: Indie director asks for Tablet computers at level 111";
            }

            protected override string GetGoalString()
            {
                return "[18286]York: Collect all Tablet computers";
            }

            public YorkTabletComputers(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Moves the start point to (-3, 0) and zeroes its tangent angle and weight, then zeroes
        /// the end point's tangent angle; the end point's position and tangent weight keep the
        /// values the caller gave them.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-3.0f, 0.0f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Builds one instance of each of the ten nested collectibles with this map as owner; none
        /// of the new objects is stored here.
        /// </summary>
        protected override void CreateCollectibles()
        {
            // Built first. Its constructor reads the static introduction flag and may add the
            // introduction coroutine to the task list.
            new YorkRegent(this);
            new YorkBags(this);
            new YorkHats(this);
            new YorkChocolateOranges(this);
            new YorkShields(this);
            new YorkSportGlasses(this);
            new YorkUmbrellas(this);
            new YorkHorseSaddles(this);
            new YorkDrinkingHorns(this);
            new YorkTabletComputers(this);
        }
        /// <summary>
        /// Twelve story-objective entries, two more than the collectibles built above. Entry n uses
        /// SOn in its text keys. Each GoalText holds a {0} slot that is filled by whatever code
        /// formats the text.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new SoConfig[]
        {
            new SoConfig
            {
                // Character ids repeat across entries. YorkHistoricalReenactor appears in entries
                // 1, 3 and 8, and YorkChocolatier in entries 7, 9 and 10, so a character id does
                // not identify a single entry.
                Title = "[18323]York SO1 Title",
                Description = "[18324]York SO1 Desc",
                Character = "YorkHistoricalReenactor",
                CardName = "[18325]York SO1 Card",
                CardImage = "4",
                GoalText = "[18326]York: Drop {0} SO1",
            },
            new SoConfig
            {
                Title = "[18327]York SO2 Title",
                Description = "[18328]York SO2 Desc",
                Character = "YorkIndieDirector",
                CardName = "[18329]York SO2 Card",
                CardImage = "15",
                GoalText = "[18330]York: Drop {0} SO2",
            },
            new SoConfig
            {
                Title = "[18331]York SO3 Title",
                Description = "[18332]York SO3 Desc",
                Character = "YorkHistoricalReenactor",
                CardName = "[18333]York SO3 Card",
                CardImage = "27",
                GoalText = "[18334]York: Drop {0} SO3",
            },
            new SoConfig
            {
                Title = "[18335]York SO4 Title",
                Description = "[18336]York SO4 Desc",
                Character = "YorkJockey",
                CardName = "[18337]York SO4 Card",
                CardImage = "32",
                GoalText = "[18338]York: Drop {0} SO4",
            },
            new SoConfig
            {
                Title = "[18339]York SO5 Title",
                Description = "[18340]York SO5 Desc",
                Character = "YorkDerbyGoer",
                CardName = "[18341]York SO5 Card",
                CardImage = "48",
                GoalText = "[18342]York: Drop {0} SO5",
            },
            new SoConfig
            {
                Title = "[18343]York SO6 Title",
                Description = "[18344]York SO6 Desc",
                Character = "YorkJockey",
                CardName = "[18345]York SO6 Card",
                CardImage = "53",
                GoalText = "[18346]York: Drop {0} SO6",
            },
            new SoConfig
            {
                Title = "[18347]York SO7 Title",
                Description = "[18348]York SO7 Desc",
                Character = "YorkChocolatier",
                CardName = "[18349]York SO7 Card",
                CardImage = "63",
                GoalText = "[18350]York: Drop {0} SO7",
            },
            new SoConfig
            {
                Title = "[18351]York SO8 Title",
                Description = "[18352]York SO8 Desc",
                Character = "YorkHistoricalReenactor",
                CardName = "[18353]York SO8 Card",
                CardImage = "78",
                GoalText = "[18354]York: Drop {0} SO8",
            },
            new SoConfig
            {
                Title = "[18355]York SO9 Title",
                Description = "[18356]York SO9 Desc",
                Character = "YorkChocolatier",
                CardName = "[18357]York SO9 Card",
                CardImage = "85",
                GoalText = "[18358]York: Drop {0} SO9",
            },
            new SoConfig
            {
                Title = "[18359]York SO10 Title",
                Description = "[18360]York SO10 Desc",
                Character = "YorkChocolatier",
                CardName = "[18361]York SO10 Card",
                CardImage = "98",
                GoalText = "[18362]York: Drop {0} SO10",
            },
            new SoConfig
            {
                Title = "[18363]York SO11 Title",
                Description = "[18364]York SO11 Desc",
                Character = "YorkIndieDirector",
                CardName = "[18365]York SO11 Card",
                CardImage = "104",
                GoalText = "[18366]York: Drop {0} SO11",
            },
            new SoConfig
            {
                Title = "[18367]York SO12 Title",
                Description = "[18368]York SO12 Desc",
                Character = "YorkDerbyGoer",
                CardName = "[18369]York SO12 Card",
                CardImage = "114",
                GoalText = "[18370]York: Drop {0} SO12",
            },
        };
        /// <summary>
        /// Twelve key-building entries with images KB_01 to KB_12, so the valid zero-based indices
        /// are 0 to 11. Every index used by the nested collectibles, up to 10, is within that
        /// range.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
        {
            new KeyBuildingConfig
            {
                // Each entry's HelperMessage and Description keys repeat the building name from
                // its Name key.
                Name = "[18287]York: The Grand York",
                Description = "[18288]York: The Grand York Description",
                HelperMessage = "[18289]York: You can't unlock new levels until you've built the The Grand York",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_01",
            },
            new KeyBuildingConfig
            {
                Name = "[18290]York: Lendal Bridge",
                Description = "[18291]York: Lendal Bridge Description",
                HelperMessage = "[18292]York: You can't unlock new levels until you've built the Lendal Bridge",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_02",
            },
            new KeyBuildingConfig
            {
                Name = "[18293]York: York railway station",
                Description = "[18294]York: York railway station Description",
                HelperMessage = "[18295]York: You can't unlock new levels until you've built the York railway station",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_03",
            },
            new KeyBuildingConfig
            {
                Name = "[18296]York: Yorkshire Museum",
                Description = "[18297]York: Yorkshire Museum Description",
                HelperMessage = "[18298]York: You can't unlock new levels until you've built the Yorkshire Museum",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_04",
            },
            new KeyBuildingConfig
            {
                Name = "[18299]York: York Central Library",
                Description = "[18300]York: York Central Library Description",
                HelperMessage = "[18301]York: You can't unlock new levels until you've built the York Central Library",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_05",
            },
            new KeyBuildingConfig
            {
                Name = "[18302]York: York Theatre Royal",
                Description = "[18303]York: York Theatre Royal Description",
                HelperMessage = "[18304]York: You can't unlock new levels until you've built the York Theatre Royal",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_06",
            },
            new KeyBuildingConfig
            {
                Name = "[18305]York: York Art Gallery",
                Description = "[18306]York: York Art Gallery Description",
                HelperMessage = "[18307]York: You can't unlock new levels until you've built the York Art Gallery",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_07",
            },
            new KeyBuildingConfig
            {
                Name = "[18308]York: Mansion House",
                Description = "[18309]York: Mansion House Description",
                HelperMessage = "[18310]York: You can't unlock new levels until you've built the Mansion House",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_08",
            },
            new KeyBuildingConfig
            {
                Name = "[18311]York: Clifford's Tower",
                Description = "[18312]York: Clifford's Tower Description",
                HelperMessage = "[18313]York: You can't unlock new levels until you've built the Clifford's Tower",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_09",
            },
            new KeyBuildingConfig
            {
                Name = "[18314]York: York Crown Court",
                Description = "[18315]York: York Crown Court Description",
                HelperMessage = "[18316]York: You can't unlock new levels until you've built the York Crown Court",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_10",
            },
            new KeyBuildingConfig
            {
                Name = "[18317]York: St William's College",
                Description = "[18318]York: St William's College Description",
                HelperMessage = "[18319]York: You can't unlock new levels until you've built the St William's College",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_11",
            },
            new KeyBuildingConfig
            {
                Name = "[18320]York: York Minster",
                Description = "[18321]York: York Minster Description",
                HelperMessage = "[18322]York: You can't unlock new levels until you've built the York Minster",
                Image = "Game/Levels/York/Data/KeyBuildings/KB_12",
            },
        };
    }
}
