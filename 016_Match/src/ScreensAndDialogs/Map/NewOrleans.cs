/*
 * Sets up the NewOrleans city map: its arrival animation and curve start, ten collectibles and the
 * city's level-keyed events. CreateCollectibles builds each collectible with this map as owner and
 * does not keep the instances. Each collectible is a fixed bundle of a character widget, a
 * flying-item widget, a dialog marker, two localized string keys and a reward. The valves
 * collectible starts an introduction coroutine and shares a static flag across instances. The
 * others only pass a key building id to their base class. Events registers offers and spots, each
 * tied to a level number.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class NewOrleans : Map
	{
		public NewOrleans()
		{
		}

		/// <summary>
		/// Overrides the base map's arrival animation name for this city.
		/// </summary>
		protected override string ArrivalAnimationName
		{
			get
			{
				return "ShipAni";
			}
		}

		/// <summary>
		/// Only startPoint is set here, so endPoint keeps whatever values it already holds. The
		/// position is (4.5, 0.2), with a tangent angle of about 85.1 and a weight of about 0.73.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.5f, 0.2f);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		protected override void CreateCollectibles()
		{
			// Each constructor gets this map as owner, and the results are dropped. Only
			// CollectibleValves does any work in its own constructor body.
			new CollectibleValves(this);
			new CollectibleBeads(this);
			new CollectibleNails(this);
			new CollectibleGentlemanButtons(this);
			new CollectibleMusicSheets(this);
			new CollectibleChainForHours(this);
			new CollectibleClothBags(this);
			new CollectibleSaxPlayerCoins(this);
			new CollectibleLongPins(this);
			new CollectibleVampirePackets(this);
		}

		class CollectibleValves : ExtendedCollectible
		{
			/// <summary>
			/// This is static, so it is shared by every CollectibleValves for the life of the
			/// process. Once it is true, later constructions pass true to the base even for a city
			/// with no recorded levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-SaxPlayer";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level01-SaxPlayerFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Valves";
			}

			protected override string GetInitialString()
			{
				return "[2171]NewOrleans collectible at level 1 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2062]Collect all valves";
			}

			protected override Resources GetRewardResources()
			{
				return 5 * Match.Resources.GreenGemUnit;
			}

			/// <summary>
			/// The second argument is true when the city has at least one recorded level or the
			/// character was already introduced. For example, a fresh city with Levels.Count == 0
			/// on first construction passes false. The remaining arguments are passed as 0 and
			/// three nulls.
			/// </summary>
			public CollectibleValves(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// status is read after the base constructor has run. The introduction task is
				// queued only while the collectible is unfinished.
				if (status == CollectibleStatus.Unfinished) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run from m.tasks. The do-while yields 1f at least once before checking
			/// anything. It keeps yielding while the map is not the top dialog or a camera is set.
			/// If the map is closing at that point, the flag stays false and IntroduceCharacter is
			/// skipped, so a later construction can queue the task again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class CollectibleBeads : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building ids start at 0, while the bubble string key counts from 1: id 0 pairs
			/// with "after KB 1". Across the collectibles the ids skip 3 and 5, and ids 4 and 6 use
			/// "KB 5" and "KB 7".
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-VoodooQueen";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level11-VoodooQueenFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Beads";
			}

			protected override string GetInitialString()
			{
				return "[2170]NewOrleans collectible after KB 1 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2054]Collect all beads";
			}

			protected override Resources GetRewardResources()
			{
				// Rewards are multiples of a unit resource. This collectible gives 40 green gem
				// units, where the valves give 5.
				return 40 * Match.Resources.GreenGemUnit;
			}

			/// <summary>
			/// Passing the id is all this constructor does; any gating on that building is left to
			/// AfterBuildingCollectible.
			/// </summary>
			public CollectibleBeads(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleNails : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Vampire";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level21-VampireFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Nails";
			}

			protected override string GetInitialString()
			{
				return "[2169]NewOrleans collectible after KB 2 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2060]Collect all nails";
			}

			protected override Resources GetRewardResources()
			{
				// This is one of three collectibles rewarding 1000 gold units, along with the
				// chain and long pins.
				return 1000 * Match.Resources.GoldUnit;
			}

			public CollectibleNails(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleGentlemanButtons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-SouthernGentleman";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level31-SouthernGentlemanFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "GentlemanButtons";
			}

			protected override string GetInitialString()
			{
				return "[2168]NewOrleans collectible after KB 3 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2055]Collect all gentleman buttons";
			}

			protected override Resources GetRewardResources()
			{
				// The reward is given in art units, as for the music sheets.
				return 500000 * Match.Resources.ArtUnit;
			}

			public CollectibleGentlemanButtons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleMusicSheets : AfterBuildingCollectible
		{
			/// <summary>
			/// The id jumps from 2 to 4 here. Its strings say "KB 5", matching the id plus one.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				// The same sax player character appears again at levels 51 and 91, each with its
				// own widget roots.
				return "Level51-SaxPlayer";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level51-SaxPlayerFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "MusicSheets";
			}

			protected override string GetInitialString()
			{
				return "[2167]NewOrleans collectible after KB 5 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2059]Collect all music sheets";
			}

			protected override Resources GetRewardResources()
			{
				return 500000 * Match.Resources.ArtUnit;
			}

			public CollectibleMusicSheets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleChainForHours : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-SouthernGentleman";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level71-SouthernGentlemanFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "ChainForHours";
			}

			protected override string GetInitialString()
			{
				return "[2166]NewOrleans collectible after KB 7 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2056]Collect all chain for hours";
			}

			protected override Resources GetRewardResources()
			{
				return 1000 * Match.Resources.GoldUnit;
			}

			public CollectibleChainForHours(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleClothBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 7;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level81-VoodooQueen";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level81-VoodooQueenFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "ClothBags";
			}

			protected override string GetInitialString()
			{
				return "[2165]NewOrleans collectible after KB 8 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2057]Collect all cloth bags";
			}

			protected override Resources GetRewardResources()
			{
				return 50 * Match.Resources.GreenGemUnit;
			}

			public CollectibleClothBags(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleSaxPlayerCoins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-SaxPlayer";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level91-SaxPlayerFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "SaxPlayerCoins";
			}

			protected override string GetInitialString()
			{
				return "[2164]NewOrleans collectible after KB 9 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2061]Collect all coins for sax player";
			}

			protected override Resources GetRewardResources()
			{
				// This is the only collectible whose reward uses science units.
				return 1000000 * Match.Resources.ScienceUnit;
			}

			public CollectibleSaxPlayerCoins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleLongPins : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-VoodooQueen";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level101-VoodooQueenFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "LongPins";
			}

			protected override string GetInitialString()
			{
				return "[2163]NewOrleans collectible after KB 10 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2058]Collect all long pins";
			}

			protected override Resources GetRewardResources()
			{
				return 1000 * Match.Resources.GoldUnit;
			}

			public CollectibleLongPins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CollectibleVampirePackets : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest key building id in this map, and its strings say "KB 11".
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Vampire";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level111-VampireFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "VampirePackets";
			}

			protected override string GetInitialString()
			{
				return "[2162]NewOrleans collectible after KB 11 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[2063]Collect all packets for vampire";
			}

			protected override Resources GetRewardResources()
			{
				return 20 * Match.Resources.GreenGemUnit;
			}

			public CollectibleVampirePackets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Holds this city's generic events; each call in CreateGenericEvents ties one event to a
		/// level number.
		/// </summary>
		public class Events : CityEvents
		{
			public Events()
			{
			}

			protected override void CreateGenericEvents()
			{
				// The first argument is the level, and it matches the number in the widget name,
				// so change both together. Each offer takes two Resources values. The empty object
				// initializers add nothing to the four constructor arguments.
				AddOffer(16, "Level16-5Offer", 1000000 * Resources.ArtUnit, new Resources(5, 0, 100000, 0) { });
				// Offers are declared in ascending level order: 16, 46, 81, 112.
				AddOffer(46, "Level46-5Offer", new Resources(0, 500000, 1500000, 0) { }, 250 * Resources.GoldUnit);
				AddOffer(81, "Level81-5Offer", new Resources(0, 1000000, 1000000, 1000000) { }, 600 * Resources.GoldUnit);
				AddOffer(112, "Level112-5Offer", new Resources(0, 1500000, 0, 1500000) { }, 350 * Resources.GoldUnit);
				// A spot takes a single Resources value, unlike an offer. The spots are at levels
				// 32 and 56.
				AddSpot(32, "Level32-Spot", new Resources(0, 1000000, 1000000, 0) { });
				AddSpot(56, "Level56-Spot", new Resources(0, 1000000, 300000, 0) { });
			}
		}
	}
}
