/*
 * Builds the Vancouver city map directly on the base Map, with an arrival spline start point and
 * ten collectible quests. The first quest, VancouverInvites, can queue a coroutine that waits
 * until the map is the top dialog with no camera, records the intro in a static flag and calls
 * IntroduceCharacter. The other nine derive from AfterBuildingCollectible and supply only a key
 * building id and fixed widget, marker and text strings. The ids skip 3 and 7, and the widget
 * levels skip to match.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class Vancouver : Match.ScreensAndDialogs.Map.Map
    {
        /// <summary>
        /// Receives the arrival path's endpoints from the base class. The start point is placed at
        /// (-1.3, -1.3) and its tangent angle and weight are zeroed. The end point only has its
        /// angle zeroed, so its position and weight stay as passed in.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-1.3f, -1.3f);
            startPoint.TangentAngle = 0.0f;
            startPoint.TangentWeight = 0.0f;
            endPoint.TangentAngle = 0.0f;
        }

        /// <summary>
        /// Constructs ten quests in the order of marker suffixes 1 to 10. None of the instances is
        /// kept here, so anything that attaches them to this map must happen in their constructors.
        /// Changing the order changes when each constructor runs relative to the others.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new Vancouver.VancouverInvites((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverHats((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverPartyBalloons((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverIceCreamCones((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverCupcakes((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverLittleFlags((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverColoredPaper((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverWalkieTalkies((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverSparklers((Match.ScreensAndDialogs.Map.Map) this);
            new Vancouver.VancouverPairsOfSunglasses((Match.ScreensAndDialogs.Map.Map) this);
        }

        /// <summary>
        /// Opening quest, linked to the Level1 widget. It is not gated on a key building and
        /// instead may introduce its character from a coroutine.
        /// </summary>
        private class VancouverInvites : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
        {
            /// <summary>
            /// Static, so the value is shared by all VancouverInvites objects and survives when a
            /// Vancouver map is rebuilt. Only IntroduceTask below sets it.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[10966]Vancouver: Asian man asks for invites at level 1";
            }

            protected override string GetGoalString()
            {
                return "[10967]Vancouver: Collect all invites";
            }

            /// <summary>
            /// The base receives true when cityData lists any level or the intro already ran.
            /// Example: Levels.Count == 3 gives true regardless of the flag, while Levels.Count ==
            /// 0 with the flag false gives false.
            /// </summary>
            public VancouverInvites(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || Vancouver.VancouverInvites.characterIntroduced, 0, null, null, null)
            {
                // Only a status still Uninitialized after the base constructor leads to the intro
                // task. Every other status returns without queuing anything.
                if (this.status != Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Uninitialized )
                    return;
                this.m.tasks.Add(this.IntroduceTask());
            }

            /// <summary>
            /// Runs through m.tasks. It yields before its first check, so the intro cannot happen
            /// within the constructor. It then repeats while the map is not the top dialog or
            /// camera is non-null, and continues only when both are clear.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    // 1f is what each pass hands back to the task runner. Its meaning is defined
                    // by that runner, not here.
                    yield return 1f;
                }
                while (!this.m.IsTopDialog() || this.m.camera != null);
                // A close that started during the wait ends the task here, with no intro and the
                // flag unchanged.
                if (this.m.closing)
                    yield break;
                else
                {
                    // The flag is written before IntroduceCharacter, so it already reads true
                    // while that call runs.
                    Vancouver.VancouverInvites.characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Second quest, on the Level11 widget. This and the eight classes after it only override
        /// the string getters and hand a key building id plus nulls to AfterBuildingCollectible.
        /// </summary>
        private class VancouverHats : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Must stay equal to the literal in the base call below. Widget level here is 10 × id
            /// + 11, so id 0 gives Level11.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible2";
            }

            protected override string GetInitialString()
            {
                // The bracketed number is part of the text. This file's strings go from 10966 to
                // 10985 in creation order, initial string before goal.
                return "[10968]Vancouver: Boy asks for hats at level 11";
            }

            protected override string GetGoalString()
            {
                return "[10969]Vancouver: Collect all hats";
            }

            public VancouverHats(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 0, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverPartyBalloons : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[10970]Vancouver: Parade Girl asks for party balloons at level 21";
            }

            protected override string GetGoalString()
            {
                return "[10971]Vancouver: Collect all party balloons";
            }

            public VancouverPartyBalloons(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 1, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverIceCreamCones : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[10972]Vancouver: Older couple asks for ice cream cones at level 31";
            }

            protected override string GetGoalString()
            {
                return "[10973]Vancouver: Collect all ice cream cones";
            }

            public VancouverIceCreamCones(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 2, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverCupcakes : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Ids jump from 2 to 4, and the widget from Level31 to Level51. Id 3 is not used by
            /// any quest in this map.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible5";
            }

            protected override string GetInitialString()
            {
                return "[10974]Vancouver: Asian man asks for cupcakes at level 51";
            }

            protected override string GetGoalString()
            {
                return "[10975]Vancouver: Collect all cupcakes";
            }

            public VancouverCupcakes(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 4, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverLittleFlags : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible6";
            }

            protected override string GetInitialString()
            {
                return "[10976]Vancouver: Boy asks for little flags at level 61";
            }

            protected override string GetGoalString()
            {
                return "[10977]Vancouver: Collect all little flags";
            }

            public VancouverLittleFlags(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 5, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverColoredPaper : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible7";
            }

            protected override string GetInitialString()
            {
                return "[10978]Vancouver: Parade Girl asks for colored paper at level 71";
            }

            protected override string GetGoalString()
            {
                return "[10979]Vancouver: Collect all colored paper";
            }

            public VancouverColoredPaper(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 6, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverWalkieTalkies : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Second gap: id 7 is skipped, and id 8 gives Level91 because 10 × 8 + 11 = 91.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible8";
            }

            protected override string GetInitialString()
            {
                return "[10980]Vancouver: Asian man asks for walkie talkies at level 91";
            }

            protected override string GetGoalString()
            {
                return "[10981]Vancouver: Collect all walkie talkies";
            }

            public VancouverWalkieTalkies(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 8, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverSparklers : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible9";
            }

            protected override string GetInitialString()
            {
                return "[10982]Vancouver: Older couple asks for sparklers at level 101";
            }

            protected override string GetGoalString()
            {
                return "[10983]Vancouver: Collect all sparklers";
            }

            public VancouverSparklers(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 9, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class VancouverPairsOfSunglasses : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Final and highest id, 10, giving Level111. Marker suffix 10 matches this quest's
            /// last place in CreateCollectibles.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "VancouverCollectible10";
            }

            protected override string GetInitialString()
            {
                return "[10984]Vancouver: Boy asks for pairs of sunglasses at level 111";
            }

            protected override string GetGoalString()
            {
                return "[10985]Vancouver: Collect all pairs of sunglasses";
            }

            public VancouverPairsOfSunglasses(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 10, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }
    }
}
