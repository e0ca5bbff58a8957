/*
 * Defines the Novosibirsk city map: the arrival path's start, ten collectible quests, and two
 * public static tables of key-building and story texts. Unlike the North Pole map, it adds no
 * music handling. The first collectible shows its character through a polling task that waits
 * until the map is the top dialog with no camera target. Each of the other nine passes a fixed
 * key-building id to its base. Every collectible also supplies a dialog marker name and an icon
 * texture path, numbered by its position in CreateCollectibles.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    public class Novosibirsk : Map
    {
        /// <summary>
        /// Starts the arrival path at (5, 2) with zero tangent angle and weight, so no tangent
        /// bends the path at its start. Only the end point's angle is changed; its position is left
        /// as given.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(5.0f, 2.0f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Builds ten collectibles, each taking this map as owner, and keeps no reference to them
        /// here. The SO1 to SO10 icon paths and marker numbers follow this order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new NovosibirskThePeakedCap(this);
            new NovosibirskMonomakhSCaps(this);
            new NovosibirskConfectionerSCap(this);
            new NovosibirskScarf(this);
            new NovosibirskTraysWithPryaniks(this);
            new NovosibirskScepter(this);
            new NovosibirskGlasses(this);
            new NovosibirskTheYellowFlag(this);
            new NovosibirskTabletComputer(this);
            new NovosibirskTheChisel(this);
        }

        /// <summary>
        /// Twelve key-building entries with images KB_01 to KB_12 in order. The array reference is
        /// readonly, but its elements are ordinary objects, so changing a field changes it for
        /// every user of this static table.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[] {
            new KeyBuildingConfig {
                // Each entry pairs a name, a description and a helper message that repeats the
                // building's name with an image path whose number is the entry's one-based
                // position.
                Name = "[16535]Novosibirsk: The Novosibirsk State Circus",
                Description = "[16536]Novosibirsk: The Novosibirsk State Circus Description",
                HelperMessage = "[16537]Novosibirsk: You can't unlock new levels until you've built the The Novosibirsk State Circus",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig {
                Name = "[16538]Novosibirsk: Novosibirsk-Glavny",
                Description = "[16539]Novosibirsk: Novosibirsk-Glavny Description",
                HelperMessage = "[16540]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk-Glavny",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig {
                Name = "[16541]Novosibirsk: Novosibirsk State Museum of Local History and Nature",
                Description = "[16542]Novosibirsk: Novosibirsk State Museum of Local History and Nature Description",
                HelperMessage = "[16543]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Museum of Local History and Nature",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig {
                Name = "[16544]Novosibirsk: Cinema Victory",
                Description = "[16545]Novosibirsk: Cinema Victory Description",
                HelperMessage = "[16546]Novosibirsk: You can't unlock new levels until you've built the Cinema Victory",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig {
                Name = "[16547]Novosibirsk: The Novosibirsk Opera and Ballet Theatre",
                Description = "[16548]Novosibirsk: The Novosibirsk Opera and Ballet Theatre Description",
                HelperMessage = "[16549]Novosibirsk: You can't unlock new levels until you've built the The Novosibirsk Opera and Ballet Theatre",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig {
                Name = "[16550]Novosibirsk: Novosibirsk State Philharmonic",
                Description = "[16551]Novosibirsk: Novosibirsk State Philharmonic Description",
                HelperMessage = "[16552]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Philharmonic",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig {
                Name = "[16553]Novosibirsk: Novosibirsk Globus Theatre",
                Description = "[16554]Novosibirsk: Novosibirsk Globus Theatre Description",
                HelperMessage = "[16555]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk Globus Theatre",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig {
                Name = "[16556]Novosibirsk: Novosibirsk State Art Museum",
                Description = "[16557]Novosibirsk: Novosibirsk State Art Museum Description",
                HelperMessage = "[16558]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State Art Museum",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_08"
            },
            new KeyBuildingConfig {
                Name = "[16559]Novosibirsk: Alexander Nevsky Cathedral",
                Description = "[16560]Novosibirsk: Alexander Nevsky Cathedral Description",
                HelperMessage = "[16561]Novosibirsk: You can't unlock new levels until you've built the Alexander Nevsky Cathedral",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_09"
            },
            new KeyBuildingConfig {
                Name = "[16562]Novosibirsk: Museum for Railway Technology Novosibirsk",
                Description = "[16563]Novosibirsk: Museum for Railway Technology Novosibirsk Description",
                HelperMessage = "[16564]Novosibirsk: You can't unlock new levels until you've built the Museum for Railway Technology Novosibirsk",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_10"
            },
            new KeyBuildingConfig {
                Name = "[16565]Novosibirsk: Planetarium",
                Description = "[16566]Novosibirsk: Planetarium Description",
                HelperMessage = "[16567]Novosibirsk: You can't unlock new levels until you've built the Planetarium",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_11"
            },
            new KeyBuildingConfig {
                Name = "[16568]Novosibirsk: Novosibirsk State University",
                Description = "[16569]Novosibirsk: Novosibirsk State University Description",
                HelperMessage = "[16570]Novosibirsk: You can't unlock new levels until you've built the Novosibirsk State University",
                Image = "Game/Levels/Novosibirsk/Data/KeyBuildings/KB_12"
            },
        };

        /// <summary>
        /// Twelve story entries, SO1 to SO12. The collectibles below use icon paths SO1 to SO10
        /// only, so entries 11 and 12 have no matching collectible in this class.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[] {
            new SoConfig {
                // GoalText holds a {0} composite-format slot; formatted with string.Format, it
                // needs at least one argument or a FormatException is thrown. Character names
                // repeat across entries, as with the confectioner in entries 3, 4 and 10.
                Title = "[16571]Novosibirsk SO1 Title",
                Description = "[16572]Novosibirsk SO1 Desc",
                Character = "NovosibirskScientist",
                CardName = "[16573]Novosibirsk SO1 Card",
                CardImage = "9",
                GoalText = "[16619]Novosibirsk: Grow {0} SO1"
            },
            new SoConfig {
                Title = "[16574]Novosibirsk SO2 Title",
                Description = "[16575]Novosibirsk SO2 Desc",
                Character = "NovosibirskSnowSculptor",
                CardName = "[16576]Novosibirsk SO2 Card",
                CardImage = "18",
                GoalText = "[16620]Novosibirsk: Drop {0} SO2"
            },
            new SoConfig {
                Title = "[16577]Novosibirsk SO3 Title",
                Description = "[16578]Novosibirsk SO3 Desc",
                Character = "NovosibirskConfectioner",
                CardName = "[16579]Novosibirsk SO3 Card",
                CardImage = "25",
                GoalText = "[16621]Novosibirsk: Drop {0} SO3"
            },
            new SoConfig {
                Title = "[16580]Novosibirsk SO4 Title",
                Description = "[16581]Novosibirsk SO4 Desc",
                Character = "NovosibirskConfectioner",
                CardName = "[16582]Novosibirsk SO4 Card",
                CardImage = "36",
                GoalText = "[16622]Novosibirsk: Grow {0} SO4"
            },
            new SoConfig {
                Title = "[16583]Novosibirsk SO5 Title",
                Description = "[16584]Novosibirsk SO5 Desc",
                Character = "NovosibirskSnowSculptor",
                CardName = "[16585]Novosibirsk SO5 Card",
                CardImage = "49",
                GoalText = "[16623]Novosibirsk: Drop {0} SO5"
            },
            new SoConfig {
                Title = "[16586]Novosibirsk SO6 Title",
                Description = "[16587]Novosibirsk SO6 Desc",
                Character = "NovosibirskRailroadEngineer",
                CardName = "[16588]Novosibirsk SO6 Card",
                CardImage = "54",
                GoalText = "[16624]Novosibirsk: Drop {0} SO6"
            },
            new SoConfig {
                Title = "[16589]Novosibirsk SO7 Title",
                Description = "[16590]Novosibirsk SO7 Desc",
                Character = "NovosibirskSnowSculptor",
                CardName = "[16591]Novosibirsk SO7 Card",
                CardImage = "66",
                GoalText = "[16625]Novosibirsk: Grow {0} SO7"
            },
            new SoConfig {
                Title = "[16592]Novosibirsk SO8 Title",
                Description = "[16593]Novosibirsk SO8 Desc",
                Character = "NovosibirskActor",
                CardName = "[16594]Novosibirsk SO8 Card",
                CardImage = "73",
                GoalText = "[16626]Novosibirsk: Drop {0} SO8"
            },
            new SoConfig {
                Title = "[16595]Novosibirsk SO9 Title",
                Description = "[16596]Novosibirsk SO9 Desc",
                Character = "NovosibirskScientist",
                CardName = "[16597]Novosibirsk SO9 Card",
                CardImage = "82",
                GoalText = "[16627]Novosibirsk: Grow {0} SO9"
            },
            new SoConfig {
                Title = "[16598]Novosibirsk SO10 Title",
                Description = "[16599]Novosibirsk SO10 Desc",
                Character = "NovosibirskConfectioner",
                CardName = "[16600]Novosibirsk SO10 Card",
                CardImage = "95",
                GoalText = "[16628]Novosibirsk: Drop {0} SO10"
            },
            new SoConfig {
                Title = "[16601]Novosibirsk SO11 Title",
                Description = "[16602]Novosibirsk SO11 Desc",
                Character = "NovosibirskActor",
                CardName = "[16603]Novosibirsk SO11 Card",
                CardImage = "108",
                GoalText = "[16629]Novosibirsk: Drop {0} SO11"
            },
            new SoConfig {
                Title = "[16604]Novosibirsk SO12 Title",
                Description = "[16605]Novosibirsk SO12 Desc",
                Character = "NovosibirskActor",
                CardName = "[16606]Novosibirsk SO12 Card",
                CardImage = "115",
                GoalText = "[16630]Novosibirsk: Drop {0} SO12"
            }
        };

        /// <summary>
        /// The only collectible here not tied to a key building. It becomes active from the level
        /// count, or from an introduction already done in this process.
        /// </summary>
        class NovosibirskThePeakedCap : ExtendedCollectible
        {
            /// <summary>
            /// Widget names follow LevelN-Collectible, where N matches the level named in each
            /// quest's initial string: 1, 11, 21, 31, 51, 61, 71, 91, 101 and 111.
            /// </summary>
            protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

            /// <summary>
            /// Marker names run from NovosibirskCollectible1 to NovosibirskCollectible10, in the
            /// same order as the icon paths.
            /// </summary>
            public override string GetDialogMarkerName()
                => "NovosibirskCollectible1";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO1";

            protected override string GetInitialString()
                => "[16515]Novosibirsk: Railroad engineer asks for the peaked cap at level 1";
            protected override string GetGoalString()
                => "[16516]Novosibirsk: Collect all the peaked cap";

            /// <summary>
            /// Static, so all instances share it for the life of the process; once true, it keeps
            /// later maps from passing false even when no levels are recorded.
            /// </summary>
            static bool characterIntroduced;

            /// <summary>
            /// Example: a fresh city with zero levels and the flag still false passes false. If the
            /// status is then Inactive, IntroduceTask is scheduled on the map root's task list.
            /// After the introduction, the flag makes later instances pass true.
            /// </summary>
            public NovosibirskThePeakedCap(Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                if (status == CollectibleStatus.Inactive)
                    m.Root.Tasks.Add(IntroduceTask);
            }

            /// <summary>
            /// Polls once per yield of 1f. The do-while always waits one pass before its first
            /// check, and waiting continues while another dialog is on top or the camera has a
            /// target widget.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // If the map began closing while waiting, the flag is left false and nothing is
                // introduced, so a later instance again passes false while the city has no levels.
                if (!m.closing)
                {
                    // Set before IntroduceCharacter, so the flag holds even if that call throws.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Waits on key building 0. The ids that follow are 1, 2, 4, 5, 6, 8, 9 and 10, so no
        /// collectible in this class uses 3 or 7.
        /// </summary>
        class NovosibirskMonomakhSCaps : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible2";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO2";

            protected override string GetInitialString()
                => "[16517]Novosibirsk: Opera singer asks for Monomakh's caps at level 11";
            protected override string GetGoalString()
                => "[16518]Novosibirsk: Collect all Monomakh's caps";

            public NovosibirskMonomakhSCaps(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 1; the widget is for level 21, and the marker and icon number is 3.
        /// </summary>
        class NovosibirskConfectionerSCap : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible3";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO3";

            protected override string GetInitialString()
                => "[16519]Novosibirsk: Confectioner asks for Confectioner's cap at level 21";
            protected override string GetGoalString()
                => "[16520]Novosibirsk: Collect all Confectioner's cap";

            public NovosibirskConfectionerSCap(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 2; the widget is for level 31, and the marker and icon number is 4.
        /// </summary>
        class NovosibirskScarf : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible4";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO4";

            protected override string GetInitialString()
                => "[16521]Novosibirsk: SnowSculptor asks for scarf at level 31";
            protected override string GetGoalString()
                => "[16522]Novosibirsk: Collect all scarf";

            public NovosibirskScarf(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// The key-building id goes from 2 to 4 here, while the marker and icon numbers only go
        /// from 4 to 5; the widget level goes from 31 to 51.
        /// </summary>
        class NovosibirskTraysWithPryaniks : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible5";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO5";

            protected override string GetInitialString()
                => "[16523]Novosibirsk: Confectioner asks for Trays with pryaniks at level 51";
            protected override string GetGoalString()
                => "[16524]Novosibirsk: Collect all Trays with pryaniks";

            public NovosibirskTraysWithPryaniks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 5; the widget is for level 61, and the marker and icon number is 6.
        /// </summary>
        class NovosibirskScepter : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible6";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO6";

            protected override string GetInitialString()
                => "[16525]Novosibirsk: Opera singer asks for scepter at level 61";
            protected override string GetGoalString()
                => "[16526]Novosibirsk: Collect all scepter";

            public NovosibirskScepter(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 6; the widget is for level 71, and the marker and icon number is 7.
        /// </summary>
        class NovosibirskGlasses : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible7";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO7";

            protected override string GetInitialString()
                => "[16527]Novosibirsk: Scientist asks for glasses at level 71";
            protected override string GetGoalString()
                => "[16528]Novosibirsk: Collect all glasses";

            public NovosibirskGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// The id goes from 6 to 8 and the widget level from 71 to 91, while the marker and icon
        /// number goes on to 8.
        /// </summary>
        class NovosibirskTheYellowFlag : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible8";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO8";

            protected override string GetInitialString()
                => "[16529]Novosibirsk: Railroad engineer asks for the yellow flag at level 91";
            protected override string GetGoalString()
                => "[16530]Novosibirsk: Collect all the yellow flag";

            public NovosibirskTheYellowFlag(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// Key building 9; the widget is for level 101, and the marker and icon number is 9.
        /// </summary>
        class NovosibirskTabletComputer : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible9";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO9";

            protected override string GetInitialString()
                => "[16531]Novosibirsk: Scientist asks for Tablet computer at level 101";
            protected override string GetGoalString()
                => "[16532]Novosibirsk: Collect all Tablet computer";

            public NovosibirskTabletComputer(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        /// <summary>
        /// The tenth and last object CreateCollectibles builds. It carries the highest numbers used
        /// here: key building 10, level 111, and marker and icon 10.
        /// </summary>
        class NovosibirskTheChisel : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

            public override string GetDialogMarkerName()
                => "NovosibirskCollectible10";

            public override string GetIconTexturePath()
                => "Game/Levels/Novosibirsk/Data/StoryAni/SO10";

            protected override string GetInitialString()
                => "[16533]Novosibirsk: SnowSculptor asks for the chisel at level 111";
            protected override string GetGoalString()
                => "[16534]Novosibirsk: Collect all the chisel";

            public NovosibirskTheChisel(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
