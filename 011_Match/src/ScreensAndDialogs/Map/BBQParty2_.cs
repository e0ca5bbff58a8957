/*
 * Sets up an event-city map that scrolls horizontally with a parallax animation, and holds its
 * story content. Both ends of the horizontal scroll range are moved inward by a fixed offset. The
 * right end is then pulled back to a hard-coded X position, chosen by the first unbuilt key
 * building among status indices 0 to 2. After control setup, a task maps the camera's horizontal
 * position onto the parallax animation's timeline, between its Start and End markers. Static
 * tables hold texts and images for four story objects and four key buildings. Four nested
 * collectible classes supply widget names, texture paths and strings, and the first of them
 * introduces its character once the map is the top dialog and the camera is idle.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    public class BBQParty2_ : EventCityMap
    {
        /// <summary>
        /// Only the start point gets a position. The end point keeps the position it already has
        /// and only has its tangent angle set to zero.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-6.60f, 0.60f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0f;
            endPoint.TangentAngle = 0;
        }

        public override float MapScaleMax
        {
            get
            {
                // The maximum scale is halved only in landscape with an aspect ratio above 1.7. A
                // 16:9 screen (about 1.78) halves it, a 4:3 screen (about 1.33) keeps the base
                // value, and portrait always keeps it.
                if ( !The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 1.7f )
                {
                    return base.MapScaleMax * 0.5f;
                }
                return base.MapScaleMax;
            }
        }

        protected override Camera.ScrollMode DefaultScrollingMode { get { return Camera.ScrollMode.HorizontalMixed; } }

        /// <summary>
        /// Fixed inset taken off each side of the horizontal scroll range in CalcScrollMinMax, and
        /// subtracted once more from the key-building limit there.
        /// </summary>
        public override float MaxScrollOffset { get { return 200f; } }

        public override string ArrivalAnimationName
        {
            get
            {
                return "MapParallax/ArrivalAni";
            }
        }

        /// <summary>
        /// Starts from the base range and moves both horizontal ends in by MaxScrollOffset. The
        /// right end is then pulled back to a point tied to the earliest unbuilt key building among
        /// indices 0 to 2. The Y bounds are left as the base computes them.
        /// </summary>
        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            min.X += MaxScrollOffset;
            max.X -= MaxScrollOffset;

            // Starts at the current right edge and stays there when none of the first three
            // statuses is false. In that case the half-view offset below is skipped.
            float KbXPositionForCalc = max.X;
            List<bool> KBstatuses = cityData.KeyBuildings;
            // The checks run from index 2 down to 0, so each later hit overwrites the earlier one
            // and the lowest false index wins. For statuses [true, false, false], 9306 is set
            // first and then 6774, so the result is 6774. The Count guards keep short lists from
            // being indexed out of range.
            if (KBstatuses.Count > 2 && !KBstatuses[2])
                KbXPositionForCalc = 9306.0f;
            if (KBstatuses.Count > 1 && !KBstatuses[1])
                KbXPositionForCalc = 6774f;
            if ( KBstatuses.Count > 0 && !KBstatuses[0])
                KbXPositionForCalc = 4962f;
            // When a building X was chosen, half the view width comes off it. With a 1024-wide
            // view and index 0 unbuilt, 4962 becomes 4450.
            if ( KbXPositionForCalc != max.X ) // offset by half
                KbXPositionForCalc -= viewSize.X / 2;

            // The limit loses MaxScrollOffset again and is clamped between min.X + 5 and max.X +
            // 10. Continuing the example, 4450 - 200 = 4250 is kept if it lies in that range. With
            // everything built the limit is max.X - 200, so the right edge ends 400 in from the
            // base value unless min.X + 5 is larger.
            max.X = Mathf.Clamp(KbXPositionForCalc - MaxScrollOffset, min.X + 5.0f, max.X + 10.0f);
        }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            // The base coroutine is yielded first, so the clouds animation and the parallax task
            // start only after it.
            yield return base.SetupControlsAsync();
            Root["MapParallax/CloudsGroup"].RunAnimation("Start");
            // The task sits on Root's task list and ends on its own once IsClosed turns true.
            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
        }

        /// <summary>
        /// Story-object entries SO1 to SO4 in array order. Each GoalText carries a {0}
        /// composite-format placeholder for whoever formats it.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[]
        {
            new SoConfig // 1
            {
                Title = "[14218]BBQParty2_ SO1 Title",
                Description = "[14222]BBQParty2_ SO1 Desc",
                Character = "BBQParty2_ADadAndHisSon",
                CardName = "[14214]BBQParty2_ SO1 Card",
                CardImage = "9",
                GoalText = "[14226]BBQParty2_: Drop {0} SO1"
            },
            new SoConfig // 2
            {
                Title = "[14219]BBQParty2_ SO2 Title",
                Description = "[14223]BBQParty2_ SO2 Desc",
                Character = "BBQParty2_AKidWithADog",
                CardName = "[14215]BBQParty2_ SO2 Card",
                CardImage = "16",
                GoalText = "[14227]BBQParty2_: Drop {0} SO2"
            },
            new SoConfig // 3
            {
                Title = "[14220]BBQParty2_ SO3 Title",
                Description = "[14224]BBQParty2_ SO3 Desc",
                Character = "BBQParty2_YoungCouple",
                CardName = "[14216]BBQParty2_ SO3 Card",
                CardImage = "28",
                GoalText = "[14228]BBQParty2_: Drop {0} SO3"
            },
            new SoConfig // 4
            {
                Title = "[14221]BBQParty2_ SO4 Title",
                Description = "[14225]BBQParty2_ SO4 Desc",
                Character = "BBQParty2_OlderManBarbecuing",
                CardName = "[14217]BBQParty2_ SO4 Card",
                CardImage = "34",
                GoalText = "[14229]BBQParty2_: Drop {0} SO4"
            },
        };

        /// <summary>
        /// Four key-building entries. CalcScrollMinMax reads only status indices 0 to 2 of
        /// cityData.KeyBuildings, so a fourth status never moves the scroll limit.
        /// </summary>
        public static readonly KeyBuildingConfig[] KbConfigs = new[]
        {
            new KeyBuildingConfig
            {
                Name = "[14206]BBQParty2_: Barbecue pit",
                Description = "[14210]BBQParty2_: Barbecue pit Description",
                HelperMessage = "[14183]BBQParty2_: You can\'t unlock new levels until you've built the Barbecue pit",
                Image = "Game/Levels/BBQParty2_/Data/KeyBuildings/Barbecue_Pit"
            },
            new KeyBuildingConfig
            {
                Name = "[14207]BBQParty2_: Picnic Table",
                Description = "[14211]BBQParty2_: Picnic Table Description",
                HelperMessage = "[14184]BBQParty2_: You can\'t unlock new levels until you've built the Picnic Table",
                Image = "Game/Levels/BBQParty2_/Data/KeyBuildings/Picnic_Table"
            },
            new KeyBuildingConfig
            {
                Name = "[14208]BBQParty2_: Sand Castle",
                Description = "[14212]BBQParty2_: Sand Castle Description",
                HelperMessage = "[14185]BBQParty2_: You can\'t unlock new levels until you've built the Sand Castle",
                Image = "Game/Levels/BBQParty2_/Data/KeyBuildings/Sand_Castle"
            },
            new KeyBuildingConfig
            {
                Name = "[14209]BBQParty2_: Playground with swing sets",
                Description = "[14213]BBQParty2_: Playground with swing sets Description",
                HelperMessage = "[14186]BBQParty2_: You can\'t unlock new levels until you've built the Playground with swing sets",
                Image = "Game/Levels/BBQParty2_/Data/KeyBuildings/Playground"
            },
        };
        /// <summary>
        /// Each collectible is built with this map as owner, and the references are not stored
        /// here. The later three pass key-building indices 0, 1 and 2.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new BBQParty2_Fribees(this);
            new BBQParty2_EarsOfCorn(this);
            new BBQParty2_Hamburgers(this);
            new BBQParty2_Cups(this);
        }

        /// <summary>
        /// Converts the camera's horizontal position into animation time with ratio = ViewPos.X /
        /// map.Width and time = Start + (End - Start) * ratio. With markers at 0 and 4, ViewPos.X
        /// at 500 and a width of 2000, the ratio is 0.25 and the time is 1. The marker times are
        /// read once, before the loop.
        /// </summary>
        private IEnumerator<object> ParallaxUpdateTask(string name)
        {
            var widget = Root[name];
            var minTime = widget.DefaultAnimation.Markers["Start"].Time;
            var maxTime = widget.DefaultAnimation.Markers["End"].Time;
            while (!IsClosed)
            {
                float offsetRatio = Camera.ViewPos.X / map.Width;
                widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * offsetRatio;
                // Yielding null resumes on the next update, so the animation time keeps following
                // the camera until the map is closed.
                yield return null;
            }
        }

        // SO1
        class BBQParty2_Fribees : ExtendedCollectible
        {
            /// <summary>
            /// Static, so once set it stays true for every later instance of this class in the same
            /// process, and it feeds into each later base-constructor call.
            /// </summary>
            private static bool characterIntroduced = false;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "BBQParty2_Collectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/BBQParty2_/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                return "[14193]BBQParty2_: A kid with a dog asks for Fribees at level 1";
            }

            protected override string GetGoalString()
            {
                return "[14194]BBQParty2_: Collect all Fribees";
            }

            /// <summary>
            /// The second base argument is true when the city already has level data or the
            /// character was introduced earlier in the process. The introduction task is queued
            /// only if the base leaves the status at Unknown.
            /// </summary>
            public BBQParty2_Fribees(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                if (status == CollectibleStatus.Unknown)
                {
                    m.Root.Tasks.Add(IntroduceTask);
                }
            }

            /// <summary>
            /// The do-while yields 1f before the first check, then keeps waiting while another
            /// dialog is on top or the camera has a target widget. The static flag is set just
            /// before IntroduceCharacter runs, and nothing happens if the map is closing by then.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        // SO2
        class BBQParty2_EarsOfCorn : AfterBuildingCollectible
        {
            /// <summary>
            /// Key-building index passed to the base constructor. The other two after-building
            /// collectibles use 1 and 2.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "BBQParty2_Collectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/BBQParty2_/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[14195]BBQParty2_: Young Couple asks for Ears of Corn at level 11";
            }

            protected override string GetGoalString()
            {
                return "[14196]BBQParty2_: Collect all Ears of Corn";
            }
            /// <summary>
            /// Passes only the owner and the index, so there is no introduction task or static flag
            /// here, unlike the first collectible.
            /// </summary>
            public BBQParty2_EarsOfCorn(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO3
        class BBQParty2_Hamburgers : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 1; the widget and strings point at level 21.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "BBQParty2_Collectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/BBQParty2_/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[14197]BBQParty2_: Older Man Barbecuing asks for Hamburgers at level 21";
            }

            protected override string GetGoalString()
            {
                return "[14198]BBQParty2_: Collect all Hamburgers";
            }
            public BBQParty2_Hamburgers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }

        // SO4
        class BBQParty2_Cups : AfterBuildingCollectible
        {
            /// <summary>
            /// Index 2, the highest index any collectible of this map passes.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "BBQParty2_Collectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/BBQParty2_/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[14199]BBQParty2_: Dad and His Son asks for Cups at level 31";
            }

            protected override string GetGoalString()
            {
                return "[14200]BBQParty2_: Collect all Cups";
            }
            public BBQParty2_Cups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            { }
        }
    }
}
