/*
 * Sets up the Vienna city map. The synchronous and the coroutine-based setup paths both run the
 * base setup and then start the "River" widget's "Start" animation. It also places the arrival
 * spline start and registers ten collectible characters. The level-1 character introduces itself
 * through a coroutine on the map's task list. The coroutine waits until the map is the top dialog
 * and has no camera, and it does nothing if the map is closing. The other nine characters each
 * wait on a fixed key building id.
 */
using Lime;
using System.Collections.Generic;
using Match.Tasks;

namespace Match.ScreensAndDialogs.Map
{
	public class Vienna : Match.ScreensAndDialogs.Map.Map
	{
		protected override void SetupControls ()
		{
			// Base setup runs first, and the river animation starts after it in both setup paths,
			// so both paths end with the river running.
			base.SetupControls ();
			Root ["River"].RunAnimation ("Start");
		}

		protected override IEnumerator<object> SetupControlsAsync ()
		{
			// The base setup enumerator is yielded before the animation starts.
			yield return base.SetupControlsAsync ();
			Root ["River"].RunAnimation ("Start");
		}

		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point is moved to (-0.7, -2.1) with zero tangent angle and weight; the end
			// point position is left as given, and only its tangent angle is reset.
			startPoint.Position = new Vector2 (-0.7f, -2.1f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The instances are not stored; each is built only for what its constructor does.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new ViennaLoavesOfBread (this);
			new ViennaHelmets (this);
			new ViennaEyelashes (this);
			new ViennaElectricBulbs (this);
			new ViennaBottles (this);
			new ViennaGoogles (this);
			new ViennaDiamonds (this);
			new ViennaBalloons (this);
			new ViennaCameras (this);
			new ViennaFlowers (this);
		}

		private class ViennaLoavesOfBread : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName ()
			{
				return "Level01-BirdLoverBread";
			}

			protected override string GetInitialString ()
			{
				return "[8285]Vienna: Bird lover asks for loaves of bread at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[8286]Vienna: collect all loaves of bread";
			}

			/// <summary>
			/// The flag passed to the base is true when Levels has any entries or this character
			/// was introduced earlier; zero levels and a false flag give false.
			/// </summary>
			public ViennaLoavesOfBread (Map owner)
				: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				// The coroutine is queued only while the status is Nonintroduced.
				if (status == Status.Nonintroduced) {
					m.tasks.Add (IntroduceTask ());
				}
			}

			/// <summary>
			/// Static and shared by all instances, so an introduction carries over when the map is
			/// built again.
			/// </summary>
			static bool characterIntroduced = false;

			/// <summary>
			/// The loop waits at least one 1.0f step and keeps waiting while the map is not the top
			/// dialog or a camera exists. A closing map skips both the flag and the introduction.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog () || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		/// <summary>
		/// Key building 0. Ids used here are 0, 1, 2, 4, 5, 6, 8, 9 and 10, matching Manila's
		/// sequence.
		/// </summary>
		private class ViennaHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-GrandmaHelmets";
			}

			protected override string GetInitialString ()
			{
				return "[8287]Vienna: Grandma asks for helmets at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[8288]Vienna: collect all helmets";
			}

			public ViennaHelmets (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaEyelashes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-FemaleShort-HairedSingerEyelashes";
			}

			protected override string GetInitialString ()
			{
				return "[8289]Vienna: Female asks for eyelashes at level 21";
			}

			protected override string GetGoalString ()
			{
				return "[8290]Vienna: collect all eyelashes";
			}

			public ViennaEyelashes (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaElectricBulbs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-ModernArtistElectricBulbs";
			}

			protected override string GetInitialString ()
			{
				return "[8291]Vienna: Modern artist asks for electric bulbs at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[8292]Vienna: collect all electric bulbs";
			}

			public ViennaElectricBulbs (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaBottles : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is skipped between 2 and 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level51-BirdLoverBottles";
			}

			protected override string GetInitialString ()
			{
				return "[8293]Vienna: Bird lover asks for bottles at level 51";
			}

			protected override string GetGoalString ()
			{
				return "[8294]Vienna: collect all bottles";
			}

			public ViennaBottles (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The class name and the strings say "Googles" while the widget name says "Goggles".
		/// Widget lookup uses the string this method returns.
		/// </summary>
		private class ViennaGoogles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level61-GrandmaGoggles";
			}

			protected override string GetInitialString ()
			{
				return "[8295]Vienna: Grandma asks for googles at level 61";
			}

			protected override string GetGoalString ()
			{
				return "[8296]Vienna: collect all googles";
			}

			public ViennaGoogles (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaDiamonds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level71-FemaleShort-HairedSingerDiamonds";
			}

			protected override string GetInitialString ()
			{
				return "[8297]Vienna: Female asks for diamonds at level 71";
			}

			protected override string GetGoalString ()
			{
				return "[8298]Vienna: collect all diamonds";
			}

			public ViennaDiamonds (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaBalloons : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 7 is skipped between 6 and 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level91-ModernArtistBalloons";
			}

			protected override string GetInitialString ()
			{
				return "[8299]Vienna: Modern artist asks for balloons at level 91";
			}

			protected override string GetGoalString ()
			{
				return "[8300]Vienna: collect all balloons";
			}

			public ViennaBalloons (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaCameras : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level101-BirdLoverCameras";
			}

			protected override string GetInitialString ()
			{
				return "[8301]Vienna: Bird lover asks for cameras at level 101";
			}

			protected override string GetGoalString ()
			{
				return "[8302]Vienna: collect all cameras";
			}

			public ViennaCameras (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class ViennaFlowers : AfterBuildingCollectible
		{
			/// <summary>
			/// Highest key building id used in Vienna.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level111-FemaleShort-HairedSingerFlowers";
			}

			protected override string GetInitialString ()
			{
				return "[8303]Vienna: Female asks for flowers at level 111";
			}

			protected override string GetGoalString ()
			{
				return "[8304]Vienna: collect all flowers";
			}

			public ViennaFlowers (Map owner)
				: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
