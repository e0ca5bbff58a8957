/*
 * Sets up the Hawaii city map: offers and spots tied to levels, ten collectible sets, the arrival
 * spline, and custom handling for two key buildings. CreateGenericEvents registers the events.
 * CreateCollectibles builds every collectible with this map as owner, then attaches a handler to
 * CustomBuiltKeyBuildingSetup. SetupArrivalSplinePoints shapes both ends of the spline. HawaiiLeis
 * is introduced by a task that waits until the map is idle, and each other set carries a key
 * building id for its base. All sets pass null for the metadata config argument and override the
 * widget name, initial string and goal string getters instead.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Hawaii : Map
	{
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Offers sit at levels 9 and 118, spots at 44 and 82. Some resource strings join
				// two comma-separated parts, such as "250000H,4GG".
				AddOffer(9, "Level09-Offer", "4GG", "50C");
				AddOffer(118, "Level118-Offer", "250000H,4GG", "110C");
				AddSpot(44, "Level44-Spot", "Level44-Spot/CutScene", "120000B,3GG");
				AddSpot(82, "Level82-Spot", "Level82-Spot/CutScene", "160000H,4GG");
			}
		}

		class HawaiiLeis : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static and shared across map instances. After IntroduceTask sets it, a
			/// rebuilt map passes true to the base even with no level data.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-HawaiianWomanLais";
			}

			/// <summary>
			/// The string is returned exactly as written, bracketed prefix included, with no
			/// formatting applied here.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[5631]Hawaii: Woman asks for Leis at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5612]Hawaii: collect all leis";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50000D");
			}

			/// <summary>
			/// The base gets true when cityData.Levels is non-empty or the flag is already set, and
			/// false only on a first pass with no levels. If status is still Closed after the base
			/// runs, an introduction task is added to the map root.
			/// </summary>
			public HawaiiLeis(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null,10, false, null)
			{
				if (status == Status.Closed) {
					m.Root.Tasks.Add(() => IntroduceTask());
				}
			}

			/// <summary>
			/// Re-checks after each 1f yield and keeps waiting while another dialog is on top or
			/// the camera targets a widget. The flag is set, and the character introduced, only if
			/// the map is not closing when the wait ends.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class HawaiiTubs : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building id handed to the base. This file uses 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-SurferGuyTubs";
			}

			protected override string GetInitialString()
			{
				return "[5630]Hawaii: Surfer guy asks for tubs at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5613]Hawaii: collect all tubs";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("5GG");
			}

			/// <summary>
			/// Passes null for the metadata config argument. The other arguments are the same as in
			/// the sibling sets.
			/// </summary>
			public HawaiiTubs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiGuitarPicks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-YoungBoyGuitarPicks";
			}

			protected override string GetInitialString()
			{
				return "[5629]Hawaii: Young boy asks for guitar picks at level 21";
			}

			protected override string GetGoalString()
			{
				return "[5614]Hawaii: collect all guitar picks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("150C");
			}

			public HawaiiGuitarPicks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiCrayons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-YoungGirlCrayons";
			}

			protected override string GetInitialString()
			{
				return "[5628]Hawaii: Young girl asks for Crayons at level ";
			}

			protected override string GetGoalString()
			{
				return "[5615]Hawaii: collect all crayons";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("150C");
			}

			public HawaiiCrayons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiShellBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-HawaiianWomanShellBracelets";
			}

			protected override string GetInitialString()
			{
				return "[5627]Hawaii: Woman asks for shell Bracelets at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5616]Hawaii: collect all shell bracelets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("180C");
			}

			public HawaiiShellBracelets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiSurfboards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-SurferGuySurfboards";
			}

			protected override string GetInitialString()
			{
				return "[5626]Hawaii: Surfer guy asks for surfboards at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5617]Hawaii: collect all surf boards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public HawaiiSurfboards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiMusicSheets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-YoungBoyMusicSheets";
			}

			protected override string GetInitialString()
			{
				return "[5625]Hawaii: Young boy asks for Music Sheets at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5618]Hawaii: collect all music sheets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public HawaiiMusicSheets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiGrassSkirts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-HawaiianWomanGrassSkirts";
			}

			protected override string GetInitialString()
			{
				return "[5624]Hawaii: Woman asks for Grass Skirts at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5619]Hawaii: collect all grass skirts";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public HawaiiGrassSkirts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-YoungGirlFlowers";
			}

			protected override string GetInitialString()
			{
				return "[5623]Hawaii: Young girl asks for Flowers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5620]Hawaii: collect all flowers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("4GG");
			}

			public HawaiiFlowers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class HawaiiSwimTrunks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-SurferGuySwimTrunks";
			}

			protected override string GetInitialString()
			{
				return "[5622]Hawaii: Surfer guy asks for Swim Trunks at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5621]Hawaii: collect all swim trunks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public HawaiiSwimTrunks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Puts the start point at (0.5, 3.0) with zero tangent angle and weight. The end
			// point's angle is also zeroed, but its position is left as it is.
			startPoint.Position = new Vector2(0.5f, 3.0f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		protected override void CreateCollectibles()
		{
			// The instances are not kept here. The leis set comes first, then the others in
			// ascending key building id.
			new HawaiiLeis(this);
			new HawaiiTubs(this);
			new HawaiiGuitarPicks(this);
			new HawaiiCrayons(this);
			new HawaiiShellBracelets(this);
			new HawaiiSurfboards(this);
			new HawaiiMusicSheets(this);
			new HawaiiGrassSkirts(this);
			new HawaiiFlowers(this);
			new HawaiiSwimTrunks(this);
			// Attached only after all collectibles exist. For key buildings 9 and 11 the handler
			// runs the "Built" animation and returns true. For any other id, such as 10, it does
			// nothing and returns false.
			CustomBuiltKeyBuildingSetup += (buildingId, anim) => {
				if (buildingId == 9 || buildingId == 11) {
					anim.RunAnimation("Built");
					return true;
				}
				return false;
			};
		}
	}
}
