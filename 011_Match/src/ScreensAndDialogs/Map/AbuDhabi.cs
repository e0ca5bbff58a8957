/*
 * Sets up the Abu Dhabi city map and its collectible characters. It also reveals up to three
 * upgrade widgets, one for each listed secondary level that is activated. During control setup,
 * the number of listed levels already activated decides how many upgrade widgets are put straight
 * into their shown state. A later card activation for a listed level schedules a task that waits,
 * flies the camera to the next upgrade and plays its reveal. The collectible classes differ only
 * in the names and strings they return and in the key building each one waits for. The first one
 * instead introduces its character through its own polling task.
 */
namespace Match.ScreensAndDialogs.Map {
    using Lime;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    
    public class AbuDhabi : Map {
        
        /// <summary>
        /// Indices into cityData.SecondaryLevels; each one that is activated earns one upgrade.
        /// Only how many are activated matters, not which ones. With levels 2 and 19 activated but
        /// not 4, the count is 2, and the first two widgets of kbUpgrades are shown.
        /// </summary>
        private int[] secondaryLevelsForKBUpgrades = new int[] {
        2,
        4,
        19};
        
        /// <summary>
        /// Upgrade widgets in reveal order, filled in SetupControlsAsync. The array has three
        /// entries, matching the three listed levels, so a count from CalcNumberOfUpgrades stays a
        /// valid bound for indexing it.
        /// </summary>
        private Lime.Widget[] kbUpgrades;
        
        protected override IEnumerator<object> SetupControlsAsync() {
            yield return base.SetupControlsAsync();
            // The upgrade widgets are looked up in Root only after the base setup has been
            // yielded.
            this.kbUpgrades = new Lime.Widget[] {
                    this.Root["KB_1_Upgrades_1"],
                    this.Root["KB_1_Upgrades_2"],
                    this.Root["KB_1_Upgrades_3"]};
            // Upgrades earned earlier are set to their "Shown" state here without any camera
            // flight. AfterCardActivatedTask plays "Show" only for an upgrade earned while the map
            // is open.
            int numberOfUpgrades = this.CalcNumberOfUpgrades();
            for (int i = 0; (i < numberOfUpgrades); i++) {
                this.kbUpgrades[i].RunAnimation("Shown");
            }
        }
        
        /// <summary>
        /// Counts the listed levels whose status is Activated, so the result runs from 0 to 3.
        /// Indices at or past the end of SecondaryLevels are skipped instead of indexed, so a city
        /// with fewer levels gives a smaller count.
        /// </summary>
        private int CalcNumberOfUpgrades() {
            int numberOfUpgrades = 0;
            foreach (int secondaryLevelIdForUpgrade in this.secondaryLevelsForKBUpgrades) {
                if (((secondaryLevelIdForUpgrade < this.cityData.SecondaryLevels.Count) 
                            && (this.cityData.SecondaryLevels[secondaryLevelIdForUpgrade].Status == Match.SecondaryLevelStatus.Activated))) {
                    numberOfUpgrades++;
                }
            }
            return numberOfUpgrades;
        }
        
        /// <summary>
        /// Only id and level reach the task, and isFree is not used. The work runs as a task on
        /// Root because it waits across frames for the delay, the popups and the camera.
        /// </summary>
        protected override void OnCardActivated(int id, int level, bool isFree) {
            this.Root.Tasks.Add(this.AfterCardActivatedTask(id, level));
        }
        
        private IEnumerator<object> AfterCardActivatedTask(int id, int level) {
            // A card for a level that is not in the list earns no upgrade, and the task ends at
            // once.
            if ((!this.secondaryLevelsForKBUpgrades.Contains(id))) {
                yield break;
            }
            // The widget is chosen before the delay, from a count that already includes this card.
            // Activating level 4 after level 2 gives a count of 2 and picks kbUpgrades[1]. This
            // relies on the level being marked Activated before OnCardActivated is called, so the
            // count here is at least 1.
            Lime.Widget upgrade = this.kbUpgrades[(this.CalcNumberOfUpgrades() - 1)];
            // Waits two seconds before trying to show anything.
            yield return 2f;
            // Polls every frame until popups may be shown and any earlier camera flight has ended,
            // so this flight does not start on top of another one.
            while ((!this.CanShowPopups() 
                        || this.IsCameraFlyingToViewTarget)) {
                yield return null;
            }
            // The upgrade's position is converted into the space of the "Map" child of map, which
            // is the space this call is given.
            this.ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(this.map["Map"]));
            while (this.IsCameraFlyingToViewTarget) {
                yield return null;
            }
            // The reveal starts only after the camera has arrived at the upgrade.
            upgrade.RunAnimation("Show");
        }
        
        /// <summary>
        /// Only the start point gets a position, (0, 6.5). The end point keeps its existing
        /// position and only has its tangent angle set to zero radians. The start tangent weight is
        /// also zero.
        /// </summary>
        protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint) {
            startPoint.Position = new Vector2(0.0f, 6.5f);
            startPoint.TangentAngle = Mathf.DegToRad*(0);
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = Mathf.DegToRad*(0);
        }
        
        /// <summary>
        /// Creates the ten collectibles in order, and the instances are not kept in any field here.
        /// After the first one, the key building ids passed on are 0, 1, 2, 4, 5, 6, 8, 9 and 10,
        /// so 3 and 7 are not used.
        /// </summary>
        protected override void CreateCollectibles() {
            new AbuDhabiHelmets(this);
            new AbuDhabiCarWheels(this);
            new AbuDhabiSigns(this);
            new AbuDhabiCompasses(this);
            new AbuDhabiRaceControlWheels(this);
            new AbuDhabiStartFlags(this);
            new AbuDhabiWheelGuns(this);
            new AbuDhabiFashionablePurses(this);
            new AbuDhabiShipWheels(this);
            new AbuDhabiEveningDressesForTheGrandPrix(this);
        }
        
        /// <summary>
        /// The level-1 collectible is the only one here not tied to a key building. Its base flag
        /// comes from progress and from a static flag instead.
        /// </summary>
        private class AbuDhabiHelmets : ExtendedCollectible {
            
            /// <summary>
            /// Static, so one value is shared by every instance of this class for the life of the
            /// process and survives the map being rebuilt. Once it is set, a new instance passes
            /// true to the base even when cityData.Levels is empty.
            /// </summary>
            private static bool characterIntroduced;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level1-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible1";
            }
            
            protected override string GetInitialString() {
                return "[12229]AbuDhabi: Racer asks for helmets at level 1";
            }
            
            protected override string GetGoalString() {
                return "[12230]AbuDhabi: Collect all helmets";
            }
            
            public AbuDhabiHelmets(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, (owner.cityData.Levels.Count > 0) || characterIntroduced) {
                // The introduction is scheduled only when the base leaves the status at
                // AtLevelOpenDialog. The task goes on this collectible's own Root task list.
                if ((this.status == Status.AtLevelOpenDialog)) {
                    this.Root.Tasks.Add(IntroduceTask);
                }
            }
            
            private IEnumerator<object> IntroduceTask() {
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
        
        private class AbuDhabiCarWheels : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index passed to the base constructor. The widget name and the strings
            /// for this character refer to level 11.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 0;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level11-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible2";
            }
            
            protected override string GetInitialString() {
                return "[12231]AbuDhabi: Formula1 girl asks for car wheels at level 11";
            }
            
            protected override string GetGoalString() {
                return "[12232]AbuDhabi: Collect all car wheels";
            }
            
            public AbuDhabiCarWheels(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiSigns : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-21 character, the next id after the previous
            /// collectible.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 1;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level21-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible3";
            }
            
            protected override string GetInitialString() {
                return "[12233]AbuDhabi: Pit stop technician asks for Signs at level 21";
            }
            
            protected override string GetGoalString() {
                return "[12234]AbuDhabi: Collect all Signs";
            }
            
            public AbuDhabiSigns(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiCompasses : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-31 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 2;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level31-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible4";
            }
            
            protected override string GetInitialString() {
                return "[12235]AbuDhabi: Water Taxi Driver asks for compasses at level 31";
            }
            
            protected override string GetGoalString() {
                return "[12236]AbuDhabi: Collect all compasses";
            }
            
            public AbuDhabiCompasses(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiRaceControlWheels : AfterBuildingCollectible {
            
            /// <summary>
            /// Jumps from 2 to 4, so no collectible here uses key building 3.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 4;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level51-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible5";
            }
            
            protected override string GetInitialString() {
                return "[12237]AbuDhabi: Racer asks for race control wheels at level 51";
            }
            
            protected override string GetGoalString() {
                return "[12238]AbuDhabi: Collect all race control wheels";
            }
            
            public AbuDhabiRaceControlWheels(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiStartFlags : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-61 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 5;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level61-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible6";
            }
            
            protected override string GetInitialString() {
                return "[12239]AbuDhabi: Pit stop technician asks for Start flags at level 61";
            }
            
            protected override string GetGoalString() {
                return "[12240]AbuDhabi: Collect all Start flags";
            }
            
            public AbuDhabiStartFlags(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiWheelGuns : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-71 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 6;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level71-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible7";
            }
            
            protected override string GetInitialString() {
                return "[12241]AbuDhabi: Formula1 girl asks for Wheel guns at level 71";
            }
            
            protected override string GetGoalString() {
                return "[12242]AbuDhabi: Collect all Wheel guns";
            }
            
            public AbuDhabiWheelGuns(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiFashionablePurses : AfterBuildingCollectible {
            
            /// <summary>
            /// Jumps from 6 to 8, so no collectible here uses key building 7.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 8;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level91-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible8";
            }
            
            protected override string GetInitialString() {
                return "[12243]AbuDhabi: Girl asks for fashionable purses at level 91";
            }
            
            protected override string GetGoalString() {
                return "[12244]AbuDhabi: Collect all fashionable purses";
            }
            
            public AbuDhabiFashionablePurses(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiShipWheels : AfterBuildingCollectible {
            
            /// <summary>
            /// Key building index for the level-101 character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 9;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level101-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible9";
            }
            
            protected override string GetInitialString() {
                return "[12245]AbuDhabi: Water Taxi Driver asks for ship wheels at level 101";
            }
            
            protected override string GetGoalString() {
                return "[12246]AbuDhabi: Collect all ship wheels";
            }
            
            public AbuDhabiShipWheels(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
        
        private class AbuDhabiEveningDressesForTheGrandPrix : AfterBuildingCollectible {
            
            /// <summary>
            /// Highest key building index used by the collectibles here, for the level-111
            /// character.
            /// </summary>
            private const int AppearsAfterKeyBuildingId = 10;
            
            protected override string GetCharacterRootWidgetName() {
                return "Level111-Collectible";
            }
            
            public override string GetDialogMarkerName() {
                return "AbuDhabiCollectible10";
            }
            
            protected override string GetInitialString() {
                return "[12247]AbuDhabi: Girl asks for evening dresses for the Grand Prix at level 111";
            }
            
            protected override string GetGoalString() {
                return "[12248]AbuDhabi: Collect all evening dresses for the Grand Prix";
            }
            
            public AbuDhabiEveningDressesForTheGrandPrix(Match.ScreensAndDialogs.Map.Map owner) : 
                    base(owner, AppearsAfterKeyBuildingId) {
            }
        }
    }
}
