/*
 * Sets up an event city map: it places the start of the arrival spline, builds six story
 * collectibles and exposes static arrays of story-objective and key-building settings.
 * CreateCollectibles builds the nested collectibles in story order. The first one schedules a
 * coroutine to introduce its character. The other five are each tied to a key-building index from
 * 0 to 4. The nested classes supply only widget names, texture paths and text keys through
 * overrides, so their behaviour comes from the base classes.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Overrides only the arrival spline set-up and collectible creation from EventCityMap; no
    /// member shown here reads the two static arrays at the bottom.
    /// </summary>
    public class SantaWorkshop2019_ : EventCityMap
    {
        /// <summary>
        /// Moves the start point to (0, 6.5) and zeroes its tangent angle and weight, then zeroes
        /// the end point's tangent angle; the end point's position and tangent weight keep whatever
        /// values the caller gave them.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(0.0f, 6.5f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// First collectible, bound to the Level1-Collectible widget. It is the only one derived
        /// from ExtendedCollectible, and it drives its own introduction through a coroutine instead
        /// of a key-building index.
        /// </summary>
        private class SantaWorkshop2019_CoverSlut : ExtendedCollectible
        {
            /// <summary>
            /// Static, so every instance of this class shares it for the life of the process; the
            /// shown code only ever sets it to true, so once set it stays set even when the map is
            /// built again.
            /// </summary>
            private static bool characterIntroduced;
            
            /// <summary>
            /// The Level1 here and the level in the initial text key follow the step of 10 used by
            /// all six collectibles: 1, 11, 21, 31, 41, 51.
            /// </summary>
            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            /// <summary>
            /// The suffix 1 here matches SO1 in the icon path; the six nested classes keep marker
            /// suffix n and icon suffix SOn in step.
            /// </summary>
            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                 return "[12583]SantaWorkshop2019_: Mrs. Santa asks for cover-slut at level 1";
            }

            protected override string GetGoalString()
            {
                             return "[12584]SantaWorkshop2019_: Collect all cover-slut";
            }

            /// <summary>
            /// The second base argument is true if the city already has any level entries or the
            /// static flag is set; a city with Levels.Count 0 whose character has not yet been
            /// introduced passes false. The third argument is a fixed 0.
            /// </summary>
            public SantaWorkshop2019_CoverSlut(Map owner) : base(
                owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced,
                0)
            {
                // The coroutine is scheduled only when the base constructor has left the status at
                // Future; for any other status, nothing in this class reaches IntroduceCharacter.
                if (this.status == Status.Future)
                {
                    // The method group is handed to m.Root.Tasks, which runs the coroutine; the
                    // constructor does not iterate it.
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// Waits until its exit check passes, then introduces the character at most once per
            /// run of the coroutine.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                // The do-while makes the coroutine yield at least once, even if the exit
                // conditions already hold when it starts.
                do
                {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
                // If m.closing is set when the wait ends, the coroutine finishes without touching
                // the flag, so a later construction passes the same second argument as this one
                // did.
                if (!m.closing)
                {
                    // The flag is set before IntroduceCharacter is called, so it is already true
                    // if that call throws or does not finish.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Key-building index 0, widget Level11. The five AfterBuildingCollectible classes differ
        /// only in their strings and this index. Each index id pairs with widget Level(10·id+11);
        /// for example, index 2 gives Level31.
        /// </summary>
        private class SantaWorkshop2019_Letters : AfterBuildingCollectible
        {
            /// <summary>
            /// This is the only per-class value passed to the base constructor apart from the
            /// owner.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[12585]SantaWorkshop2019_: Girl Elf asks for letters at level 11";
            }

            protected override string GetGoalString()
            {
                                return "[12586]SantaWorkshop2019_: Collect all letters";
            }

            /// <summary>
            /// Passes only the owner and the key-building index; unlike the first collectible, it
            /// schedules no introduction task.
            /// </summary>
            public SantaWorkshop2019_Letters(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 1, paired with widget Level21, marker suffix 3 and icon SO3.
        /// </summary>
        private class SantaWorkshop2019_CandyCanes : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[12587]SantaWorkshop2019_: Elf asks for candy canes at level 21";
            }

            protected override string GetGoalString()
            {
                                return "[12588]SantaWorkshop2019_: Collect all candy canes";
            }

            public SantaWorkshop2019_CandyCanes(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 2, paired with widget Level31, marker suffix 4 and icon SO4.
        /// </summary>
        private class SantaWorkshop2019_Hats : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[12589]SantaWorkshop2019_: Snowman asks for hats at level 31";
            }

            protected override string GetGoalString()
            {
                                return "[12590]SantaWorkshop2019_: Collect all hats";
            }

            public SantaWorkshop2019_Hats(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 3, paired with widget Level41, marker suffix 5 and icon SO5.
        /// </summary>
        private class SantaWorkshop2019_PastryBags : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 3;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                return "[12591]SantaWorkshop2019_: Baker asks for pastry bags at level 41";
            }

            protected override string GetGoalString()
            {
                                return "[12592]SantaWorkshop2019_: Collect all pastry bags";
            }

            public SantaWorkshop2019_PastryBags(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key-building index 4, the highest used in this map, paired with widget Level51, marker
        /// suffix 6 and icon SO6.
        /// </summary>
        private class SantaWorkshop2019_Buttons : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "SantaWorkshop2019_Collectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/SantaWorkshop2019_/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[12593]SantaWorkshop2019_: Toy Maker asks for buttons at level 51";
            }

            protected override string GetGoalString()
            {
                                return "[12594]SantaWorkshop2019_: Collect all buttons";
            }

            public SantaWorkshop2019_Buttons(Map owner) : base(
                owner,
                AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Builds one instance of each nested collectible and gives each this map as owner; the new
        /// objects are not kept in any variable here.
        /// </summary>
        protected override void CreateCollectibles()
        {
            // Built first. Its constructor reads the static introduction flag and may add the
            // introduction coroutine to the task list.
            new SantaWorkshop2019_CoverSlut(this);
            new SantaWorkshop2019_Letters(this);
            new SantaWorkshop2019_CandyCanes(this);
            new SantaWorkshop2019_Hats(this);
            new SantaWorkshop2019_PastryBags(this);
            new SantaWorkshop2019_Buttons(this);
        }
        /// <summary>
        /// Six story-objective entries, the same count as the collectibles built above. Entry n
        /// uses SOn in its text keys, the same suffix as the icon paths. Each GoalText holds a {0}
        /// slot that is filled with a value by whatever code formats it.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new SoConfig[]
        {
            new SoConfig
            {
                // CardImage is stored as a string; across the six entries the values rise: 9, 19,
                // 28, 34, 45, 53.
                Title = "[12614]SantaWorkshop2019_ SO1 Title",
                Description = "[12620]SantaWorkshop2019_ SO1 Desc",
                Character = "NorthPole2Snowman",
                CardName = "[12608]SantaWorkshop2019_ SO1 Card",
                CardImage = "9",
                GoalText = "[12627]SantaWorkshop2019_: Drop {0} SO1"
            },
            new SoConfig
            {
                Title = "[12615]SantaWorkshop2019_ SO2 Title",
                Description = "[12621]SantaWorkshop2019_ SO2 Desc",
                Character = "NorthPole2Mrs.Claus",
                CardName = "[12609]SantaWorkshop2019_ SO2 Card",
                CardImage = "19",
                GoalText = "[12629]SantaWorkshop2019_: Drop {0} SO2"
            },
            new SoConfig
            {
                Title = "[12616]SantaWorkshop2019_ SO3 Title",
                Description = "[12622]SantaWorkshop2019_ SO3 Desc",
                Character = "NorthPole2ElfBoy",
                CardName = "[12610]SantaWorkshop2019_ SO3 Card",
                CardImage = "28",
                GoalText = "[12631]SantaWorkshop2019_: Drop {0} SO3"
            },
            new SoConfig
            {
                Title = "[12617]SantaWorkshop2019_ SO4 Title",
                Description = "[12623]SantaWorkshop2019_ SO4 Desc",
                Character = "NorthPole2ToyMaker",
                CardName = "[12611]SantaWorkshop2019_ SO4 Card",
                CardImage = "34",
                GoalText = "[12633]SantaWorkshop2019_: Drop {0} SO4"
            },
            new SoConfig
            {
                Title = "[12618]SantaWorkshop2019_ SO5 Title",
                Description = "[12624]SantaWorkshop2019_ SO5 Desc",
                Character = "NorthPole2ElfGirl",
                CardName = "[12612]SantaWorkshop2019_ SO5 Card",
                CardImage = "45",
                GoalText = "[12635]SantaWorkshop2019_: Drop {0} SO5"
            },
            new SoConfig
            {
                Title = "[12619]SantaWorkshop2019_ SO6 Title",
                Description = "[12625]SantaWorkshop2019_ SO6 Desc",
                Character = "NorthPole2Baker",
                CardName = "[12613]SantaWorkshop2019_ SO6 Card",
                CardImage = "53",
                GoalText = "[12637]SantaWorkshop2019_: Drop {0} SO6"
            },
        };
        /// <summary>
        /// Six key-building entries with images numbered 1 to 6. The key-building indices 0 to 4
        /// used by the nested classes are all below this array's length.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
        {
            new KeyBuildingConfig
            {
                // Each entry's HelperMessage names the same building as its Name key.
                Name = "[12564]SantaWorkshop2019_: Reindeer Farm",
                Description = "[12602]SantaWorkshop2019_: Reindeer Farm Description",
                HelperMessage = "[12570]SantaWorkshop2019_: You can't unlock new levels until you've built the Reindeer Farm",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/1"
            },
            new KeyBuildingConfig
            {
                Name = "[12565]SantaWorkshop2019_: Sled Shop",
                Description = "[12603]SantaWorkshop2019_: Sled Shop Description",
                HelperMessage = "[12571]SantaWorkshop2019_: You can't unlock new levels until you've built the Sled Shop",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/2"
            },
            new KeyBuildingConfig
            {
                Name = "[12566]SantaWorkshop2019_: Toy Train Junction",
                Description = "[12604]SantaWorkshop2019_: Toy Train Junction Description",
                HelperMessage = "[12572]SantaWorkshop2019_: You can't unlock new levels until you've built the Toy Train Junction",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/3"
            },
            new KeyBuildingConfig
            {
                Name = "[12567]SantaWorkshop2019_: Bike Shop",
                Description = "[12605]SantaWorkshop2019_: Bike Shop Description",
                HelperMessage = "[12573]SantaWorkshop2019_: You can't unlock new levels until you've built the Bike Shop",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/4"
            },
            new KeyBuildingConfig
            {
                Name = "[12568]SantaWorkshop2019_: Adopt-a-Bear Factory",
                Description = "[12606]SantaWorkshop2019_: Adopt-a-Bear Factory Description",
                HelperMessage = "[12574]SantaWorkshop2019_: You can't unlock new levels until you've built the Adopt-a-Bear Factory",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/5"
            },
            new KeyBuildingConfig
            {
                Name = "[12569]SantaWorkshop2019_: Doll Factory",
                Description = "[12607]SantaWorkshop2019_: Doll Factory Description",
                HelperMessage = "[12575]SantaWorkshop2019_: You can't unlock new levels until you've built the Doll Factory",
                Image = "Game/Levels/SantaWorkshop2019_/Data/KeyBuildings/6"
            },
        };
    }
}
