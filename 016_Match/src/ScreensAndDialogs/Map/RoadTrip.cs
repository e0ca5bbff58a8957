/*
 * Defines the Road Trip map as a subclass of EventCityMap. It sets the start of the arrival spline
 * and creates six collectible quests. The first, RoadTripTrays, derives from ExtendedCollectible
 * and can queue an intro coroutine on the owner's task list, guarded by a static flag so the intro
 * is recorded across instances. The other five forward key building ids 0 to 4 and fixed widget,
 * marker and text strings to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class RoadTrip : Match.ScreensAndDialogs.Map.EventCityMap
    {
        /// <summary>
        /// Moves only the start point, to (-2.5, 3), and zeroes its tangent angle and weight. The
        /// end point keeps its position and weight and only has its tangent angle set to zero.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-2.5f, 3f);
            startPoint.TangentAngle = 0.0f;
            startPoint.TangentWeight = 0.0f;
            endPoint.TangentAngle = 0.0f;
        }

        /// <summary>
        /// Creates the six quests without storing them, in marker order 1 to 6. Each constructor
        /// receives this map as owner, which is the only link made here.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new RoadTrip.RoadTripTrays((Match.ScreensAndDialogs.Map.Map) this);
            new RoadTrip.RoadTripGasPumps((Match.ScreensAndDialogs.Map.Map) this);
            new RoadTrip.RoadTripMonkeyToy((Match.ScreensAndDialogs.Map.Map) this);
            new RoadTrip.RoadTripKeys((Match.ScreensAndDialogs.Map.Map) this);
            new RoadTrip.RoadTripGuitars((Match.ScreensAndDialogs.Map.Map) this);
            new RoadTrip.RoadTripGasolineCans((Match.ScreensAndDialogs.Map.Map) this);
        }

        private class RoadTripTrays : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
        {
            /// <summary>
            /// Shared by every RoadTripTrays instance because it is static. Once set, it stays true
            /// for the rest of the process.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[11138]RoadTrip: Car Hop asks for trays at level 1";
            }

            protected override string GetGoalString()
            {
                return "[11139]RoadTrip: Collect all trays";
            }

            /// <summary>
            /// The boolean passed to the base is true if the city already has levels or the intro
            /// has already happened. Only when the base leaves status Uninitialized is
            /// IntroduceTask added to m.tasks, at most once per construction.
            /// </summary>
            public RoadTripTrays(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || RoadTrip.RoadTripTrays.characterIntroduced, 0, null, null, null)
            {
                if (this.status != Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Uninitialized )
                    return;
                this.m.tasks.Add(this.IntroduceTask());
            }

            /// <summary>
            /// The do-while yields 1f before its first check, then loops while the map is not the
            /// top dialog or a camera is set. It proceeds only when both conditions clear.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                }
                while (!this.m.IsTopDialog() || this.m.camera != null);
                // If the map began closing during the wait, the task stops here and leaves the
                // flag false.
                if (this.m.closing)
                    yield break;
                else
                {
                    // The flag is marked before the character is introduced, so a collectible
                    // built afterwards passes true to its base.
                    RoadTrip.RoadTripTrays.characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }

        private class RoadTripGasPumps : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Keep this in step with the id passed to the base constructor. Widget levels here are
            /// 10 × id + 11, giving Level11 for id 0.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible2";
            }

            protected override string GetInitialString()
            {
                return "[11140]RoadTrip: Gas Station Attendant asks for gas pumps at level 11";
            }

            protected override string GetGoalString()
            {
                return "[11141]RoadTrip: Collect all gas pumps";
            }

            public RoadTripGasPumps(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 0, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class RoadTripMonkeyToy : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible3";
            }

            protected override string GetInitialString()
            {
                // The bracketed number is returned as part of the text. This file's strings run
                // from 11138 to 11149, two per quest in creation order.
                return "[11142]RoadTrip: Roadside Attraction Worker asks for Monkey Toy at level 21";
            }

            protected override string GetGoalString()
            {
                return "[11143]RoadTrip: Collect all Monkey Toy";
            }

            public RoadTripMonkeyToy(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 1, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class RoadTripKeys : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[11144]RoadTrip: Motel Clerk asks for keys at level 31";
            }

            protected override string GetGoalString()
            {
                return "[11145]RoadTrip: Collect all keys";
            }

            public RoadTripKeys(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 2, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class RoadTripGuitars : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 3;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible5";
            }

            protected override string GetInitialString()
            {
                return "[11146]RoadTrip: Rocker asks for guitars at level 41";
            }

            protected override string GetGoalString()
            {
                return "[11147]RoadTrip: Collect all guitars";
            }

            public RoadTripGuitars(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 3, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class RoadTripGasolineCans : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Highest id in this map, pairing with Level51 since 10 × 4 + 11 = 51.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "RoadTripCollectible6";
            }

            protected override string GetInitialString()
            {
                return "[11148]RoadTrip: Gas Station Attendant asks for gasoline cans at level 51";
            }

            protected override string GetGoalString()
            {
                return "[11149]RoadTrip: Collect all gasoline cans";
            }

            public RoadTripGasolineCans(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 4, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }
    }
}
