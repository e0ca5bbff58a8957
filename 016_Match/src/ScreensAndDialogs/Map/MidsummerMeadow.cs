/*
 * Defines the Midsummer Meadow map as a subclass of EventCityMap. It places the start of the
 * arrival spline and creates six collectible quests in marker order. The first quest,
 * MidsummerMeadowPipes, can queue a coroutine that waits for the map to be the top dialog with a
 * null camera, records the intro in a static flag and calls IntroduceCharacter. The remaining five
 * pass consecutive key building ids 0 to 4 and fixed strings to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class MidsummerMeadow : Match.ScreensAndDialogs.Map.EventCityMap
    {
        /// <summary>
        /// Sets the arrival path's start to (0.51, 0.58) and zeroes its tangent angle and weight.
        /// The end point gets only a zero tangent angle; its position and weight are not touched
        /// here.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(0.51f, 0.58f);
            startPoint.TangentAngle = 0.0f;
            startPoint.TangentWeight = 0.0f;
            endPoint.TangentAngle = 0.0f;
        }

        /// <summary>
        /// Each quest object is constructed and dropped, so its constructor must do any
        /// registration with the owner. The order here matches the marker suffixes 1 to 6 and the
        /// widget levels 1, 11, 21, 31, 41 and 51.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new MidsummerMeadow.MidsummerMeadowPipes((Match.ScreensAndDialogs.Map.Map) this);
            new MidsummerMeadow.MidsummerMeadowHulaHoops((Match.ScreensAndDialogs.Map.Map) this);
            new MidsummerMeadow.MidsummerMeadowFruit((Match.ScreensAndDialogs.Map.Map) this);
            new MidsummerMeadow.MidsummerMeadowStones((Match.ScreensAndDialogs.Map.Map) this);
            new MidsummerMeadow.MidsummerMeadowBalls((Match.ScreensAndDialogs.Map.Map) this);
            new MidsummerMeadow.MidsummerMeadowCostumes((Match.ScreensAndDialogs.Map.Map) this);
        }

        private class MidsummerMeadowPipes : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
        {
            /// <summary>
            /// Static per class, so it holds across every MidsummerMeadow instance in the process.
            /// It starts false and is set only by IntroduceTask.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[10876]MidsummerMeadow: Panpipes Player asks for pipes at level 1";
            }

            protected override string GetGoalString()
            {
                return "[10877]MidsummerMeadow: Collect all pipes";
            }

            /// <summary>
            /// The base receives true when cityData already has at least one level or the flag is
            /// set. Example: on an empty city before any intro this is false, so the base may leave
            /// status Uninitialized and the check below queues the task.
            /// </summary>
            public MidsummerMeadowPipes(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || MidsummerMeadow.MidsummerMeadowPipes.characterIntroduced, 0, null, null, null)
            {
                if (this.status != Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Uninitialized )
                    return;
                this.m.tasks.Add(this.IntroduceTask());
            }

            /// <summary>
            /// Yields once unconditionally, then re-checks on each pass until IsTopDialog() is true
            /// and camera is null. If either condition stays unmet, the task keeps yielding and
            /// nothing is introduced.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                }
                while (!this.m.IsTopDialog() || this.m.camera != null);
                // A map that started closing during the wait exits here, so neither the flag nor
                // IntroduceCharacter is touched.
                if (this.m.closing)
                    yield break;
                else
                {
                    // Set first, so the flag is true before IntroduceCharacter begins.
                    MidsummerMeadow.MidsummerMeadowPipes.characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }

        private class MidsummerMeadowHulaHoops : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Must equal the id literal in this class's base call. In this map the widget level is
            /// 10 × id + 11, so id 0 pairs with Level11 and id 4 with Level51.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible2";
            }

            protected override string GetInitialString()
            {
                return "[10878]MidsummerMeadow: Acrobat asks for hula hoops at level 11";
            }

            protected override string GetGoalString()
            {
                return "[10879]MidsummerMeadow: Collect all hula hoops";
            }

            public MidsummerMeadowHulaHoops(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 0, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class MidsummerMeadowFruit : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[10880]MidsummerMeadow: Ttania asks for fruit at level 21";
            }

            protected override string GetGoalString()
            {
                return "[10881]MidsummerMeadow: Collect all fruit";
            }

            public MidsummerMeadowFruit(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 1, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class MidsummerMeadowStones : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[10882]MidsummerMeadow: Druid asks for stones at level 31";
            }

            protected override string GetGoalString()
            {
                return "[10883]MidsummerMeadow: Collect all stones";
            }

            public MidsummerMeadowStones(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 2, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class MidsummerMeadowBalls : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Ids in this map are contiguous from 0 to 4, so id 3 is used here and pairs with
            /// Level41.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 3;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level41-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible5";
            }

            protected override string GetInitialString()
            {
                return "[10884]MidsummerMeadow: Jongleur asks for balls at level 41";
            }

            protected override string GetGoalString()
            {
                return "[10885]MidsummerMeadow: Collect all balls";
            }

            public MidsummerMeadowBalls(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 3, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class MidsummerMeadowCostumes : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Highest id in this map. Strings 10876 to 10887 run in order across all six quests.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "MidsummerMeadowCollectible6";
            }

            protected override string GetInitialString()
            {
                return "[10886]MidsummerMeadow: Summer Festival participants asks for costumes at level 51";
            }

            protected override string GetGoalString()
            {
                return "[10887]MidsummerMeadow: Collect all costumes";
            }

            public MidsummerMeadowCostumes(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 4, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }
    }
}
