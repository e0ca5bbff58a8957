/*
 * Defines the Halloween 2021 event map, which spawns six collectibles and limits how far the
 * camera can scroll based on how many key buildings are built. It also drives a parallax animation
 * from the camera position and shows finished-building scenery. CreateCollectibles constructs each
 * collectible with this map as owner, and each constructor then reacts to its own status.
 * CalcScrollMinMax narrows the base scroll range so the right edge stops at the threshold of the
 * first unbuilt key building. SetupControlsAsync finishes the base setup, then starts the parallax
 * task, which runs once per frame until the map closes.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Halloween2021 : EventCityMap
	{
		/// <summary>
		/// Right-edge scroll limits indexed by key building: entry i is used when key building i is
		/// the first one not yet built, and the last entry is the fallback.
		/// </summary>
		static readonly float[] scrollThresholds = {6000f, 9306f, 13000f, 16000f, 19500f, 25000f};

		/// <summary>
		/// The created objects are not kept here, so any link to the map is made by the collectible
		/// constructors through the owner argument.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Halloween2021Megaphones(this);
			new Halloween2021Brushes(this);
			new Halloween2021ScrewDrivers(this);
			new Halloween2021Dresses(this);
			new Halloween2021Scissors(this);
			new Halloween2021Headphones(this);
		}

		/// <summary>
		/// Landscape ratios below 1.7 get larger minimums (1.8 portrait, 2.7 landscape) than wider
		/// screens (1.2 portrait, 2.0 landscape).
		/// </summary>
		public override float MapScaleMin {
			get {
				if (The.Application.LandscapeAspectRatio < 1.7f) {
					return The.Application.IsPortraitOrientation ? 1.8f : 2.7f;
				}
				return The.Application.IsPortraitOrientation ? 1.20f : 2.0f;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode => Match.Camera.ScrollMode.HorizontalMixed;

		/// <summary>
		/// While this is 0, the min and max adjustments in CalcScrollMinMax leave the base values
		/// unchanged.
		/// </summary>
		public override float MaxScrollOffset => 0f;

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;
			float right = scrollThresholds.Last();
			var keyBuildings = cityData.KeyBuildings;
			// Picks the first index whose key building is unbuilt, or index Count when every
			// listed building is built. For example, flags [true, true, false] give index 2 and
			// 13000, flags [true, true] also give 13000, and an empty list gives 6000.
			for (int i = 0; i < scrollThresholds.Length; i++) {
				if (i > keyBuildings.Count) {
					break;
				}
				if (i != keyBuildings.Count && keyBuildings[i]) {
					continue;
				}
				right = scrollThresholds[i];
				break;
			}
			// Extra-wide landscape windows allow 1300 more units of scrolling to the right.
			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation) {
				right += 1300f;
			}
			// Offsets by half the view width unless the limit already equals the base max. For
			// example, 9306 with a 2000-wide view becomes 8306.
			if (right != max.X) {
				right -= viewSize.X / 2f;
			}
			// The clamp keeps the result at least 5 past min.X and at most 10 past the base max.X.
			max.X = Mathf.Clamp(right - MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		/// <summary>
		/// Waits for the base setup before starting the parallax task and the Start animation on
		/// both lightning widgets.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
			Root["MidGroup/LightningWinAni"].RunAnimation("Start");
			Root["BackGroup/LightningWinAni"].RunAnimation("Start");
		}

		/// <summary>
		/// Each frame, maps camera X as a fraction of map width onto animation time between the
		/// Start and End markers. For example, markers at 0 and 10 with the camera at half the
		/// width give time 5. The loop exits once IsClosed is true.
		/// </summary>
		IEnumerator<object> ParallaxUpdateTask(string name)
		{
			Widget widget = Root[name];
			double minTime = widget.DefaultAnimation.Markers["Start"].Time;
			double maxTime = widget.DefaultAnimation.Markers["End"].Time;
			while (!IsClosed) {
				float progress = Camera.ViewPos.X / map.Width;
				widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * progress;
				yield return null;
			}
		}

		/// <summary>
		/// Ids are zero-based but widget names are one-based, so id 0 looks up Build1 and
		/// Building_1Ani. Both widgets must be found before the animated building is hidden and the
		/// environment is shown and started.
		/// </summary>
		protected override void OnBuildingInfoOpenedAfterConstruction(int buildingId)
		{
			base.OnBuildingInfoOpenedAfterConstruction(buildingId);
			Widget EnviromentOnWidget = map.TryFind<Widget>("Build" + (buildingId + 1).ToString());
			Widget BuildingOnWidget = map.TryFind<Widget>($"Building_{buildingId + 1}Ani");
			if (EnviromentOnWidget != null && BuildingOnWidget != null) {
				EnviromentOnWidget.Visible = true;
				BuildingOnWidget.Visible = false;
				EnviromentOnWidget.TryRunAnimation("Start");
			}
		}

		/// <summary>
		/// Works on the first visible child widget of the character container and adjusts it by its
		/// Id.
		/// </summary>
		public static void TransformCharacterForDialogs(Widget @char)
		{
			var charWidget = @char.Nodes.FirstOrDefault(n => n is Widget && n.AsWidget.Visible)?.AsWidget;
			if (charWidget != null) {
				// Boom_Operator is shrunk to 80% and also goes through the generic shadow branch
				// below, because only Costume_Designer takes the other branch.
				if (charWidget.Id == "Boom_Operator") {
					@char.Scale *= 0.8f;
				}
				if (charWidget.Id == "Costume_Designer") {
					var mummyShadow = charWidget.TryFind<Widget>("MummyShadow");
					if (mummyShadow != null) {
						mummyShadow.Visible = false;
					}
				} else {
					// The generic case treats the last child of the first child node as the
					// shadow. If either level has no nodes, nothing is hidden.
					var characterAnimationRootNode = charWidget.Nodes.Count > 0 ? charWidget.Nodes[0] : null;
					var shadow = characterAnimationRootNode?.Nodes.Count > 0 ? characterAnimationRootNode.Nodes.Last().AsWidget : null;
					if (shadow != null) {
						shadow.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Introduction collectible: its second base argument is true once this city has any level
		/// entry, or once the intro has already run in this process.
		/// </summary>
		class Halloween2021Megaphones : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the flag outlives this map instance and is shared by every map created
			/// while the app runs.
			/// </summary>
			static bool characterIntroduced;

			public Halloween2021Megaphones(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021Megaphones"],
					itemsCount: 10
				)
			{
				if (status == Status.NotCollected) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}

			/// <summary>
			/// Polls with yield 0f until the map is the top dialog and the camera has no target
			/// widget. Then, unless the map is closing, it marks the intro done and runs it.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The five collectibles from here on differ only in metadata key and key building id (0 to
		/// 4). In Reward state, each attaches the same blender to Char.
		/// </summary>
		class Halloween2021Brushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public Halloween2021Brushes(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId, itemsCount: 10, metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021Brushes"])
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class Halloween2021ScrewDrivers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public Halloween2021ScrewDrivers(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId, itemsCount: 10, metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021ScrewDrivers"])
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class Halloween2021Dresses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public Halloween2021Dresses(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId, itemsCount: 10, metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021Dresses"])
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class Halloween2021Scissors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			public Halloween2021Scissors(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId, itemsCount: 10, metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021Scissors"])
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class Halloween2021Headphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public Halloween2021Headphones(Map owner)
				: base(owner, kbId: AppearsAfterKeyBuildingId, itemsCount: 10, metadata: GetCollectibleMetadataConfigs(owner.City)["Halloween2021Headphones"])
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}
	}
}
