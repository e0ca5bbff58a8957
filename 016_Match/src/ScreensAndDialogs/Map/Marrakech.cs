/*
 * Configures the Marrakech city map: the arrival spline endpoints, a greeting voice-over, the ten
 * collectibles built when the map sets them up, and the city's offers and spots.
 * CreateCollectibles constructs one instance of each nested collectible class with the map as
 * owner. MarrakechCandle derives from ExtendedCollectible and can queue an intro coroutine on the
 * map's tasks that waits for the map to be the top dialog with no camera. The other nine derive
 * from AfterBuildingCollectible and pass a fixed key-building index. Every initial-text key here
 * is a bare bracketed number with no trailing text.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Marrakech : Map
	{
		/// <summary>
		/// Identical values to Cairo's arrival setup: start at (2, -2) with zero tangent angle and
		/// weight, and end tangent angle 100; the end point's position is not changed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(2f, -2f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 100f;
		}

		/// <summary>
		/// Of the three cities in this document, only Marrakech overrides the greeting. It returns
		/// whatever sound Toolbox.PlayRandomVOFromFolder picks from this folder, which is spelled
		/// "Marrakesh" unlike the class name.
		/// </summary>
		protected override Lime.Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Marrakesh/Welcome");
		}

		/// <summary>
		/// Objects are created in level order and their references are not kept, so construction
		/// alone is what this method contributes.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MarrakechCandle(this);
			new MarrakechFlutes(this);
			new MarrakechRings(this);
			new MarrakechKingCards(this);
			new MarrakechSnakes(this);
			new MarrakechKnives(this);
			new MarrakechCupCards(this);
			new MarrakechBaskets(this);
			new MarrakechSagats(this);
			new MarrakechSapphires(this);
		}

		class MarrakechCandle : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared by all MarrakechCandle instances. It is set only when
			/// IntroduceTask finishes without the map closing.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-FortunetellerCandles";
			}

			/// <summary>
			/// Only the bracketed key, with no trailing text, unlike the goal strings that carry
			/// both a key and text.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[4830]";
			}

			protected override string GetGoalString()
			{
				return "[4840]Marrakech: collect all candles";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("35GG");
			}

			/// <summary>
			/// Passes true to the base when cityData.Levels has entries or the intro already ran.
			/// It queues the coroutine only when status is still NotReady after base construction.
			/// </summary>
			public MarrakechCandle(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.NotReady) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Each loop pass yields 1f. The loop exits only once m.IsTopDialog() is true and
			/// m.camera is null together, and the introduction is skipped if m.closing is set by
			/// then.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while(!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class MarrakechFlutes : AfterBuildingCollectible
		{
			/// <summary>
			/// The indices used are 0, 1, 2, 4, 5, 6, 8, 9, 10; the widget level is 10 × index +
			/// 11, so 5 → Level61 and 9 → Level101.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-CharmerFlutes";
			}

			protected override string GetInitialString()
			{
				return "[4831]";
			}

			protected override string GetGoalString()
			{
				return "[4841]Marrakech: collect all flutes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2000000D");
			}

			public MarrakechFlutes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechRings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-DancerRings";
			}

			protected override string GetInitialString()
			{
				return "[4832]";
			}

			protected override string GetGoalString()
			{
				return "[4842]Marrakech: collect all rings";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000H");
			}

			public MarrakechRings(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechKingCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-FortunetellerKingCards";
			}

			protected override string GetInitialString()
			{
				return "[4833]";
			}

			protected override string GetGoalString()
			{
				return "[4843]Marrakech: collect all king cards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public MarrakechKingCards(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechSnakes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-CharmerSnakes";
			}

			protected override string GetInitialString()
			{
				return "[4834]";
			}

			protected override string GetGoalString()
			{
				return "[4844]Marrakech: collect all snakes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public MarrakechSnakes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechKnives : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-PirateKnives";
			}

			protected override string GetInitialString()
			{
				return "[4835]";
			}

			protected override string GetGoalString()
			{
				return "[4845]Marrakech: collect all knives";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public MarrakechKnives(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechCupCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-FortunetellerCupCards";
			}

			protected override string GetInitialString()
			{
				return "[4836]";
			}

			protected override string GetGoalString()
			{
				return "[4846]Marrakech: collect all cup cards";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}

			public MarrakechCupCards(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechBaskets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-CharmerBaskets";
			}

			protected override string GetInitialString()
			{
				return "[4837]";
			}

			protected override string GetGoalString()
			{
				return "[4847]Marrakech: collect all baskets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("29GG");
			}

			public MarrakechBaskets(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechSagats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-DancerSagats";
			}

			protected override string GetInitialString()
			{
				return "[4838]";
			}

			protected override string GetGoalString()
			{
				return "[4848]Marrakech: collect all sagats";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2500000D");
			}

			public MarrakechSagats(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class MarrakechSapphires : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-PirateSaphires";
			}

			protected override string GetInitialString()
			{
				return "[4839]";
			}

			protected override string GetGoalString()
			{
				return "[4849]Marrakech: collect all sapphires";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public MarrakechSapphires(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		/// <summary>
		/// The event numbers 17, 113, 47 and 86 differ from the 26, 92, 43 and 89 used by Cairo and
		/// Dubai, and each still matches the number inside its name string.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// An offer's third and fourth arguments are strings in the same textual form as
				// the Parse rewards above; the third here mixes a suffix-B amount with a GG entry.
				AddOffer(17, "Level17Offer", "1000000B,25GG", "1000000D");
				AddOffer(113, "Level113Offer", "2200000B,1850000H", "200C");
				// Spot calls pass the event number, the spot's name, an animation name and a
				// reward string, in that order.
				AddSpot(47, "Level47Spot", "Level47_ChopperAni", "1250000H,1400000D");
				AddSpot(86, "Level86-Spot", "Level86_PlaneAni", "1800000D,37GG");
			}
		}
	}
}
