/*
 * Configures an event city map with horizontal mixed scrolling and zoom limits taken from two
 * frames in the map scene. Those frames are found in PreProcessMapScene, which must run before the
 * scale properties are read. The scroll area is narrowed by 200 on each side. The scroll offset is
 * dropped to 0 while build animations, a first-time key building animation, a camera flight or a
 * tutorial are active. The main UI groups are hidden during a key building animation and shown
 * again afterwards. On completion the camera flies to a scene marker, the finale plays, then
 * rewards, the next-town transition and the end event follow.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.GameScreen;
using Match.Testing;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.Map
{
	using Match.ScreensAndDialogs.SceneElements;

	public class AlicesAdventuresInWonderland2024 : EventCityMap
	{
		private const float scrollOffset = 200;
		private Widget maxCameraZoomFrame;
		private Widget minCameraZoomFrame;

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		public override float MaxScrollOffset => (kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null) ? 0 : scrollOffset;

		public override bool HTLSmallBubble => false;

		public override float HighlightKBTutorialZoom => MapScaleMin;

		public override float MapScaleMax
		{
			get
			{
				// The largest zoom is the one at which the frame fills the view in its tighter
				// dimension, and it never exceeds the base maximum.
				var scaleY = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
				var scaleX = maxCameraZoomFrame.Size.X / RealRootSize().X;
				return Math.Min(base.MapScaleMax, Math.Min(scaleX, scaleY));
			}
		}

		public override float MapScaleMin
		{
			get
			{
				var scaleY = minCameraZoomFrame.Size.Y / RealRootSize().Y;
				var scaleX = minCameraZoomFrame.Size.X / RealRootSize().X;
				// The smallest zoom is never below the base minimum.
				return Math.Max(base.MapScaleMin, Math.Min(scaleX, scaleY));
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += scrollOffset;
			max.X -= scrollOffset;
		}

		protected override bool SetupArrival()
		{
			if (base.SetupArrival()) {
				var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
				if (arrival != null) {
					// The handler removes itself on first tap so the close animation runs only
					// once.
					arrival["BubbleXRed"].Clicked = () => {
						arrival["BubbleXRed"].Clicked = null;
						arrival.RunAnimation("CloseBubble");
					};
				}
				return true;
			}
			return false;
		}

		protected override void OnKeyBuildingBuildAnim(int id)
		{
			base.OnKeyBuildingBuildAnim(id);
			Root["UI"].RunAnimation("Hide");
			Root["ControlPanelGroup"].RunAnimation("Hide");
			Root["GlobalGoalsGroup"].RunAnimation("Hide");
		}

		protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);
			RefreshMoneyAndResources();
			Root["UI"].RunAnimation("Show");
			Root["ControlPanelGroup"].RunAnimation("Show");
			Root["GlobalGoalsGroup"].RunAnimation("Show");
		}

		protected override void PreProcessMapScene(Widget map)
		{
			base.PreProcessMapScene(map);
			maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
			minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			using (new LockingFrame(Root, RootLayer)) {
				var common = map["Common"];
				var target = common["CameraTarget"];
				// The marker's average scale becomes the zoom level the camera flies to.
				var scale = (target.Scale.X + target.Scale.Y) / 2;
				ZoomAndFlyTo(target, scale, false, false, false);
				// Waits until the flight ends and the view scale is within 0.000001 of the target
				// before locking the camera to the marker.
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 0.000001f);
				Camera.CameraTargetWidget = target;

				common.RunAnimation("Finale");
				yield return common;
			}

			yield return RewardCompletionTask();

			Camera.ResetDragging();

			yield return StartNextTownTransition();

			FireEventCityEnd();
		}
	}
}
