/*
 * A horizontally scrolling event city map whose right scroll limit grows as its key buildings get
 * built. MaxScrollOffset drops to 0 while key building animations, camera flights or a tutorial
 * are active. CalcScrollMinMax uses that value to inset both scroll edges. On completion,
 * CityCompletionTask runs in a fixed order: it flies the camera, plays the finale, shows the
 * reward, moves to the next town and then fires the city end event. The arrival bubble and the
 * build buttons also get small local tweaks.
 */
using Lime;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{

	public class BackToSchool2022 : EventCityMap
	{
		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		/// <summary>
		/// When this is 0, CalcScrollMinMax stops insetting the scroll edges, so the camera can
		/// reach the full range while a build animation or camera flight is running.
		/// </summary>
		public override float MaxScrollOffset => kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null ? 0 : 200;
		protected override bool ShouldCreateUnlockedGrid() => true;

		public override bool HTLSmallBubble => false;

		/// <summary>
		/// Right-edge caps indexed by key building; the entry at the first unbuilt building wins,
		/// and Count itself picks the next entry once all are built.
		/// </summary>
		private static readonly float[] scrollThresholds =
			{
				8000f,
				11700f,
				15000f,
				18300f,
				21500f,
				27500f
			};

		public override float MapScaleMin
		{
			get
			{
				// Aspect ratios under 1.7 get a larger minimum scale, and landscape gets more than
				// portrait.
				if ((The.Application.LandscapeAspectRatio < 1.7f))
				{
					if (!The.Application.IsPortraitOrientation)
						return 2.7f;

					return 2f;
				}
				if (!The.Application.IsPortraitOrientation)
					return 2f;

				return 1.5f;
			}
		}

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;
			// Trace: with KeyBuildings [true, true, false], i=2 hits an unbuilt one and gives
			// 15000. With three entries all built, i=3 equals Count and gives 18300. With no
			// entries, i=0 gives 8000.
			float windowOverflow = scrollThresholds.Last();
			var kbAnims = cityData.KeyBuildings;
			for (int i = 0; i < scrollThresholds.Length; i++)
			{
				// Stops once the index runs past the building list; with the equality test first,
				// kbAnims[i] is only read when i is below Count.
				if (kbAnims.Count < i)
					break;

				if (i == kbAnims.Count || kbAnims.Count > 0 && !kbAnims[i])
				{
					windowOverflow = scrollThresholds[i];
					break;
				}
			}

			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation)
				windowOverflow += 1300;

			// Turns the threshold from a view centre into a right edge. With 15000 and a view 2000
			// wide this gives 14000, then 13800 after the 200 offset.
			if (windowOverflow != max.X)
				windowOverflow -= viewSize.X / 2f;

			// The clamp keeps max at least 5 past min and no more than 10 beyond the base limit.
			max.X = Mathf.Clamp(windowOverflow - MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			using (new LockingFrame(Root, RootLayer))
			{
				var common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				float scale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
				ZoomAndFlyTo(cameraTarget, scale, false, false, true);
				// Both the flight and the zoom must settle, to within 1e-6 of the target scale,
				// before the camera is bound to the target widget.
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget
					|| Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 0.000001f);
				Camera.CameraTargetWidget = cameraTarget;

				// Runs when the Finale animation reaches the HideWidgets marker, removing the
				// bullets and these collectible and goal widgets mid-animation.
				common.DefaultAnimation.Markers["HideWidgets"].CustomAction = () =>
				{
					BulletsController.HideAllBullets();
					map["Level1-Collectible"].Unlink();
					map["SecondGoal_5"].Unlink();
					map["SecondGoal_18"].Unlink();
				};
				common.RunAnimation("Finale");
				yield return common;
			}

			yield return RewardCompletionTask("[22933]Thanks for helping the teachers get ready for the school year! Tap the gift to see your reward!",
				RewardDialogs.New.GiftBoxType.Tier0, null);
			Camera.ResetDragging();

			yield return StartNextTownTransition();

			FireEventCityEnd();
		}

		protected override bool SetupArrival()
		{
			if (base.SetupArrival())
			{
				var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
				if (arrival != null)
				{
					// The handler clears itself first, so later taps cannot restart CloseBubble.
					arrival["BubbleXRed"].Clicked = () =>
					{
						arrival["BubbleXRed"].Clicked = null;
						arrival.RunAnimation("CloseBubble");
					};
				}

				return true;
			}

			return false;
		}

		protected override Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			var result = base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);
			result.ParentWidget["RichText"].Visible = false;
			result.ParentWidget["ParticleEmitter7"].Visible = false;

			return result;
		}

        protected override void Update(float delta)
        {
            base.Update(delta);
			// Key building text is suppressed whenever another dialog sits above this map.
			if (!IsTopDialog())
				shouldShowKBText = false;
        }
    }
}
