/*
 * Sets up the Kathmandu city map: the arrival spline start and ten collectibles, each naming its
 * character widget and returning fixed initial and goal text. The first collectible gets a flag
 * that is true once the city has level entries or its character has been introduced. When its
 * status still calls for an introduction, it schedules an intro task that waits for a clear
 * screen. The other nine are tied to key-building ids from 0 to 10, with 3 and 7 absent. No dialog
 * marker names are overridden in this map.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Kathmandu : Map
	{
		/// <summary>
		/// Only the start point is moved, to (-0.1, 6.9), and its tangent angle and weight are set
		/// to zero. The end point keeps its position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.1f, 6.9f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// The objects are not kept here. They act only through what their constructors do with
			// this map as owner.
			new KathmanduClimberGear(this);
			new KathmanduBeads(this);
			new KathmanduWaterBottle(this);
			new KathmanduYellowBelts(this);
			new KathmanduOxygen(this);
			new KathmanduJingleBells(this);
			new KathmanduMats(this);
			new KathmanduSunglasses(this);
			new KathmanduTextsForStudying(this);
			new KathmanduHeartshape(this);
		}

		class KathmanduClimberGear : ExtendedCollectible
		{
			/// <summary>
			/// This is static and shared across instances and map openings. After one completed
			/// intro, later constructions pass true even with an empty Levels list.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The widget names here encode the level and the character, for example
			/// Level01-ClimberClimberGear for level 1.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-ClimberClimberGear";
			}

			protected override string GetInitialString()
			{
				return "[8463]Kathmandu: Climber asks for sets of mountain climber gear at level 1";
			}

			protected override string GetGoalString()
			{
				return "[8464]Kathmandu: collect all sets of mountain climber gear";
			}

			/// <summary>
			/// The flag is false only when Levels is empty and no intro has run yet. In that case,
			/// the status check below can add the intro task.
			/// </summary>
			public KathmanduClimberGear(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.NeedToIntroduceCharacter) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The wait re-tests after each 1f yield until m reports it is the top dialog and
				// the camera has no target widget.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, the intro and the flag are both skipped.
				// A later construction can then try again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class KathmanduBeads : AfterBuildingCollectible
		{
			/// <summary>
			/// Key-building ids map to the level in the widget name as 10 × (id + 1) + 1. For
			/// example, id 0 gives Level11 and id 10 gives Level111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-LittleMonkBeads";
			}

			protected override string GetInitialString()
			{
				return "[8465]Kathmandu: Little monk asks for bone beads at level 11";
			}

			protected override string GetGoalString()
			{
				return "[8466]Kathmandu: collect all bone beads";
			}

			public KathmanduBeads(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduWaterBottle : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 pairs with Level21, in line with the formula above.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-YogiWaterBottle";
			}

			protected override string GetInitialString()
			{
				return "[8467]Kathmandu: Yogi asks for water bottles at level 21";
			}

			protected override string GetGoalString()
			{
				return "[8468]Kathmandu: collect all water bottles";
			}

			public KathmanduWaterBottle(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduYellowBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-NepalGirlYellowBelts";
			}

			protected override string GetInitialString()
			{
				return "[8469]Kathmandu: Nepal girl asks for yellow belts at level 31";
			}

			protected override string GetGoalString()
			{
				return "[8470]Kathmandu: collect all yellow belts";
			}

			public KathmanduYellowBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduOxygen : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 directly follows id 2, so no collectible here uses Level41.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-ClimberOxygen";
			}

			protected override string GetInitialString()
			{
				return "[8471]Kathmandu: Climber asks for bombs with oxygen at level 51";
			}

			protected override string GetGoalString()
			{
				return "[8472]Kathmandu: collect all bombs with oxygen";
			}

			public KathmanduOxygen(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduJingleBells : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-LittleMonkJingleBells";
			}

			protected override string GetInitialString()
			{
				return "[8473]Kathmandu: Little monk asks for jingle bells at level 61";
			}

			protected override string GetGoalString()
			{
				return "[8474]Kathmandu: collect all jingle bells";
			}

			public KathmanduJingleBells(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduMats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-YogiMats";
			}

			protected override string GetInitialString()
			{
				return "[8475]Kathmandu: Yogi asks for mats at level 71";
			}

			protected override string GetGoalString()
			{
				return "[8476]Kathmandu: collect all mats";
			}

			public KathmanduMats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduSunglasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows id 6, so Level81 is skipped in the same way as Level41.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-ClimberSunglases";
			}

			protected override string GetInitialString()
			{
				return "[8477]Kathmandu: Climber asks for subglasses at level 91";
			}

			protected override string GetGoalString()
			{
				return "[8478]Kathmandu: collect all sunglasses";
			}

			public KathmanduSunglasses(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduTextsForStudying : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-LittleMonkTextsForStudying";
			}

			protected override string GetInitialString()
			{
				return "[8479]Kathmandu: Little monk asks for rolls of sacred texts for studying at level 101";
			}

			protected override string GetGoalString()
			{
				return "[8480]Kathmandu: collect all rolls of sacred texts for studying";
			}

			public KathmanduTextsForStudying(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KathmanduHeartshape : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest key-building id in the map, paired with Level111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			/// <summary>
			/// The returned widget name refers to rubies rather than the class name's Heartshape.
			/// The string is what gets returned.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-NepalGirlRubies";
			}

			protected override string GetInitialString()
			{
				return "[8481]Kathmandu: Nepal girl asks for rubies for a necklace of heartshape at level 111";
			}

			protected override string GetGoalString()
			{
				return "[8482]Kathmandu: collect all rubies for a necklace of heartshape";
			}

			public KathmanduHeartshape(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
