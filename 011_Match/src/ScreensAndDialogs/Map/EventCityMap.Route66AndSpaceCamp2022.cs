/*
 * Defines two event-city maps and the collectibles each creates in CreateCollectibles. Every
 * collectible is built against its owner map. The AfterBuildingCollectible subclasses pass the
 * index of the key building they follow. The first collectible of each map is an
 * ExtendedCollectible. It starts active if the city already has completed levels, or if its
 * character was introduced earlier in this process. Otherwise it queues a task on the map root
 * that waits until the map is the top dialog with no camera target, then introduces the character.
 * The SpaceCamp2022 map also sets its key-building and story configs, scroll bounds, zoom range
 * and arrival spline.
 */
using Lime;
using Match.ScreensAndDialogs.Map;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Route66EventCity2022 : EventCityMap
	{
		#region Components

		/// <summary>
		/// Opening collectible of the Route66 map; it uses the collectible metadata config keyed
		/// "Route66EventCity2022Trays" for the owner city.
		/// </summary>
		private class Route66EventCity2022Trays : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the flag is shared by all instances and survives for the life of the
			/// process. A map rebuilt after the introduction creates this collectible active even
			/// with no completed levels.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// The second base argument is the active condition: any completed level, or an earlier
			/// introduction.
			/// </summary>
			public Route66EventCity2022Trays(Map owner)
				: base(
					owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022Trays"]
				)
			{
				// An inactive collectible waits for its introduction; one in Reward state gets an
				// animation blender on its "Char" widget if that widget exists.
				if (status == Status.Inactive) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					Widget character;
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}

			/// <summary>
			/// Runs as a map-root task. It keeps pausing while another dialog is on top or the
			/// camera is moving to a target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map starts closing during the wait, the character is not introduced and
				// the flag stays false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class Route66EventCity2022GasPumps : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base as the key-building index this collectible follows; the
			/// subclasses below use 1 to 4 in the same way.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public Route66EventCity2022GasPumps(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022GasPumps"])
			{
				Widget character;
				// Only collectibles in Reward state animate their character, and only when a
				// "Char" widget is found.
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}
		}

		private class Route66EventCity2022MonkeyToy : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public Route66EventCity2022MonkeyToy(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022MonkeyToy"])
			{
				Widget character;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}
		}

		private class Route66EventCity2022Keys : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public Route66EventCity2022Keys(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022Keys"])
			{
				Widget character;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}
		}

		private class Route66EventCity2022Guitars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 3;

			public Route66EventCity2022Guitars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022Guitars"])
			{
				Widget character;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}
		}

		private class Route66EventCity2022GasolineCans : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public Route66EventCity2022GasolineCans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["Route66EventCity2022GasolineCans"])
			{
				Widget character;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out character)) {
						Toolbox.AttachSimpleAnimationBlender(character, 7);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Each collectible is constructed with this map as owner; the instances are not stored by
		/// this method.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new Route66EventCity2022Trays(this);
			new Route66EventCity2022GasPumps(this);
			new Route66EventCity2022MonkeyToy(this);
			new Route66EventCity2022Keys(this);
			new Route66EventCity2022Guitars(this);
			new Route66EventCity2022GasolineCans(this);
		}
	}

	/// <summary>
	/// Space camp event map. It defines four collectibles in code, where the Route66 map reads
	/// metadata configs instead. It also replaces the default scroll limits, zoom range and arrival
	/// spline.
	/// </summary>
	public class SpaceCamp2022 : EventCityMap
	{
		private class SpaceCamp2022Headsets : ExtendedCollectible
		{
			/// <summary>
			/// Shared static flag with the same lifetime and effect as the one in the Route66 trays
			/// collectible.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Active once the city has any completed level or after the character was introduced
			/// in this process; no metadata config is passed.
			/// </summary>
			public SpaceCamp2022Headsets(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.Inactive) {
					// The task is added as a method group here, while the Route66 trays pass an
					// enumerator; both wait for the same conditions.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// These overrides give the collectible its character root widget, dialog marker, icon
			/// texture and text keys in place of a metadata config.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2022Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2022/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[14401]SpaceCamp: Astronaut instructor asks for Headsets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14402]SpaceCamp: Collect all Headsets";
			}
		}

		private class SpaceCamp2022Masks : AfterBuildingCollectible
		{
			/// <summary>
			/// The first SpaceCamp collectible after the headsets follows key building 0; the later
			/// ones use 1 and 2.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public SpaceCamp2022Masks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2022Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2022/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[14395]SpaceCamp: Scuba instructor asks for Scuba masks at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14396]SpaceCamp: Collect all Scuba masks";
			}
		}

		private class SpaceCamp2022AstronautIcecreams : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public SpaceCamp2022AstronautIcecreams(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2022Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2022/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[14399]SpaceCamp: Young girl asks for Astronaut Icecreams at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14400]SpaceCamp: Collect all Astronaut Icecreams";
			}
		}

		private class SpaceCamp2022TShirts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public SpaceCamp2022TShirts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2022Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2022/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[14397]SpaceCamp: Young adult man asks for T-Shirts at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14398]SpaceCamp: Collect all T-Shirts";
			}
		}

		/// <summary>
		/// Four key-building entries, each with a name, description, helper message and image path.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig {
				Name = "[14380]SpaceCamp: Underwater training area",
				Description = "[14424]SpaceCamp2022: Underwater training area Description",
				HelperMessage = "[14384]SpaceCamp: You can't unlock new levels until you've built the Underwater training area",
				Image = "Game/Levels/SpaceCamp2022/Data/KeyBuildings/KB1"
			},
			new KeyBuildingConfig {
				Name = "[14381]SpaceCamp: Gravity chair",
				Description = "[14425]SpaceCamp2022: Gravity chair Description",
				HelperMessage = "[14385]SpaceCamp: You can't unlock new levels until you've built the Gravity chair",
				Image = "Game/Levels/SpaceCamp2022/Data/KeyBuildings/KB2"
			},
			new KeyBuildingConfig {
				Name = "[14382]SpaceCamp: Mission control room",
				Description = "[14426]SpaceCamp2022: Mission control room Description",
				HelperMessage = "[14386]SpaceCamp: You can't unlock new levels until you've built the Mission control room",
				Image = "Game/Levels/SpaceCamp2022/Data/KeyBuildings/KB3"
			},
			new KeyBuildingConfig {
				Name = "[14383]SpaceCamp: Mission control room",
				Description = "[14427]SpaceCamp2022: Re-entry Trainer Description",
				HelperMessage = "[14387]SpaceCamp: You can't unlock new levels until you've built the Re-entry Trainer",
				Image = "Game/Levels/SpaceCamp2022/Data/KeyBuildings/KB4"
			},
		};
		/// <summary>
		/// Four story entries, each with a title, description, character, card name, card image and
		/// a goal text that has a {0} format slot.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig
			{
				Title = "[14403]SpaceCamp SO1 Title",
				Description = "[14404]SpaceCamp SO1 Desc",
				Character = "YoungGirl",
				CardName = "[14405]SpaceCamp SO1 Card",
				CardImage = "4",
				GoalText = "[14428]SpaceCamp2022: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[14406]SpaceCamp SO2 Title",
				Description = "[14407]SpaceCamp SO2 Desc",
				Character = "Zach",
				CardName = "[14408]SpaceCamp SO2 Card",
				CardImage = "12",
				GoalText = "[14429]SpaceCamp2022: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[14409]SpaceCamp SO3 Title",
				Description = "[14410]SpaceCamp SO3 Desc",
				Character = "ScubaInstructor",
				CardName = "[14411]SpaceCamp SO3 Card",
				CardImage = "24",
				GoalText = "[14430]SpaceCamp2022: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[14412]SpaceCamp SO4 Title",
				Description = "[14413]SpaceCamp SO4 Desc",
				Character = "AstronautInstructor",
				CardName = "[14414]SpaceCamp SO4 Card",
				CardImage = "36",
				GoalText = "[14431]SpaceCamp2022: Drop {0} SO4"
			},
		};

		public override bool HTLSmallBubble {
			get { return false; }
		}

		/// <summary>
		/// Margin kept between the view edge and the map edge on every side, in map units.
		/// </summary>
		public override float MaxScrollOffset {
			get {
				return 100;
			}
		}

		/// <summary>
		/// Computes the scroll range for the camera centre. It keeps half the view plus the margin
		/// away from each map edge, and also keeps the HUD height clear at the top. For example, a
		/// 1000-wide view on a 4000-wide map gives min.X = 500 + 100 = 600 and max.X = 4000 − 500 −
		/// 100 = 3400.
		/// </summary>
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
		{
			// The base is always called with addScrollArea false, whatever the caller passed. All
			// of min and max are then overwritten, so only the signature and the base call's side
			// effects remain from it.
			base.CalcScrollMinMax(viewSize, out min, out max, viewScale, false);

			// HudSize is scaled by viewScale, and added only to the top bound.
			min.Y = 0 + viewSize.Y / 2 + MaxScrollOffset + HudSize * viewScale;
			min.X = 0 + viewSize.X / 2 + MaxScrollOffset;

			max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
			max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;

			// On notched devices the notch offset goes on the Y minimum in portrait and on the X
			// minimum in landscape. The Y maximum is pulled in by 40 scaled units in either
			// orientation.
			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) {
				if (Application.Instance.IsPortraitOrientation) {
					min.Y += Toolbox.NotchOffset * viewScale;
				} else {
					min.X += Toolbox.NotchOffset * viewScale;
				}

				max.Y -= 40 * viewScale;
			}
		}

		/// <summary>
		/// The zoom range for this map is fixed between 1.85 and 3.0.
		/// </summary>
		public override float MapScaleMin { get { return 1.85f; } }
		public override float MapScaleMax { get { return 3.0f; } }

		/// <summary>
		/// The start point is placed at a fixed position with zero tangent angle and weight. The
		/// end point keeps its position, and only its tangent angle is reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(6f, -4f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles()
		{
			new SpaceCamp2022Headsets(this);
			new SpaceCamp2022Masks(this);
			new SpaceCamp2022AstronautIcecreams(this);
			new SpaceCamp2022TShirts(this);
		}
	}
}
