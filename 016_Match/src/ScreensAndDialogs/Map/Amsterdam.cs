/*
 * Defines the Amsterdam map as a Map subclass made of ten nested collectible classes. Each class
 * supplies a character widget name, two tagged strings and a reward built with Resources.Parse.
 * CreateCollectibles builds one of each with this map as owner, SetupArrivalSplinePoints shapes
 * the start of the arrival spline, and Events registers two offers and two spots. Only the first
 * collectible derives from ExtendedCollectible: it can queue a coroutine on the map's task list
 * that waits for a quiet moment before introducing its character. The other nine derive from
 * AfterBuildingCollectible and pass just an integer constant to their base.
 */
using System;
using System.Collections.Generic;
using GameProgression;
using GameServices;
using Lime;
using LightObject = Lime.Object;

namespace Match.ScreensAndDialogs.Map
{
	public class Amsterdam : Map
	{
		/// <summary>
		/// Opening collectible of the city; it gives ExtendedCollectible an unlock condition and a
		/// zero instead of a building constant, and schedules its own character introduction.
		/// </summary>
		private class AmsterdamPaintBoxes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every AmsterdamPaintBoxes instance shares it for the life of the process;
			/// once IntroduceTask sets it, later constructions pass true to the base even when the
			/// city has no recorded levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-ArtistPaintBoxes";
			}

			protected override string GetInitialString()
			{
				return "[5441]Amsterdam: Artist asks for Paint Boxes at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5422]Amsterdam: collect all paint boxes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			/// <summary>
			/// The second base argument is true when cityData already lists a level or the
			/// introduction has already run. Example: a fresh city with Levels.Count 0 passes false
			/// on first open; after the task finishes and the map is built again, the static flag
			/// makes it true.
			/// </summary>
			public AmsterdamPaintBoxes(Map owner)
				: base(owner,
					   owner.cityData.Levels.Count > 0 || characterIntroduced,
					   0)
			{
				// The introduction is queued only when the base constructor leaves the status
				// Locked; any other status adds no task.
				if (status == Status.Locked) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine driven through m.tasks that yields 1.0f per step until the map is ready,
			/// then sets the static flag and calls IntroduceCharacter.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, at least one yield always comes before the check, so
				// the introduction never runs in the step that queued it. The loop stops only when
				// IsTopDialog is true and camera is null at the same check.
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map began closing while the task waited, the task ends without setting
				// the flag, so a later construction with zero levels queues the introduction
				// again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The nine AfterBuildingCollectible classes in this file differ only in strings, reward
		/// and the constant handed to the base.
		/// </summary>
		private class AmsterdamBarrels : AfterBuildingCollectible
		{
			/// <summary>
			/// The only extra base argument; the values used in this file are 0, 1, 2, 4, 5, 6, 8,
			/// 9 and 10, so 3 and 7 belong to no collectible here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-SailorBarrels";
			}

			protected override string GetInitialString()
			{
				return "[5440]Amsterdam: Sailor asks for Barrels at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5423]Amsterdam: collect all barrels";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45000H");
			}

			public AmsterdamBarrels(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamBlackTulip : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-WomanBlackTulip";
			}

			protected override string GetInitialString()
			{
				return "[5439]Amsterdam: Woman asks for Black Tulip at level 21";
			}

			protected override string GetGoalString()
			{
				return "[5424]Amsterdam: collect all black tulips";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("75000D");
			}

			public AmsterdamBlackTulip(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamBags : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-AnimalAdvocateBags";
			}

			protected override string GetInitialString()
			{
				return "[5438]Amsterdam: Animal Advocate asks for Bags at level 31";
			}

			protected override string GetGoalString()
			{
				return "[5425]Amsterdam: collect all bags";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("10GG");
			}

			public AmsterdamBags(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamBrushes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-ArtistBrushes";
			}

			protected override string GetInitialString()
			{
				return "[5437]Amsterdam: Artist asks for Brushes at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5426]Amsterdam: collect all brushes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50000D");
			}

			public AmsterdamBrushes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamCannons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-SailorCannons";
			}

			protected override string GetInitialString()
			{
				return "[5436]Amsterdam: Sailor asks for Cannons at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5427]Amsterdam: collect all cannons";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("300C");
			}

			public AmsterdamCannons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamOrchidSprouts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-WomanOrchidSprouts";
			}

			protected override string GetInitialString()
			{
				return "[5435]Amsterdam: Woman asks for Orchid Sprouts at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5428]Amsterdam: collect all orchid sprouts";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public AmsterdamOrchidSprouts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamPotions : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-AnimalAdvocatePotions";
			}

			protected override string GetInitialString()
			{
				return "[5434]Amsterdam: Animal Advocate asks for Potions at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5429]Amsterdam: collect all potions";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3GG");
			}

			public AmsterdamPotions(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class AmsterdamArtLinens : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-ArtistArtLinens";
			}

			protected override string GetInitialString()
			{
				return "[5433]Amsterdam: Artist asks for Art Linens at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5430]Amsterdam: collect all art linens";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public AmsterdamArtLinens(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class AmsterdamSailors : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-SailorSailors";
			}

			protected override string GetInitialString()
			{
				return "[5432]Amsterdam: Sailor asks for Sailors at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5431]Amsterdam: collect all sailors";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2GG");
			}

			public AmsterdamSailors(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		/// <summary>
		/// Only the start point gets a new position, at (-3.5, -2), with its tangent angle and
		/// weight zeroed. The end point keeps its given position and only its tangent angle is set
		/// to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3.5f, -2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// None of these objects is stored here; passing this map to each constructor is the only
		/// link this method gives them to the city.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AmsterdamPaintBoxes(this);
			new AmsterdamBarrels(this);
			new AmsterdamBlackTulip(this);
			new AmsterdamBags(this);
			new AmsterdamBrushes(this);
			new AmsterdamCannons(this);
			new AmsterdamOrchidSprouts(this);
			new AmsterdamPotions(this);
			new AmsterdamArtLinens(this);
			new AmsterdamSailors(this);
		}

		/// <summary>
		/// Registers the city's generic events: two offers through AddOffer and two spots through
		/// AddSpot, each starting with an integer and a name, followed by amount strings written in
		/// the style passed to Resources.Parse.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(9, "Level09Offer", "50000D", "50C");
				AddOffer(117, "Level117Offer", "250000D,3GG", "450C");
				AddSpot(45, "Level45-Spot", "Level46_PlaneAni", "120000H,3GG");
				AddSpot(82, "Level82Spot", "Level84_ChopperAni", "200000D,5GG");
			}
		}
	}
}
