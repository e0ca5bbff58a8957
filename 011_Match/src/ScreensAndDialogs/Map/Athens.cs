/*
 * Sets up the Athens map: its arrival start point, its ten collectible quests and its level-keyed
 * offers and spots. AthensBikeHelmets builds from ExtendedCollectible and a static flag. When its
 * status is Hide, it adds a task that polls until no dialog covers the map and the camera has no
 * target, then introduces its character. The other nine quests pass a key-building id to
 * AfterBuildingCollectible.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class Athens : Map
	{
		/// <summary>
		/// Writes into the given spline points in place. The start is set and flattened, and of the
		/// end point only the tangent angle changes.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			// A start of (3.5, 2), the mirror of Amsterdam's (-3.5, -2).
			startPoint.Position = new Lime.Vector2(3.5f, 2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The instances are not kept. Each constructor gets this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AthensBikeHelmets(this);
			new AthensBriefcases(this);
			new AthensEvilEye(this);
			new AthensSetsOfRope(this);
			new AthensBikeGloves(this);
			new AthensBlazers(this);
			new AthensMaps(this);
			new AthensHelmets(this);
			new AthensBackpacks(this);
			new AthensCups(this);
		}

		/// <summary>
		/// The one quest here built on ExtendedCollectible, with its intro done by a coroutine.
		/// </summary>
		private class AthensBikeHelmets : ExtendedCollectible
		{
			/// <summary>
			/// Shared across all instances, so an intro shown once in this process counts for later
			/// rebuilds of the map.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level01-BicyclistHelmets";
			protected override string GetInitialString() => "[5261]Athens: Greek Bicyclist asks for Helmets at level 1";
			protected override string GetGoalString() => "[5242]Athens: collect all bike helmets";
			protected override Resources GetRewardResources() => Resources.Parse("3000000D");

			/// <summary>
			/// Passes true when cityData.Levels is non-empty or the shared flag is set, and false
			/// only when both fail.
			/// </summary>
			public AthensBikeHelmets(Map owner): base(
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
				// Schedules the intro on m.Root's task list only if the status is still Hide after
				// base construction.
				if (status == CollectibleStatus.Hide)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Waits in 1f steps until m is the top dialog and m.Camera.CameraTargetWidget is null.
			/// It then introduces the character unless m is closing.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A close during the wait cancels the intro and leaves the flag false.
				if (!m.closing)
				{
					// The flag is written before the call, so it is already true during
					// IntroduceCharacter.
					AthensBikeHelmets.characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The first of nine quests keyed to a building id. Here id 0 pairs with the Level11
		/// widget.
		/// </summary>
		private class AthensBriefcases : AfterBuildingCollectible
		{
			/// <summary>
			/// The key-building id this quest passes to its base constructor.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-PoliticianBriefcases";
			protected override string GetInitialString() => "[5260]Athens: Female Politician asks for Briefcases at level 11";
			protected override string GetGoalString() => "[5243]Athens: collect all briefcases";
			protected override Resources GetRewardResources() => Resources.Parse("30GG");

			public AthensBriefcases(Map owner):
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AthensEvilEye : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-TouristEye";
			protected override string GetInitialString() => "[5259]Athens: Turkish Tourist asks for Evil Eye at level 21";
			protected override string GetGoalString() => "[5244]Athens: collect all evil eyes";
			protected override Resources GetRewardResources() => Resources.Parse("3000000H");

			public AthensEvilEye(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AthensSetsOfRope : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-SpelunkerRopes";
			protected override string GetInitialString() => "[5258]Athens: Spelunker asks for Sets of Rope at level 31";
			protected override string GetGoalString() => "[5245]Athens: collect all sets of ropes";
			protected override Resources GetRewardResources() => Resources.Parse("55GG");

			public AthensSetsOfRope(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 4 follows id 2, just as Level51 follows Level31.
		/// </summary>
		private class AthensBikeGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-BicyclistGloves";
			protected override string GetInitialString() => "[5257]Athens: Greek Bicyclist asks for Gloves at level 51";
			protected override string GetGoalString() => "[5246]Athens: collect all bike gloves";
			protected override Resources GetRewardResources() => Resources.Parse("55GG");

			public AthensBikeGloves(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AthensBlazers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-PoliticianBlazers";
			protected override string GetInitialString() => "[5256]Athens: Female Politician asks for Blazers at level 61";
			protected override string GetGoalString() => "[5247]Athens: collect all blazers";
			protected override Resources GetRewardResources() => Resources.Parse("3000000D");

			public AthensBlazers(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AthensMaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-TouristMaps";
			protected override string GetInitialString() => "[5255]Athens: Turkish Tourist asks for Maps at level 71";
			protected override string GetGoalString() => "[5248]Athens: collect all maps";
			protected override Resources GetRewardResources() => Resources.Parse("30GG");

			public AthensMaps(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 8 follows id 6, just as Level91 follows Level71.
		/// </summary>
		private class AthensHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-SpelunkerHelmets";
			protected override string GetInitialString() => "[5254]Athens: Spelunker asks for Helmets at level 91";
			protected override string GetGoalString() => "[5249]Athens: collect all helmets";
			protected override Resources GetRewardResources() => Resources.Parse("50GG");

			public AthensHelmets(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class AthensBackpacks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-BicyclistBackpacks";
			protected override string GetInitialString() => "[5253]Athens: Greek Bicyclist asks for Backpacks at level 101";
			protected override string GetGoalString() => "[5250]Athens: collect all backpacks";
			protected override Resources GetRewardResources() => Resources.Parse("3000000B");

			public AthensBackpacks(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Id 10 with Level111, the last quest here.
		/// </summary>
		private class AthensCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-TouristCups";
			protected override string GetInitialString() => "[5252]Athens: Turkish Tourist asks for Cups at level 111";
			protected override string GetGoalString() => "[5251]Athens: collect all cups";
			protected override Resources GetRewardResources() => Resources.Parse("55GG");

			public AthensCups(Map owner) :
				base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Adds the generic events for Athens through calls to AddOffer and AddSpot.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Arguments after the named level are positional, so their order matters.
				AddOffer(
					level: 22,
					"Level22-Offer",
					"1600000B,2000000D",
					"1500000H");
				AddOffer(
					level: 115,
					"Level115-Offer",
					"2500000H",
					"25GG");
				// The cutscene path is the spot widget's name plus "/CutScene".
				AddSpot(
					level: 46,
					"Level46-Spot",
					"Level46-Spot/CutScene",
					"1800000H,1600000D");
				// The reward string joins two entries with a comma.
				AddSpot(
					level: 89,
					"Level89-Spot",
					"Level89-Spot/CutScene",
					"2300000B,30GG");
			}
		}
	}
}
