/*
 * Defines the Berlin map: where the arrival spline starts, ten collectible quests, and the city's
 * offers and spots. CreateCollectibles builds one instance of each nested collectible and passes
 * the map as owner. The slippers quest derives from ExtendedCollectible. Its constructor queues an
 * introduction task when the base constructor leaves it awaiting introduction, and a static flag
 * records whether that introduction has run. The other nine derive from AfterBuildingCollectible,
 * and each gives the base constructor its own key building id constant. Each nested collectible
 * supplies widget names, text literals and a reward, and the nested Events class registers offers
 * and spots against level numbers.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Berlin : Map
	{
		public Berlin()
		{
		}

		/// <summary>
		/// Only startPoint is set here, so endPoint keeps the values it was passed with. The start
		/// position (1, 0), angle 85.10675 and weight 0.726415 are literal constants; Havana uses
		/// the same angle and weight with a different position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.0f, 0);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}

		/// <summary>
		/// Each constructor runs only for its side effects and the new instance is discarded, so
		/// anything that keeps a collectible tied to the map must happen in its constructor chain,
		/// which receives this map as owner. The slippers collectible is built first and is the
		/// only ExtendedCollectible.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectibleSlippers(this);
			new CollectibleEarplugs(this);
			new CollectibleShoulderStraps(this);
			new CollectiblePrograms(this);
			new CollectibleGloves(this);
			new CollectibleTies(this);
			new CollectibleGoggles(this);
			new CollectibleBooklets(this);
			new CollectibleGauzeMasks(this);
			new CollectiblePlasticShields(this);
		}

		/// <summary>
		/// It has no key building id. Instead, its constructor decides whether an introduction is
		/// still owed.
		/// </summary>
		private class CollectibleSlippers : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every CollectibleSlippers instance for the life of
			/// the process, across every construction of Berlin. Nothing here writes it to
			/// cityData.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-InspectorSlippers";
			}

			/// <summary>
			/// The flying widget name is the character root name with "Flying" appended, and every
			/// collectible in this file follows that pairing.
			/// </summary>
			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level01-InspectorSlippersFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Slippers";
			}

			/// <summary>
			/// Every text literal in this file keeps its bracketed numeric prefix verbatim in front
			/// of the text.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[1865]Help me find slippers.";
			}

			protected override string GetGoalString()
			{
				return "[1844]Collect all slippers";
			}

			protected override Resources GetRewardResources()
			{
				// Rewards in this file are built by multiplying a Resources unit constant by an
				// int, such as 10 × GreenGemUnit here or 1000 × GoldUnit for gauze masks.
				return 10 * Resources.GreenGemUnit;
			}

			/// <summary>
			/// The second base argument is true when cityData.Levels has at least one entry or the
			/// character was already introduced in this process. For example, a fresh city with
			/// Levels.Count 0 and characterIntroduced false passes false. After one introduction,
			/// rebuilding the map passes true even with zero levels.
			/// </summary>
			public CollectibleSlippers(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The task is queued only when the base constructor leaves status at
				// AwaitingIntroduction; any other status skips it.
				if (status == PlacementStatus.AwaitingIntroduction) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The do-while yields 1.0f before the first check, so the introduction never runs
			/// synchronously inside the constructor. It keeps yielding while m.IsTopDialog()
			/// returns false or m.camera is non-null, and moves on only when both conditions clear
			/// in the same pass.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If m.closing is set when the wait ends, the flag stays false and nothing is
				// shown, so the next construction queues the task again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter, so later constructions of this
					// class pass true to the base constructor even when no levels are recorded.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Passes its key building id and three nulls to the base constructor, as every
		/// AfterBuildingCollectible in this file does.
		/// </summary>
		private class CollectibleGauzeMasks : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids in this file are 0, 1, 2, 4, 5, 7, 8, 9 and 10, one per
			/// collectible and all distinct; 3 and 6 are not used.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-InspectorGauzeMasks";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level101-InspectorGauzeMasksFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "GauzeMasks";
			}

			protected override string GetInitialString()
			{
				return "[1857]Help me find gauze masks.";
			}

			protected override string GetGoalString()
			{
				return "[1845]Collect all gauze masks";
			}

			protected override Resources GetRewardResources()
			{
				return 1000 * Resources.GoldUnit;
			}

			public CollectibleGauzeMasks(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectiblePlasticShields : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-PoliceShields";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level111-PoliceShieldsFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "PlasticShields";
			}

			protected override string GetInitialString()
			{
				return "[1856]Help me find police shields.";
			}

			protected override string GetGoalString()
			{
				return "[1846]Collect all plastic shields";
			}

			protected override Resources GetRewardResources()
			{
				return 15 * Resources.GreenGemUnit;
			}

			public CollectiblePlasticShields(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleEarplugs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-SportsmanEarplugs";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level11-SportsmanEarplugsFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Earplugs";
			}

			protected override string GetInitialString()
			{
				return "[1864]Help me find earplugs.";
			}

			protected override string GetGoalString()
			{
				return "[1847]Collect all earplugs";
			}

			protected override Resources GetRewardResources()
			{
				return 500 * Resources.GoldUnit;
			}

			public CollectibleEarplugs(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleShoulderStraps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-PoliceShoulderStraps";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level21-PoliceShoulderStrapsFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "ShoulderStraps";
			}

			protected override string GetInitialString()
			{
				return "[1863]Help me find shoulder straps.";
			}

			protected override string GetGoalString()
			{
				return "[1848]Collect all shoulder straps";
			}

			protected override Resources GetRewardResources()
			{
				return 15 * Resources.GreenGemUnit;
			}

			public CollectibleShoulderStraps(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectiblePrograms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-ArchitectPrograms";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level31-ArchitectProgramsFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Programs";
			}

			protected override string GetInitialString()
			{
				return "[1862]Help me find programs.";
			}

			protected override string GetGoalString()
			{
				return "[1849]Collect all programs";
			}

			protected override Resources GetRewardResources()
			{
				return 1000 * Resources.GoldUnit;
			}

			public CollectiblePrograms(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-InspectorGloves";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level51-InspectorGlovesFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Gloves";
			}

			protected override string GetInitialString()
			{
				return "[1861]Help me find gloves.";
			}

			protected override string GetGoalString()
			{
				return "[1850]Collect all gloves";
			}

			protected override Resources GetRewardResources()
			{
				return 600 * Resources.GoldUnit;
			}

			public CollectibleGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleTies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-PoliceTies";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level61-PoliceTiesFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Ties";
			}

			protected override string GetInitialString()
			{
				return "[1860]Help me find ties.";
			}

			protected override string GetGoalString()
			{
				return "[1851]Collect all ties";
			}

			protected override Resources GetRewardResources()
			{
				return 40 * Resources.GreenGemUnit;
			}

			public CollectibleTies(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleGoggles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 7;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level81-SportsmanGoggles";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level81-SportsmanGogglesFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Goggles";
			}

			protected override string GetInitialString()
			{
				return "[1859]Help me find goggles.";
			}

			protected override string GetGoalString()
			{
				return "[1852]Collect all goggles";
			}

			protected override Resources GetRewardResources()
			{
				// The only Berlin collectible reward built from ArtUnit.
				return 1000000 * Resources.ArtUnit;	
			}

			public CollectibleGoggles(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		private class CollectibleBooklets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-ArchitectBooklets";
			}

			protected override string GetFlyingItemRootWidgetName()
			{
				return "Level91-ArchitectBookletsFlying";
			}

			public override string GetDialogMarkerName()
			{
				return "Booklets";
			}

			protected override string GetInitialString()
			{
				return "[1858]Help me find booklets.";
			}

			protected override string GetGoalString()
			{
				return "[1853]Collect all booklets";
			}

			protected override Resources GetRewardResources()
			{
				return 5 * Resources.GreenGemUnit;			
			}

			public CollectibleBooklets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null)
			{
			}
		}

		/// <summary>
		/// Each call registers one event against the level number given as its first argument,
		/// which matches the number in the widget name, for example 48 and "Level48-4Spot".
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Offers here take two Resources values, each built by multiplying a unit
				// constant.
				AddOffer(6, "Level6-5Offer", 1500000 * Resources.TechUnit, 1000000 * Resources.ArtUnit);
				// Spots take a single Resources value. This one uses the five-argument
				// constructor, while the level 92 spot uses four arguments.
				AddSpot(48, "Level48-4Spot", new Resources(0, 500000, 0, 0, 500));
				AddOffer(73, "Level73-5Offer", 1500000 * Resources.ScienceUnit, 1000000 * Resources.TechUnit);
				AddSpot(92, "Level92-Spot", new Resources(7, 0, 1000000, 0));
				// The two values use different forms: a four-argument Resources constructor first,
				// then a multiple of GoldUnit.
				AddOffer(103, "Level103-5Offer", new Resources(15, 0, 1500000, 0), 550 * Resources.GoldUnit);
			}
		}
	}
}
