/*
 * Sets up the Vladivostok city map. It moves the start of the arrival spline and creates ten
 * collectibles in a fixed order. Unlike Venice and Vienna, every collectible here also overrides
 * GetDialogMarkerName, returning "VladivostokCollectible" followed by its position 1 to 10 in
 * CreateCollectibles. Their character widget names are generic "LevelN-Collectible" names that
 * differ only by level number. VladivostokBags carries the introduction logic: a static flag plus
 * a queued task that waits for the map to be the top dialog with no camera target. The other nine
 * follow key building ids.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Vladivostok  : Map
	{
		/// <summary>
		/// The start point is placed at (-7, 3) with zero tangent angle and weight. Only the end
		/// point's angle is changed, not its position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-7f, 3f); 
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		
		/// <summary>
		/// The objects are created and not stored. Each gets the map as its owner, and the call
		/// order here matches the numbering in their dialog marker names.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new VladivostokBags(this);
			new VladivostokTubes(this);
			new VladivostokGamepads(this);
			new VladivostokParts(this);
			new VladivostokSnorkels(this);
			new VladivostokLaptops(this);
			new VladivostokCake(this);
			new VladivostokSquids(this);
			new VladivostokCityMaps(this);
			new VladivostokPGGFigurines(this);
		}
		
		#region Collectible Items

		/// <summary>
		/// This collectible is available from level 1 without a key building and handles the
		/// character introduction.
		/// </summary>
		class VladivostokBags : ExtendedCollectible
		{
			/// <summary>
			/// Being static, the flag is shared across all Vladivostok instances for the rest of
			/// the run. Once set, later constructions pass true to the base.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				// These generic names differ only by level number, so the correct widget depends
				// on that number matching the collectible's level.
				return "Level1-Collectible";
			}
						
			/// <summary>
			/// This override is public, unlike the other overrides, and its suffix number, 1 here,
			/// follows the collectible's position in CreateCollectibles.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible1";
			}
			
			protected override string GetInitialString()
			{
				return "[11692]Vladivostok: Ostrov asks for Bags at level 1";
			}

			protected override string GetGoalString()
			{
				return "[11693]Vladivostok: Collect all Bags";
			}

			/// <summary>
			/// Example: with Levels.Count equal to 0 and the flag false, false reaches the base. If
			/// the status is then NotIntroduced, IntroduceTask is queued on the map root.
			/// </summary>
			public VladivostokBags(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.NotIntroduced) {
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Loops yielding 1f, always at least once, until the map is the top dialog and no
			/// camera target widget is set.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A map that is closing skips the introduction and leaves the flag false, so the
				// task is queued again next time.
				if (m.closing == false) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}			
		}

		/// <summary>
		/// Each AfterBuildingCollectible here passes only its key building id to the base and
		/// returns its own names and strings.
		/// </summary>
		class VladivostokTubes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			
			/// <summary>
			/// Marker numbers continue the sequence from the first collectible, so this one is 2.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[11694]Vladivostok: Lev asks for tubes at level 11";
			}

			protected override string GetGoalString()
			{
				return "[11695]Vladivostok: Collect all tubes";
			}

			public VladivostokTubes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokGamepads : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[11696]Vladivostok: Artem asks for gamepads at level 21";
			}

			protected override string GetGoalString()
			{
				return "[11697]Vladivostok: Collect all gamepads";
			}

			public VladivostokGamepads(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokParts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[11698]Vladivostok: Zarya asks for parts at level 31";
			}

			protected override string GetGoalString()
			{
				return "[11699]Vladivostok: Collect all parts";
			}

			public VladivostokParts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokSnorkels : AfterBuildingCollectible
		{
			/// <summary>
			/// No collectible is tied to key building id 3, and none to 7 further down.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[11700]Vladivostok: Yegor asks for snorkels at level 51";
			}

			protected override string GetGoalString()
			{
				return "[11701]Vladivostok: Collect all snorkels";
			}

			public VladivostokSnorkels(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokLaptops : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[11702]Vladivostok: Belov asks for laptops at level 61";
			}

			protected override string GetGoalString()
			{
				return "[11703]Vladivostok: Collect all laptops";
			}

			public VladivostokLaptops(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokCake : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[11704]Vladivostok: Ilya and Dasha asks for cake at level 71";
			}

			protected override string GetGoalString()
			{
				return "[11705]Vladivostok: Collect all cake";
			}

			public VladivostokCake(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokSquids : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[11706]Vladivostok: Gleb asks for squids at level 91";
			}

			protected override string GetGoalString()
			{
				return "[11707]Vladivostok: Collect all squids";
			}

			public VladivostokSquids(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VladivostokCityMaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[11708]Vladivostok: Fyodor asks for city maps at level 101";
			}

			protected override string GetGoalString()
			{
				return "[11709]Vladivostok: Collect all city maps";
			}

			public VladivostokCityMaps(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		/// <summary>
		/// This is the last collectible created, following key building id 10 with dialog marker
		/// number 10.
		/// </summary>
		class VladivostokPGGFigurines : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}
			
			public override string GetDialogMarkerName()
			{
				return "VladivostokCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[11710]Vladivostok: Timur asks for PGG figurines at level 111";
			}

			protected override string GetGoalString()
			{
				return "[11711]Vladivostok: Collect all PGG figurines";
			}

			public VladivostokPGGFigurines(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}
		#endregion
	}
}
