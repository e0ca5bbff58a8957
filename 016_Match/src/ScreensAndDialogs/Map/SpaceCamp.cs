/*
 * Configures an event-city map with masks turned off, zoom fixed between 1.85 and 3, and scroll
 * bounds that keep a margin of at least 100 units from each edge. CalcScrollMinMax runs the base
 * calculation without extra scroll area and then replaces all four bounds, adding insets when
 * Toolbox.IsIPhoneX() is true. Four SoConfig entries and four collectibles follow the same pattern
 * as the regular city maps.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map.Argus;

namespace Match.ScreensAndDialogs.Map
{
	public class SpaceCamp : EventCityMap
	{
		protected override bool EnableMasks() => false;
		protected override bool ForceKeepCutsceneInsideBounds => true;
		/// <summary>
		/// Used once for each of the four bounds in CalcScrollMinMax, so changing it widens or
		/// narrows the scroll range on both axes at once.
		/// </summary>
		protected override float MaxScrollOffset => 100f;

		public static readonly SoConfig[] SoConfigs = {
			new SoConfig { Title = "[14403]SpaceCamp SO1 Title", Description = "[14404]SpaceCamp SO1 Desc", Character = "YoungGirl", CardName = "[14405]SpaceCamp SO1 Card", CardImage = "4" },
			new SoConfig { Title = "[14406]SpaceCamp SO2 Title", Description = "[14407]SpaceCamp SO2 Desc", Character = "Zach", CardName = "[14408]SpaceCamp SO2 Card", CardImage = "12" },
			new SoConfig { Title = "[14409]SpaceCamp SO3 Title", Description = "[14410]SpaceCamp SO3 Desc", Character = "ScubaInstructor", CardName = "[14411]SpaceCamp SO3 Card", CardImage = "24" },
			new SoConfig { Title = "[14412]SpaceCamp SO4 Title", Description = "[14413]SpaceCamp SO4 Desc", Character = "AstronautInstructor", CardName = "[14414]SpaceCamp SO4 Card", CardImage = "36" },
		};

		protected override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
		{
			// Every component of min and max that the base returns is overwritten below, and the
			// caller's addScrollArea value has no effect on the result. Example with viewSize
			// (1024, 768) and viewScale 1: min.Y = 384 + 100 + 64 = 548, min.X = 512 + 100 = 612,
			// max.Y = map.Height - 484, max.X = map.Width - 612.
			base.CalcScrollMinMax(viewSize, out min, out max, viewScale, addScrollArea: false);
			// For SpaceCamp we do not need additional scroll area if comparing to size/2 boundaries, and we need extra boundaries first for the free exit which is shown on first level
			min.Y = 0 // bottom camera boundary (calculated from viewSize.Y / 2)
				+ viewSize.Y / 2 // to make patch fully visible
				+ MaxScrollOffset // to keep free exit in visible area
				+ 64 * viewScale; // doesn't get out the statue behind the free exit statue
			min.X = 0 // left boundary (calculated from viewSize.X / 2)
				+ viewSize.X / 2 // to make patch fully visible
				+ MaxScrollOffset; // to keep free exit in visible area
			max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
			max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;
			// When this check is true, portrait raises min.Y by 60 * viewScale and landscape
			// raises min.X instead. In both orientations max.Y drops by 40 * viewScale. With
			// viewScale 2 that is +120 and -80.
			if (Toolbox.IsIPhoneX()) {
				if (Application.Instance.IsPortraitOrientation) {
					min.Y += 60 * viewScale;
				} else {
					min.X += 60 * viewScale;
				}
				max.Y -= 40 * viewScale;
			}
		}


		public override float MapScaleMin => 1.85f;
		public override float MapScaleMax => 3f;


		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(6.0f, -4.0f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		private class SpaceCampScubaMasks : ExtendedCollectible
		{
			/// <summary>
			/// Like the flag on the first collectible of the other city maps, this one is shared by
			/// every instance. Once it is set, later constructions pass true even with an empty
			/// level list.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "SpaceCampCollectible1";
			protected override string GetInitialString() => "[14401]SpaceCamp: Astronaut instructor asks for Headsets at level 1";
			protected override string GetGoalString() => "[14402]SpaceCamp: Collect all Headsets";

			public SpaceCampScubaMasks(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Appeared) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polls once per 1f yield until the map is the top dialog with a null camera. It then
			/// sets the flag and introduces the character, but only if the map is not closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class SpaceCampTShirts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "SpaceCampCollectible2";
			protected override string GetInitialString() => "[14395]SpaceCamp: Scuba instructor asks for Scuba masks at level 11";
			protected override string GetGoalString() => "[14396]SpaceCamp: Collect all Scuba masks";

			public SpaceCampTShirts(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class SpaceCampAstronautIcecreams : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "SpaceCampCollectible3";
			protected override string GetInitialString() => "[14399]SpaceCamp: Young girl asks for Astronaut Icecreams at level 21";
			protected override string GetGoalString() => "[14400]SpaceCamp: Collect all Astronaut Icecreams";

			public SpaceCampAstronautIcecreams(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		private class SpaceCampHeadsets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "SpaceCampCollectible4";
			protected override string GetInitialString() => "[14397]SpaceCamp: Young adult man asks for T-Shirts at level 31";
			protected override string GetGoalString() => "[14398]SpaceCamp: Collect all T-Shirts";

			public SpaceCampHeadsets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Builds the four collectibles in widget order Level1, Level11, Level21, Level31 and keeps
		/// no references to them. The first is the only one that can queue an introduction task.
		/// </summary>
		override protected void CreateCollectibles()
		{
			new SpaceCampScubaMasks(this);
			new SpaceCampTShirts(this);
			new SpaceCampAstronautIcecreams(this);
			new SpaceCampHeadsets(this);
		}
	}
}
