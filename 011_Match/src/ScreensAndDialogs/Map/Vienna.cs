/*
 * Sets up the Vienna city map in the same way as Venice, and also starts the river animation once
 * the base controls are set up. CreateCollectibles constructs ten collectibles in a fixed order
 * and passes this map to each. The first collectible, ViennaLoavesOfBread, tracks in a static flag
 * whether its character has been introduced. When the base reports it as not introduced, it queues
 * a task that waits until the map is the top dialog and the camera has no target before
 * introducing the character. The remaining nine are tied to key building ids and supply only names
 * and text.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Vienna  : Map
	{
		/// <summary>
		/// The base enumerator is yielded first, so the river animation starts only after the base
		/// control setup has run its steps.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			// The widget is looked up by the name "River" on the map root, and its animation named
			// "Start" is run.
			Root["River"].RunAnimation("Start");
		}

		/// <summary>
		/// Only the start point is moved. The end point keeps its given position, and both tangent
		/// angles are set to 0, with zero weight at the start.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.7f, -2.1f); 
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		
		/// <summary>
		/// None of the constructed objects is kept by this method. The call order is the only
		/// sequencing shown.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ViennaLoavesOfBread(this);
			new ViennaHelmets(this);
			new ViennaEyelashes(this);
			new ViennaElectricBulbs(this);
			new ViennaBottles(this);
			new ViennaGoogles(this);
			new ViennaDiamonds(this);
			new ViennaBalloons(this);
			new ViennaCameras(this);
			new ViennaFlowers(this);
		}
		
		#region Collectible Items

		/// <summary>
		/// This collectible needs no key building and is the one that drives the character
		/// introduction for Vienna.
		/// </summary>
		class ViennaLoavesOfBread : ExtendedCollectible
		{
			/// <summary>
			/// The static flag is shared by every Vienna instance for the rest of the run, so a
			/// reopened map skips the introduction once it has succeeded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-BirdLoverBread";
			}

			protected override string GetInitialString()
			{
				return "[8285]Vienna: Bird lover asks for loaves of bread at level 1";
			}

			protected override string GetGoalString()
			{
				return "[8286]Vienna: collect all loaves of bread";
			}

			/// <summary>
			/// Example: with no recorded levels and the flag unset, the base receives false. A
			/// NotIntroduced status then queues IntroduceTask. With one level or more, true is
			/// passed whatever the flag holds.
			/// </summary>
			public ViennaLoavesOfBread(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.NotIntroduced) {
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Yields 1f per pass and loops until the map is the top dialog and the camera target
			/// is null. It always yields at least once before testing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Closing the map during the wait cancels the introduction and leaves the flag
				// false.
				if (m.closing == false) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each of the nine AfterBuildingCollectible types in Vienna passes only its
		/// AppearsAfterKeyBuildingId to the base.
		/// </summary>
		class ViennaHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-GrandmaHelmets";
			}

			protected override string GetInitialString()
			{
				return "[8287]Vienna: Grandma asks for helmets at level 11";
			}

			protected override string GetGoalString()
			{
				return "[8288]Vienna: collect all helmets";
			}

			public ViennaHelmets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaEyelashes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-FemaleShort-HairedSingerEyelashes";
			}

			protected override string GetInitialString()
			{
				return "[8289]Vienna: Female asks for eyelashes at level 21";
			}

			protected override string GetGoalString()
			{
				return "[8290]Vienna: collect all eyelashes";
			}

			public ViennaEyelashes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaElectricBulbs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-ModernArtistElectricBulbs";
			}

			protected override string GetInitialString()
			{
				return "[8291]Vienna: Modern artist asks for electric bulbs at level 31";
			}

			protected override string GetGoalString()
			{
				return "[8292]Vienna: collect all electric bulbs";
			}

			public ViennaElectricBulbs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaBottles : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is skipped, as is 7 further down. The collectibles follow ids 0, 1, 2, 4, 5, 6,
			/// 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-BirdLoverBottles";
			}

			protected override string GetInitialString()
			{
				return "[8293]Vienna: Bird lover asks for bottles at level 51";
			}

			protected override string GetGoalString()
			{
				return "[8294]Vienna: collect all bottles";
			}

			public ViennaBottles(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaGoogles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-GrandmaGoggles";
			}

			protected override string GetInitialString()
			{
				return "[8295]Vienna: Grandma asks for googles at level 61";
			}

			protected override string GetGoalString()
			{
				return "[8296]Vienna: collect all googles";
			}

			public ViennaGoogles(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaDiamonds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-FemaleShort-HairedSingerDiamonds";
			}

			protected override string GetInitialString()
			{
				return "[8297]Vienna: Female asks for diamonds at level 71";
			}

			protected override string GetGoalString()
			{
				return "[8298]Vienna: collect all diamonds";
			}

			public ViennaDiamonds(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaBalloons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-ModernArtistBalloons";
			}

			protected override string GetInitialString()
			{
				return "[8299]Vienna: Modern artist asks for balloons at level 91";
			}

			protected override string GetGoalString()
			{
				return "[8300]Vienna: collect all balloons";
			}

			public ViennaBalloons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaCameras : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-BirdLoverCameras";
			}

			protected override string GetInitialString()
			{
				return "[8301]Vienna: Bird lover asks for cameras at level 101";
			}

			protected override string GetGoalString()
			{
				return "[8302]Vienna: collect all cameras";
			}

			public ViennaCameras(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class ViennaFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-FemaleShort-HairedSingerFlowers";
			}

			protected override string GetInitialString()
			{
				return "[8303]Vienna: Female asks for flowers at level 111";
			}

			protected override string GetGoalString()
			{
				return "[8304]Vienna: collect all flowers";
			}

			public ViennaFlowers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}
		#endregion
	}
}
