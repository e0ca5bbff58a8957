/*
 * Sets up the New Delhi map in the same way: it overrides the spline and collectible hooks of Map
 * and nests ten collectible classes plus an Events class. The packets-of-henna collectible is the
 * only ExtendedCollectible; it waits until m reports a top dialog with no camera and then
 * introduces its character once per process. The remaining nine are AfterBuildingCollectible
 * subclasses that are tied to a key-building id and carry a widget name, two strings and a reward
 * string parsed by Resources.Parse.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;


namespace Match.ScreensAndDialogs.Map
{
	public class NewDelhi : Map
	{
		/// <summary>
		/// Same tangent settings as the Hong Kong map; only the start position differs, here (-1.5,
		/// -3).
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.5f, -3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The calls do not follow AppearsAfterKeyBuildingId order: BagsOfAnimalFood (id 6) comes
		/// third and SuedeGloves (id 1) seventh.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new NewDelhiPacketsOfHenna(this);
			new NewDelhiClapperBoards(this);
			new NewDelhiBagsOfAnimalFood(this);
			new NewDelhiProtractors(this);
			new NewDelhiHeadPieces(this);
			new NewDelhiBoomLights(this);
			new NewDelhiSuedeGloves(this);
			new NewDelhiStatisticsTextbooks(this);
			new NewDelhiLargeNecklaces(this);
			new NewDelhiMessengerBags(this);
		}

		/// <summary>
		/// The level-1 entry point, and the only collectible in this city whose constructor can
		/// queue a task.
		/// </summary>
		class NewDelhiPacketsOfHenna: ExtendedCollectible
		{
			/// <summary>
			/// Set only by IntroduceTask; being static, it is shared by all instances of this class
			/// and is not reset by anything in this file.
			/// </summary>
			static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName() => "Level01-BridePocketsHenna";
			protected override string GetInitialString() => "[6173]New Delhi: Bride asks for Pockets of Henna at level 1";
			protected override string GetGoalString() => "[6154]New Delhi: collect all packets of henna";
			protected override Resources GetRewardResources() => Resources.Parse("50000D");

			/// <summary>
			/// Passes true as the second argument once cityData.Levels has at least one entry or
			/// the flag is already set; otherwise false.
			/// </summary>
			public NewDelhiPacketsOfHenna(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// A status other than NotFound means no introduction task is added to m.tasks.
				if (status == Status.NotFound) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Keeps yielding 1.0f until m.IsTopDialog() returns true and m.camera is null at the
			/// same check; one yield always comes first.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// The flag is set before IntroduceCharacter runs, so constructions that happen
				// after this point pass true to the base regardless of the level count.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Key-building id 0 goes with the level-11 string; each later class follows level = 10 ×
		/// id + 11, for example 10 with level 111.
		/// </summary>
		class NewDelhiClapperBoards: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-ActorClipperboards";
			protected override string GetInitialString() => "[6172]New Delhi: Actor asks for Clipperboards at level 11";
			protected override string GetGoalString() => "[6155]New Delhi: collect all clapper boards";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");

			public NewDelhiClapperBoards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// The class name differs from its widget name "Level21-ZookeeperGloves"; only the strings
		/// returned by the overrides reach the base.
		/// </summary>
		class NewDelhiSuedeGloves: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-ZookeeperGloves";
			protected override string GetInitialString() => "[6171]New Delhi: Zookeeper asks for Gloves at level 21";
			protected override string GetGoalString() => "[6160]New Delhi: collect all suede gloves";
			protected override Resources GetRewardResources() => Resources.Parse("50000H");

			public NewDelhiSuedeGloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiStatisticsTextbooks: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-YoungFemaleTextbook";
			protected override string GetInitialString() => "[6170]New Delhi: Young Female asks for Textbooks at level 31";
			protected override string GetGoalString() => "[6161]New Delhi: collect all statistics textbooks";
			protected override Resources GetRewardResources() => Resources.Parse("14GG");

			public NewDelhiStatisticsTextbooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiHeadPieces: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-BrideHeadpieces";
			protected override string GetInitialString() => "[6169]New Delhi: Bride asks for Headpieces at level 51";
			protected override string GetGoalString() => "[6158]New Delhi: collect all headpieces";
			protected override Resources GetRewardResources() => Resources.Parse("300C");

			public NewDelhiHeadPieces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiBoomLights: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-ActorBoomLights";
			protected override string GetInitialString() => "[6168]New Delhi: Actor asks for BoomLights at level 61";
			protected override string GetGoalString() => "[6159]New Delhi: collect all boom lights";
			protected override Resources GetRewardResources() => Resources.Parse("50000D");

			public NewDelhiBoomLights(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiBagsOfAnimalFood: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-ZookeeperBags";
			protected override string GetInitialString() => "[6167]New Delhi: Zookeeper asks for Bags at level 71";
			protected override string GetGoalString() => "[6156]New Delhi: collect all bags of animal food";
			protected override Resources GetRewardResources() => Resources.Parse("80000D");

			public NewDelhiBagsOfAnimalFood(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiProtractors: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-YoungFemaleProtractors";
			protected override string GetInitialString() => "[6166]New Delhi: Young Girl asks for Protractors at level 91";
			protected override string GetGoalString() => "[6157]New Delhi: collect all protractors";
			protected override Resources GetRewardResources() => Resources.Parse("4GG");

			public NewDelhiProtractors(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiLargeNecklaces: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-BrideNecklaces";
			protected override string GetInitialString() => "[6165]New Delhi:  Bride asks for large necklaces at level 101";
			protected override string GetGoalString() => "[6162]New Delhi: collect all large necklaces";
			protected override Resources GetRewardResources() => Resources.Parse("75000H");

			public NewDelhiLargeNecklaces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		class NewDelhiMessengerBags: AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-YoungFemaleBags";
			protected override string GetInitialString() => "[6164]New Delhi: Young female asks for messenger bags at level 111";
			protected override string GetGoalString() => "[6163]New Delhi: collect all messenger bags";
			protected override Resources GetRewardResources() => Resources.Parse("2GG");

			public NewDelhiMessengerBags(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// Two offers and two spots, each keyed by the level in its first argument.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(28, "Level28Offer", "150000B", "120C");
				// Both entries in "150000B,150000H" end in different letters; Hong Kong's offers
				// also use a comma to combine entries.
				AddOffer(112, "Level112Offer", "150000B,150000H", "250C");
				// The animation name "Level46_PlaneAni" is one of the two shared with the Hong
				// Kong spots.
				AddSpot(46, "Level46-Spot", "Level46_PlaneAni", "120000H,2GG");
				AddSpot(82, "Level82Spot", "Level84_ChopperAni", "140000B,120000D");
			}
		}
	}
}
