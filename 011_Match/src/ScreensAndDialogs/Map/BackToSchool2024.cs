/*
 * Event city map that tunes the shared map behaviour: it adjusts zoom limits and horizontal scroll
 * bounds, runs its own finale when the city is complete, and changes a few widgets on the arrival
 * screen and build buttons. CalcScrollMinMax lets the player scroll further right as key buildings
 * get built. CityCompletionTask plays the finale, hands out the reward and then moves on to the
 * next town. All of these are overrides, so the base map decides when each one runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public class BackToSchool2024 : EventCityMap
	{
		// thresholds ordered by key building id, i.e. index is an id of key building after which this threshold applies
		private static readonly float[] scrollThresholds = { 8000, 11700, 15000, 18300, 21500, 27500 };

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		/// <summary>
		/// The offset is 0 while a build animation runs, a first-time key building animation shows,
		/// the camera flies or a tutorial is open; otherwise it is 200 and narrows each side of the
		/// scroll range.
		/// </summary>
		public override float MaxScrollOffset => kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null ? 0 : 200;

		// workaround for a mantis issue
		protected override bool ShouldCreateUnlockedGrid()
		{
			return true;
		}

		public override bool HTLSmallBubble => false;

		public override float MapScaleMin {
			get {
				// Narrow screens (aspect below 1.7) get 2 in portrait and 2.7 in landscape; wider
				// ones get 2 in landscape and 1.5 in portrait.
				if (The.Application.LandscapeAspectRatio < 1.7f) { // e.g. iPhone 5-9 (4:3)
					if (The.Application.IsPortraitOrientation) { // portrait
						return 2f;
					}
					return 2.7f;
				};
				if (!The.Application.IsPortraitOrientation) { // landscape
					return 2f;
				}
				return 1.5f;
			}
		}

		public override void CalcScrollMinMax(Lime.Vector2 viewSize, out Lime.Vector2 min, out Lime.Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			var maxThresh = scrollThresholds.Last();
			var keyBuilds = cityData.KeyBuildings;
			// Picks the threshold at the index of the first unbuilt key building, or at index
			// Count when all are built; e.g. built flags [true, true, false] select 15000.
			for (int i = 0; i < scrollThresholds.Length; ++i) {
				if (keyBuilds.Count < i) { break; }
				if (i == keyBuilds.Count || keyBuilds.Count > 0 && !keyBuilds[i]) {
					maxThresh = scrollThresholds[i];
					break;
				}
			}
			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation) { maxThresh += 1300; }
			if (maxThresh != max.X) {
				// Brings the threshold back by half a view width so the right edge of the view
				// stops at it; e.g. 15000 with view width 1000 gives 14500, then 14300 after the
				// 200 offset, clamped into the base range.
				maxThresh -= viewSize.X / 2;
			}
			max.X = Lime.Mathf.Clamp(maxThresh - MaxScrollOffset, min.X + 5, max.X + 10);
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			// Let things settle after the last dialog immediately closed.
			using (new LockingFrame(Root, RootLayer, nameof(CityCompletionTask), 75)) {
				var common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				var zoomScale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2f;
				ZoomAndFlyTo(cameraTarget, zoomScale, false, false, true);
				// Waits until the flight is over and the view scale is within 1e-6 of its target,
				// so the camera is pinned only once it has settled.
				yield return Lime.Task.WaitWhile(() => {
					return IsCameraFlyingToViewTarget || Lime.Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 1e-6f;
				});
				Camera.CameraTargetWidget = cameraTarget;
				// The marker action is set before Finale starts so that bullets and goal widgets
				// are hidden at that point in the animation.
				common.DefaultAnimation.Markers["HideWidgets"].CustomAction = () => {
					BulletsController.HideAllBullets();
					map["Level1-Collectible"].Unlink();
					map["SecondGoal_5"].Unlink();
					map["SecondGoal_18"].Unlink();
				};
				common.RunAnimation("Finale");
				yield return common;
			}
			yield return RewardCompletionTask("[22933]Thanks for helping the teachers get ready for the school year! Tap the gift to see your reward!", Match.RewardDialogs.New.GiftBoxType.Tier0);
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		protected override bool SetupArrival()
		{
			if (base.SetupArrival()) {
				var arrival = Root.TryFind<Lime.Widget>(ArrivalAnimationName);
				if (arrival != null) {
					arrival["BubbleXRed"].Clicked = () => {
						// The handler clears itself, so extra taps don't restart CloseBubble.
						arrival["BubbleXRed"].Clicked = null;
						arrival.RunAnimation("CloseBubble");
					};
				}
				return true;
			}
			return false;
		}

		protected override Lime.Widget SetupKeyBuilding_CreateBuildButton(int id, Lime.Widget buildAnim, Lime.Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			var widget = base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);
			widget.ParentWidget["RichText"].Visible = false;
			widget.ParentWidget["ParticleEmitter7"].Visible = false;
			return widget;
		}

		protected override void Update(float delta)
		{
			base.Update(delta);
			if (!IsTopDialog()) {
				// Runs after base.Update, so it overrides whatever the base set this frame
				// whenever another dialog is on top.
				shouldShowKBText = false;
			}
		}
	}
}
