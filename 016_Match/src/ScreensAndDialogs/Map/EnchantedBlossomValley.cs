/*
 * Defines the Enchanted Blossom Valley map as a subclass of EventCityMap rather than Map. It
 * places the start of the arrival spline and creates four collectible quests. The first quest may
 * queue an intro coroutine that waits until the map is the top dialog with no camera set. The
 * other three only pass key building ids 0 to 2 and fixed strings to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class EnchantedBlossomValley : Match.ScreensAndDialogs.Map.EventCityMap
    {
        /// <summary>
        /// Places the start of the arrival path at (0.48, 0.55) and zeroes its tangent angle and
        /// weight. Only the end point's tangent angle is set, so its position and weight stay as
        /// the caller supplied them.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(0.48f, 0.55f);
            startPoint.TangentAngle = 0.0f;
            startPoint.TangentWeight = 0.0f;
            endPoint.TangentAngle = 0.0f;
        }

        /// <summary>
        /// Constructs the four quests in marker order 1 to 4 without keeping references to them.
        /// Anything that ties them to this map has to happen in their constructors.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new EnchantedBlossomValley.EnchantedBlossomValleyViolets((Match.ScreensAndDialogs.Map.Map) this);
            new EnchantedBlossomValley.EnchantedBlossomValleyAcorns((Match.ScreensAndDialogs.Map.Map) this);
            new EnchantedBlossomValley.EnchantedBlossomValleySpringPlanting((Match.ScreensAndDialogs.Map.Map) this);
            new EnchantedBlossomValley.EnchantedBlossomValleyFlowers((Match.ScreensAndDialogs.Map.Map) this);
        }

        private class EnchantedBlossomValleyViolets : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
        {
            /// <summary>
            /// Static, so one value serves every instance and persists across
            /// EnchantedBlossomValley objects. The constructor below reads it, and IntroduceTask is
            /// the only code in this file that sets it.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "EnchantedBlossomValleyCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[10817]EnchantedBlossomValley: Wood Sprite asks for violets at level 1";
            }

            protected override string GetGoalString()
            {
                return "[10818]EnchantedBlossomValley: Collect all violets";
            }

            /// <summary>
            /// Passes true to the base when the city already has levels or the intro has already
            /// run. The intro coroutine is queued on m.tasks only if the status is still
            /// Uninitialized after the base constructor.
            /// </summary>
            public EnchantedBlossomValleyViolets(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || EnchantedBlossomValley.EnchantedBlossomValleyViolets.characterIntroduced, 0, null, null, null)
            {
                if (this.status != Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Uninitialized )
                    return;
                this.m.tasks.Add(this.IntroduceTask());
            }

            /// <summary>
            /// Yields at least once, then keeps yielding while the map is not the top dialog or
            /// still has a camera. After that, a closing map ends the task with the flag left
            /// false.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    yield return 1f;
                }
                while (!this.m.IsTopDialog() || this.m.camera != null);
                if (this.m.closing)
                    yield break;
                else
                {
                    // The flag is set before IntroduceCharacter, so later constructions treat the
                    // intro as done.
                    EnchantedBlossomValley.EnchantedBlossomValleyViolets.characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }

        private class EnchantedBlossomValleyAcorns : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Keep this equal to the id passed below. Ids 0, 1 and 2 map to widgets Level11,
            /// Level21 and Level31, following 10 × id + 11.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "EnchantedBlossomValleyCollectible2";
            }

            protected override string GetInitialString()
            {
                return "[10819]EnchantedBlossomValley: Talking Tree asks for acorns at level 11";
            }

            protected override string GetGoalString()
            {
                return "[10820]EnchantedBlossomValley: Collect all acorns";
            }

            public EnchantedBlossomValleyAcorns(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 0, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class EnchantedBlossomValleySpringPlanting : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "EnchantedBlossomValleyCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[10821]EnchantedBlossomValley: Garden Gnome asks for spring planting at level 21";
            }

            protected override string GetGoalString()
            {
                return "[10822]EnchantedBlossomValley: Collect all spring planting";
            }

            public EnchantedBlossomValleySpringPlanting(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 1, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class EnchantedBlossomValleyFlowers : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Highest key building id in this map. Strings 10817 to 10824 cover the four quests in
            /// order, initial string then goal.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "EnchantedBlossomValleyCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[10823]EnchantedBlossomValley: Mother Nature asks for flowers at level 31";
            }

            protected override string GetGoalString()
            {
                return "[10824]EnchantedBlossomValley: Collect all flowers";
            }

            public EnchantedBlossomValleyFlowers(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 2, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }
    }
}
