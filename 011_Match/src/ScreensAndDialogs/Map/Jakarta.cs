/*
 * Sets up the Jakarta city map: the arrival spline start, static tables for twelve story objects
 * and twelve key buildings, and ten collectibles. The class adds no scroll, scale or parallax
 * overrides, so those come from Map. The first collectible is an ExtendedCollectible. When its
 * base leaves the status at Unknown, it waits until the map is the top dialog with an idle camera,
 * then introduces its character and records that in a static flag. The other nine are
 * AfterBuildingCollectible subclasses that pass a fixed key-building index to their base and
 * otherwise only return widget names, texture paths and literal strings.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;
using Match.ScreensAndDialogs;

namespace Match.ScreensAndDialogs.Map
{
    public class Jakarta : Map
    {
        /// <summary>
        /// The start point gets a position and zero tangent angle and weight. The end point only
        /// has its tangent angle set to zero and keeps the position it already has.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-5.50f, 5.0f);
            startPoint.TangentAngle = 0f;
            startPoint.TangentWeight = 0f;
            endPoint.TangentAngle = 0f;
        }

        /// <summary>
        /// Twelve story-object entries, SO1 to SO12, in array order. Character names repeat across
        /// entries; for example the street performer is used for SO1, SO5 and SO9, and the farmer
        /// for SO3, SO11 and SO12.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[]
        {
            new SoConfig // 1
            {
                // The bracketed prefix is part of each literal. CardImage values are strings, not
                // numbers, and rise through the table from "2" to "113". Every GoalText keeps a
                // {0} composite-format placeholder.
                Title = "[19982]Jakarta SO1 Title",
                Description = "[19983]Jakarta SO1 Desc",
                Character = "JakartaStreetPerformer",
                CardName = "[19984]Jakarta SO1 Card",
                CardImage = "2",
                GoalText = "[19985]Jakarta: Drop {0} SO1"
            },
            new SoConfig // 2
            {
                Title = "[19986]Jakarta SO2 Title",
                Description = "[19987]Jakarta SO2 Desc",
                Character = "JakartaEcologist",
                CardName = "[19988]Jakarta SO2 Card",
                CardImage = "18",
                GoalText = "[19989]Jakarta: Drop {0} SO2"
            },
            new SoConfig // 3
            {
                Title = "[19990]Jakarta SO3 Title",
                Description = "[19991]Jakarta SO3 Desc",
                Character = "JakartaFarmer",
                CardName = "[19992]Jakarta SO3 Card",
                CardImage = "27",
                GoalText = "[19993]Jakarta: Drop {0} SO3"
            },
            new SoConfig // 4
            {
                Title = "[19994]Jakarta SO4 Title",
                Description = "[19995]Jakarta SO4 Desc",
                Character = "JakartaNewspaperCarrier",
                CardName = "[19996]Jakarta SO4 Card",
                CardImage = "33",
                GoalText = "[19997]Jakarta: Drop {0} SO4"
            },
            new SoConfig // 5
            {
                Title = "[19998]Jakarta SO5 Title",
                Description = "[19999]Jakarta SO5 Desc",
                Character = "JakartaStreetPerformer",
                CardName = "[20000]Jakarta SO5 Card",
                CardImage = "48",
                GoalText = "[20001]Jakarta: Drop {0} SO5"
            },
            new SoConfig // 6
            {
                Title = "[20002]Jakarta SO6 Title",
                Description = "[20003]Jakarta SO6 Desc",
                Character = "JakartaSailor",
                CardName = "[20004]Jakarta SO6 Card",
                CardImage = "56",
                GoalText = "[20005]Jakarta: Drop {0} SO6"
            },
            new SoConfig // 7
            {
                Title = "[20006]Jakarta SO7 Title",
                Description = "[20007]Jakarta SO7 Desc",
                Character = "JakartaNewspaperCarrier",
                CardName = "[20008]Jakarta SO7 Card",
                CardImage = "66",
                GoalText = "[20009]Jakarta: Drop {0} SO7"
            },
            new SoConfig // 8
            {
                Title = "[20010]Jakarta SO8 Title",
                Description = "[20011]Jakarta SO8 Desc",
                Character = "JakartaSailor",
                CardName = "[20012]Jakarta SO8 Card",
                CardImage = "72",
                GoalText = "[20013]Jakarta: Drop {0} SO8"
            },
            new SoConfig // 9
            {
                Title = "[20014]Jakarta SO9 Title",
                Description = "[20015]Jakarta SO9 Desc",
                Character = "JakartaStreetPerformer",
                CardName = "[20016]Jakarta SO9 Card",
                CardImage = "83",
                GoalText = "[20017]Jakarta: Drop {0} SO9"
            },
            new SoConfig // 10
            {
                Title = "[20018]Jakarta SO10 Title",
                Description = "[20019]Jakarta SO10 Desc",
                Character = "JakartaEcologist",
                CardName = "[20020]Jakarta SO10 Card",
                CardImage = "93",
                GoalText = "[20021]Jakarta: Drop {0} SO10"
            },
            new SoConfig // 11
            {
                Title = "[20022]Jakarta SO11 Title",
                Description = "[20023]Jakarta SO11 Desc",
                Character = "JakartaFarmer",
                CardName = "[20024]Jakarta SO11 Card",
                CardImage = "106",
                GoalText = "[20025]Jakarta: Drop {0} SO11"
            },
            new SoConfig // 12
            {
                Title = "[20026]Jakarta SO12 Title",
                Description = "[20027]Jakarta SO12 Desc",
                Character = "JakartaFarmer",
                CardName = "[20028]Jakarta SO12 Card",
                CardImage = "113",
                GoalText = "[20029]Jakarta: Drop {0} SO12"
            },
        };

        /// <summary>
        /// Twelve key-building entries. Each Image path names its own texture, KB_01 to KB_12 in
        /// array order.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[]
        {
            new KeyBuildingConfig
            {
                // HelperMessage repeats the building name inside a lock message, so a renamed
                // building needs all three of its strings changed together.
                Name = "[19946]Jakarta: Grand Indonesia Shopping Town",
                Description = "[19947]Jakarta: Grand Indonesia Shopping Town Description",
                HelperMessage = "[19948]Jakarta: You can\'t unlock new levels until you've built the Grand Indonesia Shopping Town",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig
            {
                Name = "[19949]Jakarta: Gelora Bung Karno Stadium",
                Description = "[19950]Jakarta: Gelora Bung Karno Stadium Description",
                HelperMessage = "[19951]Jakarta: You can\'t unlock new levels until you've built the Gelora Bung Karno Stadium",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig
            {
                Name = "[19952]Jakarta: Museum MACAN building",
                Description = "[19953]Jakarta: Museum MACAN building Description",
                HelperMessage = "[19954]Jakarta: You can\'t unlock new levels until you've built the Museum MACAN building",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig
            {
                Name = "[19955]Jakarta: Textile Museum",
                Description = "[19956]Jakarta: Textile Museum Description",
                HelperMessage = "[19957]Jakarta: You can\'t unlock new levels until you've built the Textile Museum",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig
            {
                Name = "[19958]Jakarta: National Gallery of Indonesia",
                Description = "[19959]Jakarta: National Gallery of Indonesia Description",
                HelperMessage = "[19960]Jakarta: You can\'t unlock new levels until you've built the National Gallery of Indonesia",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig
            {
                Name = "[19961]Jakarta: National Museum of Indonesia",
                Description = "[19962]Jakarta: National Museum of Indonesia Description",
                HelperMessage = "[19963]Jakarta: You can\'t unlock new levels until you've built the National Museum of Indonesia",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig
            {
                Name = "[19964]Jakarta: Merdeka Palace",
                Description = "[19965]Jakarta: Merdeka Palace Description",
                HelperMessage = "[19966]Jakarta: You can\'t unlock new levels until you've built the Merdeka Palace",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig
            {
                Name = "[19967]Jakarta: Istiqlal Mosque",
                Description = "[19968]Jakarta: Istiqlal Mosque Description",
                HelperMessage = "[19969]Jakarta: You can\'t unlock new levels until you've built the Istiqlal Mosque",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_08"
            },
            new KeyBuildingConfig
            {
                Name = "[19970]Jakarta: Candra Naya Building",
                Description = "[19971]Jakarta: Candra Naya Building Description",
                HelperMessage = "[19972]Jakarta: You can\'t unlock new levels until you've built the Candra Naya Building",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_09"
            },
            new KeyBuildingConfig
            {
                Name = "[19973]Jakarta: Museum Bank Mandiri",
                Description = "[19974]Jakarta: Museum Bank Mandiri Description",
                HelperMessage = "[19975]Jakarta: You can\'t unlock new levels until you've built the Museum Bank Mandiri",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_10"
            },
            new KeyBuildingConfig
            {
                Name = "[19976]Jakarta: Museum Sejarah Jakarta",
                Description = "[19977]Jakarta: Museum Sejarah Jakarta Description",
                HelperMessage = "[19978]Jakarta: You can\'t unlock new levels until you've built the Museum Sejarah Jakarta",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_11"
            },
            new KeyBuildingConfig
            {
                Name = "[19979]Jakarta: Maritime museum",
                Description = "[19980]Jakarta: Maritime museum Description",
                HelperMessage = "[19981]Jakarta: You can\'t unlock new levels until you've built the Maritime museum",
                Image = "Game/Levels/Jakarta/Data/KeyBuildings/KB_12"
            },
        };

        /// <summary>
        /// Ten collectibles are created with this map as owner, and the returned objects are not
        /// stored in this method.
        /// </summary>
        protected override void CreateCollectibles()
        {
            // Only this first collectible is an ExtendedCollectible. The nine created after it
            // pass key-building indices 0, 1, 2, 4, 5, 6, 8, 9 and 10, in that order.
            new JakartaCoconuts(this);
            new JakartaCaps(this);
            new JakartaPeakedCaps(this);
            new JakartaAngklung(this);
            new JakartaSacksOfRice(this);
            new JakartaBottlesWithMilk(this);
            new JakartaMicrophones(this);
            new JakartaBinoculars(this);
            new JakartaFieldBags(this);
            new JakartaBottlesOfSoda(this);
        }

        // SO1
        private class JakartaCoconuts : ExtendedCollectible
        {
            /// <summary>
            /// Static, so it stays true for later instances in the same process once the
            /// introduction has run, and it feeds into each later base-constructor call.
            /// </summary>
            private static bool characterIntroduced = false;

            /// <summary>
            /// Widget names for the ten classes follow LevelN-Collectible with N = 1, 11, 21, 31,
            /// 51, 61, 71, 91, 101, 111, matching the level each initial string names.
            /// </summary>
            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            /// <summary>
            /// Dialog marker names follow JakartaCollectibleN, where N is the SO number of the
            /// class, 1 to 10.
            /// </summary>
            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible1";
            }

            /// <summary>
            /// Icon paths share the StoryAni folder and end in the class's SO number.
            /// </summary>
            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO1";
            }

            /// <summary>
            /// Returned as a literal with no formatting applied here.
            /// </summary>
            protected override string GetInitialString()
            {
                return "[19926]Jakarta: Farmer asks for Coconuts at level 1";
            }
            
            protected override string GetGoalString()
            {
                return "[19927]Jakarta: Collect all Coconuts";
            }

            /// <summary>
            /// The second base argument is true when the city already has level data or the
            /// character was introduced earlier in this process. The introduction task is queued
            /// only if the base leaves the status at Unknown.
            /// </summary>
            public JakartaCoconuts(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                if (status == CollectibleStatus.Unknown)
                {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// The do-while yields 1.0f before the first check and keeps waiting while another
            /// dialog is on top or the camera has a target widget. Both conditions must clear in
            /// the same check for the loop to end.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1.0f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

                // Checked after the wait, because the map may have started closing while the loop
                // was still polling. The flag is set before IntroduceCharacter so that it is
                // already true during that call.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        // SO2
        private class JakartaCaps : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 0 is passed to AfterBuildingCollectible, and the widget and strings point at
            /// level 11.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[19928]Jakarta: Newspaper carrier asks for Caps at level 11";
            }

            protected override string GetGoalString()
            {
                return "[19929]Jakarta: Collect all Caps";
            }

            /// <summary>
            /// Passes only the owner and the index, so there is no introduction task or static flag
            /// here, unlike JakartaCoconuts.
            /// </summary>
            public JakartaCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO3
        private class JakartaPeakedCaps : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 1, paired with the Level21 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[19930]Jakarta: Sailor asks for Peaked caps at level 21";
            }

            protected override string GetGoalString()
            {
                return "[19931]Jakarta: Collect all Peaked caps";
            }

            /// <summary>
            /// Same two-argument base call as the other after-building collectibles; only the index
            /// differs.
            /// </summary>
            public JakartaPeakedCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO4
        private class JakartaAngklung : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 2, paired with the Level31 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[19932]Jakarta: Street performer asks for Angklung at level 31";
            }

            protected override string GetGoalString()
            {
                return "[19933]Jakarta: Collect all Angklung";
            }

            public JakartaAngklung(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO5
        private class JakartaSacksOfRice : AfterBuildingCollectible
        {
            /// <summary>
            /// The index goes from 2 straight to 4 here, in step with the widget name going from
            /// Level31 to Level51.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                // Level51 rather than Level41, consistent with the level-51 initial string below.
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                return "[19934]Jakarta: Farmer asks for Sacks of rice at level 51";
            }

            protected override string GetGoalString()
            {
                return "[19935]Jakarta: Collect all Sacks of rice";
            }

            public JakartaSacksOfRice(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO6
        private class JakartaBottlesWithMilk : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 5, paired with the Level61 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[19936]Jakarta: Ecologist asks for Bottles with milk at level 61";
            }

            protected override string GetGoalString()
            {
                return "[19937]Jakarta: Collect all Bottles with milk";
            }

            public JakartaBottlesWithMilk(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO7
        private class JakartaMicrophones : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 6, paired with the Level71 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible7";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO7";
            }

            protected override string GetInitialString()
            {
                return "[19938]Jakarta: Street performer asks for Microphones at level 71";
            }

            protected override string GetGoalString()
            {
                return "[19939]Jakarta: Collect all Microphones";
            }

            public JakartaMicrophones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO8
        private class JakartaBinoculars : AfterBuildingCollectible
        {
            /// <summary>
            /// The index goes from 6 straight to 8, in step with the widget name going from Level71
            /// to Level91.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                // Level91 rather than Level81, consistent with the level-91 initial string below.
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible8";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO8";
            }

            protected override string GetInitialString()
            {
                return "[19940]Jakarta: Sailor asks for Binoculars at level 91";
            }

            protected override string GetGoalString()
            {
                return "[19941]Jakarta: Collect all Binoculars";
            }

            public JakartaBinoculars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO9
        private class JakartaFieldBags : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 9, paired with the Level101 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                // From here the level part of the widget name has three digits; the rest of the
                // name keeps the same pattern.
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "JakartaCollectible9";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO9";
            }

            protected override string GetInitialString()
            {
                return "[19942]Jakarta: Ecologist asks for Field bags at level 101";
            }

            protected override string GetGoalString()
            {
                return "[19943]Jakarta: Collect all Field bags";
            }

            public JakartaFieldBags(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO10
        private class JakartaBottlesOfSoda : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 10, the highest key-building index any collectible of this map passes, paired
            /// with the Level111 widget.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                // The last of the ten widget names.
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                // SO10 is the highest SO number a collectible class uses.
                return "JakartaCollectible10";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Jakarta/Data/StoryAni/SO10";
            }

            protected override string GetInitialString()
            {
                return "[19944]Jakarta: Newspaper carrier asks for Bottles of soda at level 111";
            }

            protected override string GetGoalString()
            {
                return "[19945]Jakarta: Collect all Bottles of soda";
            }

            public JakartaBottlesOfSoda(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }
    }
}
