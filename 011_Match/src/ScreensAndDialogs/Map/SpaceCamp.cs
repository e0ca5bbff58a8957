/*
 * Sets up the Space Camp event city map. It defines tighter scroll limits, a zoom range of 1.85 to
 * 3, the arrival path start, four SoConfig entries and four collectible quests. CalcScrollMinMax
 * lets the base compute bounds without the extra scroll area, then replaces every limit with a
 * 100-unit inset from the map edges. It adds HudSize on min.Y and extra insets on devices matched
 * by the Toolbox checks. The quests follow the usual pattern: one ExtendedCollectible with a
 * polled introduction, then AfterBuildingCollectible subclasses on key building ids 0 to 2.
 */
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class SpaceCamp : EventCityMap
	{
		#region Visual Editor Settings

		public override float MaxScrollOffset {
			get {
				return 100f;
			}
		}

		/// <summary>
		/// The caller's addScrollArea is not passed on; the base always receives false, and all
		/// four components it returns are overwritten below. Example: a 1024-wide view at scale 1
		/// on a 2000-wide map gives min.X = 512 + 100 = 612 and max.X = 2000 - 512 - 100 = 1388.
		/// </summary>
		public override void CalcScrollMinMax (Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
		{
			base.CalcScrollMinMax (viewSize, out min, out max, viewScale, false);
			// min stays at or below max on an axis only while the map spans at least the view size
			// plus 200, plus the scaled HudSize on Y.
			min.Y = viewSize.Y / 2 + MaxScrollOffset + HudSize * viewScale;
			min.X = viewSize.X / 2 + MaxScrollOffset;
			max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
			max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;

			// On devices matched by Toolbox.IsIPhoneX or Toolbox.IsIPhone14, the notch inset goes
			// on min.Y in portrait and on min.X otherwise. max.Y then shrinks by 40 scaled units,
			// for example 80 at viewScale 2.
			if (Toolbox.IsIPhoneX () || Toolbox.IsIPhone14 ()) {
				if (Application.Instance.IsPortraitOrientation) {
					min.Y += Toolbox.NotchOffset * viewScale;
				} else {
					min.X += Toolbox.NotchOffset * viewScale;
				}
				max.Y -= 40 * viewScale;
			}
		}

		public override float MapScaleMin {
			get {
				return 1.85f;
			}
		}

		public override float MapScaleMax {
			get {
				return 3;
			}
		}

		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (6, -4);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		#endregion

		protected override void CreateCollectibles ()
		{
			new SpaceCampScubaMasks (this);
			new SpaceCampTShirts (this);
			new SpaceCampAstronautIcecreams (this);
			new SpaceCampHeadsets (this);
		}

		/// <summary>
		/// The readonly field cannot be reassigned, but the array slots and the SoConfig objects
		/// inside can still be changed by any code that reads them.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new [] {
			new SoConfig {
				Title = "[14403]SpaceCamp SO1 Title",
				Description = "[14404]SpaceCamp SO1 Desc",
				Character = "YoungGirl",
				CardName = "[14405]SpaceCamp SO1 Card",
				CardImage = "4"
			},
			new SoConfig {
				Title = "[14406]SpaceCamp SO2 Title",
				Description = "[14407]SpaceCamp SO2 Desc",
				Character = "Zach",
				CardName = "[14408]SpaceCamp SO2 Card",
				CardImage = "12"
			},
			new SoConfig {
				Title = "[14409]SpaceCamp SO3 Title",
				Description = "[14410]SpaceCamp SO3 Desc",
				Character = "ScubaInstructor",
				CardName = "[14411]SpaceCamp SO3 Card",
				CardImage = "24"
			},
			new SoConfig {
				Title = "[14412]SpaceCamp SO4 Title",
				Description = "[14413]SpaceCamp SO4 Desc",
				Character = "AstronautInstructor",
				CardName = "[14414]SpaceCamp SO4 Card",
				CardImage = "36"
			},
		};

		class SpaceCampScubaMasks : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared by all instances for the process lifetime. It is set only when the
			/// introduction starts.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SpaceCampCollectible1";
			}

			protected override string GetInitialString ()
			{
				return "[14401]SpaceCamp: Astronaut instructor asks for Headsets at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[14402]SpaceCamp: Collect all Headsets";
			}

			/// <summary>
			/// Passes true once the city has level data or an earlier introduction ran. Otherwise
			/// it passes false, and a Neighbors status queues IntroduceTask on m.Root.Tasks.
			/// </summary>
			public SpaceCampScubaMasks (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Neighbors) {
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1f per check until m is the top dialog and m.Camera has no target widget. A
			/// set m.closing leaves the flag false, so the introduction is retried later.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		class SpaceCampTShirts : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids 0, 1 and 2 pair with the Level11, Level21 and Level31 widgets.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SpaceCampCollectible2"; 
			}

			protected override string GetInitialString ()
			{
				return "[14395]SpaceCamp: Scuba instructor asks for Scuba masks at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[14396]SpaceCamp: Collect all Scuba masks";
			}

			public SpaceCampTShirts (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SpaceCampAstronautIcecreams : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SpaceCampCollectible3"; 
			}

			protected override string GetInitialString ()
			{
				return "[14399]SpaceCamp: Young girl asks for Astronaut Icecreams at level 21";
			}

			protected override string GetGoalString ()
			{
				return "[14400]SpaceCamp: Collect all Astronaut Icecreams";
			}

			public SpaceCampAstronautIcecreams (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SpaceCampHeadsets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SpaceCampCollectible4"; 
			}

			protected override string GetInitialString ()
			{
				return "[14397]SpaceCamp: Young adult man asks for T-Shirts at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[14398]SpaceCamp: Collect all T-Shirts";
			}

			public SpaceCampHeadsets (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

	}
}
