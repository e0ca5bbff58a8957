/*
 * Runs an event city map whose camera zoom limits come from two frame widgets found when the scene
 * is preprocessed. Building key building 2 moves one map bullet to a second position, and later
 * loads keep that placement. During a key building's build animation three UI groups are hidden,
 * and they are shown again after the constructed task. For buildings 3 and 4, cloud animations and
 * the camera target are handled across the info opening and the info task. City completion flies
 * the camera in, plays a finale, rewards the player and starts the next town.
 */
namespace Match.ScreensAndDialogs.Map {
    using Lime;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Match;
    using Match.RewardDialogs.New;
    
    
    public class JackAndTheBeanStalk2022 : EventCityMap {
        
        private const int BeanStalkKeyBuildingId = 2;
        
        private Lime.Widget maxCameraZoomFrame;
        
        private Lime.Widget minCameraZoomFrame;
        
        protected override Camera.ScrollMode DefaultScrollingMode {
            get {
                return Camera.ScrollMode.HorizontalMixed;
            }
        }
        
        public override float MaxScrollOffset {
            get {
                return 0;
            }
        }
        
        public override bool HTLSmallBubble {
            get {
                return false;
            }
        }
        
        public override float MapScaleMin {
            get {
                // Scale at which the MinCameraZoom frame fills the scene on each axis. The smaller
                // ratio is taken, then raised to base.MapScaleMin. A 1000×800 frame in a 2000×1000
                // root gives 0.5 and 0.8, so the result is 0.5 unless the base value is higher.
                // The frame fields are only set in PreProcessMapScene, so that must run before
                // either scale getter is used.
                float scaleMinBySceneHeight = minCameraZoomFrame.Size.Y / this.RealRootSize().Y;
                float scaleMinBySceneWidth = minCameraZoomFrame.Size.X / this.RealRootSize().X;
                return Math.Max(base.MapScaleMin, Math.Min(scaleMinBySceneWidth, scaleMinBySceneHeight));
            }
        }
        
        public override float MapScaleMax {
            get {
                float scaleMaxBySceneHeight = maxCameraZoomFrame.Size.Y / this.RealRootSize().Y;
                float scaleMaxBySceneWidth = maxCameraZoomFrame.Size.X / this.RealRootSize().X;
                // Same ratios for the MaxCameraZoom frame, but the base maximum caps the result
                // instead of raising it.
                return Math.Min(base.MapScaleMax, Math.Min(scaleMaxBySceneWidth, scaleMaxBySceneHeight));
            }
        }
        
        protected override bool SetupArrival() {
            if (base.SetupArrival()) {
                Lime.Widget arrival = this.Root.TryFind<Lime.Widget>(ArrivalAnimationName);
                if ((arrival != null)) {
                    // The handler clears itself before closing, so a second click does not play
                    // "CloseBubble" again.
                    arrival["BubbleXRed"].Clicked = () => {
                        arrival["BubbleXRed"].Clicked = null;
                        arrival.RunAnimation("CloseBubble");
                    };
                }
                return true;
            }
            return false;
        }
        
        protected override void SetupArrivalFinishedState() {
            // If no arrival widget is found, nothing runs.
            this.Root.TryFind<Lime.Widget>(ArrivalAnimationName)?.TryRunAnimation("Finished");
        }
        
        protected override void OnKeyBuildingBuildAnim(int id) {
            base.OnKeyBuildingBuildAnim(id);
            // Only the beanstalk building moves the bullet. The UI groups below are hidden for
            // every building and shown again in AfterKeyBuildingConstructedTask.
            if ((id == BeanStalkKeyBuildingId)) {
                this.Root.Tasks.Add(this.AnimateBeanStalkBullet);
            }
            this.Root["UI"].RunAnimation("Hide");
            this.Root["ControlPanelGroup"].RunAnimation("Hide");
            this.Root["GlobalGoalsGroup"].RunAnimation("Hide");
        }
        
        protected override void OnKeyBuildingPurchased(int id) {
            base.OnKeyBuildingPurchased(id);
            if ((id == 4)) {
                this.map["Building_5Ani"]["Jack"].RunAnimation("Hidden");
            }
        }
        
        protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt) {
            yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);
            this.RefreshMoneyAndResources();
            this.Root["UI"].RunAnimation("Show");
            this.Root["ControlPanelGroup"].RunAnimation("Show");
            this.Root["GlobalGoalsGroup"].RunAnimation("Show");
        }
        
        protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId) {
            base.OnBuildingInfoOpenedAfterConstruction(buildingId);
            if (((buildingId == 3) 
                        || (buildingId == 4))) {
                Lime.Widget cloudsKB5Widget = this.map["CloudsKB_5"];
                // For building 3 this plays "BeforeHide5", and for building 4 it plays
                // "BeforeHide6". The camera stays on the clouds until
                // ShowBuildingInfoAfterConstructionTask releases it.
                cloudsKB5Widget.RunAnimation($"BeforeHide{(buildingId + 2)}");
                this.Camera.CameraTargetWidget = cloudsKB5Widget["Camera"];
            }
        }
        
        public override IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId, List<ChestBonus> rewards = null) {
            yield return base.ShowBuildingInfoAfterConstructionTask(buildingId, rewards);
            Lime.Widget cloudsKB5Widget = this.map["CloudsKB_5"];
            if (((buildingId == 3) 
                        || (buildingId == 4))) {
                // The frame is disposed when the block ends, including when the iterator is
                // disposed early. The camera target is released only after the clouds widget has
                // been yielded.
                using (new LockingFrame(this.Root, nameof(this.ShowBuildingInfoAfterConstructionTask), 111)) {
                    cloudsKB5Widget.RunAnimation($"Hide{(buildingId + 2)}");
                    yield return cloudsKB5Widget;
                    this.Camera.CameraTargetWidget = null;
                }
            }
        }
        
        protected override void AnimateResourceBarAfterKeyBuildingPurchased(KeyBuildingDesc desc) {
            // Replaces the animated bar update with an immediate refresh of all flags; the base
            // method is not called.
            this.RefreshMoneyAndResources(immediate: true, RefreshFlags.All);
        }
        
        private IEnumerator<object> AnimateBeanStalkBullet() {
            if ((this.BulletsController.Bullets.Count >= 30)) {
                Lime.Button bullet = this.BulletsController[30].Button;
                // Hides the bullet over two seconds, moves it to where Bullet_31_SecondPosition
                // stands, then reveals it again over two seconds.
                yield return this.HideWidget(this.BulletsController[30].Button, 2f);
                Lime.Widget bullet31SecondPosition = this.map["Bullet_31_SecondPosition"];
                bullet.Position = bullet31SecondPosition.Position;
                yield return this.BulletsController.RevealWidget(bullet, 2f);
            }
        }
        
        protected override void PreProcessMapScene(Lime.Widget map) {
            base.PreProcessMapScene(map);
            // Once building 2 is built, the original bullet is disposed and the second-position
            // widget takes over its id, so later loads show the bullet already moved.
            if (this.cityData.IsKeyBuildingConstructed(2)) {
                map["Bullet_31"].UnlinkAndDispose();
                map["Bullet_31_SecondPosition"].Id = "Bullet_31";
            }
            this.maxCameraZoomFrame = map.Find<Lime.Widget>("MaxCameraZoom");
            this.minCameraZoomFrame = map.Find<Lime.Widget>("MinCameraZoom");
        }
        
        protected override IEnumerator<object> CityCompletionTask() {
            using (new LockingFrame(this.Root, RootLayer, nameof(this.CityCompletionTask), 152)) {
                Lime.Widget common = this.map["Common"];
                Lime.Widget cameraTarget = common["CameraTarget"];
                // Averages the target's X and Y scales, so scales of 1.2 and 0.8 give 1.0.
                float sideScale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
                this.ZoomAndFlyTo(cameraTarget, sideScale, false, false, false);
                // Waits until the flight has ended and the view scale is within 1e-6 of the target
                // scale. Only then is the camera pinned to the target and the finale started.
                yield return Lime.Task.WaitWhile(() => {
                    return this.IsCameraFlyingToViewTarget || Mathf.Abs(this.Camera.TargetViewScale - this.Camera.ViewScale) > 1E-06f;
                });
                this.Camera.CameraTargetWidget = cameraTarget;
                common.RunAnimation("Finale");
                yield return common;
            }
            // The reward, drag reset, town transition and end event run in this order after the
            // finale's lock has been released.
            yield return this.RewardCompletionTask(null, GiftBoxType.Tier0, null);
            this.Camera.ResetDragging();
            yield return this.StartNextTownTransition();
            this.FireEventCityEnd();
        }
        
        protected override void OnKeyBuildingInfoDialogClosed(int id, bool built) {
            base.OnKeyBuildingInfoDialogClosed(id, built);
            if ((this.IsClosed || this.closing)) {
                return;
            }
            // Bullets are hidden only after a dialog for a built building closes while every
            // KeyBuildings flag is true. An empty KeyBuildings list also passes, since All returns
            // true when there are no elements.
            if ((!built || !this.cityData.KeyBuildings.All<bool>((bool b) => {
                return b;
            }))) {
                return;
            }
            this.BulletsController.HideAllBullets();
        }
    }
}
