/*
 * Defines the Quebec map on top of Map: it shapes the arrival spline, creates ten collectibles and
 * exposes two static config tables of twelve entries each. CreateCollectibles constructs one
 * instance of each nested class with the map as owner. QuebecScarfs derives from
 * ExtendedCollectible and may queue a one-time character introduction on the map root, which runs
 * once the map is the top dialog and the camera has no target widget. The other nine derive from
 * AfterBuildingCollectible and differ only in their strings and in the key building id they pass
 * to the base constructor.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Derives directly from Map, unlike Monsterville2_, which uses EventCityMap. It keeps no
    /// instance state of its own; all of its behavior comes from the overrides and nested types
    /// below.
    /// </summary>
    public class Quebec : Map
    {
        /// <summary>
        /// The start point is placed at (-3.9, 0.5) with tangent angle -60 and weight 3; the end
        /// point's position is not touched, and only its tangent angle is set to 0. Monsterville2_
        /// uses angle 0 and weight 0 at its start.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-3.9f, 0.5f);
            startPoint.TangentAngle = -60;
            startPoint.TangentWeight = 3;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Ten collectibles are built in a fixed order, QuebecScarfs first, and this order matches
        /// their marker numbers QuebecCollectible1 to QuebecCollectible10. The objects are not
        /// kept, so in this method only their constructors take effect.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new QuebecScarfs(this);
            new QuebecPhotoCameras(this);
            new QuebecWheels(this);
            new QuebecHats(this);
            new QuebecMegaphones(this);
            new QuebecPuppetDragons(this);
            new QuebecIceAxes(this);
            new QuebecMicrophones(this);
            new QuebecGlasses(this);
            new QuebecCanes(this);
        }

        /// <summary>
        /// First Quebec collectible, on widget Level1-Collectible. It uses the same introduction
        /// logic as Monsterville2_Invitations, but with its own static flag.
        /// </summary>
        private class QuebecScarfs : ExtendedCollectible
        {
            /// <summary>
            /// Each nested class has its own static flag: this one is shared by all QuebecScarfs
            /// instances in the process and is separate from Monsterville2_Invitations' flag. It is
            /// set only in IntroduceTask and never reset here.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                return "[17825]Quebec: Chansonnier asks for Scarfs at level 1";
            }

            protected override string GetGoalString()
            {
                return "[17826]Quebec: Collect all Scarfs";
            }

            /// <summary>
            /// The base flag is true when the city data already has levels or the introduction
            /// already ran. Example: Levels.Count 3 gives true whatever the static flag holds;
            /// Levels.Count 0 with the flag still false gives false. The last argument is 0.
            /// </summary>
            public QuebecScarfs(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced,
                0)
            {
                // Only the FeatureUnlocked status queues the intro. The task is added to m.Root's
                // task list, so it runs from the map root's tasks and not from this collectible.
                if (status == CollectibleStatus.FeatureUnlocked)
                {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// The do-while forces one 1f yield before the first test, and the test repeats after
            /// every yield. Both parts must hold at the same check: the map is the top dialog and
            /// no camera target widget is set.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                } while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));

                // Checked once the wait ends. If the map is closing, the flag stays false and
                // IntroduceCharacter is skipped, so a new QuebecScarfs built while Levels.Count is
                // 0 will queue the task again.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// The AfterBuildingCollectible classes below pass ids 0, 1, 2, 4, 5, 6, 8, 9 and 10, in
        /// that order. Each widget level equals 10 × (id + 1) + 1. Example: id 0 here gives 10 × 1
        /// + 1 = 11, so the widget is Level11-Collectible, and id 10 in QuebecCanes gives Level111.
        /// </summary>
        private class QuebecPhotoCameras : AfterBuildingCollectible
        {
            /// <summary>
            /// A compile-time constant passed straight to the base constructor, so every instance
            /// of this class uses the same id.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            /// <summary>
            /// Across the ten collectibles the widget names run Level1, Level11, Level21, Level31,
            /// Level51, Level61, Level71, Level91, Level101 and Level111. Each one matches the
            /// level named in that class's initial string.
            /// </summary>
            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[17827]Quebec: Сlimber asks for Photo cameras at level 11";
            }

            protected override string GetGoalString()
            {
                return "[17828]Quebec: Collect all Photo cameras";
            }

            public QuebecPhotoCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 1 and widget Level21-Collectible; marker and icon both carry the number
        /// 3.
        /// </summary>
        private class QuebecWheels : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[17829]Quebec: Sea captain asks for Wheels at level 21";
            }

            protected override string GetGoalString()
            {
                return "[17830]Quebec: Collect all Wheels";
            }

            public QuebecWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 2 and widget Level31-Collectible: 10 × 3 + 1 = 31.
        /// </summary>
        private class QuebecHats : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                // One string literal, split over two lines only for length.
                return
                    "[17831]Quebec: Guide in historical costume asks for Hats at level 31";
            }

            protected override string GetGoalString()
            {
                return "[17832]Quebec: Collect all Hats";
            }

            public QuebecHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id steps from 2 to 4 here, and the widget steps from Level31 to Level51, so the 10 × (id
        /// + 1) + 1 relation still holds. The marker and icon numbers stay sequential at 5.
        /// </summary>
        private class QuebecMegaphones : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                return "[17833]Quebec: Sea captain asks for Megaphones at level 51";
            }

            protected override string GetGoalString()
            {
                return "[17834]Quebec: Collect all Megaphones";
            }

            public QuebecMegaphones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 5 and widget Level61-Collectible: 10 × 6 + 1 = 61.
        /// </summary>
        private class QuebecPuppetDragons : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                // One string literal, split over two lines only for length.
                return
                    "[17835]Quebec: Children's storyteller asks for Puppet dragons at level 61";
            }

            protected override string GetGoalString()
            {
                return "[17836]Quebec: Collect all Puppet dragons";
            }

            public QuebecPuppetDragons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 6 and widget Level71-Collectible, with marker and icon number 7.
        /// </summary>
        private class QuebecIceAxes : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible7";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO7";
            }

            protected override string GetInitialString()
            {
                return "[17837]Quebec: Сlimber asks for Ice axes at level 71";
            }

            protected override string GetGoalString()
            {
                return "[17838]Quebec: Collect all Ice axes";
            }

            public QuebecIceAxes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id steps from 6 to 8 here, matching the widget step from Level71 to Level91 (10 × 9 + 1
        /// = 91). The marker and icon number stays sequential at 8.
        /// </summary>
        private class QuebecMicrophones : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible8";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO8";
            }

            protected override string GetInitialString()
            {
                return "[17839]Quebec: Chansonnier asks for Microphones at level 91";
            }

            protected override string GetGoalString()
            {
                return "[17840]Quebec: Collect all Microphones";
            }

            public QuebecMicrophones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 9 with widget Level101-Collectible, the first three-digit level name in
        /// this map.
        /// </summary>
        private class QuebecGlasses : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible9";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO9";
            }

            protected override string GetInitialString()
            {
                return
                    "[17841]Quebec: Children's storyteller asks for Glasses at level 101";
            }

            protected override string GetGoalString()
            {
                return "[17842]Quebec: Collect all Glasses";
            }

            public QuebecGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Last collectible of the map, with the largest id, 10, and widget Level111-Collectible;
        /// its marker and icon use number 10.
        /// </summary>
        private class QuebecCanes : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "QuebecCollectible10";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Quebec/Data/StoryAni/SO10";
            }

            protected override string GetInitialString()
            {
                return
                    "[17843]Quebec: Guide in historical costume asks for Canes at level 111";
            }

            protected override string GetGoalString()
            {
                return "[17844]Quebec: Collect all Canes";
            }

            public QuebecCanes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Twelve entries, SO1 to SO12 in array order. Character values repeat across entries, for
        /// example QuebecSeaCaptain for SO1, SO2 and SO12, so Character does not identify an entry.
        /// Only the array reference is readonly; the elements can still be changed. Each GoalText
        /// keeps a {0} placeholder for the caller to fill.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[]
        {
            new SoConfig
            {
                // Within each entry, Title, Description and CardName carry three consecutive
                // bracketed numbers, while the GoalText numbers form their own run from 17917 to
                // 17928.
                Title = "[17881]Quebec SO1 Title",
                Description = "[17882]Quebec SO1 Desc",
                Character = "QuebecSeaCaptain",
                CardName = "[17883]Quebec SO1 Card",
                CardImage = "7",
                GoalText = "[17917]Quebec: Drop {0} SO1"
            },
            new SoConfig
            {
                Title = "[17884]Quebec SO2 Title",
                Description = "[17885]Quebec SO2 Desc",
                Character = "QuebecSeaCaptain",
                CardName = "[17886]Quebec SO2 Card",
                CardImage = "13",
                GoalText = "[17918]Quebec: Drop {0} SO2"
            },
            new SoConfig
            {
                Title = "[17887]Quebec SO3 Title",
                Description = "[17888]Quebec SO3 Desc",
                Character = "QuebecStoryteller",
                CardName = "[17889]Quebec SO3 Card",
                CardImage = "27",
                GoalText = "[17919]Quebec: Drop {0} SO3"
            },
            new SoConfig
            {
                Title = "[17890]Quebec SO4 Title",
                Description = "[17891]Quebec SO4 Desc",
                Character = "QuebecGuide",
                CardName = "[17892]Quebec SO4 Card",
                CardImage = "36",
                GoalText = "[17920]Quebec: Drop {0} SO4"
            },
            new SoConfig
            {
                Title = "[17893]Quebec SO5 Title",
                Description = "[17894]Quebec SO5 Desc",
                Character = "QuebecClimber",
                CardName = "[17895]Quebec SO5 Card",
                CardImage = "46",
                GoalText = "[17921]Quebec: Drop {0} SO5"
            },
            new SoConfig
            {
                Title = "[17896]Quebec SO6 Title",
                Description = "[17897]Quebec SO6 Desc",
                Character = "QuebecStoryteller",
                CardName = "[17898]Quebec SO6 Card",
                CardImage = "54",
                GoalText = "[17922]Quebec: Drop {0} SO6"
            },
            new SoConfig
            {
                Title = "[17899]Quebec SO7 Title",
                Description = "[17900]Quebec SO7 Desc",
                Character = "QuebecChansonnier",
                CardName = "[17901]Quebec SO7 Card",
                CardImage = "62",
                GoalText = "[17923]Quebec: Drop {0} SO7"
            },
            new SoConfig
            {
                Title = "[17902]Quebec SO8 Title",
                Description = "[17903]Quebec SO8 Desc",
                Character = "QuebecGuide",
                CardName = "[17904]Quebec SO8 Card",
                CardImage = "72",
                GoalText = "[17924]Quebec: Drop {0} SO8"
            },
            new SoConfig
            {
                Title = "[17905]Quebec SO9 Title",
                Description = "[17906]Quebec SO9 Desc",
                Character = "QuebecClimber",
                CardName = "[17907]Quebec SO9 Card",
                CardImage = "83",
                GoalText = "[17925]Quebec: Drop {0} SO9"
            },
            new SoConfig
            {
                Title = "[17908]Quebec SO10 Title",
                Description = "[17909]Quebec SO10 Desc",
                Character = "QuebecChansonnier",
                CardName = "[17910]Quebec SO10 Card",
                CardImage = "97",
                GoalText = "[17926]Quebec: Drop {0} S1O"
            },
            new SoConfig
            {
                Title = "[17911]Quebec SO11 Title",
                Description = "[17912]Quebec SO11 Desc",
                Character = "QuebecClimber",
                CardName = "[17913]Quebec SO11 Card",
                CardImage = "107",
                GoalText = "[17927]Quebec: Drop {0} S11"
            },
            new SoConfig
            {
                Title = "[17914]Quebec SO12 Title",
                Description = "[17915]Quebec SO12 Desc",
                Character = "QuebecSeaCaptain",
                CardName = "[17916]Quebec SO12 Card",
                CardImage = "112",
                GoalText = "[17928]Quebec: Drop {0} S12"
            }
        };

        /// <summary>
        /// Twelve entries, with images KB_01 to KB_12 in array order. In each entry, Name,
        /// Description and HelperMessage carry three consecutive bracketed numbers, starting at
        /// 17845. As with SoConfigs, only the array reference is readonly.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[]
        {
            new KeyBuildingConfig
            {
                // Every HelperMessage repeats the building's name inside one fixed sentence about
                // unlocking new levels, so a renamed building needs its name changed in both Name
                // and HelperMessage.
                Name = "[17845]Quebec: The Quebec Bridge",
                Description = "[17846]Quebec: The Quebec Bridge Description",
                HelperMessage = "[17847]Quebec: You can't unlock new levels until you've built the The Quebec Bridge",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig
            {
                Name = "[17848]Quebec: Universite Laval",
                Description = "[17849]Quebec: Universite Laval Description",
                HelperMessage = "[17850]Quebec: You can't unlock new levels until you've built the Universite Laval",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig
            {
                Name = "[17851]Quebec: First Nations Hotel-Museum",
                Description = "[17852]Quebec: First Nations Hotel-Museum Description",
                HelperMessage =
                    "[17853]Quebec: You can't unlock new levels until you've built the First Nations Hotel-Museum",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig
            {
                Name = "[17854]Quebec: Palace Station",
                Description = "[17855]Quebec: Palace Station Description",
                HelperMessage = "[17856]Quebec: You can't unlock new levels until you've built the Palace Station",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig
            {
                Name = "[17857]Quebec: National Museum of Fine Arts of Quebec",
                Description = "[17858]Quebec: National Museum of Fine Arts of Quebec Description",
                HelperMessage =
                    "[17859]Quebec: You can't unlock new levels until you've built the National Museum of Fine Arts of Quebec",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig
            {
                Name = "[17860]Quebec: City Armoury",
                Description = "[17861]Quebec: City Armoury Description",
                HelperMessage = "[17862]Quebec: You can't unlock new levels until you've built the City Armoury",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig
            {
                Name = "[17863]Quebec: The Parliament Building",
                Description = "[17864]Quebec: The Parliament Building Description",
                HelperMessage =
                    "[17865]Quebec: You can't unlock new levels until you've built the The Parliament Building",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig
            {
                Name = "[17866]Quebec: Citadel of Quebec",
                Description = "[17867]Quebec: Citadel of Quebec Description",
                HelperMessage = "[17868]Quebec: You can't unlock new levels until you've built the Citadel of Quebec",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_08"
            },
            new KeyBuildingConfig
            {
                Name = "[17869]Quebec: Chateau Frontenac",
                Description = "[17870]Quebec: Chateau Frontenac Description",
                HelperMessage = "[17871]Quebec: You can't unlock new levels until you've built the Chateau Frontenac",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_09"
            },
            new KeyBuildingConfig
            {
                Name = "[17872]Quebec: Museum of French-speaking America",
                Description = "[17873]Quebec: Museum of French-speaking America Description",
                HelperMessage =
                    "[17874]Quebec: You can't unlock new levels until you've built the Museum of French-speaking America",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_10"
            },
            new KeyBuildingConfig
            {
                Name = "[17875]Quebec: Museum of civilization",
                Description = "[17876]Quebec: Museum of civilization Description",
                HelperMessage =
                    "[17877]Quebec: You can't unlock new levels until you've built the Museum of civilization",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_11"
            },
            new KeyBuildingConfig
            {
                Name = "[17878]Quebec: Basilica of St. Anne de Beaupre",
                Description = "[17879]Quebec: Basilica of St. Anne de Beaupre Description",
                HelperMessage =
                    "[17880]Quebec: You can't unlock new levels until you've built the Basilica of St. Anne de Beaupre",
                Image = "Game/Levels/Quebec/Data/KeyBuildings/KB_12"
            }
        };
    }
}
