/*
 * Sets up the Amman city map: where the arrival spline starts, and ten collectibles.
 * CreateCollectibles builds each collectible with this map as owner. The first, AmmanDrinking,
 * queues a task on the map that waits until the map is free, introduces its character once and
 * records that in a static flag. The other nine pass a fixed key building id to
 * AfterBuildingCollectible and supply only a widget name, a dialog marker and two text strings.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    public class Amman : Map
    {
        /// <summary>
        /// Only the start point gets a position. The end point keeps the position the caller gave
        /// it and has only its tangent angle set to zero.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(-3f, 1.5f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// The objects are not stored here; each constructor receives this map as owner. The calls
        /// run in this order, so AmmanDrinking is always built, and may queue its intro task,
        /// before the nine key-building collectibles.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new AmmanDrinking(this);
            new AmmanWhiteCape(this);
            new AmmanUniformHats(this);
            new AmmanClayChunks(this);
            new AmmanNumber(this);
            new AmmanFiddlestick(this);
            new AmmanNeckChiefs(this);
            new AmmanPotsOfWater(this);
            new AmmanNameTags(this);
            new AmmanPotterSWheels(this);
        }
        
        /// <summary>
        /// The level 1 collectible derives from ExtendedCollectible and takes no key building id.
        /// It decides its own introduction through the static flag and IntroduceTask.
        /// </summary>
        class AmmanDrinking : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible1"; }
            protected override string GetInitialString() { return "[10237]Amman: Marathon runner asks for drinking at level 1"; }
            protected override string GetGoalString() { return "[10238]Amman: Collect all drinking"; }
            /// <summary>
            /// Static, so every AmmanDrinking instance shares it for as long as the process runs,
            /// even across reopening the map. It is set only after the intro has actually started.
            /// </summary>
            static bool characterIntroduced;
            /// <summary>
            /// The base flag is true when the city already has any level entries or an earlier
            /// instance ran the intro. For example, a first open with Levels.Count 0 passes false;
            /// a later open after the intro passes true.
            /// </summary>
            public AmmanDrinking(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
                // Only an item whose status is NotCollected queues the intro task.
                if (status == Status.NotCollected)
                    m.tasks.Add(IntroduceTask());
            }
            IEnumerator<object> IntroduceTask()
            {
                // As a do-while loop, it always waits 1f at least once, even if the map is already
                // on top. It keeps waiting while another dialog is above the map or m.camera is
                // non-null.
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.camera != null);
                // If the map started closing during the wait, the task ends without setting the
                // flag. The next AmmanDrinking that is built will then queue the intro again.
                if (m.closing)
                    yield break;
                // The flag is set before IntroduceCharacter, so any instance built later in this
                // process passes true to the base constructor.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }

        /// <summary>
        /// Key building 0 gates the level 11 character. In this file the widget's level number
        /// follows 10 × (id + 1) + 1: id 0 gives Level11, id 4 gives Level51, id 10 gives Level111.
        /// </summary>
        class AmmanWhiteCape : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 0;
            protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible2"; }
            protected override string GetInitialString() { return "[10239]Amman: Musician asks for white cape at level 11"; }
            protected override string GetGoalString() { return "[10240]Amman: Collect all white cape"; }
            public AmmanWhiteCape(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanUniformHats : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 1;
            protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible3"; }
            protected override string GetInitialString() { return "[10241]Amman: Flight attendant asks for uniform hats at level 21"; }
            protected override string GetGoalString() { return "[10242]Amman: Collect all uniform hats"; }
            public AmmanUniformHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanClayChunks : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 2;
            protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible4"; }
            protected override string GetInitialString() { return "[10243]Amman: Ceramist asks for clay chunks at level 31"; }
            protected override string GetGoalString() { return "[10244]Amman: Collect all clay chunks"; }
            public AmmanClayChunks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanNumber : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 4;
            protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible5"; }
            protected override string GetInitialString() { return "[10245]Amman: Marathon runner asks for number at level 51"; }
            protected override string GetGoalString() { return "[10246]Amman: Collect all number"; }
            public AmmanNumber(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanFiddlestick : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 5;
            protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible6"; }
            protected override string GetInitialString() { return "[10247]Amman: Musician asks for fiddlestick at level 61"; }
            protected override string GetGoalString() { return "[10248]Amman: Collect all fiddlestick"; }
            public AmmanFiddlestick(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanNeckChiefs : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 6;
            protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible7"; }
            protected override string GetInitialString() { return "[10249]Amman: Flight attendant asks for neck chiefs at level 71"; }
            protected override string GetGoalString() { return "[10250]Amman: Collect all neck chiefs"; }
            public AmmanNeckChiefs(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanPotsOfWater : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 8;
            protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible8"; }
            protected override string GetInitialString() { return "[10251]Amman: Ceramist asks for pots of water at level 91"; }
            protected override string GetGoalString() { return "[10252]Amman: Collect all pots of water"; }
            public AmmanPotsOfWater(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanNameTags : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 9;
            protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible9"; }
            protected override string GetInitialString() { return "[10253]Amman: Flight attendant asks for name tags at level 101"; }
            protected override string GetGoalString() { return "[10254]Amman: Collect all name tags"; }
            public AmmanNameTags(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class AmmanPotterSWheels : AfterBuildingCollectible
        {
        	const int AppearsAfterKeyBuildingId = 10;
            protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
            public override string GetDialogMarkerName() { return "AmmanCollectible10"; }
            protected override string GetInitialString() { return "[10255]Amman: Ceramist asks for Potter's wheels at level 111"; }
            protected override string GetGoalString() { return "[10256]Amman: Collect all Potter's wheels"; }
            public AmmanPotterSWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
