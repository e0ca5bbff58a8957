/*
 * Halloween event map with parallax, lightning animations and six collectibles built as nested
 * classes. Zoom limits and key-building-based scroll bounds follow the same scheme as the other
 * event maps. After SetupControlsAsync, a parallax task keeps one animation in step with the
 * camera's horizontal position until the map closes. Five of the collectibles appear after key
 * buildings 0 to 4. The megaphone collectible introduces its character once the map is idle.
 * TransformCharacterForDialogs is a static helper that adjusts a character widget before it is
 * shown in dialogs.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Bullets;
using Node = Lime.Node;

namespace Match.ScreensAndDialogs.Map
{
	public class Halloween2024 : EventCityMap
	{
		// thresholds ordered by key building id, i.e. index is an id of key building after which this threshold applies
		private static readonly float[] scrollThresholds = { 6000, 9306, 13000, 16000, 19500, 25000 };

		/// <summary>
		/// Each collectible is built with this map as its owner; the instances are not kept here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Halloween2024Megaphones(this);
			new Halloween2024Brushes(this);
			new Halloween2024LightBulbs(this);
			new Halloween2024Dresses(this);
			new Halloween2024Scissors(this);
			new Halloween2024Headphones(this);
		}

		public override float MapScaleMin {
			get {
				if (The.Application.LandscapeAspectRatio < 1.7f) { // e.g. iPhone 5-9 (4:3)
					if (The.Application.IsPortraitOrientation) { // portrait
						return 1.8f;
					}
					return 2.7f;
				};
				if (!The.Application.IsPortraitOrientation) { // landscape
					return 2f;
				}
				return 1.2f;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		public override float MaxScrollOffset => kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null ? 0 : 200;

		public override void CalcScrollMinMax(Lime.Vector2 viewSize, out Lime.Vector2 min, out Lime.Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			var maxThresh = scrollThresholds.Last();
			var keyBuilds = cityData.KeyBuildings;
			// The i == Count test comes first, so keyBuilds[i] is read only for i below Count;
			// e.g. flags [true, false] give 9306.
			for (int i = 0; i < scrollThresholds.Length; ++i) {
				if (keyBuilds.Count < i) { break; }
				if (i == keyBuilds.Count || !keyBuilds[i]) {
					maxThresh = scrollThresholds[i];
					break;
				}
			}
			// Extra-wide landscape windows may scroll 1300 further before the half-view and offset
			// corrections apply.
			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation) { maxThresh += 1300; }
			if (maxThresh != max.X) {
				maxThresh -= viewSize.X / 2;
			}
			max.X = Lime.Mathf.Clamp(maxThresh - MaxScrollOffset, min.X + 5, max.X + 10);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
			Root["MidGroup/LightningWinAni"].RunAnimation("Start");
			Root["BackGroup/LightningWinAni"].RunAnimation("Start");
		}

		private IEnumerator<object> ParallaxUpdateTask(string name)
		{
			var item = Root[name];
			var minTime = item.DefaultAnimation.Markers["Start"].Time;
			var maxTime = item.DefaultAnimation.Markers["End"].Time;
			while (!IsClosed) {
				// E.g. a camera at x 2000 on a 4000-wide map gives ratio 0.5, which sets the time
				// halfway between the Start and End markers.
				var ratio = Camera.ViewPos.X / map.Width;
				item.DefaultAnimation.Time = minTime + (maxTime - minTime) * ratio;
				yield return null;
			}
		}

		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);
			// The widgets of the next index are shown; e.g. buildingId 2 reveals Build3 and hides
			// Building_3Ani. Nothing changes unless both are found.
			var buildingAfter = map.TryFind<Widget>($"Build{buildingId + 1}");
			var buildingAni = map.TryFind<Widget>($"Building_{buildingId + 1}Ani");
			if (buildingAfter != null && buildingAni != null) {
				buildingAfter.Visible = true;
				buildingAni.Visible = false;
				buildingAfter.TryRunAnimation("Start");
			}
		}

		public static void TransformCharacterForDialogs(Widget @char)
		{
			// Only the first visible child widget is inspected; if there is none, nothing changes.
			var child = @char.Nodes.FirstOrDefault(n => n is Widget && n.AsWidget.Visible)?.AsWidget;
			if (child != null) {
				if (child.Id == "Boom_Operator") {
					// Boom_Operator is also not Costume_Designer, so after scaling it still goes
					// through the else branch below.
					@char.Scale *= 0.8f;
				}
				if (child.Id == "Costume_Designer") {
					var mummyShadow = child.TryFind<Widget>("MummyShadow");
					if (mummyShadow != null) {
						mummyShadow.Visible = false;
					}
				} else {
					// Other characters have the last child of their first node hidden.
					var ani = child.Nodes.Count > 0 ? child.Nodes[0] : null;
					if (ani != null && ani.Nodes.Count > 0) {
						var spineAni = ani.Nodes.Last().AsWidget;
						if (spineAni != null) {
							spineAni.Visible = false;
						}
					}
				}
			}
		}

		private class Halloween2024Megaphones : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it outlasts this instance and is shared by every megaphone collectible.
			/// </summary>
			private static bool characterIntroduced;

			public Halloween2024Megaphones(Map owner) : base(
				owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024Megaphones)],
				10,
				false)
			{
				if (status == Status.Appearing) {
					m.Root.Tasks.Add(IntroduceTask());
				}
				else if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Polls once per frame until this map is the top dialog and the camera is
				// following no widget.
				do {
					yield return 0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Skipped when the map is closing, so the flag is set only when the introduction
				// actually runs.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class Halloween2024Brushes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public Halloween2024Brushes(Map owner) : base(
				owner, AppearsAfterKeyBuildingId, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024Brushes)],
				10, false)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}
		}

		private class Halloween2024LightBulbs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public Halloween2024LightBulbs(Map owner) : base(
				owner, AppearsAfterKeyBuildingId, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024LightBulbs)],
				10, false)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}
		}

		private class Halloween2024Dresses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public Halloween2024Dresses(Map owner) : base(
				owner, AppearsAfterKeyBuildingId, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024Dresses)],
				10, false)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}
		}

		private class Halloween2024Scissors : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 3;

			public Halloween2024Scissors(Map owner) : base(
				owner, AppearsAfterKeyBuildingId, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024Scissors)],
				10, false)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}
		}

		private class Halloween2024Headphones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public Halloween2024Headphones(Map owner) : base(
				owner, AppearsAfterKeyBuildingId, null, null,
				GetCollectibleMetadataConfigs(owner.City)[nameof(Halloween2024Headphones)],
				10, false)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var charRw)) {
					Toolbox.AttachSimpleAnimationBlender(charRw, (int)BlendingLayers.CharacterA);
				}
			}
		}
	}
}
