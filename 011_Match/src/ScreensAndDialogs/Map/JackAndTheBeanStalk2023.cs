/*
 * Customizes an event city map with horizontal mixed scrolling and with zoom limits read from two
 * frame widgets in the scene. UI groups are hidden while a key building's build animation plays
 * and shown again after the construction task. PreProcessMapScene stores the zoom frames. When the
 * bean stalk is already built, it also swaps Bullet_31 for its second position; building the bean
 * stalk later moves bullet 30 there by a task. Two buildings reveal clouds through a paired
 * BeforeHide/Hide animation. City completion flies to a finale before the reward and the next town
 * transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map
{
	public class JackAndTheBeanStalk2023 : EventCityMap
	{
		const int BeanStalkKeyBuildingId = (int)BuildingIdtype.BeanStalk;

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		public override float MaxScrollOffset => 0f;

		public override bool HTLSmallBubble => false;

		/// <summary>
		/// Both frames are assigned in PreProcessMapScene and read by the scale properties, so
		/// those properties depend on scene preprocessing having run.
		/// </summary>
		Widget maxCameraZoomFrame;
		Widget minCameraZoomFrame;
		/// <summary>
		/// Takes the frame-to-root ratio on each axis, keeps the smaller one so the frame fits both
		/// ways, and never goes below the base minimum. Example: a 2000x1000 frame over a 1000x800
		/// root gives 2 and 1.25, so 1.25 unless the base minimum is higher.
		/// </summary>
		public override float MapScaleMin
		{
			get
			{
				float heightScale = minCameraZoomFrame.Size.Y / RealRootSize().Y;
				float widthScale = minCameraZoomFrame.Size.X / RealRootSize().X;
				return Math.Max(base.MapScaleMin, Math.Min(widthScale, heightScale));
			}
		}
		/// <summary>
		/// Same ratio as MapScaleMin over the other frame, but capped from above by the base
		/// maximum.
		/// </summary>
		public override float MapScaleMax
		{
			get
			{
				float heightScale = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
				float widthScale = maxCameraZoomFrame.Size.X / RealRootSize().X;
				return Math.Min(base.MapScaleMax, Math.Min(widthScale, heightScale));
			}
		}

		protected override bool SetupArrival()
		{
			if (!base.SetupArrival())
			{
				return false;
			}

			var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
			if (arrival != null)
			{
				// The handler clears itself before running CloseBubble, so further clicks on the
				// button do nothing.
				arrival["BubbleXRed"].Clicked = () =>
				{
					arrival["BubbleXRed"].Clicked = null;
					arrival.RunAnimation("CloseBubble");
				};
			}

			return true;
		}

		protected override void SetupArrivalFinishedState()
		{
			// TryFind and the null-conditional call let a scene without the arrival widget skip
			// this silently.
			Root.TryFind<Widget>(ArrivalAnimationName)?.TryRunAnimation("Finished");
		}

		protected override void OnKeyBuildingBuildAnim(int id)
		{
			base.OnKeyBuildingBuildAnim(id);
			if (id == BeanStalkKeyBuildingId)
			{
				Root.Tasks.Add(AnimateBeanStalkBullet);
			}
			// The three UI groups are hidden for every key building, not only the bean stalk;
			// AfterKeyBuildingConstructedTask shows them again.
			Root["UI"].RunAnimation("Hide");
			Root["ControlPanelGroup"].RunAnimation("Hide");
			Root["GlobalGoalsGroup"].RunAnimation("Hide");
		}

		protected override void OnKeyBuildingPurchased(int id)
		{
			base.OnKeyBuildingPurchased(id);
			if (id == (int)BuildingIdtype.Gameszone)
			{
				map["Building_5Ani"]["Jack"].RunAnimation("Hidden");
			}
		}

		protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
		{
			// Yields the base task first, then refreshes resources and restores the UI groups
			// hidden in OnKeyBuildingBuildAnim.
			yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);
			RefreshMoneyAndResources();
			Root["UI"].RunAnimation("Show");
			Root["ControlPanelGroup"].RunAnimation("Show");
			Root["GlobalGoalsGroup"].RunAnimation("Show");
		}

		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);
			if (buildingId == (int)BuildingIdtype.BoardwalkPier || buildingId == (int)BuildingIdtype.FoodStall)
			{
				Widget cloudsWidget = map["CloudsKB_5"];
				// The animation name adds 2 to the building id, so an id of 3 would play
				// BeforeHide5; the camera stays on the clouds' Camera child until
				// ShowBuildingInfoAfterConstructionTask clears it.
				cloudsWidget.RunAnimation("BeforeHide" + (buildingId + 2));
				Camera.CameraTargetWidget = cloudsWidget["Camera"];
			}
		}

		public override IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId, List<ChestBonus> rewards = null)
		{
			yield return base.ShowBuildingInfoAfterConstructionTask(buildingId, rewards);
			Widget cloudsWidget = map["CloudsKB_5"];
			if (buildingId == (int)BuildingIdtype.BoardwalkPier || buildingId == (int)BuildingIdtype.FoodStall)
			{
				// For the same two buildings, plays the matching Hide animation under a locking
				// frame, yields the clouds widget, and only then releases the camera target set in
				// OnBuildingInfoOpenedAfterConstruction.
				using (new LockingFrame(Root, "ShowBuildingInfoAfterConstructionTask", 110))
				{
					cloudsWidget.RunAnimation("Hide" + (buildingId + 2));
					yield return cloudsWidget;
					Camera.CameraTargetWidget = null;
				}
			}
		}

		/// <summary>
		/// Replaces the base animation with a plain refresh; the base method is not called.
		/// </summary>
		protected override void AnimateResourceBarAfterKeyBuildingPurchased(KeyBuildingDesc desc)
		{
			RefreshMoneyAndResources();
		}

		IEnumerator<object> AnimateBeanStalkBullet()
		{
			// Does nothing when Bullet_31_NotTracked is absent; otherwise hides it, then places
			// bullet 30's button at the second position and moves it just after that widget among
			// its siblings.
			if (map.TryFind("Bullet_31_NotTracked", out Widget bulletNotTracked))
			{
				yield return HideWidget(bulletNotTracked, 2);
				Widget bulletSecondPos = map["Bullet_31_SecondPosition"];
				Button button = GetBullet(30);
				button.Position = bulletSecondPos.Position;
				button.InsertAfter(bulletSecondPos);
			}
		}

		protected override void PreProcessMapScene(Widget map)
		{
			base.PreProcessMapScene(map);
			// On a reopened map with the bean stalk built, the original Bullet_31 is disposed and
			// the second position takes its id, so lookups of Bullet_31 find the moved spot.
			if (cityData.IsKeyBuildingConstructed(BeanStalkKeyBuildingId))
			{
				map["Bullet_31"].UnlinkAndDispose();
				map["Bullet_31_SecondPosition"].Id = "Bullet_31";
			}
			maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
			minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			using (new LockingFrame(Root, RootLayer, "CityCompletionTask", 151))
			{
				Widget common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				// The zoom is the mean of the target's X and Y scale; a scale of (1.2, 0.8) gives
				// 1.0.
				float scale = (cameraTarget.Scale.X + cameraTarget.Scale.Y)/2f;
				ZoomAndFlyTo(cameraTarget, scale, false, false, false);
				// Waits until the flight has ended and the view scale is within zero tolerance of
				// the target scale, so the finale starts from a settled camera.
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > Mathf.ZeroTolerance);

				Camera.CameraTargetWidget = cameraTarget;
				common.RunAnimation("Finale");
				yield return common;
			}
			// The reward, drag reset, town transition and end event run in this order after the
			// locking frame is released.
			yield return RewardCompletionTask(null, GiftBoxType.Tier0);
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		protected override void OnKeyBuildingInfoDialogClosed(int id, bool built)
		{
			base.OnKeyBuildingInfoDialogClosed(id, built);

			// Nothing is hidden if the map is closed or closing after the base call.
			if (IsClosed || closing)
			{
				return;
			}

			// if all KBs were built, hide all bullets
			if (built && cityData.KeyBuildings.All(b => b))
			{
				// All also returns true for an empty KeyBuildings collection, and in that case
				// every bullet is hidden as well.
				foreach (var bullet in BulletsController.Bullets)
				{
					bullet.Visible = false;
				}
				foreach (var branchBullets in allBranchBullets.Values)
				{
					branchBullets.ForEach((b) => b.Visible = false);
				}
			}
		}
	}
}
