/*
 * Sets up the Easter Bunny Island event map, which derives from EventCityMap rather than Map. It
 * sets the arrival spline start and creates four collectibles. The level 1 item queues a map task
 * that waits until the map is on top with no camera, then introduces its character once, tracked
 * by a static flag. The other three are gated by key buildings 0, 1 and 2, which pair with
 * Level11, Level21 and Level31.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    public class EasterBunnyIsland : EventCityMap
    {
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            // Only the start point is positioned, at (3, 2). The end point keeps its position and
            // only its tangent angle is set to zero.
            startPoint.Position = new Vector2(3, 2);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// The objects are not stored here; each gets this map as owner and is built in this order.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new EasterBunnyIslandMaps(this);
            new EasterBunnyIslandStraw(this);
            new EasterBunnyIslandFoil(this);
            new EasterBunnyIslandChicks(this);
        }
        
        class EasterBunnyIslandMaps : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
            public override string GetDialogMarkerName() { return "EasterBunnyIslandCollectible1"; }
            protected override string GetInitialString() { return "[10398]EasterBunnyIsland: Rexi rabbit asks for maps at level 1"; }
            protected override string GetGoalString() { return "[10399]EasterBunnyIsland: Collect all maps"; }
            static bool characterIntroduced;
            /// <summary>
            /// The base flag is true when the city has any level entries or this class already
            /// introduced its character in this process. The static flag is shared by all
            /// instances.
            /// </summary>
            public EasterBunnyIslandMaps(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                if (status == Status.NotCollected)
                    m.tasks.Add(IntroduceTask());
            }
            IEnumerator<object> IntroduceTask()
            {
                // Always waits at least one 1f step, then repeats while the map is not the top
                // dialog or m.camera is set.
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.camera != null);
                // On closing, the task exits before the flag is set, so the next instance queues
                // the intro again.
                if (m.closing)
                    yield break;
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        /// <summary>
        /// Key building 0 gates the level 11 character; ids 1 and 2 below gate levels 21 and 31.
        /// </summary>
        class EasterBunnyIslandStraw : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
            public override string GetDialogMarkerName() { return "EasterBunnyIslandCollectible2"; }
            protected override string GetInitialString() { return "[10400]EasterBunnyIsland: Basket Weaver asks for straw at level 11"; }
            protected override string GetGoalString() { return "[10401]EasterBunnyIsland: Collect all straw"; }
            public EasterBunnyIslandStraw(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class EasterBunnyIslandFoil : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
            public override string GetDialogMarkerName() { return "EasterBunnyIslandCollectible3"; }
            protected override string GetInitialString() { return "[10402]EasterBunnyIsland: Chocolate Maker asks for foil at level 21"; }
            protected override string GetGoalString() { return "[10403]EasterBunnyIsland: Collect all foil"; }
            public EasterBunnyIslandFoil(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class EasterBunnyIslandChicks : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
            public override string GetDialogMarkerName() { return "EasterBunnyIslandCollectible4"; }
            protected override string GetInitialString() { return "[10404]EasterBunnyIsland: Mother Hen asks for chicks at level 31"; }
            protected override string GetGoalString() { return "[10405]EasterBunnyIsland: Collect all chicks"; }
            public EasterBunnyIslandChicks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
