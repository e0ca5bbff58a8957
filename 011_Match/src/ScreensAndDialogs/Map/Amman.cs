/*
 * Sets up the Amman city map: it places the start of the arrival spline and creates the city's ten
 * collectible characters. The first collectible decides its base flag from level progress and a
 * static flag. When the base leaves it awaiting its opening dialog, it introduces its character
 * through a polling task. The other nine pass a key building index to their base and differ only
 * in the widget names, dialog marker names and strings they return.
 */
namespace Match.ScreensAndDialogs.Map {
    using Lime;
    
    
    public class Amman : Map {
        
        /// <summary>
        /// Only the start point gets a position, (-3, 1.5), with tangent weight zero. The end point
        /// keeps its existing position and only has its tangent angle set to zero radians.
        /// </summary>
        protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint) {
            startPoint.Position = new Vector2(-3f, 1.5f);
            startPoint.TangentAngle = Mathf.DegToRad*(0);
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = Mathf.DegToRad*(0);
        }
        
        /// <summary>
        /// Creates the ten collectibles in order, and the instances are not kept in any field here.
        /// After the first one, the key building ids passed on are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
        /// </summary>
        protected override void CreateCollectibles() {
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
        /// The level-1 collectible is the only one here not tied to a key building.
        /// </summary>
        private class AmmanDrinking : ExtendedCollectible {
            
            /// <summary>
            /// Static, so one value is shared by every instance of this class for the life of the
            /// process. Once it is set, later instances pass true to the base even if
            /// cityData.Levels is empty.
            /// </summary>
            private static bool characterIntroduced;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level1-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible1";
            }
            
            protected override string GetInitialString() {
                return "[10237]Amman: Marathon runner asks for drinking at level 1";
            }
            
            protected override string GetGoalString() {
                return "[10238]Amman: Collect all drinking";
            }
            
            /// <summary>
            /// The base flag is true once cityData.Levels has any entry or the character has
            /// already been introduced.
            /// </summary>
            public AmmanDrinking(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, (owner.cityData.Levels.Count > 0) || characterIntroduced) {
                // The introduction is scheduled only in the AtLevelOpenDialog status. The task is
                // added to m's Root task list, not this collectible's own Root.
                if ((this.status == Status.AtLevelOpenDialog)) {
                    this.m.Root.Tasks.Add(IntroduceTask);
                }
            }
            
            private System.Collections.Generic.IEnumerator<object> IntroduceTask() {
                // Because this is a do-while loop, at least one one-second wait happens before the
                // first check. Polling then repeats each second until m.IsTopDialog() is true and
                // m.Camera has no CameraTargetWidget.
                do {
                    yield return 1f;
                } while (!this.m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
                // If m is closing by then, the flag stays false and IntroduceCharacter is not
                // called.
                if (!this.m.closing) {
                    // The flag is set before IntroduceCharacter runs, so any later construction
                    // passes true to the base.
                    characterIntroduced = true;
                    this.IntroduceCharacter();
                }
            }
        }
        
        private class AmmanWhiteCape : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index passed to the base constructor. This character's widget name and
            /// strings refer to level 11.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level11-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible2";
            }
            
            protected override string GetInitialString() {
                return "[10239]Amman: Musician asks for white cape at level 11";
            }
            
            protected override string GetGoalString() {
                return "[10240]Amman: Collect all white cape";
            }
            
            public AmmanWhiteCape(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanUniformHats : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-21 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 1;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level21-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible3";
            }
            
            protected override string GetInitialString() {
                return "[10241]Amman: Flight attendant asks for uniform hats at level 21";
            }
            
            protected override string GetGoalString() {
                return "[10242]Amman: Collect all uniform hats";
            }
            
            public AmmanUniformHats(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanClayChunks : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-31 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 2;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level31-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible4";
            }
            
            protected override string GetInitialString() {
                return "[10243]Amman: Ceramist asks for clay chunks at level 31";
            }
            
            protected override string GetGoalString() {
                return "[10244]Amman: Collect all clay chunks";
            }
            
            public AmmanClayChunks(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanNumber : AfterBuildingCollectible {
            
            /// <summary>
            /// Jumps from 2 to 4, so no collectible here uses key building 3.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level51-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible5";
            }
            
            protected override string GetInitialString() {
                return "[10245]Amman: Marathon runner asks for number at level 51";
            }
            
            protected override string GetGoalString() {
                return "[10246]Amman: Collect all number";
            }
            
            public AmmanNumber(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanFiddlestick : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-61 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 5;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level61-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible6";
            }
            
            protected override string GetInitialString() {
                return "[10247]Amman: Musician asks for fiddlestick at level 61";
            }
            
            protected override string GetGoalString() {
                return "[10248]Amman: Collect all fiddlestick";
            }
            
            public AmmanFiddlestick(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanNeckChiefs : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-71 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 6;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level71-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible7";
            }
            
            protected override string GetInitialString() {
                return "[10249]Amman: Flight attendant asks for neck chiefs at level 71";
            }
            
            protected override string GetGoalString() {
                return "[10250]Amman: Collect all neck chiefs";
            }
            
            public AmmanNeckChiefs(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanPotsOfWater : AfterBuildingCollectible {
            
            /// <summary>
            /// Jumps from 6 to 8, so no collectible here uses key building 7.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 8;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level91-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible8";
            }
            
            protected override string GetInitialString() {
                return "[10251]Amman: Ceramist asks for pots of water at level 91";
            }
            
            protected override string GetGoalString() {
                return "[10252]Amman: Collect all pots of water";
            }
            
            public AmmanPotsOfWater(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanNameTags : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-101 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 9;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level101-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible9";
            }
            
            protected override string GetInitialString() {
                return "[10253]Amman: Flight attendant asks for name tags at level 101";
            }
            
            protected override string GetGoalString() {
                return "[10254]Amman: Collect all name tags";
            }
            
            public AmmanNameTags(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AmmanPotterSWheels : AfterBuildingCollectible {
            
            /// <summary>
            /// Highest key building index used by the collectibles here, for the level-111
            /// character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 10;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level111-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AmmanCollectible10";
            }
            
            protected override string GetInitialString() {
                return "[10255]Amman: Ceramist asks for Potter's wheels at level 111";
            }
            
            protected override string GetGoalString() {
                return "[10256]Amman: Collect all Potter's wheels";
            }
            
            public AmmanPotterSWheels(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
    }
}
