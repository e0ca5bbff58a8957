/*
 * Defines the Monsterville2_ map on top of EventCityMap: it shapes the arrival spline, creates six
 * collectibles and exposes two static config tables. CreateCollectibles constructs one instance of
 * each nested collectible class with the map as owner. The first, Monsterville2_Invitations,
 * derives from ExtendedCollectible and may queue a one-time character introduction on the map
 * root. The other five derive from AfterBuildingCollectible and pass a fixed key building id from
 * 0 to 4. SoConfigs and KbConfigs hold six entries each and are built once, when the type is
 * initialized.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Yuzu;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Holds no instance fields of its own, so all of this map's behavior comes from the overrides
    /// below and from the nested collectible types.
    /// </summary>
    public class Monsterville2_ : EventCityMap
    {
        /// <summary>
        /// Only the start point gets a position, (-1.4, 0); the end point keeps whatever position
        /// it was given and only has its tangent angle set. Both tangent angles end up 0, and the
        /// start tangent weight is 0.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-1.4f, 0);
            startPoint.TangentAngle = 0f;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Six collectibles are built in a fixed order, Invitations first; the created objects are
        /// not stored here, so in this method only the work their constructors do has any effect.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new Monsterville2_Invitations(this);
            new Monsterville2_PaintTubes(this);
            new Monsterville2_Brooms(this);
            new Monsterville2_Hats(this);
            new Monsterville2_HairPins(this);
            new Monsterville2_BristleBrushes(this);
        }

        /// <summary>
        /// First collectible of the map, on widget Level1-Collectible. Unlike the other five it
        /// does not take a key building id; instead its constructor may start a one-time character
        /// introduction.
        /// </summary>
        private class Monsterville2_Invitations : ExtendedCollectible
        {
            /// <summary>
            /// Static, so one value is shared by every Monsterville2_Invitations instance for the
            /// life of the process, not kept per map object. It only changes from false to true,
            /// inside IntroduceTask, and it is read by the base constructor call on every later
            /// construction.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                return "[11954]Monsterville2_: Dracula asks for Invitations at level 1";
            }

            protected override string GetGoalString()
            {
                return "[11955]Monsterville2_: Collect all Invitations";
            }

            /// <summary>
            /// The second base argument is true when the city data already lists a level or the
            /// character was introduced earlier. Example: Levels.Count 0 with characterIntroduced
            /// false gives false; after one successful introduction, a new instance with
            /// Levels.Count still 0 gives true. The third argument is 0.
            /// </summary>
            public Monsterville2_Invitations(Map owner) : base(owner,
                owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                // The intro task is queued only when status is FeatureUnlocked after the base
                // constructor has run; any other status adds no task.
                if (status == CollectibleStatus.FeatureUnlocked)
                {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// Coroutine run from the map root's task list: it waits until the map is the top
            /// dialog and the camera has no target widget, then introduces the character unless the
            /// map is closing.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                // The do-while makes at least one 1f yield happen before the first check. The
                // condition is tested again after every yield, so the task keeps waiting while
                // another dialog is on top or a camera target widget is set.
                do
                {
                    yield return 1f;
                } while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));

                // If the map started closing during the wait, the flag stays false and nothing is
                // shown, so a later instance built while Levels.Count is 0 can queue the
                // introduction again.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// The five AfterBuildingCollectible classes differ only in their strings and in
        /// AppearsAfterKeyBuildingId. The widget level follows 10 × (id + 1) + 1: id 0 here gives
        /// Level11, and id 4 in Monsterville2_BristleBrushes gives Level51.
        /// </summary>
        private class Monsterville2_PaintTubes : AfterBuildingCollectible
        {
            /// <summary>
            /// A compile-time constant passed unchanged to the base constructor, so every instance
            /// of this class uses the same id.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[11956]Monsterville2_: Mummy asks for Paint Tubes at level 11";
            }

            protected override string GetGoalString()
            {
                return "[11957]Monsterville2_: Collect all Paint Tubes";
            }

            public Monsterville2_PaintTubes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 1 and widget Level21-Collectible, by the same 10 × (1 + 1) + 1 = 21
        /// relation as its neighbours.
        /// </summary>
        private class Monsterville2_Brooms : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[11958]Monsterville2_: Witch asks for Brooms at level 21";
            }

            protected override string GetGoalString()
            {
                return "[11959]Monsterville2_: Collect all Brooms";
            }

            public Monsterville2_Brooms(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 2; widget Level31-Collectible matches 10 × 3 + 1 = 31.
        /// </summary>
        private class Monsterville2_Hats : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[11960]Monsterville2_: Invisible Man asks for Hats at level 31";
            }

            protected override string GetGoalString()
            {
                return "[11961]Monsterville2_: Collect all Hats";
            }

            public Monsterville2_Hats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Key building id 3 with widget Level41-Collectible.
        /// </summary>
        private class Monsterville2_HairPins : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 3;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO5";
            }

            protected override string GetInitialString()
            {
                // One string literal, split over two lines only for length.
                return
                    "[11962]Monsterville2_: Frankenstein & Frankenstein's Bride asks for Hair Pins at level 41";
            }

            protected override string GetGoalString()
            {
                return "[11963]Monsterville2_: Collect all Hair Pins";
            }

            public Monsterville2_HairPins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Last collectible of the map, with the highest key building id, 4, and widget
        /// Level51-Collectible.
        /// </summary>
        private class Monsterville2_BristleBrushes : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "Monsterville2_Collectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/Monsterville2_/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[11964]Monsterville2_: Wolfman asks for Bristle brushes at level 51";
            }

            protected override string GetGoalString()
            {
                return "[11965]Monsterville2_: Collect all Bristle brushes";
            }

            public Monsterville2_BristleBrushes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Six entries, in SO1 to SO6 order, the same numbering the collectibles use in their icon
        /// paths. Only the array reference is readonly; its elements and their fields can still be
        /// changed at run time. Each GoalText keeps a {0} placeholder for the caller to fill.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[]
        {
            new SoConfig
            {
                // Each entry gives Title, Description, Character, CardName, CardImage and
                // GoalText; CardImage is a string, not a number.
                Title = "[11985]Monsterville2_ SO1 Title",
                Description = "[11991]Monsterville2_ SO1 Desc",
                Character = "Monsterville2_InvisibleMan",
                CardName = "[11979]Monsterville2_ SO1 Card",
                CardImage = "2",
                GoalText = "[11998]Monsterville2_: Drop {0} SO1"
            },
            new SoConfig
            {
                Title = "[11986]Monsterville2_ SO2 Title",
                Description = "[11992]Monsterville2_ SO2 Desc",
                Character = "Monsterville2_Frankenstein",
                CardName = "[11980]Monsterville2_ SO2 Card",
                CardImage = "19",
                GoalText = "[12000]Monsterville2_: Drop {0} SO2"
            },
            new SoConfig
            {
                Title = "[11987]Monsterville2_ SO3 Title",
                Description = "[11993]Monsterville2_ SO3 Desc",
                Character = "Monsterville2_WolfMan",
                CardName = "[11981]Monsterville2_ SO3 Card",
                CardImage = "23",
                GoalText = "[12002]Monsterville2_: Drop {0} SO3"
            },
            new SoConfig
            {
                Title = "[11988]Monsterville2_ SO4 Title",
                Description = "[11994]Monsterville2_ SO4 Desc",
                Character = "Monsterville2_Witch",
                CardName = "[11982]Monsterville2_ SO4 Card",
                CardImage = "33",
                GoalText = "[12004]Monsterville2_: Drop {0} SO4"
            },
            new SoConfig
            {
                Title = "[11989]Monsterville2_ SO5 Title",
                Description = "[11995]Monsterville2_ SO5 Desc",
                Character = "Monsterville2_Mummy",
                CardName = "[11983]Monsterville2_ SO5 Card",
                CardImage = "42",
                GoalText = "[12006]Monsterville2_: Drop {0} SO5"
            },
            new SoConfig
            {
                Title = "[11990]Monsterville2_ SO6 Title",
                Description = "[11996]Monsterville2_ SO6 Desc",
                Character = "Monsterville2_Dracula",
                CardName = "[11984]Monsterville2_ SO6 Card",
                CardImage = "57",
                GoalText = "[12008]Monsterville2_: Drop {0} SO6"
            }
        };

        /// <summary>
        /// Six entries, with images KB_01 to KB_06 in array order; as with SoConfigs, only the
        /// array reference is readonly.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[]
        {
            new KeyBuildingConfig
            {
                // Every HelperMessage uses one fixed sentence and names the building that must be
                // built before new levels unlock.
                Name = "[11936]Monsterville2_: The old cemetery",
                Description = "[11973]Monsterville2_: The old cemetery Description",
                HelperMessage =
                    "[11942]Monsterville2_: You can't unlock new levels until you've built the The old cemetery",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig
            {
                Name = "[11937]Monsterville2_: Witch's house",
                Description = "[11974]Monsterville2_: Witch's house Description",
                HelperMessage = "[11943]Monsterville2_: You can't unlock new levels until you've built the Witch's house",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig
            {
                Name = "[11938]Monsterville2_: Invisible Man Lab",
                Description = "[11975]Monsterville2_: Invisible Man Lab Description",
                HelperMessage =
                    "[11944]Monsterville2_: You can't unlock new levels until you've built the Invisible Man Lab",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig
            {
                Name = "[11939]Monsterville2_: Frankenstein's House",
                Description = "[11976]Monsterville2_: Frankenstein's House Description",
                HelperMessage =
                    "[11945]Monsterville2_: You can't unlock new levels until you've built the Frankenstein's House",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig
            {
                Name = "[11940]Monsterville2_: Wolfman's Woods",
                Description = "[11977]Monsterville2_: Wolfman's Woods Description",
                HelperMessage =
                    "[11946]Monsterville2_: You can't unlock new levels until you've built the Wolfman's Woods",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig
            {
                Name = "[11941]Monsterville2_: Dracula's Castle",
                Description = "[11978]Monsterville2_: Dracula's Castle Description",
                HelperMessage =
                    "[11947]Monsterville2_: You can't unlock new levels until you've built the Dracula's Castle",
                Image = "Game/Levels/Monsterville2_/Data/KeyBuildings/KB_06"
            }
        };
    }
}
