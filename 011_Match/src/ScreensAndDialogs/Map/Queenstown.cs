/*
 * Defines the Queenstown city map by overriding Map hooks: it fixes the start of the arrival
 * spline, builds the city's collectibles and lists its offer and spot events. CreateCollectibles
 * constructs one object per nested collectible class and passes the map to each one. It also adds
 * a handler that runs a custom animation only for key building 1. The first collectible derives
 * from ExtendedCollectible and may queue a delayed character introduction. The other nine derive
 * from AfterBuildingCollectible and differ only in the key building id they pass and the widget
 * name and strings they return.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Queenstown : Map
	{
		/// <summary>
		/// Only the start point is moved, to (2.4, 5.05), with its tangent angle and weight set to
		/// 0. The end point keeps whatever position it was given, and only its tangent angle is
		/// zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2.4f, 5.05f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The new objects are not kept in a local or field here. The handler is attached with +=,
		/// so each call of this method adds one more handler.
		/// </summary>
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
			// Returns true only for buildingId 1, after running that animation's "Built" state.
			// For any other id, such as 0 or 2, it returns false without touching the animation.
			CustomBuiltKeyBuildingSetup += (buildingId, anim) =>
				{
					if (buildingId == 1) {
						anim.RunAnimation("Built");
						return true;
					}
					return false;
				};
		}

		/// <summary>
		/// The static characterIntroduced flag is shared by every instance of this class for the
		/// life of the process. Once an introduction has run, later constructions pass true to the
		/// base even when cityData.Levels is empty.
		/// </summary>
		private class QueenstownPiecesofBones : ExtendedCollectible
		{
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
			/// The second argument is true when cityData.Levels has at least one entry or the
			/// introduction already ran. With zero levels and the flag still false, it is false.
			/// The introduction task is queued only if status is InProgress after the base
			/// constructor.
			/// </summary>
			public QueenstownPiecesofBones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 10)
			{
				if (status == Status.InProgress) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Re-checks after each yielded 1.0f and leaves the loop only when both conditions hold
			/// in the same pass. If closing is set by then, the flag stays false and
			/// IntroduceCharacter is skipped, so a later construction can queue the introduction
			/// again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				for (;;) {
					yield return 1.0f;
					if (m.IsTopDialog() && m.Camera.CameraTargetWidget == null) {
						break;
					}
				}
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// In these literals, the widget's level number is 10 × id + 11: id 0 gives Level11, and id
		/// 4 gives Level51. The nine classes pass ids 0, 1, 2, 4, 5, 6, 8, 9 and 10.
		/// </summary>
		private class QueenstownGoldCups : AfterBuildingCollectible
		{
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

			public QueenstownGoldCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownEmeralds(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownCricketBats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownFeathers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownGoldBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownRawSaphires(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownTeacups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownPiecesOfWood(Map owner) : base(owner, AppearsAfterKeyBuildingId)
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

			public QueenstownBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Declared with new, so it hides Map's Events instead of overriding it, and which type is
		/// used depends on the name the caller writes. The first argument of each call equals the
		/// number in its widget name, such as 24 with Level24-Offer. The last strings are passed as
		/// written.
		/// </summary>
		public new class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(24, "Level24-Offer", "140000B", "160C");
				AddOffer(97, "Level97-Offer", "200000B,4GG", "355C");
				AddSpot(42, "Level42-Spot", "Level42-Spot/CutScene", "180000B,2GG");
				AddSpot(82, "Level82-Spot", "Level82-Spot/CutScene", "180000H,3GG");
			}
		}
	}
}
