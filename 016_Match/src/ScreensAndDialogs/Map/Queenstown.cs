/*
 * Sets up the Queenstown map: a fixed starting point for the arrival spline, ten collectible
 * quests, the city's offers and spots, and a hook for building setup. CreateCollectibles builds
 * one instance of each collectible with this map as owner and does not keep the instances, so they
 * are created only for what their constructors do. Each collectible supplies a character widget
 * name and two tagged strings. Pieces of Bones runs its own introduction, while the others pass a
 * key building id to AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;
namespace Match.ScreensAndDialogs.Map
{
	public class Queenstown : Map
	{
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			// Only the start point's position is set here, with zero tangent weight. The end point
			// keeps its position and gets only its tangent angle.
			startPoint.Position = new Vector2(2.4f, 5.05f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}
		private class QueenstownPiecesofBones : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every instance for the life of the process. Once it is
			/// set, later constructions pass true to the base even for a city with no levels.
			/// </summary>
			private static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-FemaleMaoriBones";
			}
			protected override string GetInitialString()
			{
				return "[7084]Queenstown: Female Maori asks for Pieces of bones at level 1";
			}
			protected override string GetGoalString()
			{
				return "[7085]Queenstown: collect all pieces of bones";
			}
			/// <summary>
			/// The second base argument is true when the city already has at least one level or the
			/// character was introduced earlier. For example, a city with zero levels before any
			/// introduction passes false.
			/// </summary>
			public QueenstownPiecesofBones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// The introduction is queued only when the base constructor leaves the status
				// Unavailable. In that case it runs as a coroutine on the map's task list.
				if (status == CollectibleStatus.Unavailable)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Loops yielding 1f, at least once, until the map is the top dialog and has no camera.
			/// Only then does it introduce the character.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false, so a later construction can queue
				// the introduction again.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		private class QueenstownGoldCups : AfterBuildingCollectible
		{
			/// <summary>
			/// Holds the same value this class passes to the base constructor below. Across these
			/// classes the ids run 0, 1, 2, 4, 5, 6, 8, 9 and 10, with no collectible on 3 or 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-GolfPlayerCups";
			}
			protected override string GetInitialString()
			{
				return "[7086]Queenstown: Golf Player asks for Gold Cups at level 11";
			}
			protected override string GetGoalString()
			{
				return "[7087]Queenstown: collect all Gold Cups";
			}
			public QueenstownGoldCups(Map owner) : base(owner, 0, null, null, null)
			{
			}
		}
		private class QueenstownEmeralds : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-JewelerEmeralds";
			}
			protected override string GetInitialString()
			{
				return "[7088]Queenstown: Jeweler asks for Emeralds at level 21";
			}
			protected override string GetGoalString()
			{
				return "[7089]Queenstown: collect all Emeralds";
			}
			public QueenstownEmeralds(Map owner) : base(owner, 1, null, null, null)
			{
			}
		}
		private class QueenstownCricketBats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-CricketPlayerBats";
			}
			protected override string GetInitialString()
			{
				return "[7090]Queenstown: Cricket Player asks for Bats at level 31";
			}
			protected override string GetGoalString()
			{
				return "[7091]Queenstown: collect all Cricket Bats";
			}
			public QueenstownCricketBats(Map owner) : base(owner, 2, null, null, null)
			{
			}
		}
		private class QueenstownFeathers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-FemaleMaoriFeathers";
			}
			protected override string GetInitialString()
			{
				return "[7092]Queenstown: Female Maori asks for Feathers at level 51";
			}
			protected override string GetGoalString()
			{
				return "[7093]Queenstown: collect all Feathers";
			}
			public QueenstownFeathers(Map owner) : base(owner, 4, null, null, null)
			{
			}
		}
		private class QueenstownGoldBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-GolfPlayerBalls";
			}
			protected override string GetInitialString()
			{
				return "[7094]Queenstown: Golf Player asks for Balls at level 61";
			}
			protected override string GetGoalString()
			{
				return "[7095]Queenstown: collect all Gold Balls";
			}
			public QueenstownGoldBalls(Map owner) : base(owner, 5, null, null, null)
			{
			}
		}
		private class QueenstownRawSaphires : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-JewelerRawSaphires";
			}
			protected override string GetInitialString()
			{
				return "[7096]Queenstown: Jeweler asks for Raw Saphires at level 71";
			}
			protected override string GetGoalString()
			{
				return "[7097]Queenstown: collect all Raw Saphires";
			}
			public QueenstownRawSaphires(Map owner) : base(owner, 6, null, null, null)
			{
			}
		}
		private class QueenstownTeacups : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-CricketPlayerTeacups";
			}
			protected override string GetInitialString()
			{
				return "[7098]Queenstown: Cricket Player asks for Teacups at level 91";
			}
			protected override string GetGoalString()
			{
				return "[7099]Queenstown: collect all Teacups";
			}
			public QueenstownTeacups(Map owner) : base(owner, 8, null, null, null)
			{
			}
		}
		private class QueenstownPiecesOfWood : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-FemaleMaoriWood";
			}
			protected override string GetInitialString()
			{
				return "[7100]Queenstown: Female Maori asks for Pieces of Wood at level 101";
			}
			protected override string GetGoalString()
			{
				return "[7101]Queenstown: collect all Pieces Of Wood";
			}
			public QueenstownPiecesOfWood(Map owner) : base(owner, 9, null, null, null)
			{
			}
		}
		private class QueenstownBalls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-CricketPlayerBalls";
			}
			protected override string GetInitialString()
			{
				return "[7102]Queenstown: Cricket Player asks for Balls at level 111";
			}
			protected override string GetGoalString()
			{
				return "[7103]Queenstown: collect all Balls";
			}
			public QueenstownBalls(Map owner) : base(owner, 10, null, null, null)
			{
			}
		}
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// For each offer and spot, the first argument is the same number that appears in
				// the offer widget name. The cost strings are passed through unchanged.
				AddOffer(24, "Level24Offer", "140000B", "160C");
				AddOffer(97, "Level97Offer", "200000B,4GG", "355C");
				// For spots, the widget name and the animation name carry different numbers. For
				// example, the spot at 42 uses an animation named for 46.
				AddSpot(42, "Level42-Spot", "Level46_PlaneAni", "180000B,2GG");
				AddSpot(82, "Level82Spot", "Level84_ChopperAni", "180000H,3GG");
			}
		}
		protected override void CreateCollectibles()
		{
			new QueenstownPiecesofBones(this);
			new QueenstownGoldCups(this);
			new QueenstownEmeralds(this);
			new QueenstownCricketBats(this);
			new QueenstownFeathers(this);
			new QueenstownGoldBalls(this);
			new QueenstownRawSaphires(this);
			new QueenstownTeacups(this);
			new QueenstownPiecesOfWood(this);
			new QueenstownBalls(this);
			// Only building 1 is handled. It runs the "Built" animation and reports true. Every
			// other id returns false without touching the node.
			CustomBuiltKeyBuildingSetup += delegate(int buildingId, Node anim)
			{
				bool result;
				// Building 1 is also the key building that QueenstownEmeralds waits on.
				if (buildingId == 1)
				{
					anim.RunAnimation("Built", null);
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			};
		}
	}
}
