/*
 * Customizes an event city map in three ways: it limits horizontal scrolling to the part opened by
 * built key buildings, it creates six collectibles, and it stages the ending. The key building
 * flags in cityData drive several parts. CalcScrollMinMax takes its limit from the first unbuilt
 * building. OnKeyBuildingInfoDialogClosed starts the cutscene once every building is built.
 * SetupControlsAsync sets the nutcracker's final look when all buildings are built.
 * CityCompletionTask flies the camera to a target and plays the finale, then runs the reward, the
 * next-town transition and the end event in that order. The status of the last secondary level
 * picks which nutcracker animation is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;
using Yuzu;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.ScreensAndDialogs.Map
{
	public class Nutcracker2021 : EventCityMap
	{
		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		public override float MaxScrollOffset => 0;

		public override bool HTLSmallBubble => false;

		/// <summary>
		/// Minimum zoom depends on screen shape and orientation. Below a landscape aspect ratio of
		/// 1.7 it is 2 in portrait and 2.7 in landscape; otherwise it is 1.5 and 2.
		/// </summary>
		public override float MapScaleMin
		{
			get
			{
				if (The.Application.LandscapeAspectRatio < 1.7f)
				{
					return The.Application.IsPortraitOrientation ? 2f : 2.7f;
				}
				else
				{
					return The.Application.IsPortraitOrientation ? 1.5f : 2f;
				}
			}
		}

		/// <summary>
		/// Right-hand scroll limits on X, one per key building index. Entry i is used when building
		/// i is the first unbuilt one, and the last entry is used when the first six are all built.
		/// </summary>
		private static readonly float[] scrollThresholds = { 7600, 11350, 16050, 20000, 23800, 31300 };

		/// <summary>
		/// The base flag is true when the city has any levels or the character was already
		/// introduced. When the base leaves the collectible Hidden, IntroduceTask is queued on the
		/// map root instead.
		/// </summary>
		private class Nutcracker2021Drum : ExtendedCollectible
		{
			/// <summary>
			/// This field is static, so one flag is shared by every map instance for the rest of
			/// the process. It is set only after the introduction actually runs.
			/// </summary>
			static bool characterIntroduced = false;

			public Nutcracker2021Drum(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Drum"], 10)
			{
				if (status == Status.Hidden)
				{
					m.Root.Tasks.Add(IntroduceTask(), null);
				}
				else
				{

					if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
					{
						Toolbox.AttachSimpleAnimationBlender(icon, 7);
					}
				}
			}
			/// <summary>
			/// Polls, yielding 1.0f between checks, until the map is the top dialog and the camera
			/// has no target widget, so the introduction does not start under another dialog or
			/// during a camera flight. If the map began closing in the meantime, it gives up
			/// without setting the flag, so a later map instance tries again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Keeps the base bounds but lowers the right edge to the threshold of the first unbuilt
		/// key building. Example: buildings [true, true, false] stop at i = 2, which gives 16050.
		/// With a view 1000 wide this becomes 15550, and it is then clamped between min.X + 5 and
		/// the base max.X. An empty list stops at i = 0 and uses 7600.
		/// </summary>
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			// MaxScrollOffset is 0 here, so these shifts and the one in the clamp leave the base
			// bounds as they are.
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;
			float maxScroll = scrollThresholds.Last();
			var keyBuildings = cityData.KeyBuildings;
			for (int i = 0; i < scrollThresholds.Length; i++)
			{
				if (keyBuildings.Count < i)
					break;
				if (i == keyBuildings.Count || !keyBuildings[i])
				{
					maxScroll = scrollThresholds[i];
					break;
				}
			}
			// Half the view width is taken off the threshold, except when the threshold equals the
			// base maximum.
			if (maxScroll != max.X)
			{
				maxScroll -= viewSize.X / 2;
			}
			// The clamp keeps at least 5 units of scroll range and never goes past the base
			// maximum.
			max.X = Mathf.Clamp(maxScroll - MaxScrollOffset, min.X + 5, max.X);
		}

		/// <summary>
		/// Only the drum depends on level progress; the other five appear after key buildings 0 to
		/// 4 in turn. The created instances are not kept here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Nutcracker2021Drum(this);
			new Nutcracker2021Hat(this);
			new Nutcracker2021Cape(this);
			new Nutcracker2021Crown(this);
			new Nutcracker2021Apron(this);
			new Nutcracker2021Ribbon(this);
		}

		private void TransformNutcrackerIntoBoy()
		{
			var nutcracker = map["SecondGoal_55"];
			if (nutcracker.TryFind<Widget>("NutcrackerDoll", out var doll))
			{
				doll.ParentWidget.RunAnimation("Start", "Transformation");
			}
		}

		/// <summary>
		/// The closed/closing check comes after the base call, so the base handling runs even while
		/// the map shuts down. All returns true for an empty list. Before the cutscene,
		/// SecondGoal_55 has HideCulled turned off and is then hidden.
		/// </summary>
		protected override void OnKeyBuildingInfoDialogClosed(int id, bool built)
		{
			base.OnKeyBuildingInfoDialogClosed(id, built);
			if (IsClosed || closing)
				return;
			if (built && cityData.KeyBuildings.All((b) => b))
			{
				BulletsController.HideAllBullets();
				map["SecondGoal_55"].Components.Get<ViewCullerComponent>().HideCulled = false;
				map["SecondGoal_55"].Visible = false;
				Root.RunAnimation("Cutscene");
			}
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			using (new LockingFrame(Root, RootLayer, "CityCompletionTask"))
			{
				var common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				// The zoom is the average of the target's X and Y scale; for example, scale (2, 3)
				// gives 2.5.
				var scale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2f;
				ZoomAndFlyTo(cameraTarget, scale);
				// Waits for both the flight and the zoom to settle; the tolerance avoids comparing
				// floats for exact equality.
				yield return Task.WaitWhile(() =>
					IsCameraFlyingToViewTarget ||
					Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 0.000001f
				);
				Camera.CameraTargetWidget = cameraTarget;
				common.RunAnimation("Finale");
				var nutcrackerGroup = common["NutcrackerGroup"];
				// Last throws if SecondaryLevels is empty. The handler is attached with +=, so
				// each run of this task adds another one to the marker.
				if (cityData.SecondaryLevels.Last().Status == SecondaryLevelStatus.Activated)
				{
					common.DefaultAnimation.Markers["ShowNutcracker"].CustomAction += () => nutcrackerGroup.RunAnimation("Show");
				}
				else
				{
					common.DefaultAnimation.Markers["TransformationStart"].CustomAction += () => nutcrackerGroup.RunAnimation("Transform");
				}
				// Yields the Common node so the task waits on it inside the locking frame before
				// moving on to the reward.
				yield return common;
			}
			// The lock is already released here, so the reward, the drag reset, the next-town
			// transition and the end event run without it, in this order.
			yield return RewardCompletionTask(null, Match.RewardDialogs.New.GiftBoxType.Tier0, null);
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		/// <summary>
		/// When every key building is built and the last secondary level is not Activated, this
		/// jumps the nutcracker group straight to its final look. This matches the Transform branch
		/// of CityCompletionTask.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			if (cityData.SecondaryLevels.Last().Status != SecondaryLevelStatus.Activated)
			{
				if (cityData.KeyBuildings.All((b) => b))
				{
					var nutcrackerGroup = map["NutcrackerGroup"];
					nutcrackerGroup.RunAnimation("ShownAfter");
					nutcrackerGroup["NutcrackerBoy/NutcrackerBoy"].RunAnimation("Shown");
				}
			}
		}

		/// <summary>
		/// Resizes the map to its Map child and moves that child's parent by minus (position − size
		/// / 2). For example, position (1500, 800) with size (3000, 1600) gives a parent offset of
		/// (0, 0). The frame is shown only in portrait. The base runs last, after these layout
		/// changes.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			map["RootScene"].Components.Get<OrientationComponent>().ApplyOrientation();
			var mapT = map["Map"];
			map.Size = mapT.Size;
			var target = mapT.Position - mapT.Size / 2;
			mapT.ParentWidget.Position = target * -1;
			map["Common/Frame"].Visible = The.Application.IsPortraitOrientation;
			base.OnOrientationChanged();
		}

		/// <summary>
		/// Build animation widgets are numbered from 1, so id 0 maps to Building_1Ani. Its FX
		/// child, if there is one, moves to layer 8.
		/// </summary>
		protected override void OnKeyBuildingBuildAnim(int id)
		{
			base.OnKeyBuildingBuildAnim(id);
			if (map[$"Building_{id + 1}Ani"].TryFind<Widget>("FX", out var ani))
			{
				ani.Layer = 8;
			}
		}

		/// <summary>
		/// Returns the base result unchanged. Only when that result is true does the arrival
		/// bubble's close button get a handler. The handler clears itself on the first click, so
		/// CloseBubble runs once.
		/// </summary>
		protected override bool SetupArrival()
		{
			if (base.SetupArrival())
			{
				var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
				if (arrival != null)
				{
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

		/// <summary>
		/// Does not call the base; it only moves the arrival widget, if found, to its Finished
		/// animation.
		/// </summary>
		protected override void SetupArrivalFinishedState()
		{
			var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
			arrival?.TryRunAnimation("Finished");
		}

		/// <summary>
		/// RichText and ParticleEmitter7 are looked up in the button's parent, so the base must
		/// place the button under a widget that has both.
		/// </summary>
		protected override Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			var btnWidget = base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);
			btnWidget.ParentWidget["RichText"].Visible = false;
			btnWidget.ParentWidget["ParticleEmitter7"].Visible = false;
			return btnWidget;
		}

		/// <summary>
		/// Appears after key building 0. Cape, Crown, Apron and Ribbon repeat this pattern with
		/// indices 1 to 4, each using its own metadata key.
		/// </summary>
		private class Nutcracker2021Hat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public Nutcracker2021Hat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Hat"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class Nutcracker2021Cape : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public Nutcracker2021Cape(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Cape"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class Nutcracker2021Crown : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public Nutcracker2021Crown(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Crown"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class Nutcracker2021Apron : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			public Nutcracker2021Apron(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Apron"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}

		private class Nutcracker2021Ribbon : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public Nutcracker2021Ribbon(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["Nutcracker2021Ribbon"], 10)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget icon))
				{
					Toolbox.AttachSimpleAnimationBlender(icon, 7);
				}
			}
		}
	}
}
