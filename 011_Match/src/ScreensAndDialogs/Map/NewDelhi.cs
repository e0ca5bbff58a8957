/*
 * Defines the New Delhi city map: the start of its arrival spline, ten nested collectibles that
 * each override their reward through Resources.Parse, and a nested Events class. The first
 * collectible derives from ExtendedCollectible and can run a one-time character introduction,
 * guarded by its own static flag. The other nine derive from AfterBuildingCollectible and are tied
 * to a key-building id. None of them overrides GetDialogMarkerName, so the base class's version
 * applies.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class NewDelhi : Map
	{
		/// <summary>
		/// Only startPoint's position changes, to (-1.5, -3.0). endPoint keeps its position and
		/// TangentWeight, and only its angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.5f, -3.0f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The call order is only the construction order, and here it does not follow the ids.
		/// NewDelhiBagsOfAnimalFood (id 6) and NewDelhiProtractors (id 8) are built third and
		/// fourth, before NewDelhiSuedeGloves (id 1) and NewDelhiStatisticsTextbooks (id 2).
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

		class NewDelhiPacketsOfHenna : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static and private to this class, so it is separate from the flags of
			/// the other maps' level-1 collectibles.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level01-BridePocketsHenna";

			protected override string GetInitialString() => "[6173]New Delhi: Bride asks for Pockets of Henna at level 1";

			protected override string GetGoalString() => "[6154]New Delhi: collect all packets of henna";

			/// <summary>
			/// The reward string is the same one used by NewDelhiBoomLights, so both pass the same
			/// value to Resources.Parse.
			/// </summary>
			protected override Resources GetRewardResources() => Resources.Parse("50000D");

			/// <summary>
			/// The base receives true once the city has any level entry or this class's flag is
			/// set. With no levels and no introduction yet, it receives false.
			/// </summary>
			public NewDelhiPacketsOfHenna(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The task is scheduled only while status still equals default(Status).
				if (status == default(Status)) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The task yields 1f per pass until m.IsTopDialog() is true and
			/// m.Camera.CameraTargetWidget is null. It then introduces the character unless
			/// m.closing is set. In that case the flag stays false.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) { 
					characterIntroduced = true;
					IntroduceCharacter();
				} 
			}
		}

		/// <summary>
		/// As in Nashville, the ids skip 3 and 7. Each id equals (level − 11) / 10 for the level in
		/// the widget name, e.g. Level11 gives 0.
		/// </summary>
		class NewDelhiClapperBoards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-ActorClipperboards";
			protected override string GetInitialString() => "[6172]New Delhi: Actor asks for Clipperboards at level 11";
			protected override string GetGoalString() => "[6155]New Delhi: collect all clapper boards";
			protected override Resources GetRewardResources() => Resources.Parse("3GG");
			public NewDelhiClapperBoards(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// Although declared after the id-0 class, this id-1 collectible is built seventh in
		/// CreateCollectibles.
		/// </summary>
		class NewDelhiSuedeGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-ZookeeperGloves";
			protected override string GetInitialString() => "[6171]New Delhi: Zookeeper asks for Gloves at level 21";
			protected override string GetGoalString() => "[6160]New Delhi: collect all suede gloves";
			protected override Resources GetRewardResources() => Resources.Parse("50000H");
			public NewDelhiSuedeGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// This is id 2 (Level31), but it is built eighth, after the id 4, 5 and 1 collectibles.
		/// </summary>
		class NewDelhiStatisticsTextbooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-YoungFemaleTextbook";
			protected override string GetInitialString() => "[6170]New Delhi: Young Female asks for Textbooks at level 31";
			protected override string GetGoalString() => "[6161]New Delhi: collect all statistics textbooks";
			protected override Resources GetRewardResources() => Resources.Parse("14GG");
			public NewDelhiStatisticsTextbooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NewDelhiHeadPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-BrideHeadpieces";
			protected override string GetInitialString() => "[6169]New Delhi: Bride asks for Headpieces at level 51";
			protected override string GetGoalString() => "[6158]New Delhi: collect all headpieces";
			protected override Resources GetRewardResources() => Resources.Parse("300C");
			public NewDelhiHeadPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NewDelhiBoomLights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-ActorBoomLights";
			protected override string GetInitialString() => "[6168]New Delhi: Actor asks for BoomLights at level 61";
			protected override string GetGoalString() => "[6159]New Delhi: collect all boom lights";
			protected override Resources GetRewardResources() => Resources.Parse("50000D");
			public NewDelhiBoomLights(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// This is id 6 (Level71), yet it is built third, straight after NewDelhiClapperBoards.
		/// </summary>
		class NewDelhiBagsOfAnimalFood : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-ZookeeperBags";
			protected override string GetInitialString() => "[6167]New Delhi: Zookeeper asks for Bags at level 71";
			protected override string GetGoalString() => "[6156]New Delhi: collect all bags of animal food";
			protected override Resources GetRewardResources() => Resources.Parse("80000D");
			public NewDelhiBagsOfAnimalFood(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// This is id 8 (Level91); (91 − 11) / 10 = 8. It is built fourth.
		/// </summary>
		class NewDelhiProtractors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-YoungFemaleProtractors";
			protected override string GetInitialString() => "[6166]New Delhi: Young Girl asks for Protractors at level 91";
			protected override string GetGoalString() => "[6157]New Delhi: collect all protractors";
			protected override Resources GetRewardResources() => Resources.Parse("4GG");
			public NewDelhiProtractors(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NewDelhiLargeNecklaces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-BrideNecklaces";
			protected override string GetInitialString() => "[6165]New Delhi:  Bride asks for large necklaces at level 101";
			protected override string GetGoalString() => "[6162]New Delhi: collect all large necklaces";
			protected override Resources GetRewardResources() => Resources.Parse("75000H");
			public NewDelhiLargeNecklaces(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NewDelhiMessengerBags : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest id in the map, matching Level111: (111 − 11) / 10 = 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-YoungFemaleBags";
			protected override string GetInitialString() => "[6164]New Delhi: Young female asks for messenger bags at level 111";
			protected override string GetGoalString() => "[6163]New Delhi: collect all messenger bags";
			protected override Resources GetRewardResources() => Resources.Parse("2GG");
			public NewDelhiMessengerBags(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		/// <summary>
		/// In each call below, the first argument matches the number in that call's widget name,
		/// e.g. 28 with "Level28-Offer".
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// AddOffer takes two strings after the widget name. In the level 112 call the
				// first string holds two comma-separated entries.
				AddOffer(28, "Level28-Offer", ("150000B"), ("120C"));
				AddOffer(112, "Level112-Offer", ("150000B,150000H"), ("250C"));
				// AddSpot also passes a CutScene path under the same widget, then one string. Here
				// that string holds two comma-separated entries.
				AddSpot(46, "Level46-Spot", "Level46-Spot/CutScene", ("120000H,2GG"));
				AddSpot(82, "Level82-Spot", "Level82-Spot/CutScene", ("140000B,120000D"));
			}
		}
  }
}
