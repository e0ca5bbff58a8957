/*
 * Defines one city map: where the arrival path starts, and which ten collectible quests the map
 * creates. Nine of them derive from AfterBuildingCollectible and pass only a key-building id. The
 * first derives from ExtendedCollectible and may schedule a polling task that introduces its
 * character. The nested Events class adds two offers and two spots, each tied to a level number
 * and named widgets.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class Amsterdam : Map
	{
		/// <summary>
		/// Overrides the arrival spline setup by mutating the two points passed in. Nothing is
		/// returned, so the caller must use these same point objects after this call.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			// The start is moved to (-3.5, -2), while the end point's position is left as the
			// caller set it. Athens mirrors this start at (3.5, 2).
			startPoint.Position = new Lime.Vector2(-3.5f, -2);
			// With angle and weight both zero, the start tangent is flat and has no pull.
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			// Only the end point's tangent angle is reset, and its weight is untouched.
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Each collectible is built with this map as owner, and the new instance is not stored
		/// here. The owner passed in is the only link back to the map.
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
		/// The level-1 quest derives from ExtendedCollectible, so it passes its settings straight
		/// to the base constructor instead of a key-building id.
		/// </summary>
		private class AmsterdamPaintBoxes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every AmsterdamPaintBoxes instance for the life of the
			/// process. It stays true after the map is closed and rebuilt.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level01-ArtistPaintBoxes";
			protected override string GetInitialString() => "[5441]Amsterdam: Artist asks for Paint Boxes at level 1";
			protected override string GetGoalString() => "[5422]Amsterdam: collect all paint boxes";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			/// <summary>
			/// The second base argument is true once cityData.Levels has any entry, or once the
			/// character was introduced earlier in this process. For example, with zero levels and
			/// no prior intro it is false.
			/// </summary>
			public AmsterdamPaintBoxes(Map owner): base(
				owner, 
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0,
				null,
				null,
				null,
				10,
				false,
				null)
			{
				// The intro task is queued only when the base constructor leaves status at Hide.
				// Otherwise no task is added.
				if (status == CollectibleStatus.Hide)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls until the intro can play. The do-while waits once before the first check, so
			/// the intro never fires in the same frame that scheduled it.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do
				{
					// Each pass yields 1f, and the condition is rechecked after every yield.
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m began closing during the wait, the intro is skipped and the flag stays
				// false. A later rebuild with no levels will then queue the task again.
				if (!m.closing)
				{
					// The shared flag is set before IntroduceCharacter, so a rebuild reached from
					// inside that call already passes true to the base.
					AmsterdamPaintBoxes.characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Later quests give only a key-building id. The widget names pair id 0 with Level11, id 1
		/// with Level21, and so on in steps of ten.
		/// </summary>
		private class AmsterdamBarrels : AfterBuildingCollectible
		{
			/// <summary>
			/// Used as the building id passed to the AfterBuildingCollectible base.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-SailorBarrels";
			protected override string GetInitialString() => "[5440]Amsterdam: Sailor asks for Barrels at level 11";
			protected override string GetGoalString() => "[5423]Amsterdam: collect all barrels";
			protected override Resources GetRewardResources() => Resources.Parse("45000H");

			public AmsterdamBarrels(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamBlackTulip : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-WomanBlackTulip";
			protected override string GetInitialString() => "[5439]Amsterdam: Woman asks for Black Tulip at level 21";
			protected override string GetGoalString() => "[5424]Amsterdam: collect all black tulips";
			protected override Resources GetRewardResources() => Resources.Parse("75000D");

			public AmsterdamBlackTulip(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-AnimalAdvocateBags";
			protected override string GetInitialString() => "[5438]Amsterdam: Animal Advocate asks for Bags at level 31";
			protected override string GetGoalString() => "[5425]Amsterdam: collect all bags";
			protected override Resources GetRewardResources() => Resources.Parse("10GG");

			public AmsterdamBags(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// The id jumps from 2 to 4 here, matching the widget name's jump from Level31 to Level51.
		/// </summary>
		private class AmsterdamBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-ArtistBrushes";
			protected override string GetInitialString() => "[5437]Amsterdam: Artist asks for Brushes at level 51";
			protected override string GetGoalString() => "[5426]Amsterdam: collect all brushes";
			protected override Resources GetRewardResources() => Resources.Parse("50000D");

			public AmsterdamBrushes(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamCannons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-SailorCannons";
			protected override string GetInitialString() => "[5436]Amsterdam: Sailor asks for Cannons at level 61";
			protected override string GetGoalString() => "[5427]Amsterdam: collect all cannons";
			protected override Resources GetRewardResources() => Resources.Parse("300C");

			public AmsterdamCannons(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamOrchidSprouts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-WomanOrchidSprouts";
			protected override string GetInitialString() => "[5435]Amsterdam: Woman asks for Orchid Sprouts at level 71";
			protected override string GetGoalString() => "[5428]Amsterdam: collect all orchid sprouts";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public AmsterdamOrchidSprouts(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamPotions : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 6 to 8, in step with Level71 to Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-AnimalAdvocatePotions";
			protected override string GetInitialString() => "[5434]Amsterdam: Animal Advocate asks for Potions at level 91";
			protected override string GetGoalString() => "[5429]Amsterdam: collect all potions";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public AmsterdamPotions(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamArtLinens : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-ArtistArtLinens";
			protected override string GetInitialString() => "[5433]Amsterdam: Artist asks for Art Linens at level 101";
			protected override string GetGoalString() => "[5430]Amsterdam: collect all art linens";
			protected override Resources GetRewardResources() => Resources.Parse("2GG");

			public AmsterdamArtLinens(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AmsterdamSailors : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id in this city.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-SailorSailors";
			protected override string GetInitialString() => "[5432]Amsterdam: Sailor asks for Sailors at level 111";
			protected override string GetGoalString() => "[5431]Amsterdam: collect all sailors";
			protected override Resources GetRewardResources() => Resources.Parse("2GG");

			public AmsterdamSailors(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Holds this city's timed content: two offers and two spots, each keyed by a level number.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The level is named, but the later arguments are positional, so the widget name
				// and the two resource strings must keep this order.
				AddOffer(
					level: 09,
					"Level09-Offer",
					"50000D",
					"50C");
				// A comma in a resource string separates several entries in one value.
				AddOffer(
					level: 117,
					"Level117-Offer",
					"250000D,3GG",
					"450C");
				// A spot takes a root widget, a cutscene path nested under that same root, and a
				// resource string.
				AddSpot(
					level: 45,
					"Level45-Spot",
					"Level45-Spot/CutScene",
					"120000H,3GG");
				AddSpot(
					level: 82,
					"Level82-Spot",
					"Level82-Spot/CutScene",
					"200000D,5GG");
			}
		}
	}
}
