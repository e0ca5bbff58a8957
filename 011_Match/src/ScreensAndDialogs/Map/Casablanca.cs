/*
 * Defines the Casablanca map, following the same layout as Cannes. One ExtendedCollectible
 * introduces its character, and nine AfterBuildingCollectible types each name a widget, a dialog
 * marker and two text strings. The introducing collectible holds a static flag and may queue a
 * task on the map root that waits for the map to be the top dialog with an idle camera.
 * CreateCollectibles constructs each type once with this map as owner, and
 * SetupArrivalSplinePoints fixes the spline start and the end tangent.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Casablanca : Map
	{
		/// <summary>
		/// The only collectible here built on ExtendedCollectible. Its base call and introduction
		/// task match the first collectible of the other cities.
		/// </summary>
		class CasablancaFakePassports : ExtendedCollectible
		{
			/// <summary>
			/// One static flag for all instances, set only when IntroduceTask actually introduces
			/// the character. It stays set, since nothing here clears it.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[10053]Casablanca: Rick Blaine asks for fake passports at level 1";
			}

			protected override string GetGoalString()
			{
				return "[10054]Casablanca: Collect all fake passports";
			}

			/// <summary>
			/// The second base argument is true when cityData.Levels is non-empty or the character
			/// has already been introduced. A first visit with zero levels passes false; after an
			/// introduction, even zero levels passes true.
			/// </summary>
			public CasablancaFakePassports(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// Checked after the base has set status. A collectible in any other status gets no
				// introduction task.
				if (status == CollectibleStatus.New) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Loops with yield 1.0f until IsTopDialog() is true and CameraTargetWidget is null.
			/// Both conditions must hold at the same check.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
				// A map that started closing while the task waited skips the introduction and
				// leaves characterIntroduced false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Shows after key building 0 with widget Level11-Collectible and marker 2. Each later
		/// sibling raises the widget's level by 10 and the marker by 1.
		/// </summary>
		class CasablancaLotharingianCross : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[10055]Casablanca: Blonde asks for Lotharingian cross at level 11";
			}

			protected override string GetGoalString()
			{
				return "[10056]Casablanca: Collect all Lotharingian cross";
			}

			public CasablancaLotharingianCross(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaPianoTunerKeys : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[10057]Casablanca: Pianist asks for piano-tuner keys at level 21";
			}

			protected override string GetGoalString()
			{
				return "[10058]Casablanca: Collect all piano-tuner keys";
			}

			public CasablancaPianoTunerKeys(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaMugsOfCoffee : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[10059]Casablanca: Police captain asks for mugs of coffee at level 31";
			}

			protected override string GetGoalString()
			{
				return "[10060]Casablanca: Collect all mugs of coffee";
			}

			public CasablancaMugsOfCoffee(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaBullets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[10061]Casablanca: Rick Blaine asks for bullets at level 51";
			}

			protected override string GetGoalString()
			{
				return "[10062]Casablanca: Collect all bullets";
			}

			public CasablancaBullets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaZirconsForBrooch : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[10063]Casablanca: Blonde asks for zircons for brooch at level 61";
			}

			protected override string GetGoalString()
			{
				return "[10064]Casablanca: Collect all zircons for brooch";
			}

			public CasablancaZirconsForBrooch(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaDetailsToRepairTheMetronome : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[10065]Casablanca: Pianist asks for details to repair the metronome at level 71";
			}

			protected override string GetGoalString()
			{
				return "[10066]Casablanca: Collect all details to repair the metronome";
			}

			public CasablancaDetailsToRepairTheMetronome(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaChocolatePlates : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[10067]Casablanca: Police captain asks for chocolate plates at level 91";
			}

			protected override string GetGoalString()
			{
				return "[10068]Casablanca: Collect all chocolate plates";
			}

			public CasablancaChocolatePlates(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CasablancaMusicSheet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[10069]Casablanca: Pianist asks for music sheet at level 101";
			}

			protected override string GetGoalString()
			{
				return "[10070]Casablanca: Collect all music sheet";
			}

			public CasablancaMusicSheet(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Last collectible: key building id 10 pairs with Level111-Collectible and marker 10.
		/// Because ids 3 and 7 are skipped, nine AfterBuilding collectibles span ids 0 to 10.
		/// </summary>
		class CasablancaGoodNews : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CasablancaCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[10071]Casablanca: Police captain asks for good news at level 111";
			}

			protected override string GetGoalString()
			{
				return "[10072]Casablanca: Collect all good news";
			}

			public CasablancaGoodNews(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Start at (-0.8, -0.8) with tangent angle 0 and zero tangent weight. The end point
		/// receives only a tangent angle of 0, and its position is not set here.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.8f, -0.8f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Construction order follows the dialog markers 1 to 10. The objects are not kept in any
		/// field here; each gets this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CasablancaFakePassports(this);
			new CasablancaLotharingianCross(this);
			new CasablancaPianoTunerKeys(this);
			new CasablancaMugsOfCoffee(this);
			new CasablancaBullets(this);
			new CasablancaZirconsForBrooch(this);
			new CasablancaDetailsToRepairTheMetronome(this);
			new CasablancaChocolatePlates(this);
			new CasablancaMusicSheet(this);
			new CasablancaGoodNews(this);
		}
	}
}
