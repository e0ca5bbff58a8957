/*
 * Beanstalk event map whose zoom limits come from two frame widgets in the scene. The frames are
 * found in PreProcessMapScene, so the scale getters rely on that having run first. While a key
 * building is built, the UI, control panel and goals hide, and they show again once the
 * construction task finishes. Key building 2 moves a goal bullet to a second position, both live
 * and on reload. For buildings 3 and 4, the cloud background's BeforeHide and Hide animations
 * bracket the info dialog while the camera follows it. Once every key building is built, the
 * bullets are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Bullets;

namespace Match.ScreensAndDialogs.Map
{
	public class JackAndTheBeanStalk2024 : EventCityMap
	{
		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		public override float MaxScrollOffset => 0; // override fixed worldScrollOffset
		public override bool HTLSmallBubble => false;
		private Widget maxCameraZoomFrame;
		private Widget minCameraZoomFrame;
		private const int BeanStalkKeyBuildingId = 2;

		public override float MapScaleMin {
			get {
				var scaleY = minCameraZoomFrame.Size.Y / RealRootSize().Y;
				var scaleX = minCameraZoomFrame.Size.X / RealRootSize().X;
				// E.g. a 2048x1536 frame on a 1024x768 root gives min(2, 2) = 2, raised to
				// base.MapScaleMin if that is larger.
				return Math.Max(base.MapScaleMin, Math.Min(scaleX, scaleY));
            }
        }

		public override float MapScaleMax {
			get {
				var scaleY = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
				var scaleX = maxCameraZoomFrame.Size.X / RealRootSize().X;
				// Uses the smaller frame ratio, capped at base.MapScaleMax.
				return Math.Min(base.MapScaleMax, Math.Min(scaleX, scaleY));
			}
		}
		protected override bool SetupArrival()
		{
			if (base.SetupArrival()) {
				var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
				if (arrival != null) {
					arrival["BubbleXRed"].Clicked = () => {
						arrival["BubbleXRed"].Clicked = null;
						arrival.RunAnimation("CloseBubble");
					};
				}
				return true;
			}
			return false;
		}

		protected override void SetupArrivalFinishedState()
		{
			Root.TryFind<Widget>(ArrivalAnimationName)?.TryRunAnimation("Finished");
		}

		protected override void OnKeyBuildingBuildAnim(int id)
		{
			base.OnKeyBuildingBuildAnim(id);
			if (id == BeanStalkKeyBuildingId) {
				Root.Tasks.Add(AnimateBeanStalkBullet);
			}
			// These three groups are shown again in AfterKeyBuildingConstructedTask once the base
			// task has finished.
			Root["UI"].RunAnimation("Hide");
			Root["ControlPanelGroup"].RunAnimation("Hide");
			Root["GlobalGoalsGroup"].RunAnimation("Hide");
		}

		protected override void OnKeyBuildingPurchased(int id)
		{
			base.OnKeyBuildingPurchased(id);
			if (id == 4) {
				map["Building_5Ani"]["Jack"].RunAnimation("Hidden");
			}
		}

		protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);
			RefreshMoneyAndResources();
			Root["UI"].RunAnimation("Show");
			Root["ControlPanelGroup"].RunAnimation("Show");
			Root["GlobalGoalsGroup"].RunAnimation("Show");
		}

		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);
			if (buildingId == 3 || buildingId == 4) {
				var eventBackground = map["CloudsKB_5"];
				// Buildings 3 and 4 run BeforeHide5 and BeforeHide6; the matching Hide animation
				// and the camera release follow in ShowBuildingInfoAfterConstructionTask.
				eventBackground.RunAnimation($"BeforeHide{buildingId + 2}");
				Camera.CameraTargetWidget = eventBackground["Camera"];
			}
		}

		public override IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId, List<ChestBonus> rewards = null)
		{
			yield return base.ShowBuildingInfoAfterConstructionTask(buildingId, rewards);
			var eventBackground = map["CloudsKB_5"];
			if (buildingId == 3 || buildingId == 4) {
				// Holds the frame while Hide plays, then releases the camera target taken in
				// OnBuildingInfoOpenedAfterConstruction.
				using var _ = new LockingFrame(Root, nameof(ShowBuildingInfoAfterConstructionTask), 110);
				eventBackground.RunAnimation($"Hide{buildingId + 2}");
				yield return eventBackground;
				Camera.CameraTargetWidget = null;
			}
		}

		protected override void AnimateResourceBarAfterKeyBuildingPurchased(KeyBuildingDesc desc)
		{
			// A full refresh takes the place of the base animation.
			RefreshMoneyAndResources(flags: RefreshFlags.All);

		}

		private IEnumerator<object> AnimateBeanStalkBullet()
		{
			// When the untracked bullet exists, it is hidden, then bullet 30 is moved to the
			// second position and placed after that marker.
			if (map.TryFind<Widget>("Bullet_31_NotTracked", out var notTracked)) {
				yield return HideWidget(notTracked, 2);
				var secondGoalBullet = GetBullet(30);
				var target31SecondPos = map["Bullet_31_SecondPosition"];
				secondGoalBullet.Position = target31SecondPos.Position;
				secondGoalBullet.InsertAfter(target31SecondPos);
			}
		}

		protected override void PreProcessMapScene(Widget map)
		{
			base.PreProcessMapScene(map);
			// On load with the beanstalk already built, the second-position marker takes over the
			// Bullet_31 id, matching the move made live in AnimateBeanStalkBullet.
			if (cityData.IsKeyBuildingConstructed(BeanStalkKeyBuildingId)) {
				map["Bullet_31"].UnlinkAndDispose();
				map["Bullet_31_SecondPosition"].Id = "Bullet_31";
			}
			maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
			minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			// Let things settle after the last dialog immediately closed.
			using (new LockingFrame(Root, RootLayer, nameof(CityCompletionTask), 151)) {
				var common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				var zoomScale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2f;
				ZoomAndFlyTo(cameraTarget, zoomScale, false, false, false);
				yield return Task.WaitWhile(() => {
					return IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 1e-6f;
				});
				Camera.CameraTargetWidget = cameraTarget;
				common.RunAnimation("Finale");
				yield return common;
			}
			yield return RewardCompletionTask(null, Match.RewardDialogs.New.GiftBoxType.Tier0);
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		protected override void OnKeyBuildingInfoDialogClosed(int id, bool built)
		{
			base.OnKeyBuildingInfoDialogClosed(id, built);
			if (IsClosed || closing) {
				return;
			}
			// The bullets are hidden only when this dialog reports a build and every key building
			// is built.
			if (!built || !cityData.KeyBuildings.All(b => b)) {
				return;
			}
			// all key buildings constructed, can hide bullets now
			foreach (var b in BulletsController.Bullets) {
				b.Visible = false;
			}
			foreach (var list in allBranchBullets.Values) {
				list.ForEach(b => b.Visible = false);
			}
		}
	}
}
