/*
 * Builds the Cannes city map on top of the base Map. It sets the start of the arrival spline and
 * creates ten collectible quests, each a nested class that answers the base class with fixed
 * widget names, dialog marker names and text. The first quest, CannesMegaphones, derives from
 * ExtendedCollectible and may queue a coroutine on the owner's task list. That coroutine waits
 * until the map is the top dialog with no camera set, then introduces its character. The other
 * nine derive from AfterBuildingCollectible and differ only in the key building id they pass to
 * the base constructor and in their strings.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class Cannes : Match.ScreensAndDialogs.Map.Map
    {
        /// <summary>
        /// Fills in the two spline points that the base class passes in for the arrival path. Only
        /// the start point gets a position, so the end point keeps whatever position the caller
        /// already gave it.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(0.0f, 6.5f);
            // The start point's tangent angle and weight are both zeroed. The end point only has
            // its angle overwritten, so it keeps the tangent weight it arrived with.
            startPoint.TangentAngle = 0.0f;
            startPoint.TangentWeight = 0.0f;
            endPoint.TangentAngle = 0.0f;
        }

        /// <summary>
        /// Creates one object per quest, in the order of the marker suffixes 1 through 10. The new
        /// instances are not stored here, so anything that keeps them or shows them must happen
        /// inside their constructors, each of which receives this map as owner. Reordering these
        /// lines changes the order in which those constructors run.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new Cannes.CannesMegaphones((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesPens((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesCards((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesPressPasses((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesSheets((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesCufflinks((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesBatteries((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesBowties((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesNotebooks((Match.ScreensAndDialogs.Map.Map) this);
            new Cannes.CannesPhotos((Match.ScreensAndDialogs.Map.Map) this);
        }

        /// <summary>
        /// First quest of the map, tied to the Level1 widget. Unlike the later quests it passes no
        /// key building id. Instead it can queue an intro coroutine that runs once the map is the
        /// top dialog and has no camera.
        /// </summary>
        private class CannesMegaphones : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
        {
            /// <summary>
            /// This field is static, so every instance of this class shares it and it outlives any
            /// single Cannes map object. Once IntroduceTask sets it, every later construction
            /// passes true to the base constructor, even for a city with no levels recorded.
            /// </summary>
            private static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible1";
            }

            protected override string GetInitialString()
            {
                return "[10657]Cannes: Director asks for megaphones at level 1";
            }

            protected override string GetGoalString()
            {
                return "[10658]Cannes: Collect all megaphones";
            }

            /// <summary>
            /// The second base argument is true when the city data already lists at least one level
            /// or the intro has already run in this process. Example: with Levels.Count == 0 and
            /// the flag false it is false; after a finished intro, the same empty city gives true.
            /// </summary>
            public CannesMegaphones(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, owner.cityData.Levels.Count > 0 || Cannes.CannesMegaphones.characterIntroduced, 0, null, null, null)
            {
                // This runs after the base constructor has set status. Only an Uninitialized
                // status queues the intro; any other status returns at once, so each construction
                // adds at most one task.
                if (this.status != Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Uninitialized )
                    return;
                this.m.tasks.Add(this.IntroduceTask());
            }

            /// <summary>
            /// Coroutine driven through the owner's task list. The do-while yields at least once
            /// before testing, so the intro can never fire inside the constructor call. The loop
            /// ends only when the map is the top dialog and its camera field is null; until both
            /// hold, it keeps yielding.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do
                {
                    // Hands 1f back to whatever runs m.tasks on each pass. What that value means
                    // is up to that runner.
                    yield return 1f;
                }
                while (!this.m.IsTopDialog() || this.m.camera != null);
                // Closing is checked only after the wait ends. A map that is closing by then ends
                // the task with the flag still false and no character introduced.
                if (this.m.closing)
                    yield break;
                else
                {
                    // The flag is set before IntroduceCharacter is entered, so it is already true
                    // when that call runs.
                    Cannes.CannesMegaphones.characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Second quest, linked to the Level11 widget. Like the eight classes after it, it
        /// overrides only the four string getters and forwards a key building id to
        /// AfterBuildingCollectible, with nulls for the remaining arguments.
        /// </summary>
        private class CannesPens : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            /// <summary>
            /// Keep this equal to the id literal passed to the base constructor below. Across this
            /// file the widget level is 10 × id + 11: id 0 gives Level11, id 4 gives Level51 and id
            /// 10 gives Level111.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible2";
            }

            protected override string GetInitialString()
            {
                // The bracketed number is part of the returned text. The twenty quest strings in
                // this file run consecutively from 10657 to 10676, with each class's initial
                // string before its goal string.
                return "[10659]Cannes: Actor asks for pens at level 11";
            }

            protected override string GetGoalString()
            {
                return "[10660]Cannes: Collect all pens";
            }

            public CannesPens(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 0, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesCards : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible3";
            }

            protected override string GetInitialString()
            {
                return "[10661]Cannes: Hollywood agent asks for cards at level 21";
            }

            protected override string GetGoalString()
            {
                return "[10662]Cannes: Collect all cards";
            }

            public CannesCards(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 1, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesPressPasses : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible4";
            }

            protected override string GetInitialString()
            {
                return "[10663]Cannes: journalist asks for press passes at level 31";
            }

            protected override string GetGoalString()
            {
                return "[10664]Cannes: Collect all press passes";
            }

            public CannesPressPasses(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 2, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        /// <summary>
        /// Ids jump from 2 to 4 here, and the widget jumps from Level31 to Level51 to match. No
        /// quest in this map uses id 3 or 7.
        /// </summary>
        private class CannesSheets : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible5";
            }

            protected override string GetInitialString()
            {
                return "[10665]Cannes: Director asks for sheets at level 51";
            }

            protected override string GetGoalString()
            {
                return "[10666]Cannes: Collect all sheets";
            }

            public CannesSheets(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 4, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesCufflinks : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible6";
            }

            protected override string GetInitialString()
            {
                return "[10667]Cannes: Actor asks for cufflinks at level 61";
            }

            protected override string GetGoalString()
            {
                return "[10668]Cannes: Collect all cufflinks";
            }

            public CannesCufflinks(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 5, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesBatteries : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible7";
            }

            protected override string GetInitialString()
            {
                return "[10669]Cannes: journalist asks for batteries at level 71";
            }

            protected override string GetGoalString()
            {
                return "[10670]Cannes: Collect all batteries";
            }

            public CannesBatteries(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 6, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesBowties : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible8";
            }

            protected override string GetInitialString()
            {
                return "[10671]Cannes: Actor asks for bowties at level 91";
            }

            protected override string GetGoalString()
            {
                return "[10672]Cannes: Collect all bowties";
            }

            public CannesBowties(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 8, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        private class CannesNotebooks : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible9";
            }

            protected override string GetInitialString()
            {
                return "[10673]Cannes: journalist asks for notebooks at level 101";
            }

            protected override string GetGoalString()
            {
                return "[10674]Cannes: Collect all notebooks";
            }

            public CannesNotebooks(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 9, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }

        /// <summary>
        /// Last quest and highest id, 10. Its marker suffix 10 matches its place in
        /// CreateCollectibles.
        /// </summary>
        private class CannesPhotos : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            public override string GetDialogMarkerName()
            {
                return "CannesCollectible10";
            }

            protected override string GetInitialString()
            {
                return "[10675]Cannes: Hollywood agent asks for photos at level 111";
            }

            protected override string GetGoalString()
            {
                return "[10676]Cannes: Collect all photos";
            }

            public CannesPhotos(Match.ScreensAndDialogs.Map.Map owner)
                : base(owner, 10, (string)null, (string)null, (Match.ScreensAndDialogs.Map.Map.BasicCollectible.CollectibleMetadata)null)
            {
            }
        }
    }
}
